/*
 * Shows a raid boss monster: its 3D model, name, attack values, attribute, the attribute favoured
 * against it, and up to three skills. Awake caches the widgets and sets a fixed render angle.
 * OnOpen and OnClose switch GUIMgr's top layer on and off as a pair. SetMonRenderID looks up the
 * monster by ID and fills everything, or does nothing if the ID is not found.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupGuildRaidBoss : GUIPage
{
	private UILabel m_uiBossName;
	private UILabel m_uiAtk;
	private UILabel m_uiAtkSpd;
	private UISprite m_uiAttr;
	private UISprite m_uiHighAttr;
	private List<FrameSkillInfo> m_listSkill;
	private UnitUIRender unit3D;

	void Awake()
	{
		// Publishes this instance through the static Info.puGuildRaidBoss field.
		Info.puGuildRaidBoss = this;

		Transform trnsBossInfo = transform.FindChild("BossInfo");
		if (trnsBossInfo)
		{
			unit3D = Any.GetChild<UnitUIRender>(trnsBossInfo.FindChild("UnitPanel"), "UnitRender");
			unit3D.angleInit = -30f;	// 고정된 앵글로 렌더 돌림
		}
		Transform trnsStat = transform.FindChild("Stat");
		if (trnsStat)
		{
			Transform trnsBossName = trnsStat.FindChild("BossName");
			m_uiBossName = Any.GetChild<UILabel>(trnsBossName, "Name");
			m_uiAttr = Any.GetChild<UISprite>(trnsBossName, "Attr");
			m_uiAtk = Any.GetChild<UILabel>(trnsStat, "AtkVal");
			m_uiAtkSpd = Any.GetChild<UILabel>(trnsStat, "SpdVal");
			m_uiHighAttr = Any.GetChild<UISprite>(trnsStat, "Attr");
			Transform trnsSkillInfo = trnsStat.FindChild("SkillInfo");
			if (trnsSkillInfo)
			{
				m_listSkill = new List<FrameSkillInfo>();
				m_listSkill.Add(Any.GetChild<FrameSkillInfo>(trnsSkillInfo, "BtnSkill1"));
				m_listSkill.Add(Any.GetChild<FrameSkillInfo>(trnsSkillInfo, "BtnSkill2"));
				m_listSkill.Add(Any.GetChild<FrameSkillInfo>(trnsSkillInfo, "BtnSkill3"));
			}
		}
	}

	public override void OnOpen()
	{
		base.OnOpen();
		// Must be paired with the UseTopLayer(false) call in OnClose.
		GUIMgr.single.UseTopLayer(true);
	}

	public override void OnClose()
	{
		base.OnClose();
		GUIMgr.single.UseTopLayer(false);
	}

	public void SetMonRenderID(short sMonID)
	{
		JDict.JDictMonsterInfo jMon = JData.GetMonster(sMonID);
		if (jMon != null)
		{
			unit3D.viewMon = true;
			unit3D.infoMon = jMon;
			unit3D.Refresh();
			// Only in the guild raid state does the name get a suffix, UI0577 when the raid page
			// reports a generated raid and UI0576 otherwise.
			if (Info.m_ePVPState == PagePVPList.EState.eGuildRaid)
			{
				string strStep = string.Empty;
				if (Info.pgGuildRaid != null &&
					Info.pgGuildRaid.IsRaidGenerate())
				{
					strStep = Strings.GetSTR("UI0577");
				}
				if (string.IsNullOrEmpty(strStep))
					strStep = Strings.GetSTR("UI0576");
				m_uiBossName.text = jMon.m_strName + "(" + strStep + " )";
			}
			else
			{
				m_uiBossName.text = jMon.m_strName;
			}

			m_uiAtk.text = jMon.m_fAtkPow.ToString();
			m_uiAtkSpd.text = jMon.m_fAtkSpeed.ToString();
			// The attribute enum's integer value indexes Stat.colFull to build the sprite name.
			m_uiAttr.spriteName = "ELM_" + Stat.colFull[(int)jMon.m_eMonAttribute];

			// 유리한 속성 알려주기
			JDict.EUnitAttr eHighAttr = JDict.EUnitAttr.eNONE;
			// Blue is favoured against red, red against green, green against blue, and white and
			// black against each other; any other attribute hides the icon.
			if (jMon.m_eMonAttribute == JDict.EUnitAttr.eRED) eHighAttr = JDict.EUnitAttr.eBLUE;
			else if (jMon.m_eMonAttribute == JDict.EUnitAttr.eGREEN) eHighAttr = JDict.EUnitAttr.eRED;
			else if (jMon.m_eMonAttribute == JDict.EUnitAttr.eBLUE) eHighAttr = JDict.EUnitAttr.eGREEN;
			else if (jMon.m_eMonAttribute == JDict.EUnitAttr.eWHITE) eHighAttr = JDict.EUnitAttr.eBLACK;
			else if (jMon.m_eMonAttribute == JDict.EUnitAttr.eBLACK) eHighAttr = JDict.EUnitAttr.eWHITE;
			if (eHighAttr == JDict.EUnitAttr.eNONE)
			{
				m_uiHighAttr.gameObject.SetActive(false);
			}
			else
			{
				m_uiHighAttr.spriteName = "ELM_" + Stat.colFull[(int)eHighAttr];
			}

			for (int i = 0; i < m_listSkill.Count; ++i)
			{
				// Skill slots beyond the monster's skill list are hidden.
				if (jMon.listSkillID.Count <= i)
				{
					m_listSkill[i].gameObject.SetActive(false);
					continue;
				}
				JDict.JDictSkillInfo jSkill = JData.GetSkillInfo(jMon.listSkillID[i]);
				// An empty icon name hides this slot and ends the loop, so the slots after it keep
				// whatever state they had.
				if (jSkill.m_strIconName.Length == 0)
				{
					m_listSkill[i].gameObject.SetActive(false);
					break;
				}
				m_listSkill[i].Refresh(jSkill, jMon);
				m_listSkill[i].gameObject.SetActive(true);
			}
		}
	}
}
