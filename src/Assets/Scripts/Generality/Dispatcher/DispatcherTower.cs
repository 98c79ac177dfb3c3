/*
 * Tower page dispatcher that adds two handlers to the common popup ones and plays the Serious
 * music track on start. tower_start validates the selected party, the current floor's data and the
 * inventory room for coupon rewards before sending the start request. change_party_idx cycles the
 * selected party index in Info and refreshes the tower ready popup.
 */
using UnityEngine;


namespace EventSys
{
    // 공통
    public class DispatcherTower : DispatcherPopup
    {
        //--------------------------------
        protected override void Awake()
        {
            base.Awake();
            _init();
        }
        //------------------------------------------
        void _init()
        {
            EventKey.RegisterRunable("tower_start", new CallEvent(this.EventTowerStart));
            EventKey.RegisterRunable("change_party_idx", new CallEvent(this.EventChangePartyIdx));       // 레이드 파티 변경
        }
        //------------------------------------------
        protected override void Start()
        {
            base.Start();
            ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Serious);
        }
        //--------------------------------
        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventKey.UnregisterRunable("tower_start");
            EventKey.UnregisterRunable("change_party_idx");
        }
        //--------------------------------
        // 타워 시작
        void EventTowerStart(Transform transUnit, EventKey key)
        {
            //유닛이 있는지 검사
            System.Collections.Generic.Dictionary<long, JClass.JUnitDequeInfo> dictDeque;
            // The selected party must have an entry in m_dictDequeUnit (otherwise UI0241) and at
            // least one unit (otherwise UI0242).
            if (!Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dictDeque))
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
                return;
            }
            if (dictDeque.Count <= 0)
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242"));
                return;
            }

            //이미 클리어한 스테이지인지 검사
            JDict.JDictTowerDungeonInfo jTowerInfo;
            // Missing floor data for Info.m_sCurTowerFloor stops the start with UI0754.
            if (!JData.Dungeon.GetTowerDungeon(Info.m_sCurTowerFloor, out jTowerInfo))
            {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0754"));
                return;
            }

            // Unit coupon rewards are eUnitCoupon or any value from cardUnit5 to
            // cardUnit5UnitCoupon inclusive, which relies on the enum's declaration order. These
            // rewards need at least one free unit slot.
            if(jTowerInfo.m_eRewardType == JClass.EMoneyType.eUnitCoupon || (jTowerInfo.m_eRewardType >= JClass.EMoneyType.cardUnit5 && jTowerInfo.m_eRewardType <= JClass.EMoneyType.cardUnit5UnitCoupon))
            {
                //유닛 쿠폰 획득 가능할경우 인벤토리 공간 체크
                if(Info.jAccountInfo.m_dictUnit.Count >= JData.MAX_UNIT_INVEN)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0015")));
                    return;
                }
            }
            // Item coupon rewards are eItemCoupon or the values after cardUnit5UnitCoupon up to
            // cardUnit5ItemCoupon, checked against the item inventory cap.
            if(jTowerInfo.m_eRewardType == JClass.EMoneyType.eItemCoupon || (jTowerInfo.m_eRewardType > JClass.EMoneyType.cardUnit5UnitCoupon && jTowerInfo.m_eRewardType <= JClass.EMoneyType.cardUnit5ItemCoupon))
            {
                //아이템 쿠폰 획득 가능할경우 인벤토리 공간 체크
                if (Info.jAccountInfo.m_dictItem.Count >= JData.MAX_ITEM_INVEN)
                {
                    SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0263") + "\n" + Strings.GetSTR("UI0392", Strings.GetSTR("UI0013")));
                    return;
                }
            }


            JNetSys.JNetClient.Obj.TowerStart_REQ(Info.m_sCurTowerFloor);// 타워 시작 요청
        }
        //--------------------------------
        void EventChangePartyIdx(Transform transUnit, EventKey key) // 레이드 파티 변경
        {
            if (key.cmds[0] == "right")
            {
                // Moving right wraps past the last party back to 0: with byMaxLineupCount 3, index
                // 2 becomes 0.
                Info.m_byteSelectedParty++;
                if (Info.m_byteSelectedParty >= Info.byMaxLineupCount)
                {
                    Info.m_byteSelectedParty = 0;
                }
            }
            else if (key.cmds[0] == "left")
            {
                // Moving left from 0 wraps the byte to 255, which is then mapped to the last
                // party: with byMaxLineupCount 3, index 0 becomes 2.
                Info.m_byteSelectedParty--;
                if ((Info.m_byteSelectedParty > Info.byMaxLineupCount) && (Info.m_byteSelectedParty == 255))
                {
                    Info.m_byteSelectedParty = (byte)(Info.byMaxLineupCount - 1);
                }
            }

            // Any other command leaves the index unchanged but still refreshes the popup if it is
            // open.
            if (Info.puTowerReady != null)
            {
                Info.puTowerReady.RefreshPartyInfo();
            }


        }

    }
}
