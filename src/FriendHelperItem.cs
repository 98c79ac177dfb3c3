/*
 * Shows one row in a helper list: a nickname, a leader unit slot, the leader skill's condition and
 * effect, a selection marker and an ordinal turn label. Awake finds the child widgets and builds
 * the unit slot, the collegue setter fills the row from an account record, and select and
 * RefreshSelectTurn toggle the row's markers.
 */
using UnityEngine;
using JClass;
using JDict;
using JDefine;

public class FriendHelperItem : Frame {
	UILabel						m_uiNick;
	UILabel						m_uiLSkillTaget;
	UILabel						m_uiLSkillEff;
    UILabel                     m_uiSelectTurn;
	FramePartySlot				m_uiUnit;
	UIButtonMessage				m_uiBtnSelect;
	UISprite					m_uiSelect;

	public string				nick = string.Empty;
    GameObject                  m_objSubText;

	void Awake() {
		m_uiBtnSelect = GetComponent<UIButtonMessage>();
		m_uiNick = Any.GetChild<UILabel>(transform, "Nick");
		m_uiLSkillTaget = Any.GetChild<UILabel>(transform, "LSkillTarget");
		m_uiLSkillEff = Any.GetChild<UILabel>(transform, "LSKillEff");
		m_uiSelect = Any.GetChild<UISprite>(transform, "select");
        m_uiSelectTurn = Any.GetChild<UILabel>(transform, "SelectTurn");

		// Creates a lineup slot at runtime, parents it to this row at 0.8 scale on the left, and
		// sets its state to eColliderOff.
		m_uiUnit = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
		m_uiUnit.transform.parent = transform;
		m_uiUnit.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		m_uiUnit.transform.localPosition = new Vector3(-255, 0, 0);
		m_uiUnit.name = "friendunit";
		m_uiUnit.slotState = FramePartySlot.EState.eColliderOff;

        m_objSubText = base.transform.FindChild("SubText").gameObject;
	}

	public JCollegueInfo collegue {
		set {
			// The button's first value carries the account UID to its click handler.
			m_uiBtnSelect.vals[0] = value.m_nAccountUID;
            // Account UID 0 gets a fixed string as its nick and turns on the SubText object.
            if( value.m_nAccountUID == 0 && m_objSubText != null)
            {
                nick = Strings.GetSTR("UI0835");
                m_objSubText.SetActive(true);
            }
            else
            {
                nick = value.m_strNick;
            }
            
            m_uiNick.text = nick;

			// A display-only unit record; UID -1 means it is not one of the player's units.
			JUnitInfo jun = new JUnitInfo();
			jun.m_nUnitUID = -1;
			jun.m_sUnitID = value.m_sLeaderUnitID;
			jun.m_nUnitExp = value.m_nUnitExp;
			jun.m_byUpgLv = value.m_byUnitUpgLv;

            JDictUnitInfo junInfo = JData.Unit.GetUnitInfo(value.m_sLeaderUnitID);
            if (junInfo != null)
            {
                m_uiUnit.SetStaticUnit(jun);
            }

            JDictUnitLeaderSkillInfo		jSkillInfo	= JData.GetLeaderSkillInfo(value.m_sLeaderSkillID);
            if (jSkillInfo != null)
            {
				// The condition label's key is built by offset, so condition 2 looks up "UI0267".
				m_uiLSkillTaget.text = Strings.GetSTR("UI0" + (265 + jSkillInfo.m_byteLeaderCondition).ToString());
				m_uiLSkillEff.text = JData.GetEffectDesc(jSkillInfo.m_jEffective);
			}
		}
	}

	public bool select {
		set { m_uiSelect.gameObject.SetActive(value); }
	}

	/// <summary>
	/// When active, writes an ordinal from a zero-based turn: 0 gives "1st", 2 gives "3rd", and
	/// values above 3 use "th", so 5 gives "6th". When inactive, it clears the text and hides the
	/// label.
	/// </summary>
	public void RefreshSelectTurn(int nTurn, bool bActive)
	{
        if (m_uiSelectTurn == null)
            return;

        string strText = string.Empty;

        if (bActive == true)
        {
            string strRankTurn = (nTurn + 1).ToString();

            string[] strArr = new string[] { "st", "nd", "rd", "th" };

            if (nTurn > 3)
                nTurn = 3;

            strRankTurn += strArr[nTurn];

            strText = strRankTurn;
        }

        m_uiSelectTurn.text = strText;
		m_uiSelectTurn.gameObject.SetActive(bActive);
	}
}
