/*
 * Popup for buying guild buffs. Awake registers it in Info.puBuyGuildBuff, finds up to four buff
 * rows (each a description plus two rate buttons) and fills them once from
 * JData.Guild.m_dictGuildBuffBuyInfo. Each button is wired to the "select_guild_buff" event with
 * its buy id and point cost. RefreshNeedPoint shows a point total passed in by the caller.
 */
using UnityEngine;
using JDict;
using System.Collections.Generic;

public class PopupBuyGuildBuff : GUIPage
{
	private struct GuildBuff
	{
		public UILabel			m_uiDesc;
		public UILabel			m_uiRate_1;
		public UILabel			m_uiRate_2;
		public UIButtonMessage	m_uiBtnMsg_1;
		public UIButtonMessage	m_uiBtnMsg_2;
	}

	private	UILabel				m_uiNeedPoint;

	private GuildBuff[] 		m_guildBuff;
	
	private byte				m_bySelectBuff;

	public byte SelectBuff
	{
		get{ return m_bySelectBuff; }
		set{ m_bySelectBuff = value; }
	}

	private void Awake()
	{
		Info.puBuyGuildBuff = this;
		
		Transform tBuffPanel = transform.FindChild("BuffPanel");
		if(tBuffPanel == null)
			return;

		m_guildBuff = new GuildBuff[4];
		for(int i = 0; i < m_guildBuff.Length; i++)
		{
			Transform tBuff = tBuffPanel.FindChild("Buff_" + (i + 1));
			if(tBuff == null)
				continue;
			
			m_guildBuff[i].m_uiDesc = Any.GetChild<UILabel>(tBuff, "Label");
			m_guildBuff[i].m_uiRate_1 = Any.GetChild<UILabel>(tBuff.FindChild("Btn_1"), "Label");
			m_guildBuff[i].m_uiRate_2 = Any.GetChild<UILabel>(tBuff.FindChild("Btn_2"), "Label");
			m_guildBuff[i].m_uiBtnMsg_1 = Any.GetChild<UIButtonMessage>(tBuff, "Btn_1");
			m_guildBuff[i].m_uiBtnMsg_2 = Any.GetChild<UIButtonMessage>(tBuff, "Btn_2");
		}

		m_uiNeedPoint = Any.GetChild<UILabel>(transform, "NeedPoint");
		
		Init();
	}

	private void Init()
	{
		int idxBuff = 0;
		string eventKey = "select_guild_buff";
		
		// Entries fill rows in enumeration order. A buff id whose fourth "_" field is "0" fills
		// the row's description and first button; one with "1" fills the second button and moves
		// to the next row. Entries are therefore expected in pairs, "0" then "1".
		foreach(KeyValuePair<byte, JDictGuildBuffBuyInfo> pair in JData.Guild.m_dictGuildBuffBuyInfo)
		{
			if(idxBuff >= m_guildBuff.Length)
				break;

			// Filling stops at the first row missing any of its components, or after four rows.
			if(m_guildBuff[idxBuff].m_uiDesc == null || m_guildBuff[idxBuff].m_uiRate_1 == null || m_guildBuff[idxBuff].m_uiRate_2 == null ||
				m_guildBuff[idxBuff].m_uiBtnMsg_1 == null || m_guildBuff[idxBuff].m_uiBtnMsg_2 == null) // 컴포넌트가 없으면 바로 종료
				break;

			float fValue = 0;
			JDictBuffEffectInfo effectInfo = (JData.GetEffectInfo(pair.Value.m_strBuffID));
			if(effectInfo != null)
			{
				// guild buff value is equal to effect value
				fValue = effectInfo.listEffectiveness[0].m_fValue * 100f;
			}
			
			float[] fEventValue = new float[2];
			// The event receives [buy id, point cost] as floats.
			fEventValue[0] = pair.Value.m_byGuildBuffBuyID;
			fEventValue[1] = pair.Value.m_nUsePoint;
			
			char[] splitSpace = { '_' };
			string[] aSpace = pair.Value.m_strBuffID.Split(splitSpace);

			if(aSpace[3] == "0")
			{
				m_guildBuff[idxBuff].m_uiDesc.text = Strings.GetSTR(JData.Guild.GetGuildBuffName(pair.Value.m_strBuffID));
				m_guildBuff[idxBuff].m_uiRate_1.text = Strings.GetSTR("UI0769", fValue.ToString());
				m_guildBuff[idxBuff].m_uiBtnMsg_1.SetEventKey(eventKey, null, fEventValue);
			}
			else if(aSpace[3] == "1")
			{
				m_guildBuff[idxBuff].m_uiRate_2.text = Strings.GetSTR("UI0769", fValue.ToString());
				m_guildBuff[idxBuff].m_uiBtnMsg_2.SetEventKey(eventKey, null, fEventValue);
				++idxBuff;
			}
		}
	}
	
	public void RefreshNeedPoint(float fUsePoint)
	{
		if(m_uiNeedPoint != null)
		{
			// e.g. 300 shows as "300 pt".
			m_uiNeedPoint.text = fUsePoint + " pt";
		}
	}
}
