/*
 * Runs the item upgrade popup with the same target and material slots as the overlimit popup, plus
 * labels for success chance, gold cost and a stat preview. Selections come from Info.
 * RefreshItemUpgrade updates the slots and the list, then builds the label text from the item data
 * tables. Awake ends with a refresh, so the labels are filled once before the first focus.
 */
using EffectSys;
using JClass;
using System;
using System.Linq;
using UnityEngine;

public class PopupItemUpgrade : GUIPage
{
	FrameItemSlot m_uiTargetItem;
	FrameItemSlot m_uiMaterialItem;

	public FrameWaitAbilityUp frmAbtUp;

	ItemInvenList m_itemInvenList;
	UILabel m_uiInformation;
	UILabel m_uiGoldneed;
	UILabel m_uiInfoStatic;

	public UIButtonMessage btnUpg;

	public void Awake()
	{
		{
			m_itemInvenList = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("ItemInvenList")).GetComponent<ItemInvenList>();
			m_itemInvenList.transform.parent = this.transform;
			m_itemInvenList.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			m_itemInvenList.transform.localPosition = new Vector3(340.0f, -35.0f, 0.0f);
			m_itemInvenList.eFilter = ItemInvenList.EFilterType.eUpgrade;
			m_itemInvenList.m_bHideEmpty = true;
			m_itemInvenList.activeSortButton = true;
		}

		Transform ItemUpgradeList = transform.FindChild("ItemUpgradeList");

		btnUpg = Any.GetChild<UIButtonMessage>(ItemUpgradeList, "btnUpgrade");

		m_uiTargetItem = NGUITools.AddChild(ItemUpgradeList.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
		m_uiTargetItem.transform.localPosition = new Vector3(-150.0f, 140.0f, 0.0f);

		// Each slot widget gets a depth one above this panel's depth value.
		m_uiTargetItem.GetComponent<UIWidget>().depth = GetComponent<UIPanel>().depth + 1;
		m_uiTargetItem.GetComponent<UIButtonMessage>().enabled = false;

		m_uiMaterialItem = NGUITools.AddChild(ItemUpgradeList.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
		m_uiMaterialItem.transform.localPosition = new Vector3(150.0f, 140.0f, 0.0f);
		m_uiMaterialItem.GetComponent<UIWidget>().depth = GetComponent<UIPanel>().depth + 1;

		m_uiInformation = Any.GetChild<UILabel>(ItemUpgradeList, "information");

		m_uiGoldneed = Any.GetChild<UILabel>(ItemUpgradeList, "needgold");

		m_uiInfoStatic = Any.GetChild<UILabel>(ItemUpgradeList, "InfoStatic");



		Info.puItemUpg = this;
		frmAbtUp = GetComponent<FrameWaitAbilityUp>();

		frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.ItemUpg, m_uiTargetItem.transform, m_uiMaterialItem.transform);

		// This call has to come after the label lookups above, because the refresh writes to all
		// three labels.
		RefreshItemUpgrade();
	}

	public override void OnFocus()
	{
		base.OnFocus();
		ResetSelect();
		RefreshItemUpgrade();
		ChangeState(FrameItemSlot.EState.eItemUpgrade);
	}

	public void ResetSelect()
	{
		Info.matItemUID = -1;
	}

	public override void OnClose()
	{
		base.OnClose();
		Info.matItemUID = -1;
	}

	public override void OnFinishDirecting()
	{
		base.OnFinishDirecting();
		if (m_uiMaterialItem != null)
		{
			// Only the material slot is reloaded here; the labels and the list stay as the last
			// refresh left them.
			m_uiMaterialItem.SetItem(Info.matItemUID);
		}
	}

