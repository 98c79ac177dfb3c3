/*
 * Shows items from the shared queue Info.m_qItemShowMsgBox one at a time. Awake caches the labels
 * and builds a display-only item slot under Info/Slot. Each focus and each escape press dequeues
 * the next item and fills in its grade, name, description and slot. If the queue is already empty
 * when either of these fires, the popup closes itself.
 */
using UnityEngine;

public class PopupShopItemBuy : GUIPageTiny
{
	#region Variables
	#endregion

	#region Private Variables
    private UILabel m_uiConfirm;
    private UILabel m_uiRemain;
    private GUIGradeSprite m_uiGrade;
    private UILabel m_uiItemName;
    private UILabel m_uiInfo;
    private FrameItemSlot frmItemSlot;
	#endregion

	#region Accessor
	#endregion

	#region Unity Events
    public void Awake()
    {
        Info.puShopItemBuy = this;
        m_uiRemain = Any.GetChild<UILabel>(transform, "Remain");

        Transform tr = transform.FindChild("btnConfirm");
        m_uiConfirm = Any.GetChild<UILabel>(tr, "Label");
        
        Transform tr1 = transform.FindChild("Title");
        m_uiItemName = Any.GetChild<UILabel>(tr1, "Name");
        m_uiGrade = Any.GetChild<GUIGradeSprite>(tr1, "grade");

        Transform tr2 = transform.FindChild("Info");
        m_uiInfo = Any.GetChild<UILabel>(tr2, "Effect");

        Transform tr3 = tr2.FindChild("Slot");
        GameObject objSlot = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot"));
        objSlot.transform.parent = tr3;
        objSlot.transform.localScale = Vector3.one;
        objSlot.transform.localPosition = Vector3.zero;
        frmItemSlot = objSlot.GetComponent<FrameItemSlot>();
        // The slot is for display only: equipping is disabled, it is not treated as inventory, and
        // its collider is off.
        frmItemSlot.DisableEquip();
        frmItemSlot.m_bIsInven = false;
        frmItemSlot.m_bColliderOff = true;

    }

    public override void OnFocus()
    {
        base.OnFocus();

        ShowNextItem();
    }

    public override void OnEscapeKey()
    {        
        // Escape moves to the next item instead of closing, so the popup closes only once the
        // queue is empty.
        ShowNextItem();
    }

    #endregion

    public void ShowNextItem()
    {
        // An empty queue means every item has been shown, and closing here is how both focus and
        // escape end the sequence.
        if (Info.m_qItemShowMsgBox.Count == 0)
        {
            SceneSys.JPage.obj.ClosePopup();
            return;
        }

        JClass.JItemInfo jInfo = Info.m_qItemShowMsgBox.Dequeue();
        // The labels depend on how many items are left after this dequeue: with 3 queued, the
        // first one shown reports 2 remaining, and the last one gets the final confirm text.
        if (Info.m_qItemShowMsgBox.Count == 0)
        {
            m_uiRemain.text = Strings.GetSTR("UI0391");
            m_uiConfirm.text = Strings.GetSTR("UI0009");
        }
        else
        {
            m_uiRemain.text = Strings.GetSTR("UI0390", Info.m_qItemShowMsgBox.Count.ToString());
            m_uiConfirm.text = Strings.GetSTR("UI0389");
        }

        JDict.JDictItemInfo jDictInfo = JData.Item.GetItemInfo(jInfo.m_sItemID);
        if (null != jDictInfo)
        {
            ContainerSys.SoundContainer.single.Play("equip");
            m_uiGrade.SetGrade(jDictInfo.m_byGrade);
            string strUpgLv = string.Empty;
            if (jInfo.m_byUpgLv > 0)
            {
                // An upgrade level of 2 adds the prefix "+2 " before the item name.
                strUpgLv = "+" + jInfo.m_byUpgLv + " ";
            }
            m_uiItemName.text = strUpgLv + jDictInfo.m_strName;
            m_uiInfo.text = JData.GetItemDesc(jInfo);
            frmItemSlot.SetItem(jInfo.m_nItemUID);
            EffectSys.EffGUICreator effCreator = frmItemSlot.GetComponent<EffectSys.EffGUICreator>();
            if (null != effCreator)
            {
                effCreator.eff_name = "clickenter";
                // Turning the component off and back on makes Unity call OnDisable and OnEnable
                // again, after the new effect name is set.
                effCreator.enabled = false;
                effCreator.enabled = true;
            }
                

        }
        else
        {
            // The remaining-count labels have already changed, but the name, grade and slot keep
            // showing the previous item.
            Debug.LogError("Invalid Item! " + jInfo.m_sItemID + " UID: " + jInfo.m_nItemUID);
        }
    }
}
