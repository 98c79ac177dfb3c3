/*
 * Fills one row of the world boss damage ranking from a JWorldBossRankInfo. Awake looks up the
 * labels, the face texture, the attribute sprite and the info button once. SetData, which must
 * come after Awake, writes the entry's values into them and sets the button's visit target.
 */
using UnityEngine;
using JClass;

// One user of the world boss damage ranking; its button visits the user (visit_user { uid, nick }).
public class WorldBossRankItem : Frame
{
	UILabel			m_uiRank;
	UILabel			m_uiLv;
	UILabel			m_uiNick;
	UILabel			m_uiDamage;
	UILabel			m_uiPlayCnt;
	UITexture		m_uiFace;
	UISprite		m_uiAttribute;
	UIButtonMessage	m_uiBtnMsg;

	void Awake()
	{
		Transform transUnitSlot = transform.FindChild("UnitSlot");
		m_uiFace		= Any.GetChild<UITexture>(transUnitSlot, "face");
		m_uiAttribute	= Any.GetChild<UISprite>(transUnitSlot, "background");

		m_uiRank	= Any.GetChild<UILabel>(transform.FindChild("Rank"), "Val");
		m_uiLv		= Any.GetChild<UILabel>(transform, "Lv");
		m_uiNick	= Any.GetChild<UILabel>(m_uiLv.transform, "Nick");
		m_uiDamage	= Any.GetChild<UILabel>(transform, "Damage");
		m_uiPlayCnt	= Any.GetChild<UILabel>(transform, "PlayCnt");
		m_uiBtnMsg	= Any.GetChild<UIButtonMessage>(transform, "BtnInfo");
	}

	public void SetData(JWorldBossRankInfo jInfo)
	{
		// The rank number is passed as the argument of the localised string UI0582, so the string
		// table sets the text format.
		m_uiRank.text = Strings.GetSTR("UI0582", jInfo.m_nRank.ToString());

		// If the leader unit ID is not in the unit table, the face and the attribute background
		// keep whatever they showed before.
		JDict.JDictUnitInfo jUnitInfo = JData.Unit.GetUnitInfo(jInfo.m_sLeaderUnitID);
		if (jUnitInfo != null)
		{
			// Each call makes a new material, and the face texture is set both on the widget and
			// on that material.
			m_uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jUnitInfo.m_strIcon);
			m_uiFace.material.mainTexture = m_uiFace.mainTexture;
			m_uiAttribute.spriteName = "Base" + Stat.colInitialUpper[(int)jUnitInfo.m_eAttribute];
		}

		// The level is derived from the account experience through the settings table.
		m_uiLv.text = "Lv." + JData.Settings.GetAccountLv(jInfo.m_nAccountExp).ToString();
		m_uiNick.text = jInfo.m_strNick;
		// The int cast truncates toward zero, so a damage of 1234.9 shows as 1234.
		m_uiDamage.text = ((int)jInfo.m_fPoint).ToString();
		m_uiPlayCnt.text = jInfo.m_byPlayCount.ToString();

		m_uiBtnMsg.SetEventKey("visit_user", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick }, null);
		// no visit to oneself
		m_uiBtnMsg.ButtonEnable(jInfo.m_nAccountUID != Info.jAccountInfo.m_nAccountUID);
	}
}