	/// <summary>
	/// Material UID seen by the previous refresh. A change to a UID plays "equip", and a change
	/// back to -1 plays "dequip".
	/// </summary>
	private long uidPrev = -1;
	public void RefreshItemUpgrade()
	{
		if (uidPrev != Info.matItemUID)
		{
			if (Info.matItemUID != -1)
			{
				ContainerSys.SoundContainer.single.Play("equip");
				var ef = m_uiMaterialItem.GetComponent<EffGUICreator>();
				if (ef != null)
				{
					ef.eff_name = "clickenter";
					ef.enabled = false;
					ef.enabled = true;
				}
			}
			else
			{
				ContainerSys.SoundContainer.single.Play("dequip");
			}

			uidPrev = Info.matItemUID;
		}

		if ( Info._selectedItem != null && m_uiTargetItem != null)
		{
			m_uiTargetItem.SetItem(Info._selectedItemUID);
		}

		if (m_uiMaterialItem != null)
		{
			m_uiMaterialItem.SetItem(Info.matItemUID);
		}

		m_itemInvenList.RefreshAll();

		float fNewSuccessProb = 0.0f;
		float fBonus = 0.0f;

		JItemInfo JBaseItem = new JItemInfo();
		bool bSelectedItem = false;

		// The chance needs both the target and the material, while the bonus needs only the
		// target. With no target, both figures show as 0%.
		if (Info.ItemGetInfo(m_uiTargetItem.itemUID, out JBaseItem))
		{
			JItemInfo JMatItem = new JItemInfo();
			if (Info.ItemGetInfo(m_uiMaterialItem.itemUID, out JMatItem) == true)
			{
				if (JData.Item.GetItemUpgradeProb(JBaseItem.m_sItemID, JMatItem.m_sItemID, JBaseItem.m_fUpgFailBonus, ref fNewSuccessProb) == true)
				{
					// The looked-up chance has the base item's fail bonus taken off and is floored
					// at 0, so the bonus can be listed as a separate term. For example, 0.45 with
					// a 0.10 bonus shows 35% + 10%, and 0.05 with a 0.10 bonus shows 0% + 10%.
					fNewSuccessProb = Mathf.Max(fNewSuccessProb - JBaseItem.m_fUpgFailBonus, 0.0f);
				}
				bSelectedItem = true;
			}
			fBonus = JBaseItem.m_fUpgFailBonus;
		}

		// The format "##0.#" keeps at most one decimal, so 0.1234 becomes "12.3" and 0.35 becomes
		// "35". The colour tags are NGUI markup: yellow for the chance and green for the bonus.
		var info = "[ffff00]" + Strings.GetSTR("UI0059") + " " + (fNewSuccessProb * 100.0f).ToString("##0.#") + "%[-] [00ff00]+ " + Strings.GetSTR("UI0060") + " " + (fBonus * 100.0f).ToString("##0.#") + "%[-]";
		m_uiInformation.text = info;


		int iNeedGold = 0;
	
		JDict.JDictItemInfo dictItemInfo = JData.Item.GetItemInfo(JBaseItem.m_sItemID);

		if (dictItemInfo != null)
		{
			// The gold cost depends on the item's grade and its current upgrade level.
			iNeedGold = JData.Item.GetItemUpgradeUseGold(dictItemInfo.m_byGrade, JBaseItem.m_byUpgLv);
			m_uiGoldneed.text = Strings.GetSTR("UI0207") +" " + iNeedGold + "G";

			if (bSelectedItem == true)
			{
				string str = JData.GetItemDesc(JBaseItem);

				string[] arr = str.Split('\n');

				string info2 = string.Empty;

				// This is the ability value at the next upgrade level, taken as a magnitude. A
				// preview line is added only when the value is above zero and the description has
				// that line.
				float baseEf1 = System.Math.Abs( JData.Item.CalcItemAbility(dictItemInfo.m_jEffect1.m_nType, JBaseItem.m_fValue1, dictItemInfo.m_byGrade, (byte)(JBaseItem.m_byUpgLv + 1)));
				if (arr.Length >= 1 && baseEf1 > 0)
				{
					info2 += arr[0] + " ▶ " + JData.GetEffectValDesc(dictItemInfo.m_jEffect1.m_nType, baseEf1) + ((baseEf1 > 0) ? Strings.GetSTR("UI0147") : Strings.GetSTR("UI0148"));
				}

				float baseEf2 = System.Math.Abs(JData.Item.CalcItemAbility(dictItemInfo.m_jEffect2.m_nType, JBaseItem.m_fValue2, dictItemInfo.m_byGrade, (byte)(JBaseItem.m_byUpgLv + 1)));
				if (arr.Length >= 2 && baseEf2 > 0)
				{
					info2 += "\n" + arr[1] + " ▶ " + JData.GetEffectValDesc(dictItemInfo.m_jEffect2.m_nType, baseEf2) + ((baseEf2 > 0) ? Strings.GetSTR("UI0147") : Strings.GetSTR("UI0148"));
				}

				m_uiInfoStatic.text = info2;
			}
			else
			{
				// With no material chosen, the preview area shows a fixed prompt string instead.
				m_uiInfoStatic.text = Strings.GetSTR("UI0229");

			}
		}
	}

	public void ChangeState(FrameItemSlot.EState eNewState)
	{
		Info.m_eItemSlotState = eNewState;
	}
}
