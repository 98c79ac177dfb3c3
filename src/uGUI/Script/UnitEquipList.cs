/*
 * Builds one equip-list row from three child widgets: a unit slot and two item slots. It keeps the
 * unit, weapon and accessory UIDs it last showed, so a repeat call with the same UID only
 * refreshes or does nothing. Awake must run before any setter, because the setters use the slots
 * it creates.
 */
using UnityEngine;

public class UnitEquipListItem : Frame
{
	public void Awake()
	{
		// Each child is drawn one depth above this row's sprite so it appears on top. The unit
		// slot starts with colliders off, so it does not take clicks.
		m_uiUnit	= NGUITools.AddChild(gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot")).GetComponent<FramePartySlot>();
		m_uiUnit.transform.localPosition = new Vector3(-170.0f, 0.0f, 0.0f);
		m_uiUnit.SetDepth(GetComponent<UISprite>().depth + 1);
		m_uiUnit.slotState = FramePartySlot.EState.eColliderOff;

		m_uiWeapon	= NGUITools.AddChild(gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
		m_uiWeapon.transform.localPosition = new Vector3(2.0f, 0.0f, 0.0f);
		m_uiWeapon.SetDepth(GetComponent<UISprite>().depth + 1);
		m_uiWeapon.Init(0, -1, -1);
		m_uiWeapon.m_bIsEquipSlot = true;

		m_uiAccessory	= NGUITools.AddChild(gameObject, ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
		m_uiAccessory.transform.localPosition = new Vector3(169.0f, 0.0f, 0.0f);
		m_uiAccessory.SetDepth(GetComponent<UISprite>().depth + 1);
		m_uiAccessory.Init(1, -1, -1);
		m_uiAccessory.m_bIsEquipSlot = true;

		// The cached UIDs already start at -1, so these calls take the same-UID branches: SetUnit
		// does nothing, while SetWeapon and SetAccessory only refresh their empty slots.
		SetUnit(-1);
		SetWeapon(-1);
		SetAccessory(-1);
	}

	// 액션

	public void SetWeapon(long nWeaponUID)
	{
		// A changed UID reloads the slot. The same UID only redraws it, which picks up changes to
		// the item it already holds.
		if (m_nWeaponUID != nWeaponUID)
		{
			m_uiWeapon.SetItem(nWeaponUID);
			m_nWeaponUID = nWeaponUID;
		}
		else
		{
			m_uiWeapon.RefreshSlot();
		}
	}

	public void SetAccessory(long nAccessoryUID)
	{
		if (m_nAccessoryUID != nAccessoryUID)
		{
			m_uiAccessory.SetItem(nAccessoryUID);
			m_nAccessoryUID = nAccessoryUID;
		}
		else
		{
			m_uiAccessory.RefreshSlot();
		}
	}

	public void SetUnit(long nUnitUID)
	{
		// A new unit is also passed to both item slots. Calling again with the current UID does
		// nothing, not even a refresh.
		if (m_nUnitUID != nUnitUID)
		{
			m_uiUnit.slotState = FramePartySlot.EState.eColliderOff;
			m_uiUnit.SetUnit(nUnitUID);
			m_uiWeapon.SetUnit(nUnitUID);
			m_uiAccessory.SetUnit(nUnitUID);
			m_nUnitUID = nUnitUID;
		}
	}

	public void SetScrollView(UIScrollView scrollView)
	{
		// Each call adds another UIDragScrollView, so this is meant to be called once per row.
		m_uiUnit.gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
		m_uiWeapon.gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
		m_uiAccessory.gameObject.AddComponent<UIDragScrollView>().scrollView = scrollView;
	}

	public void SetState(FrameItemSlot.EState eNewState)
	{
		// This writes a shared value in Info rather than anything held by this row.
		Info.m_eItemSlotState = eNewState;
	}

    public void PlayEquipEffect(long nItemUID, string eff_name)
    {
        EffectSys.EffGUICreator eff_gui = null;

        // The accessory is checked before the weapon, so a UID matching both plays on the
        // accessory slot. A UID matching neither plays nothing.
        if (m_nAccessoryUID == nItemUID)
        {
            eff_gui = m_uiAccessory.GetComponent<EffectSys.EffGUICreator>();
        } else if (m_nWeaponUID == nItemUID)
        {
            eff_gui = m_uiWeapon.GetComponent<EffectSys.EffGUICreator>();
        } else {
            return;
        }

        if (eff_gui)
        {
            eff_gui.eff_name = eff_name;
            // Disabling and then enabling the component makes Unity run OnDisable and OnEnable
            // again, so the creator fires with the name just set.
            eff_gui.enabled = false;
            eff_gui.enabled = true;
            // The name is cleared once the toggle has run.
            eff_gui.eff_name = string.Empty;
        }
    }
	// 내부 변수

	private FramePartySlot	m_uiUnit;
	private FrameItemSlot	m_uiWeapon;
	private FrameItemSlot	m_uiAccessory;

	/// <summary>
	/// A value of -1 means the slot is empty, and it matches what Awake passes to the setters.
	/// </summary>
	private long			m_nUnitUID			= -1;
	private long			m_nWeaponUID		= -1;
	private long			m_nAccessoryUID		= -1;
}
