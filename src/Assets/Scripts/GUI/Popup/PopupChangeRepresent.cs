/*
 * Confirmation popup for changing the representative unit. SetInfo looks up the unit by UID, puts
 * its name into the description, and shows it in the single party slot. It also binds the OK
 * button to the "change_represent_unit_confirm" event key, with the UID passed as a string.
 */
using UnityEngine;
using JDict;
using JClass;

public class PopupChangeRepresent : GUIPage
{
	// [UI]
	UILabel						m_uiChangeLabel;
	UIButtonMessage				m_uiBtnMsg;
	FramePartySlot				m_frameSlot;

	#region MonoBehaviour override
	void Awake()
	{
		Info.puChangeRepresent = this;

		m_uiChangeLabel = Any.GetChild<UILabel>(transform, "Desc");
		m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "btnOK");
		m_frameSlot = Any.GetChild<FramePartySlot>(transform, "FrameLineupSlot");
		m_frameSlot.gameObject.name = "{index:" + 0 + "}";
	}

	#endregion MonoBehaviour override

	public void SetInfo(long nUnitUID)
	{
		// -1 means no unit. This return, and each failed lookup below, leaves the popup's previous
		// contents as they were.
		if (nUnitUID == -1)
			return;

		JUnitInfo jUnitInfo;
		if (false == Info.UnitGetInfo(nUnitUID, out jUnitInfo))
			return;

		JDictUnitInfo jDictUnitInfo = DictSys.DictUnity.single.InfoUnit.GetUnitInfo(jUnitInfo.m_sUnitID);
		if (jDictUnitInfo == null)
		{
			return;
		}

		m_uiChangeLabel.text = Strings.GetSTR("UI0749", jDictUnitInfo.m_strName);
		m_frameSlot.Init(0, -1);
		m_frameSlot.SetUnit(nUnitUID);
		m_uiBtnMsg.SetEventKey("change_represent_unit_confirm", new string[] { nUnitUID.ToString() }, null);
	}
}
