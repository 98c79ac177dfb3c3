/*
 * Shows a confirmation popup for decomposing either a unit or an item, and the mode is fixed once
 * in Awake by whether the scene manager is in the UnitList state. Awake caches the child widgets
 * and builds five hidden result slots of the matching kind. OnFocus calls RefreshInfo, which fills
 * the labels and button from the selected unit or item and resets the layout to the confirmation
 * state. The caller must then use the CompleteDecompose overload that matches the mode, because
 * only that mode's slot array exists. That overload lays out the result slots and starts the
 * FrameWaitAbilityUp effect, and when the directing ends, OnFinishDirecting runs Complete, which
 * switches to the completion text and the OK button.
 */
using UnityEngine;
using System.Collections.Generic;
using JDataDefine;

public class PopupDecompose : GUIPage
{
	//
	// Fields
	//
	public UIButtonMessage m_uiBtnMsg;

	// string
	private string m_strUnitName = string.Empty;
	private string m_strItemName = string.Empty;

	// bool
	private bool bOpenUnit = false;

	// float
	private float m_fWidth = 190f;

	// label
	UILabel m_uiTitle;
	UILabel m_uiDesc;
	UILabel m_uiDescComplete;
	UILabel m_uiGuide;
	UILabel m_uiBtnLabel;

	// sprite
	UISprite m_uiMaterialBg;

	// texture
	UITexture m_uiBtnIcon;

	// frame
	FramePartySlot[] m_frmResultUnitSlot = null;
	FrameItemSlot[] m_frmResultItemSlot = null;
	public FramePartySlot m_frmUnitSlot = null;
	public FrameItemSlot m_frmItemSlot = null;
	public FrameWaitAbilityUp frmAbtUp = null;

	// button
	private GameObject m_objBtnOK = null;

	void Awake()
	{
		// Publishes this instance through the static Info.puDecompose field.
		Info.puDecompose = this;
		Transform title = transform.FindChild("Title");
		// If the Title child is missing, Awake stops here and every later field, including both
		// result-slot arrays, stays unset.
		if (title == null)
			return;
		m_uiTitle = Any.GetChild<UILabel>(title, "Label");
		m_uiDesc = Any.GetChild<UILabel>(transform, "Desc");
		m_uiDescComplete = Any.GetChild<UILabel>(transform, "DescComplete");

		Transform resultBg = transform.FindChild("ResultBg");
		if (resultBg == null)
			return;
		m_uiGuide = Any.GetChild<UILabel>(resultBg, "Label");

		m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "btnDecompose");
		m_uiBtnIcon = Any.GetChild<UITexture>(m_uiBtnMsg.transform, "Icon");
		m_uiBtnLabel = Any.GetChild<UILabel>(m_uiBtnMsg.transform, "Label");
		m_uiMaterialBg = Any.GetChild<UISprite>(transform, "ResultBg");
		m_frmUnitSlot = Any.GetChild<FramePartySlot>(transform, "FrameLineupSlot");
		m_frmItemSlot = Any.GetChild<FrameItemSlot>(transform, "FrameItemSlot");
		m_objBtnOK = transform.FindChild("btnOK").gameObject;
		frmAbtUp = GetComponent<FrameWaitAbilityUp>();

		// The mode is read only here, so changing scene state later does not switch the popup
		// between unit and item layout.
		bOpenUnit = SceneSys.SceneMgr.single.IsState(SceneSys.SceneMgr.EState.UnitList) ? true : false;

