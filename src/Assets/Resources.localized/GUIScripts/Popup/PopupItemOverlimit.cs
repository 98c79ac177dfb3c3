/*
 * Runs the item overlimit popup. Awake builds an inventory list filtered for overlimit, adds a
 * target slot on the left and a material slot on the right, registers the page in Info and passes
 * both slot transforms to FrameWaitAbilityUp. The chosen items live in shared Info fields, and
 * RefreshItemOverlimit copies them into the slots and reloads the list.
 */
using EffectSys;
using JClass;
using UnityEngine;

public class PopupItemOverlimit : GUIPage
{
	FrameItemSlot m_uiTargetItem;
	FrameItemSlot m_uiMaterialItem;

	public FrameWaitAbilityUp frmAbtUp;

	ItemInvenList m_itemInvenList;
	public UIButtonMessage btnOver;

	public void Awake()
	{
		{
			m_itemInvenList = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("ItemInvenList")).GetComponent<ItemInvenList>();
			m_itemInvenList.transform.parent = this.transform;
			m_itemInvenList.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			m_itemInvenList.transform.localPosition = new Vector3(340.0f, -35.0f, 0.0f);
			m_itemInvenList.eFilter = ItemInvenList.EFilterType.eOverlimit;
			m_itemInvenList.m_bHideEmpty = true;
		}

		Transform OverlimitList = transform.FindChild("OverlimitList");

		btnOver = Any.GetChild<UIButtonMessage>(OverlimitList, "btnOverlimit");

		m_uiTargetItem = NGUITools.AddChild(OverlimitList.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
		m_uiTargetItem.transform.localPosition = new Vector3(-150.0f, 130.0f, 0.0f);
		// Clicks on the target slot are turned off, so only the material slot responds.
		m_uiTargetItem.GetComponent<UIButtonMessage>().enabled = false;

		m_uiMaterialItem = NGUITools.AddChild(OverlimitList.gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
		m_uiMaterialItem.transform.localPosition = new Vector3(150.0f, 130.0f, 0.0f);

		Info.puItemOver = this;
		frmAbtUp = GetComponent<FrameWaitAbilityUp>();

		frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.ItemOver, m_uiTargetItem.transform, m_uiMaterialItem.transform);
	}

	public override void OnFocus()
	{
		base.OnFocus();

		// Clearing the material before the refresh makes a material left from an earlier visit
		// show as removed and play "dequip".
		ResetSelect();
		RefreshItemOverlimit();
		ChangeState(FrameItemSlot.EState.eItemOverlimit);
	}

	public override void OnClose()
	{
		base.OnClose();
		Info.matItemUID = -1;
	}

	public override void OnFinishDirecting()
	{
		base.OnFinishDirecting();
		RefreshItemOverlimit();
	}

	/// <summary>
	/// Last material UID that RefreshItemOverlimit saw, with -1 meaning none. A sound plays only
	/// when Info.matItemUID differs from it, so repeated refreshes stay silent.
	/// </summary>
	private long uidPrev = -1;
	public void ResetSelect()
	{
		Info.matItemUID = -1;
	}

	public void RefreshItemOverlimit()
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
					// Turning the component off and on restarts its effect under the new name.
					ef.enabled = false;
					ef.enabled = true;
				}
			}
			else {
				ContainerSys.SoundContainer.single.Play("dequip");
			}

			uidPrev = Info.matItemUID;
		}

		// The target slot is updated only while an item is selected; otherwise this call leaves it
		// as it was.
		if (Info._selectedItem != null)
		{
			m_uiTargetItem.SetItem(Info._selectedItemUID);
		}
		m_uiMaterialItem.SetItem(Info.matItemUID);

		m_itemInvenList.RefreshAll();
	}



	public void ChangeState( FrameItemSlot.EState eNewState )
	{
		Info.m_eItemSlotState = eNewState;
	}
}
