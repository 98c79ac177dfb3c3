/*
 * Shows one weekly dungeon entry and remembers its dungeon ID. SetData fills the title, the
 * description, the attribute background and the boss face, then wires the start button. A click on
 * that button both opens PopupPVEStart and calls SelectWeekly, which stores the ID in Info.
 */
using UnityEngine;

// One dungeon of the weekly (DIM) list; its start button (btnStart) selects the dungeon and opens PopupPVEStart.
public class WeeklyListItem : Frame
{
	[HideInInspector] public Transform btnStart;

	UITexture	m_uiBackground;
	UILabel		m_uiTitle;
	UILabel		m_uiDescription;
	UITexture	m_uiBossFace;

	/// <summary>
	/// Stays -1 until SetData runs, so calling SelectWeekly before then stores -1.
	/// </summary>
	short		m_sDunID = -1;

	void Awake()
	{
		m_uiBackground	= Any.GetChild<UITexture>(transform, "bg");
		m_uiTitle		= Any.GetChild<UILabel>(transform, "title");
		m_uiDescription	= Any.GetChild<UILabel>(transform, "discription");
		m_uiBossFace	= Any.GetChild<UITexture>(transform, "BossFace");
		btnStart		= transform.FindChild("BtnStart");
	}

	public void SetData(JDict.JDictDungeonInfo jDungeon, bool bPlayable)
	{
		m_sDunID = jDungeon.m_sDungeonID;

		m_uiTitle.text = jDungeon.m_strName;
		m_uiDescription.text = jDungeon.m_strStoryExplain;
		m_uiBackground.mainTexture = ContainerSys.UITexContainer.single.GetTex("panel" + Stat.colInitial[(int)jDungeon.eAttr]);
		// Dungeons that cannot be played are drawn at half brightness with full alpha.
		m_uiBackground.color = bPlayable ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);

		JDict.JDictMonsterInfo jMon = JData.GetMonster(jDungeon.m_sBossID);
		// When the boss ID is not in the monster table, the icon named iconmondefault is used
		// instead.
		m_uiBossFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jMon != null ? jMon.m_strIcon : "iconmondefault");

		// only the dungeons of the day in progress can be started
		btnStart.gameObject.SetActive(bPlayable);
		UIButtonMessage uiBtn = btnStart.GetComponent<UIButtonMessage>();
		uiBtn.SetEventKey("popup_open", new string[] { "PopupPVEStart" }, null);
		// SelectWeekly runs on the click together with the popup_open key set just above.
		uiBtn.onClickCall = new EventDelegate(this, "SelectWeekly");
	}

	public void SelectWeekly()
	{
		Info.m_sCurSelectedWeeklyDunID = m_sDunID;
	}
}