		if (bOpenUnit == true)
		{
			// Five slots are built, and CompleteDecompose reads all five by index, so this length
			// must stay at least five.
			m_frmResultUnitSlot = new FramePartySlot[5]; 
			for (int i = 0; i < m_frmResultUnitSlot.Length; ++i)
			{
				m_frmResultUnitSlot[i] = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
				m_frmResultUnitSlot[i].transform.parent = this.transform;
				m_frmResultUnitSlot[i].transform.localScale = new Vector3(1, 1, 1);
				m_frmResultUnitSlot[i].transform.localPosition = new Vector3(0f, 0f, 0f);
				m_frmResultUnitSlot[i].name = "resultSlot" + i;
				m_frmResultUnitSlot[i].gameObject.SetActive(false);
				// Depths step by six (slot 0 at 2, slot 1 at 8, up to slot 4 at 26), so later
				// slots draw above earlier ones where they overlap.
				m_frmResultUnitSlot[i].SetDepth(2 + (6 * i));
			}
		}
		else
		{
			m_frmResultItemSlot = new FrameItemSlot[5];
			for (int i = 0; i < m_frmResultItemSlot.Length; ++i)
			{
				m_frmResultItemSlot[i] = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
				m_frmResultItemSlot[i].transform.parent = this.transform;
				m_frmResultItemSlot[i].transform.localScale = new Vector3(1, 1, 1);
				m_frmResultItemSlot[i].transform.localPosition = new Vector3(0f, 0f, 0f);
				m_frmResultItemSlot[i].name = "resultSlot" + i;
				m_frmResultItemSlot[i].gameObject.SetActive(false);
				m_frmResultItemSlot[i].SetDepth(2 + (6 * i));
			}
		}
	}

	public override void OnFocus()
	{
		base.OnFocus();

		RefreshInfo();
	}

	public override void OnFinishDirecting()
	{
		base.OnFinishDirecting();

		Complete();
	}

	/// <summary>
	/// If nothing is selected, or the UID is not in the account dictionary, the description stays
	/// empty and the source slot is left as it was, but the title, guide and button are still set.
	/// </summary>
	void RefreshInfo()
	{
		// frame
		m_frmUnitSlot.gameObject.SetActive(bOpenUnit);
		m_frmItemSlot.gameObject.SetActive(!bOpenUnit);

		// string
		string strTitle = string.Empty;
		string strDesc = string.Empty;
		string strGuide = string.Empty;
		string strBtnLabel = string.Empty;
		string strEvent = string.Empty;
		string strIconName = string.Empty;

		// label
		if (bOpenUnit == true)
		{
			if (Info._selectedUnit != null)
			{
				long lUID = Info._selectedUnitUID;
				JClass.JUnitInfo jUnit;
				if (Info.jAccountInfo.m_dictUnit.TryGetValue(lUID, out jUnit) == true)
				{
					JDict.JDictUnitInfo target = JData.GetUnitInfo(jUnit.m_sUnitID);
					if (target != null)
					{
						strDesc = Strings.GetSTR("UI0821", target.m_strName);
						// The name is stored for Complete, which builds the finished message after
						// the effect ends.
						m_strUnitName = target.m_strName;
					}

					m_frmUnitSlot.name = "{index:" + 0 + "}";
					m_frmUnitSlot.slotState = FramePartySlot.EState.eColliderOff;
					m_frmUnitSlot.Init(0, -1);
					m_frmUnitSlot.SetUnit(lUID);
				}
			}

			strTitle = Strings.GetSTR("UI0015") + Strings.GetSTR("UI0816");
			strGuide = Strings.GetSTR("UI0817");
			strBtnLabel = Strings.GetSTR("UI0816");
			strEvent = "unit_decompose_confirm";
			strIconName = "IconUnitDecompose";

			// Hides the result slots left over from an earlier decomposition so that only the
			// source slot shows before confirming.
			for (int i = 0; i < m_frmResultUnitSlot.Length; ++i)
				m_frmResultUnitSlot[i].gameObject.SetActive(false);
		}
		else
		{
			if (Info._selectedItem != null)
			{
				long lItemUID = Info._selectedItemUID;

				JClass.JItemInfo jItem;
				if (Info.jAccountInfo.m_dictItem.TryGetValue(lItemUID, out jItem) == true)
				{
					JDict.JDictItemInfo target = JData.Item.GetItemInfo(jItem.m_sItemID);
					if (target != null)
					{
						strDesc = Strings.GetSTR("UI0822", target.m_strName);
						m_strItemName = target.m_strName;
					}

					m_frmItemSlot.DisableEquip();
					m_frmItemSlot.m_bIsInven = false;
					m_frmItemSlot.m_bColliderOff = true;
					m_frmItemSlot.SetItem(lItemUID);
				}
			}

			strTitle = Strings.GetSTR("UI0013") + Strings.GetSTR("UI0815");
			strGuide = Strings.GetSTR("UI0818");
			strBtnLabel = Strings.GetSTR("UI0815");
			strEvent = "item_decompose_confirm";
			strIconName = "IconItemDecompose";

			for (int i = 0; i < m_frmResultItemSlot.Length; ++i)
				m_frmResultItemSlot[i].gameObject.SetActive(false);
		}

		// title
		m_uiTitle.text = strTitle;
		m_uiDesc.text = strDesc;
		m_uiGuide.text = strGuide;
		m_uiBtnLabel.text = strBtnLabel;

		// texture
		m_uiBtnIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		m_uiBtnIcon.material.mainTexture = ContainerSys.UITexContainer.single.GetTex(strIconName);
		m_uiBtnIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(strIconName);

		// button
		m_uiBtnMsg.SetEventKey(strEvent);

		// gameObject
		m_uiDesc.gameObject.SetActive(true);
		m_uiDescComplete.gameObject.SetActive(false);
		m_uiGuide.gameObject.SetActive(true);
		m_uiBtnMsg.gameObject.SetActive(true);
		// Re-enables the button, which CompleteDecompose disabled while the effect played.
		m_uiBtnMsg.ButtonEnable(true);
		m_objBtnOK.SetActive(false);
	}

	// 분해 정보 갱신
	// 유닛
	public void CompleteDecompose(List<JClass.JUnitInfo> listUnit)
	{
		// An empty result list returns before any slot or button changes, so the popup stays in
		// its confirmation state and the effect never starts.
		if (listUnit.Count == 0)
			return;

		// Places the first slot half a slot width in from the left edge of the background; with a
		// width of 600 this gives -300 + 95 = -205.
		float startX = (-1 * m_uiMaterialBg.width / 2) + m_fWidth / 2;
		float limit = m_fWidth;
		int _iCount = listUnit.Count;

		if (_iCount > 3)
		{
			// Shrinks the spacing so that the last slot stays 2 × m_fWidth from the first: 4
			// results give 190 − 190·1/3 ≈ 126.7, and 5 results give 190 − 190·2/4 = 95, so both
			// end at 380, the same as 3 results at 190 spacing.
			limit = m_fWidth - (m_fWidth * (_iCount - 3) / ((_iCount - 1)));
		}
		// Indices past the count get UID −1. The positioning loop below indexes slots by count, so
		// the list may hold at most five entries.
		for (int i = 0; i < 5; ++i)
		{
			long uid = i < _iCount ? listUnit[i].m_nUnitUID : -1;

			// A slot is reassigned only when its UID changes, and a newly filled slot gets full
			// alpha. Slots given −1 are not hidden here; RefreshInfo hid them earlier.
			if (m_frmResultUnitSlot[i].GetUnitUID() != uid)
			{
				m_frmResultUnitSlot[i].SetUnit(uid);
				if (uid != -1)
					m_frmResultUnitSlot[i].GetComponent<UIWidget>().alpha = 1f;
			}
				
			if (uid != -1 && m_frmResultUnitSlot[i].gameObject.activeSelf == false)
				m_frmResultUnitSlot[i].gameObject.SetActive(true);
		}

		// Only the first _iCount entries are filled, and that count is passed along with the
		// array.
		Transform[] parents = new Transform[5];

		for (int i = 0; i < _iCount; ++i)
		{
			parents[i] = m_frmResultUnitSlot[i].transform;
			// Every slot shares the background's vertical position, so the results form one row.
			parents[i].transform.localPosition = new Vector3(startX + (limit * i), m_uiMaterialBg.transform.localPosition.y, 0f);
		}

		m_uiGuide.gameObject.SetActive(false);
		// The button is disabled during the effect; Complete re-enables it and then hides it
		// behind the OK button.
		m_uiBtnMsg.ButtonEnable(false);

		// The effect runs from the popup's source unit slot out to each placed result slot.
		frmAbtUp.SetupReverseMultiShot(m_frmUnitSlot.transform, parents, _iCount);
		frmAbtUp.Play();
		frmAbtUp.get_result = true;
	}

	// 아이템
	public void CompleteDecompose(List<JClass.JItemInfo> listItem)
	{
		// This works the same way as the unit overload but uses the item result slots, compares
		// them by itemUID, and starts the effect from the item source slot.
		if (listItem.Count == 0)
			return;

		float startX = (-1 * m_uiMaterialBg.width / 2) + m_fWidth / 2;
		float limit = m_fWidth;
		int _iCount = listItem.Count;

		if (_iCount > 3)
		{
			// Gives the same spacing as the unit case: 5 results give a spacing of 95, and the
			// last slot ends 380 from the first.
			limit = m_fWidth - (m_fWidth * (_iCount - 3) / ((_iCount - 1)));
		}
		for (int i = 0; i < 5; ++i)
		{
			long uid = i < _iCount ? listItem[i].m_nItemUID : -1;

			if (m_frmResultItemSlot[i].itemUID != uid)
			{
				m_frmResultItemSlot[i].SetItem(uid);
				if (uid != -1)
					m_frmResultItemSlot[i].GetComponent<UIWidget>().alpha = 1f;
			}
				
			if (uid != -1 && m_frmResultItemSlot[i].gameObject.activeSelf == false)
				m_frmResultItemSlot[i].gameObject.SetActive(true);
		}

		Transform[] parents = new Transform[5];

		for (int i = 0; i < _iCount; ++i)
		{
			parents[i] = m_frmResultItemSlot[i].transform;
			parents[i].transform.localPosition = new Vector3(startX + (limit * i), m_uiMaterialBg.transform.localPosition.y, 0f);
		}

		m_uiGuide.gameObject.SetActive(false);
		m_uiBtnMsg.ButtonEnable(false);

		frmAbtUp.SetupReverseMultiShot(m_frmItemSlot.transform, parents, _iCount);
		frmAbtUp.Play();
		frmAbtUp.get_result = true;
	}

	/// <summary>
	/// Runs after the effect's directing ends. It uses the name stored by the last RefreshInfo,
	/// which is empty or stale if the lookup failed.
	/// </summary>
	private void Complete()
	{
		string strLbl = string.Empty;

		if (bOpenUnit == true)
		{
			strLbl = Strings.GetSTR("UI0819", m_strUnitName);
		}
		else
		{
			strLbl = Strings.GetSTR("UI0820", m_strItemName);
		}

		m_uiDescComplete.text = strLbl;

		m_uiDesc.gameObject.SetActive(false);
		m_uiDescComplete.gameObject.SetActive(true);
		m_uiBtnMsg.ButtonEnable(true);
		m_uiBtnMsg.gameObject.SetActive(false);
		m_objBtnOK.SetActive(true);

		// Hides both source slots so that only the result slots and the completion text remain.
		m_frmUnitSlot.gameObject.SetActive(false);
		m_frmItemSlot.gameObject.SetActive(false);

		ContainerSys.SoundContainer.single.Play("equip");
	}
}
