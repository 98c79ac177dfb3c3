/*
 * Runs the item evolution screen: two material slots, an evolution-filtered inventory list and a
 * stone selector. The chosen materials, stone attribute and slot state live in shared Info fields.
 * RefreshItemEvolution copies them into the slots before RefreshInfoLabel recomputes the stone
 * cost label. OnFocus seeds the first material from the selected item, and OnClose resets all of
 * these fields.
 */
using UnityEngine;
using ContainerSys;
using EventSys;
using JNetSys;

/// <summary>
/// 아이템 진화패널
/// </summary>

public class PopupItemEvolution : GUIPage 
{  
  FrameItemSlot m_uiMaterial1;
  FrameItemSlot m_uiMaterial2;

  public FrameWaitAbilityUp frmAbtUp;

  ItemInvenList m_itemInvenList;

  UISprite m_uiStoneType;
  UILabel m_uiStoneInfo;
  UILabel m_uiStoneCnt;

  public UIButtonMessage btnEvol;

  long uidPrev = -1;

  public void Awake()
  {
    // The inventory list is built in code, lists only items the eEvolution filter allows, and
    // hides empty cells.
    m_itemInvenList = GUIMgr.single.Create(GUIContainer.single.GetGUI("ItemInvenList")).GetComponent<ItemInvenList>();
    m_itemInvenList.transform.parent = transform;
    m_itemInvenList.transform.localScale = new Vector3(1f, 1f, 1f);
    m_itemInvenList.transform.localPosition = new Vector3(340f, -35f, 0f);
    m_itemInvenList.eFilter = ItemInvenList.EFilterType.eEvolution;
    m_itemInvenList.m_bHideEmpty = true;

    Transform trsEvol = transform.FindChild("ItemEvolutionList");
    btnEvol = Any.GetChild<UIButtonMessage>(trsEvol, "btnEvolution");
    
    m_uiMaterial1 = NGUITools.AddChild(trsEvol.gameObject, GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
    m_uiMaterial1.transform.localPosition = new Vector3(-150f, 130f, 0f);
    m_uiMaterial1.GetComponent<UIWidget>().depth = GetComponent<UIPanel>().depth + 1;
    m_uiMaterial1.name = "Material1";
    // Only the first slot's button handler is turned off, so it cannot be tapped; the second slot
    // stays clickable.
    m_uiMaterial1.GetComponent<UIButtonMessage>().enabled = false;

    m_uiMaterial2 = NGUITools.AddChild(trsEvol.gameObject, GUIContainer.single.GetGUI("FrameItemSlot")).GetComponent<FrameItemSlot>();
    m_uiMaterial2.transform.localPosition = new Vector3(150f, 130f, 0f);
    m_uiMaterial2.GetComponent<UIWidget>().depth = GetComponent<UIPanel>().depth + 1;
    m_uiMaterial2.name = "Material2";

    Transform trsStone = trsEvol.FindChild("stone_bg");
    m_uiStoneType = Any.GetChild<UISprite>(trsStone, "stoneType");
    m_uiStoneInfo = Any.GetChild<UILabel>(trsEvol, "stoneInfo");
    m_uiStoneCnt = Any.GetChild<UILabel>(trsEvol, "stoneCnt");
    
    Info.puItemEvol = this;

    frmAbtUp = GetComponent<FrameWaitAbilityUp>();
    // The ability-up frame gets both slot transforms for its ItemEvol combine mode.
    frmAbtUp.SetupCombine(FrameWaitAbilityUp.Mode.ItemEvol, m_uiMaterial1.transform, m_uiMaterial2.transform);

    RefreshItemEvolution();
  }

  public override void OnFocus()
  {
    base.OnFocus();

    // With no selected item and a result already set, the popup closes itself instead of
    // refreshing.
    if (Info._selectedItem == null && Info.ItemEvolResult != -1)
    {
      new EventKey() { key = "popup_close" }.Run();
      return;
    }
    
    // 첫머리 아이템 선택
    if (Info.ItemEvolMat1 == -1 && Info.ItemEvolMat2 == -1 && Info._selectedItem != null)
    {
      Info.ItemEvolMat1 = Info._selectedItemUID;
    }
    
    RefreshItemEvolution();
    ChangeState(FrameItemSlot.EState.eItemEvolution);
  }

  public override void OnClose()
  {
    base.OnClose();

    // Resets the shared Info state so the next open starts with empty slots, no result and normal
    // slot state.
    Info.ItemEvolMat1 = -1;
    Info.ItemEvolMat2 = -1;
    Info.ItemEvolResult = -1;
    Info.m_eItemSlotState = FrameItemSlot.EState.eNormal;
  }

  public override void OnFinishDirecting()
  {
    base.OnFinishDirecting();

    // Refreshes once the directing ends, so the slots and labels match Info as it then stands.
    RefreshItemEvolution();
  }

  public void RefreshItemEvolution()
  {
    if (m_uiMaterial1 != null)
    {
      m_uiMaterial1.SetItem(Info.ItemEvolMat1);
    }

    if (m_uiMaterial2 != null)
    {
      m_uiMaterial2.SetItem(Info.ItemEvolMat2);
    }

    m_itemInvenList.RefreshAll();

    RefreshInfoLabel();
  }

  public void RefreshInfoLabel()
  {
    JDict.JAttrStone attrInfo = new JDict.JAttrStone(Info.m_eEvolStoneAttr);
    m_uiStoneType.spriteName = attrInfo.spriteName;
    m_uiStoneInfo.text = attrInfo.text;

    // Stone cost is based on the first filled material, checking mat1 before mat2.
    long uidLeast = -1;
    if (Info.ItemEvolMat1 != -1) uidLeast = Info.ItemEvolMat1;
    else if (Info.ItemEvolMat2 != -1) uidLeast = Info.ItemEvolMat2;

    // 메테리얼2에 대한 사운드 및 이펙트
    if (uidPrev != Info.ItemEvolMat2)
    {
      // uidPrev holds the last second material, so the equip or dequip sound plays only when it
      // changes; it starts at -1, so an empty slot on the first refresh stays silent.
      if (Info.ItemEvolMat2 != -1)
      {
        SoundContainer.single.Play("equip");
        EffectSys.EffGUICreator c = m_uiMaterial2.GetComponent<EffectSys.EffGUICreator>();
        if (c)
        {
          c.eff_name = "clickenter";
          // Turning enabled off and on makes Unity call the creator's OnDisable and OnEnable again
          // each time the second material changes.
          c.enabled = false;
          c.enabled = true;
        }
      }
      else SoundContainer.single.Play("dequip");

      uidPrev = Info.ItemEvolMat2;
    }

    // Stays 0 when no material is set or its item data is missing, which selects the green UI0719
    // text.
    int stoneconsume = 0;
    if (uidLeast != -1)
    {
      JClass.JItemInfo iteminfo = new JClass.JItemInfo();
      if (Info.ItemGetInfo(uidLeast, out iteminfo))
      {
        JDict.JDictItemInfo ii = JData.Item.GetItemInfo(iteminfo.m_sItemID);
        if (ii != null)
        {
          stoneconsume = JData.Item.GetUseStoneCountByItemGrade(ii.m_byGrade);
        }
      }
    }
    short stoneCnt = Info.GetStoneCnt(Info.m_eEvolStoneAttr);

    string strinfo = string.Empty;
    // Uses NGUI colour tags: red when the owned stones fall short, e.g. 3 owned against a cost of
    // 5 gives red "3 / 5"; green otherwise.
    if (stoneconsume > 0)
      strinfo = (stoneCnt < stoneconsume ? "[FF0000]" : "[00FF00]")
        + Strings.GetSTR("UI0230") + " " + stoneCnt + " / " + stoneconsume;
    else strinfo = "[00FF00]" + Strings.GetSTR("UI0719");

    m_uiStoneCnt.text = strinfo;
  }

  public void ChangeState(FrameItemSlot.EState eNewState)
  {
    Info.m_eItemSlotState = eNewState;
  }

  public void moveStoneLeft()
  {
    // Cycles the attributes with wraparound; stepping by one assumes the members from eRED to
    // eBLACK have consecutive values.
    if(Info.m_eEvolStoneAttr == JDict.EUnitAttr.eRED)
      Info.m_eEvolStoneAttr = JDict.EUnitAttr.eBLACK;
    else
      Info.m_eEvolStoneAttr = Info.m_eEvolStoneAttr - 1;
    RefreshInfoLabel();
  }

  public void moveStoneRight()
  {
    if(Info.m_eEvolStoneAttr == JDict.EUnitAttr.eBLACK)
      Info.m_eEvolStoneAttr = JDict.EUnitAttr.eRED;
    else
      Info.m_eEvolStoneAttr = Info.m_eEvolStoneAttr + 1;
    RefreshInfoLabel();
  }
}
