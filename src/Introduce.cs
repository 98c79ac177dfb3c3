/*
 * Shows an animated info panel for the unit nearest the camera in the home or visit-home scenes,
 * with its level digits, class mark, class letters and star count. Update looks up the nearest
 * unit every frame. When the panel is fully hidden, it calls FocusUnit to fill the panel and start
 * fading in. If the nearest unit changes or disappears, the panel fades out twice as fast and
 * refocuses only once it is hidden. Panel elements and boxes each appear on their own staggered
 * delays.
 */
using UnityEngine;
using DictSys;
using JDefine;
using UnitSys;
using SceneSys;

public class Introduce : MonoBehaviour
{
	public float speed = 0.1f;
	public float rateMoving = 0.3f;
	public float rateMovingBox = 0.6f;

	private bool fadein;
	private float rateShow;
	private Transform transFocus;
	private UISprite[] boxs = new UISprite[4];
	private UILabel[] uiLV = new UILabel[2];
	private UILabel[] uiLVValue = new UILabel[2];
	private UILabel[] uiClass = new UILabel[3];
	private UISprite[] uiStar = new UISprite[6];
	private UITexture mark;
	/// <summary>
	/// Update depends on this order: 0–1 level labels, 2–3 level digits, 4 class mark, 5–7 class
	/// letters, 8–13 stars.
	/// </summary>
	private UIWidget[] uiElt = new UIWidget[14];
	private int starMax;

	private void Start()
	{
		boxs[0] = Any.GetChild<UISprite>(transform, "Box");
		boxs[1] = Any.GetChild<UISprite>(transform, "BoxMark");
		boxs[2] = Any.GetChild<UISprite>(transform, "Circle0");
		boxs[3] = Any.GetChild<UISprite>(transform, "Circle1");

		for (int i = 0; i < uiLV.Length; ++i)
		{
			uiLV[i] = Any.GetChild<UILabel>(transform, "LabelLV" + i);
			uiElt[i] = uiLV[i];
		}
		for (int i = uiLVValue.Length - 1; i >= 0; --i)
		{
			uiLVValue[i] = Any.GetChild<UILabel>(transform, "LabelLVValue" + i);
			uiElt[i + 2] = uiLVValue[i];
		}
		mark = Any.GetChild<UITexture>(transform, "Mark");
		uiElt[4] = mark;
		for (int i = 0; i < uiClass.Length; ++i)
		{
			uiClass[i] = Any.GetChild<UILabel>(transform, "LabelClass" + i);
			uiElt[i + 5] = uiClass[i];
		}
		for (int i = 0; i < uiStar.Length; ++i)
		{
			uiStar[i] = Any.GetChild<UISprite>(transform, "Star" + i);
			uiElt[i + 8] = uiStar[i];
		}
	}

	private void FocusUnit(Transform trans)
	{
		transFocus = trans;
		UnitBuilder ub = trans.GetComponentInChildren<UnitBuilder>();
		if (ub && ub.catAni != AniCat.Idle) ub.PlayAnimation(AniCat.Idle);

        fadein = true;
        // The level is capped at 99 and zero-padded, and index 0 takes the ones digit, e.g. level
        // 7 gives "07", so uiLVValue[0] shows "7" and uiLVValue[1] shows "0".
        int Lv = DictUnity.single.InfoSettings.GetUnitLv(DictUnity.single.InfoUnit.GetMaxUnitLv(ub.infoDicUnit.m_byGrade), ub.infoUnit.m_nUnitExp);
		starMax = ub.infoDicUnit.m_byGrade;
		string strLV = Mathf.Min(Lv, 99).ToString("00");

		uiLVValue[0].text = strLV[1].ToString();
		uiLVValue[1].text = strLV[0].ToString();

		string strClass = Stat.classIntial[(int)ub.infoDicUnit.m_eClass];
		mark.mainTexture = ContainerSys.UITexContainer.single.GetTex("IconClass" + strClass);

		string strClassKor = Strings.GetSTR(Stat.codeClassName[(int)ub.infoDicUnit.m_eClass]);
		// Each of the first three characters of the localized class name goes into its own label;
		// shorter names leave the remaining labels empty.
		for (int i = 0; i < 3; i++)
		{
			if (i < strClassKor.Length)
				uiClass[i].text = strClassKor[i].ToString();
			else
				uiClass[i].text = string.Empty;
		}
	}

	private void Update()
	{
		Transform trans = null;
		switch (SceneMgr.single.GetState())
		{
			case SceneMgr.EState.Home:
				trans = WorldHome.single.GetNearestUnit();
				break;
			case SceneMgr.EState.VisitHome:
				trans = WorldVisitHome.single.GetNearestUnit();
				break;
		}

		if (fadein)
		{
			// Focus is dropped as soon as the nearest unit changes, and a new unit is focused only
			// after rateShow has fallen back to 0.
			if (trans == null || transFocus != trans)
			{
				fadein = false;
				transFocus = trans;
			}
		}
		else if (rateShow == 0f && trans)
		{
			FocusUnit(trans);
		}

		if (fadein)
			rateShow += Time.deltaTime * speed;
		else
			rateShow -= Time.deltaTime * speed * 2f;
		rateShow = Mathf.Clamp(rateShow, 0f, 1f);

		// With rateMoving at 0.3 the step is 0.7/13, about 0.054, so element i starts at i times
		// the step and finishes 0.3 later; the last element runs from 0.7 to 1.0, eased by a
		// quarter sine.
		float step = (1f - rateMoving)/ 13;
		for (int i = 0; i < 14; i++)
		{
			UIWidget ui = uiElt[i];
			float m = step * i;
			float r = (rateShow - m) / rateMoving;
			r = Mathf.Clamp(r, 0f, 1f);
			float s = Mathf.Sin(r * Mathf.PI * 0.5f);
			ui.transform.localScale = new Vector3(s, 1f, 1f);
			// Stars beyond the unit's grade stay at 30% alpha, e.g. grade 3 keeps indices 8–10
			// full and dims 11–13.
			if (i > 7 && i < 14 && i > 7 + starMax)
				s *= 0.3f;
			ui.alpha = s;
		}

		// With rateMovingBox at 0.6 the step is about 0.133. fillAmount follows the linear ratio
		// while alpha uses the sine-eased one.
		step = (1f - rateMovingBox) / 3;
		for (int i = 0; i < 4; i++)
		{
			float m = step * i;
			float r = (rateShow - m) / rateMovingBox;
			r = Mathf.Clamp(r, 0f, 1f);
			float s = Mathf.Sin(r * Mathf.PI * 0.5f);
			boxs[i].fillAmount = r;
			boxs[i].alpha = s;
		}
	}
}
