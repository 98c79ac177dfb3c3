/*
 * Pointer popup that follows trTarget and cannot be closed with escape. On the first Update after
 * each focus it jumps to the target, aims an arrow at it from the side nearer the origin, and
 * shows the finger and curtain. Any focus after the first one closes the popup, and OnClose resets
 * that state.
 */
using UnityEngine;
using SceneSys;

public class PopupClickCurtain : GUIPageBattleStop
{
	bool m_bInit = false;
	/// <summary>
	/// Cleared on each focus so the position is worked out once per focus.
	/// </summary>
	bool m_bSetPosition;

	#region Property
	TweenPosition twArrow;
	UISprite uiFinger;
	UITexture uiCurtain;

	public Transform trTarget;			//쫒아갈 대상.
	#endregion	// Property
	

	void Awake()
	{
		// 창 닫기 불가.
		keyEscape = "nothing";

		uiFinger = Any.GetChild<UISprite>(transform, "arrow");
		uiCurtain = Any.GetChild<UITexture>(transform, "curtain");
		twArrow = Any.GetChild<TweenPosition>(transform, "arrow");
	}

	void Update()
	{
		if (trTarget == null)
			return;

		if (true == m_bSetPosition)
			return;

		m_bSetPosition = true;
		transform.position = trTarget.position;

		// Signs point back toward the origin. For example, a target with positive x and y gives -1
		// and -1, an angle of -45, and a tween from (-80,-80) to (-40,-40).
		float fXSign = (transform.position.x > 0.0f) ? -1.0f : 1.0f;
		float fYSign = (transform.position.y > 0.0f) ? -1.0f : 1.0f;

		float fAngle = fXSign * (fYSign * 45.0f + 90.0f);
		twArrow.transform.localRotation = Quaternion.Euler(0, 0, fAngle);


		twArrow.from = new Vector3(fXSign * 80, fYSign * 80);
		twArrow.to = new Vector3(fXSign * 40, fYSign * 40);
		twArrow.ResetToBeginning();
		twArrow.PlayForward();

		uiFinger.gameObject.SetActive(true);
		uiCurtain.gameObject.SetActive(true);
	}

	public override void OnFocus()
	{
		base.OnFocus();
		m_bSetPosition = false;

		if (uiFinger.gameObject.activeSelf)
			uiFinger.gameObject.SetActive(false);

		if (uiCurtain.gameObject.activeSelf)
			uiCurtain.gameObject.SetActive(false);

		// The first focus only marks the popup as set up. A later focus closes it.
		if (m_bInit)
		{
			// 창 닫기 가능
			JPage.obj.ClosePopup();
		}
		m_bInit = true;
	}

	public override void OnClose()
	{
		m_bInit = false;
		base.OnClose();
	}
}
