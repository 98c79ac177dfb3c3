/*
 * Shows the units waiting in Info.m_qUnitShowMsgBox one at a time, and plays the Appear track
 * while the popup is up. OnFocus and the escape key both move to the next unit. When the queue is
 * empty the popup closes itself, and OnDisable puts back the track that was playing before. Each
 * step dequeues one unit, sets the confirm-button text by whether more units remain, and fills the
 * name, grade, class icon and renderer from the unit dictionary.
 */
using UnityEngine;
using ContainerSys;

public class PopupBuyUnit : GUIPage
{
	UILabel		m_uiConfirm;
	UILabel		m_uiUnitName;
	UITexture	m_uiIconClass;
	GUIGradeSprite	m_uiGrade;

	UnitUIRender	renderUnit;

	/// <summary>
	/// Track to restore on disable. It is only saved when the current track is not Appear, so
	/// moving through several units never overwrites it with Appear itself.
	/// </summary>
	MusicContainer.MusicName musicSaved;


	////////////////////////////////////////////////////////////////////////////////
	#region MonoBehaviour override
	public void Awake()
	{
		Info.puBuyUnit = this;

		Transform trBtnConfirm = transform.FindChild("btnConfirm");
		m_uiConfirm = Any.GetChild<UILabel>(trBtnConfirm, "Label");

		Transform trTitle = transform.FindChild("Title");
		m_uiUnitName = Any.GetChild<UILabel>(trTitle, "Name");
		m_uiGrade = Any.GetChild<GUIGradeSprite>(trTitle, "Grade");
        m_uiIconClass = Any.GetChild<UITexture>(trTitle, "IconClass");

		Transform trPanel = transform.FindChild("Panel");
		renderUnit = Any.GetChild<UnitUIRender>(trPanel, "UnitRender");
        // Kept off until ShowNextUnit has set unitUID and infoUnit. ShowNextUnit enables it for
        // the first unit and calls Refresh for the later ones.
        renderUnit.enabled = false;
	}
	#endregion	// MontoBehaviour override


	////////////////////////////////////////////////////////////////////////////////
	#region GUIPage override
	public override void OnFocus()
	{
		base.OnFocus();
		ShowNextUnit();
	}

	/// <summary>
	/// Escape never closes the popup directly. Closing only happens through the empty-queue check
	/// in ShowNextUnit.
	/// </summary>
	public override void OnEscapeKey()
	{
		ShowNextUnit();
	}
	#endregion	// GUIPage override

	public void OnDisable()
	{
		// 음악 리턴
		MusicContainer.single.Play(musicSaved);
	}

	public void ShowNextUnit()
	{
		// Empty queue is the only place this class closes the popup.
		if(Info.m_qUnitShowMsgBox.Count == 0)
		{
			// 더 이상 출력할 유닛이 없음. 닫음.
			SceneSys.JPage.obj.ClosePopup();
			return;
		}

        MusicContainer.MusicName name = MusicContainer.single.GetNow();
        bool bMusic = name == MusicContainer.MusicName.Appear;
        // Appear restarts unless it is already playing with a position under 3. For example, at
        // position 1.2 it keeps playing, and at 5 it is stopped and started again.
        bool restart = true;
        if (bMusic)
        {
            if (MusicContainer.single.GetPos() < 3f)
                restart = false;
        }
        else
            musicSaved = name;

        if (restart)
        {
            MusicContainer.single.Stop();
            MusicContainer.single.Play(MusicContainer.MusicName.Appear);
        }

		JClass.JUnitInfo unitInfo = Info.m_qUnitShowMsgBox.Dequeue();

		// Checked after Dequeue, so zero means the unit just taken is the last one. For example,
		// with two queued units the first shows UI0389 and the second shows UI0009.
		if(Info.m_qUnitShowMsgBox.Count == 0)
			m_uiConfirm.text = Strings.GetSTR("UI0009");
		else
			m_uiConfirm.text = Strings.GetSTR("UI0389");

		JDict.JDictUnitInfo infoUnit = JData.Unit.GetUnitInfo(unitInfo.m_sUnitID);
		if(infoUnit != null)
		{
			m_uiGrade.SetGrade(infoUnit.m_byGrade);
            // The flag picks the title suffix and is cleared at once, so it affects only the one
            // unit shown now.
            string str = Info.m_bReincarnationUnit ? "UI0814" : "UI0375";
            Info.m_bReincarnationUnit = false;

			m_uiUnitName.text = infoUnit.m_strName + " " + Strings.GetSTR(str);
			
			// Enum value indexes Stat.classIntial, and that entry is appended to "IconClassTiny"
			// to form the texture name.
			string strClass = Stat.classIntial[(int)infoUnit.m_eClass];
            m_uiIconClass.mainTexture = UITexContainer.single.GetTex("IconClassTiny" + strClass);

			renderUnit.unitUID = unitInfo.m_nUnitUID;
			renderUnit.infoUnit = infoUnit;

            if (!renderUnit.enabled)
                renderUnit.enabled = true;
            else
                renderUnit.Refresh();
		}
		else
		{
			// The queue entry is already consumed, so the popup keeps the previous unit's display
			// for this step.
			Debug.LogError("Invalid Unit! " + unitInfo.m_sUnitID + " UID: " + unitInfo.m_nUnitUID);
		}
	}
}
