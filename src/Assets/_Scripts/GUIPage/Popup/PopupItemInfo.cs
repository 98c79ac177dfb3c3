/*
 * Shows the selected item's grade, name with upgrade level, description, equipped mark and
 * overlimit state, and decides which action buttons are shown and enabled. All of it reads
 * Info._selectedItemUID when the page gains focus. OnFocus fills the display and then calls
 * SetButtonDisable. BtnEvolution opens PopupItemEvolution for unequipped items.
 */
using UnityEngine;
using ContainerSys;
using EventSys;
using JNetSys;

public class PopupItemInfo : GUIPageTiny 
{
  UIButtonMessage m_uiLevelup;
  UIButtonMessage m_uiUpgrade;
  UIButtonMessage m_uiEvolution;
  UIButtonMessage m_uiOverlimit;
  UIButtonMessage m_uiEquipIn;
  UIButtonMessage m_uiEquipOut;

  GUIGradeSprite m_uiGrade;
  UILabel m_uiItemName;

  UILabel m_uiInfo;
  UILabel m_uiEquiped;

  UILabel m_uiOverlimitInfo;

  FrameItemSlot frmItemSlot;

  public void Awake()
  {
    m_uiUpgrade = Any.GetChild<UIButtonMessage>(transform, "btnUpgrade");
    m_uiEvolution = Any.GetChild<UIButtonMessage>(transform, "btnEvolution");
    m_uiOverlimit = Any.GetChild<UIButtonMessage>(transform, "btnOverlimit");
    m_uiEquipIn = Any.GetChild<UIButtonMessage>(transform, "btnEquipIn");
    m_uiEquipOut = Any.GetChild<UIButtonMessage>(transform, "btnEquipOut");            

    Transform trsTitle = transform.FindChild("Title");
    m_uiItemName = Any.GetChild<UILabel>(trsTitle, "Name");
    m_uiGrade = Any.GetChild<GUIGradeSprite>(trsTitle, "grade");

    Transform trsInfo = transform.FindChild("Info");
    m_uiInfo = Any.GetChild<UILabel>(trsInfo, "Effect");
    m_uiEquiped = Any.GetChild<UILabel>( trsInfo, "Equiped" );
    m_uiOverlimitInfo = Any.GetChild<UILabel>( trsInfo, "overlimit" );
    
    Transform trsSlot = trsInfo.FindChild("Slot");
    // The slot is for display only: equipping is disabled, it is not an inventory slot, and its
    // collider is off.
    GameObject objSlot = GUIMgr.single.Create(GUIContainer.single.GetGUI("FrameItemSlot"));
    objSlot.transform.parent = trsSlot;
    objSlot.transform.localScale = Vector3.one;
    objSlot.transform.localPosition = Vector3.zero;

    frmItemSlot = objSlot.GetComponent<FrameItemSlot>();
    frmItemSlot.DisableEquip();
    frmItemSlot.m_bIsInven = false;
    frmItemSlot.m_bColliderOff = true;
  }

  public override void OnFocus()
  {
    base.OnFocus();

    // With nothing selected the popup logs a warning and closes itself.
    if (Info._selectedItem == null)
    {
      Debug.LogWarning("Not exist selected Unit!!!");
      new EventKey() { key = "popup_close" }.Run();
      return;
    }

    if (Info.IsEquipItem(Info._selectedItemUID))
    {
      m_uiEquiped.gameObject.SetActive(true);
    }
    else if (m_uiEquiped.gameObject.activeSelf)
    {
      m_uiEquiped.gameObject.SetActive(false);
    }

    JClass.JItemInfo item = new JClass.JItemInfo();
    if (Info.ItemGetInfo(Info._selectedItemUID, out item))
    {
      JDict.JDictItemInfo iteminfo = JData.Item.GetItemInfo(item.m_sItemID);
      if (iteminfo != null)
      {
        frmItemSlot.SetItem(Info._selectedItemUID);

        m_uiGrade.SetGrade(iteminfo.m_byGrade);

        string plusName = string.Empty;
        // The upgrade level prefixes the name, e.g. level 3 puts "+3 " before it; level 0 adds
        // nothing.
        if (item.m_byUpgLv > 0)
          plusName = "+" + item.m_byUpgLv + " ";
        m_uiItemName.text = plusName + iteminfo.m_strName;

        // Items with the only-upgrade flag show the fixed UI0553 text instead of their generated
        // description.
        if (iteminfo.m_bOnlyUpg)
        {
          m_uiInfo.text = Strings.GetSTR("UI0553");
        }
        else
        {
          m_uiInfo.text = JData.GetItemDesc(item);
        }
      }
      // Runs whenever the item exists, even if its dictionary entry is missing, and shows the
      // current overlimit together with JData.Unit.GetMaxUpgrade for that value.
      m_uiOverlimitInfo.text = Strings.GetSTR("UI0716", item.m_byOverLimit.ToString(), JData.Unit.GetMaxUpgrade(item.m_byOverLimit).ToString());
    }
    else
    {
      Debug.LogError("Cannot found ItemInfo");
    }
    SetButtonDisable();
  }

