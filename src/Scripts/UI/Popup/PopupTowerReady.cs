/*
 * Shows the ready screen for a tower floor. Awake caches the labels and builds a UnitLineup under
 * PartyList. OnOpen fills in the party name and the compass cost. OnFocus reloads the lineup in a
 * non-interactive state and shows the current floor's name. Other code calls RefreshPartyInfo
 * after the party changes.
 */
using UnityEngine;

public class PopupTowerReady : GUIPage
{
    #region Variables
    #endregion


    #region Private Variables
    private UnitLineup m_unitLineup;
    private UILabel m_uiDungeonName;
    private UILabel m_uiPartyName;
    private UILabel m_uiEmpty;
    private UILabel m_uiKeyCnt;
     #endregion

    #region Unity Events
    public void Awake()
    {
        Info.puTowerReady = this;

        Transform tr = transform.FindChild("PartyList");

        m_uiDungeonName = Any.GetChild<UILabel>(tr, "dungeon");
        m_uiPartyName = Any.GetChild<UILabel>(tr, "partyName");
        m_unitLineup = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitLineup")).GetComponent<UnitLineup>();
        m_unitLineup.transform.parent = tr.transform;
        m_unitLineup.transform.localScale = Vector3.one;
        m_unitLineup.transform.localPosition = new Vector3(0, -15, 0);

        Transform tr2 = transform.FindChild("TowerInfo");
        Transform tr3 = tr2.FindChild("TWRStart");

        m_uiKeyCnt = Any.GetChild<UILabel>(tr3, "keycnt");
    }



    public override void OnOpen()
    {
        base.OnOpen();
        if (null != m_uiPartyName)
            m_uiPartyName.text = Info.GetCurPartyStr();

        // The cost appears as "x" followed by the number of compasses consumed per run.
        m_uiKeyCnt.text = "x" +  JData.Statics.m_sTowerAdvCompassConsume.ToString();
    }


    public override void OnFocus()
    {
        base.OnFocus();

        m_unitLineup.SetParty();
        // Colliders are off, so the lineup slots cannot be tapped on this screen.
        m_unitLineup.SetState(FramePartySlot.EState.eColliderOff);

        short sTowerFloor = Info.m_sCurTowerFloor;
        JDict.JDictTowerDungeonInfo jDictInfo = new JDict.JDictTowerDungeonInfo();

        // The floor label changes only when the lookup succeeds; otherwise it keeps its earlier
        // text.
        if (JData.Dungeon.GetTowerDungeon(sTowerFloor, out jDictInfo))
        {
            m_uiDungeonName.text = Strings.GetSTR("UI0721") + " " + jDictInfo.m_sFloor.ToString() + " " + Strings.GetSTR("UI0722");
        }
    }

    #endregion


    public void RefreshPartyInfo()
    {
        m_uiPartyName.text = Info.GetCurPartyStr();
        m_unitLineup.SetParty();
    }
}