  public override void OnEscapeKey() 
  {
    // Clears the selection before the base handler runs.
    InitSelectItem(); 
    base.OnEscapeKey();
  }

  public void BtnEvolution()
  {
    // Equipped items only get a message box here; the evolution popup is not opened.
    if (Info.IsEquipItem(Info._selectedItemUID))
    {
      SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0233"));
    }
    else
    {
      EventKey ek = new EventKey();
      ek.key = "popup_open";
      ek.cmds = new string[1] { "PopupItemEvolution" };
      ek.Run(m_uiEvolution.transform);
    }
  }

  /// <summary>
  /// With _selectedItem null, this page's OnFocus closes it.
  /// </summary>
  public void InitSelectItem()
  {
    Info._selectedItem = null;
    Info.m_eItemSlotState = FrameItemSlot.EState.eNormal;
  }

  public void SetButtonDisable()
  {
    bool bIsOnlyUpgrade = false;
    JClass.JItemInfo item = new JClass.JItemInfo();
    if (Info.ItemGetInfo(Info._selectedItemUID, out item))
    {
      JDict.JDictItemInfo itemInfo = JData.Item.GetItemInfo(item.m_sItemID);
      if (itemInfo != null && itemInfo.m_bOnlyUpg)
        bIsOnlyUpgrade = true;
    }

    // For an unequipped item the equip-in button is shown, but disabled for only-upgrade items; in
    // the else branch bIsOnlyUpgrade is always false, so the button is shown and enabled.
    if (false == Info.IsEquipItem(Info._selectedItemUID))
    {
      if (bIsOnlyUpgrade)
      {
        m_uiEquipIn.gameObject.SetActive(true);
        m_uiEquipIn.ButtonEnable(false);
      }
      else
      {
        m_uiEquipIn.gameObject.SetActive(!bIsOnlyUpgrade);
        m_uiEquipIn.ButtonEnable(!bIsOnlyUpgrade);      
      }
      m_uiEquipOut.gameObject.SetActive(false);
    }
    else
    {
      // For an equipped item only the equip-out button is shown.
      m_uiEquipIn.gameObject.SetActive(false);
      m_uiEquipOut.gameObject.SetActive(true);
    }

    // ItemCheckEnable returns a bit mask of the requested checks; each button is enabled only when
    // its bit is set and the item is not only-upgrade, e.g. a mask holding Upgrade alone enables
    // just the upgrade button.
    int nEnableChkFlag = Info.ItemCheckEnable(Info._selectedItemUID, EChkFlag.Upgrade | EChkFlag.Evolution | EChkFlag.Overlimit);
    m_uiUpgrade.ButtonEnable(!bIsOnlyUpgrade && (nEnableChkFlag & EChkFlag.Upgrade) != 0);
    m_uiEvolution.ButtonEnable(!bIsOnlyUpgrade && (nEnableChkFlag & EChkFlag.Evolution) != 0);
    m_uiOverlimit.ButtonEnable(!bIsOnlyUpgrade && (nEnableChkFlag & EChkFlag.Overlimit) != 0);
  }
}
