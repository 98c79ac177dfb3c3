// Stand-in for the game server's unit and item requests: parties, random draws, growth, equipment, selling and slots.
using System;
using System.Collections.Generic;
using System.Linq;
using JClass;
using JDict;
using JEvtSys;

namespace GameServer
{
    public partial class Game
    {
        const byte RemovedPosition = 100;   // JNetRobot: a displaced unit left the party
        const int NoticeGrade = 3;          // a unit drawn of this grade or more is told on chat

        void RegisterUnit()
        {
            On(EEventID.eUnitDequeInsert_REQ, UnitDequeInsert);
            On(EEventID.eUnitDequeDelete_REQ, UnitDequeDelete);
            On(EEventID.eUnitAllDequeDelete_REQ, UnitAllDequeDelete);
            On(EEventID.eUnitDequeLeaderUpdate_REQ, UnitDequeLeaderUpdate);
            On(EEventID.eRepresentUnitUpdate_REQ, RepresentUnitUpdate);

            On(EEventID.eUnitRandomBuy_REQ, c => RandomBuy(c, false, false));
            On(EEventID.eUnitRandomBuyTen_REQ, c => RandomBuy(c, false, true));
            On(EEventID.eItemRandomBuy_REQ, c => RandomBuy(c, true, false));
            On(EEventID.eItemRandomBuyTen_REQ, c => RandomBuy(c, true, true));

            On(EEventID.eUnitGainExp_REQ, UnitGainExp);
            On(EEventID.eUnitEvolution_REQ, UnitEvolution);
            On(EEventID.eItemEvolution_REQ, ItemEvolution);
            On(EEventID.eUnitOverLimit_REQ, UnitOverLimit);
            On(EEventID.eItemOverLimit_REQ, ItemOverLimit);
            On(EEventID.eUnitUpgrade_REQ, UnitUpgrade);
            On(EEventID.eItemUpgrade_REQ, ItemUpgrade);
            On(EEventID.eUnitReincarnation_REQ, UnitReincarnation);

            On(EEventID.eItemEquipInsert_REQ, ItemEquipInsert);
            On(EEventID.eItemEquipDelete_REQ, ItemEquipDelete);

            On(EEventID.eUnitSell_REQ, UnitSell);
            On(EEventID.eItemSell_REQ, ItemSell);
            On(EEventID.eUnitSellByGrade_REQ, UnitSellByGrade);
            On(EEventID.eItemSellByGrade_REQ, ItemSellByGrade);
            On(EEventID.eUnitDecompose_REQ, UnitDecompose);
            On(EEventID.eItemDecompose_REQ, ItemDecompose);
            On(EEventID.eUnitSlotExtend_REQ, c => SlotExtend(c, false));
            On(EEventID.eItemSlotExtend_REQ, c => SlotExtend(c, true));
        }

        JUnitInfo Unit(Ctx c, long nUID)
        {
            JUnitInfo u;
            return c.A.m_dictUnit.TryGetValue(nUID, out u) ? u : null;
        }

        JItemInfo Item(Ctx c, long nUID)
        {
            JItemInfo i;
            return c.A.m_dictItem.TryGetValue(nUID, out i) ? i : null;
        }

        //------------------------------------------------------------------------------------
        // Parties

        // Fields: unit UID, party index, position. The unit already there moves to the unit's old place, or leaves the party (position 100).
        // Answer: party index, unit UID, position, displaced unit UID, its new position, leader flag.
        JError UnitDequeInsert(Ctx c)
        {
            long nUnitUID = c.L();
            byte byParty = c.B();
            byte byPos = c.B();
            if (Unit(c, nUnitUID) == null)
                return JError.eFRET_UNIT_NOT_EXISTS;
            Dictionary<long, JUnitDequeInfo> d;
            if (!c.A.m_dictDequeUnit.TryGetValue(byParty, out d))
                c.A.m_dictDequeUnit[byParty] = d = new Dictionary<long, JUnitDequeInfo>();

            JUnitDequeInfo mine;
            d.TryGetValue(nUnitUID, out mine);
            JUnitDequeInfo other = d.Values.FirstOrDefault(x => x.m_byUnitPosition == byPos && x.m_nUnitUID != nUnitUID);
            long nRemoveUID = -1;
            byte byRemovePos = RemovedPosition;
            bool bLeader = d.Count == 0 || (mine != null && mine.m_bLeader);
            if (other != null)
            {
                nRemoveUID = other.m_nUnitUID;
                if (mine != null)
                {
                    byRemovePos = mine.m_byUnitPosition;
                    other.m_byUnitPosition = byRemovePos;
                }
                else
                {
                    d.Remove(other.m_nUnitUID);
                    bLeader = bLeader || other.m_bLeader;
                }
            }
            d[nUnitUID] = new JUnitDequeInfo { m_nUnitUID = nUnitUID, m_byPartyIdx = byParty, m_byUnitPosition = byPos, m_bLeader = bLeader };
            c.Out.Put(byParty).Put(nUnitUID).Put(byPos).Put(nRemoveUID).Put(byRemovePos).Put(bLeader);
            return JError.eFRET_OK;
        }

        // Fields: unit UID, party index. Answer: the same.
        JError UnitDequeDelete(Ctx c)
        {
            long nUnitUID = c.L();
            byte byParty = c.B();
            Dictionary<long, JUnitDequeInfo> d;
            JUnitDequeInfo di;
            if (!c.A.m_dictDequeUnit.TryGetValue(byParty, out d) || !d.TryGetValue(nUnitUID, out di))
                return JError.eFRET_UNIT_NOT_EXISTS;
            if (di.m_bLeader && d.Count > 1)
                return JError.eFRET_DEQUE_DELETE_LEADER_UNIT;
            d.Remove(nUnitUID);
            c.Out.Put(nUnitUID).Put(byParty);
            return JError.eFRET_OK;
        }

        // Field: unit UID, taken out of every party. Answer: the unit UID.
        JError UnitAllDequeDelete(Ctx c)
        {
            long nUnitUID = c.L();
            foreach (Dictionary<long, JUnitDequeInfo> d in c.A.m_dictDequeUnit.Values)
                d.Remove(nUnitUID);
            c.Out.Put(nUnitUID);
            return JError.eFRET_OK;
        }

        // Fields: unit UID, party index. Answer: the same.
        JError UnitDequeLeaderUpdate(Ctx c)
        {
            long nUnitUID = c.L();
            byte byParty = c.B();
            Dictionary<long, JUnitDequeInfo> d;
            if (!c.A.m_dictDequeUnit.TryGetValue(byParty, out d) || !d.ContainsKey(nUnitUID))
                return JError.eFRET_UNIT_NOT_EXISTS;
            foreach (JUnitDequeInfo di in d.Values)
                di.m_bLeader = di.m_nUnitUID == nUnitUID;
            c.Out.Put(nUnitUID).Put(byParty);
            return JError.eFRET_OK;
        }

        // Field: unit UID. Answer: the unit UID.
        JError RepresentUnitUpdate(Ctx c)
        {
            long nUnitUID = c.L();
            if (Unit(c, nUnitUID) == null)
                return JError.eFRET_UNIT_NOT_EXISTS;
            if (c.A.m_nRepresentUnitUID == nUnitUID)
                return JError.eFRET_UNIT_REPRESENT_EXISTS;
            c.A.m_nRepresentUnitUID = nUnitUID;
            c.Out.Put(nUnitUID);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Random draws (shop boxes)

        // Field: box market ID. One: the unit/item, money type paid (0 gold, 1 cubic), money held. Ten: the list, cubic held.
        JError RandomBuy(Ctx c, bool bItem, bool bTen)
        {
            string strBoxID = c.Str();
            int nCount = bTen ? 10 : 1;
            EMoneyType eDefault = bTen || strBoxID.StartsWith("Cubic", StringComparison.OrdinalIgnoreCase) ? EMoneyType.eCubic : EMoneyType.eGold;
            int nDefaultPrice = eDefault == EMoneyType.eGold ? 1000 : (bTen ? 270 : 30);
            EMoneyType eReq, eProd;
            int nPrice, nValue;
            ShopRow(strBoxID, eDefault, nDefaultPrice, bItem ? EMoneyType.eItemCoupon : EMoneyType.eUnitCoupon, nCount, out eReq, out nPrice, out eProd, out nValue);
            if (bItem ? w.ItemsFull(c.Acc, nCount) : w.UnitsFull(c.Acc, nCount))
                return bItem ? JError.eFRET_ITEM_COUNT_MAX : JError.eFRET_UNIT_COUNT_MAX;
            JError eRet = Pay(c.Acc, eReq, nPrice);
            if (eRet != JError.eFRET_OK)
                return eRet;

            int nMinGrade = eReq == EMoneyType.eGold ? 1 : 2;
            List<JUnitInfo> listUnit = new List<JUnitInfo>();
            List<JItemInfo> listItem = new List<JItemInfo>();
            for (int i = 0; i < nCount; ++i)
            {
                if (bItem)
                    listItem.Add(w.AddItem(c.Acc, w.RandomItemID(nMinGrade)));
                else
                    listUnit.Add(w.AddUnit(c.Acc, w.RandomUnitID(nMinGrade)));
            }
            if (!bItem && bTen)
                c.A.m_bFirstUnitTenBuy = true;
            foreach (JUnitInfo u in listUnit.Where(u => w.UnitGrade(u) >= NoticeGrade))
                m_chat.Notice(new JUserGetNotice { m_strNick = c.A.m_strNick, m_eGetType = JUserGetNotice.EGetType.eUnit, m_eLocType = JUserGetNotice.ELocType.eRandomBuy, m_nGetID = u.m_sUnitID });
            if (bItem)
                w.Progress(c.Acc, eReq == EMoneyType.eGold ? EAchiGoalType.eNormalItemBuy : EAchiGoalType.ePremiumItemBuy, nCount);
            else
                w.Progress(c.Acc, eReq == EMoneyType.eGold ? EAchiGoalType.eNormalUnitBuy : EAchiGoalType.ePremiumUnitBuy, nCount);

            if (bTen)
            {
                if (bItem) c.Out.Put(listItem); else c.Out.Put(listUnit);
                c.Out.Put(w.Money(c.Acc, eReq));
            }
            else
            {
                if (bItem) c.Out.Put(listItem[0]); else c.Out.Put(listUnit[0]);
                c.Out.Put((byte)(eReq == EMoneyType.eGold ? 0 : 1)).Put(w.Money(c.Acc, eReq));
            }
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Growth

        // Fields: unit UID, consumed unit UIDs. Exp and price as the client's tables count them (material grade's exp,
        // +20% same attribute, +30% exp-only unit; the level's compose gold a material). The first time the unit reaches
        // its grade's maximum level it earns the grade's cubic reward.
        // Answer: gold held, unit UID, its exp, consumed UIDs, same-attribute bonus flag and amount, first-max-level flag, cubic held.
        JError UnitGainExp(Ctx c)
        {
            long nUnitUID = c.L();
            List<long> listConsume = c.ListL();
            JUnitInfo u = Unit(c, nUnitUID);
            if (u == null || listConsume.Count == 0 || listConsume.Contains(nUnitUID) || listConsume.Any(x => Unit(c, x) == null))
                return JError.eFRET_UNIT_NOT_EXISTS;
            int nGrade = w.UnitGrade(u);
            Row rLevel = w.Tables.UnitLevels.FirstOrDefault(r => r.Int("UnitLevel", -1) == w.Tables.UnitLevel(nGrade, u.m_nUnitExp));
            JError eRet = Pay(c.Acc, EMoneyType.eGold, (rLevel == null ? 0 : rLevel.Int("ComposeReqGold", 0)) * listConsume.Count);
            if (eRet != JError.eFRET_OK)
                return eRet;
            Row rUnit = w.Tables.Unit(u.m_sUnitID);
            int nExp = 0;
            int nAdvantage = 0;
            foreach (long nUID in listConsume)
            {
                Row r = w.Tables.Unit(Unit(c, nUID).m_sUnitID);
                int nBase = w.Tables.UnitGrade(w.UnitGrade(Unit(c, nUID))).Int("MaterialExp", 100);
                float fRate = 1f;
                if (r != null && rUnit != null && r.GetValueOrDefault("Attribute") == rUnit.GetValueOrDefault("Attribute"))
                {
                    fRate += 0.2f;
                    nAdvantage += (int)(nBase * 0.2f);
                }
                if (r != null && r.GetValueOrDefault("OnlyExp") == "O")
                    fRate += 0.3f;
                nExp += (int)(nBase * fRate);
                w.RemoveUnit(c.Acc, nUID);
            }
            u.m_nUnitExp += nExp;
            bool bFirstMaxLv = false;
            Row rGrade = w.Tables.UnitGrade(nGrade);
            if (!u.m_bFirstMaxLv && w.Tables.UnitLevel(nGrade, u.m_nUnitExp) >= rGrade.Int("MaxLevel", 1))
            {
                u.m_bFirstMaxLv = bFirstMaxLv = true;
                c.A.m_nCubic += rGrade.Int("MaxLvCubic", 0);
            }
            c.Out.Put(c.A.m_nGold).Put(nUnitUID).Put(u.m_nUnitExp).Put(listConsume).Put(nAdvantage > 0).Put(nAdvantage).Put(bFirstMaxLv).Put(c.A.m_nCubic);
            return JError.eFRET_OK;
        }

        // Fields: two unit UIDs of one grade; the grade's ReqEvolutionStone is paid in stones of the units' attribute (as the popup shows).
        // Answer: the new unit (one grade up), the two UIDs, the old grade, those stones held.
        JError UnitEvolution(Ctx c)
        {
            long nLeft = c.L();
            long nRight = c.L();
            JUnitInfo l = Unit(c, nLeft), r = Unit(c, nRight);
            if (l == null || r == null || nLeft == nRight)
                return JError.eFRET_UNIT_NOT_EXISTS;
            int nGrade = w.UnitGrade(l);
            if (nGrade != w.UnitGrade(r))
                return JError.eFRET_UNIT_GRADE_DIFFERENT;
            EUnitAttr eAttr;
            Enum.TryParse("e" + (w.Tables.Unit(l.m_sUnitID) ?? new Row()).GetValueOrDefault("Attribute"), out eAttr);
            EMoneyType eStone = new JAttrStone(eAttr).moneyType;
            JError eRet = Pay(c.Acc, eStone, w.Tables.UnitGrade(nGrade).Int("ReqEvolutionStone", 0));
            if (eRet != JError.eFRET_OK)
                return eRet;
            w.RemoveUnit(c.Acc, nLeft);
            w.RemoveUnit(c.Acc, nRight);
            JUnitInfo u = w.AddUnit(c.Acc, w.RandomUnitID(nGrade + 1));
            c.Out.Put(u).Put(nLeft).Put(nRight).Put((byte)nGrade).Put(w.Money(c.Acc, eStone));
            return JError.eFRET_OK;
        }

        // Fields: two item UIDs of one grade, stone money type (the grade's ReqEvolutionStone is paid in it).
        // Answer: the two UIDs, the new item (of the grade's EvolReward_<equip type>: an EReward eWEAPON_1..eACCESSORY_6), the old grade, stones held.
        JError ItemEvolution(Ctx c)
        {
            long nLeft = c.L();
            long nRight = c.L();
            EMoneyType eStone = (EMoneyType)c.B();
            JItemInfo l = Item(c, nLeft), r = Item(c, nRight);
            if (l == null || r == null || nLeft == nRight)
                return JError.eFRET_ITEM_NOT_ENOUGH;
            int nGrade = w.ItemGrade(l);
            if (nGrade != w.ItemGrade(r))
                return JError.eFRET_ITEM_GRADE_DIFFERENT;
            JError eRet = Pay(c.Acc, eStone, w.Tables.ItemGrade(nGrade).Int("ReqEvolutionStone", 0));
            if (eRet != JError.eFRET_OK)
                return eRet;
            w.RemoveItem(c.Acc, nLeft);
            w.RemoveItem(c.Acc, nRight);
            bool bWeapon = (w.Tables.Item(l.m_sItemID) ?? new Row()).GetValueOrDefault("Type") == "W";
            int nReward = w.Tables.ItemGrade(nGrade).Int("EvolReward_" + (bWeapon ? 0 : 1), 0) - (int)EReward.eWEAPON_1;
            JItemInfo i = w.AddItem(c.Acc, w.RandomItemID(nReward % 6 + 1, true, nReward < 6 ? "W" : "A"));
            c.Out.Put(nLeft).Put(nRight).Put(i).Put((byte)nGrade).Put(w.Money(c.Acc, eStone));
            return JError.eFRET_OK;
        }

        // Fields: unit UID, consumed unit UID (the same kind). Answer: unit UID, its over-limit count, consumed UID.
        JError UnitOverLimit(Ctx c)
        {
            long nUnitUID = c.L();
            long nConsume = c.L();
            JUnitInfo u = Unit(c, nUnitUID), m = Unit(c, nConsume);
            if (u == null || m == null || nUnitUID == nConsume)
                return JError.eFRET_UNIT_NOT_EXISTS;
            if (u.m_sUnitID != m.m_sUnitID)
                return JError.eFRET_UNIT_NOT_EQUAL;
            w.RemoveUnit(c.Acc, nConsume);
            u.m_byOverLimit++;
            c.Out.Put(nUnitUID).Put(u.m_byOverLimit).Put(nConsume);
            return JError.eFRET_OK;
        }

        JError ItemOverLimit(Ctx c)
        {
            long nItemUID = c.L();
            long nConsume = c.L();
            JItemInfo i = Item(c, nItemUID), m = Item(c, nConsume);
            if (i == null || m == null || nItemUID == nConsume)
                return JError.eFRET_ITEM_NOT_ENOUGH;
            if (i.m_sItemID != m.m_sItemID)
                return JError.eFRET_ITEM_NOT_EQUAL;
            w.RemoveItem(c.Acc, nConsume);
            i.m_byOverLimit++;
            c.Out.Put(nItemUID).Put(i.m_byOverLimit).Put(nConsume);
            return JError.eFRET_OK;
        }

        // The roll of JDictUnit.GetUnitUpgradeResult / JDictItem.GetItemUpgradeResult: the base grade's UpgradeRate_<material grade>
        // plus the fail bonus, times 1 + 0.2 for an upgrade-only material + 0.2 for a unit of the same attribute, at most 1.
        // A failure adds the grade's UpgradeFailRewardRate_<material grade> to the bonus; a success clears it.
        bool TryUpgrade(Row rGrade, int nMatGrade, float fRate, ref byte byUpgLv, ref float fFailBonus)
        {
            float fChance = Math.Min(1f, (rGrade.Float("UpgradeRate_" + nMatGrade, 0f) + fFailBonus) * fRate);
            bool bSuccess = fChance >= (float)w.Rand.NextDouble();
            if (bSuccess)
            {
                byUpgLv++;
                fFailBonus = 0f;
            }
            else
                fFailBonus += rGrade.Float("UpgradeFailRewardRate_" + nMatGrade, 0f);
            return bSuccess;
        }

        // Fields: unit UID, consumed unit UID; the grade's upgrade gold of the level. Answer: success, unit UID, consumed UID, gold held, the unit's fail bonus.
        JError UnitUpgrade(Ctx c)
        {
            long nUnitUID = c.L();
            long nConsume = c.L();
            JUnitInfo u = Unit(c, nUnitUID), m = Unit(c, nConsume);
            if (u == null || m == null || nUnitUID == nConsume)
                return JError.eFRET_UNIT_NOT_EXISTS;
            Row rGrade = w.Tables.UnitGrade(w.UnitGrade(u));
            JError eRet = Pay(c.Acc, EMoneyType.eGold, rGrade.Int("UpgradeGold_" + u.m_byUpgLv, 0));
            if (eRet != JError.eFRET_OK)
                return eRet;
            Row rUnit = w.Tables.Unit(u.m_sUnitID) ?? new Row(), rMat = w.Tables.Unit(m.m_sUnitID) ?? new Row();
            float fRate = 1f + (rMat.GetValueOrDefault("OnlyUpg") == "O" ? 0.2f : 0f) + (rMat.GetValueOrDefault("Attribute") == rUnit.GetValueOrDefault("Attribute") ? 0.2f : 0f);
            int nMatGrade = w.UnitGrade(m);
            w.RemoveUnit(c.Acc, nConsume);
            bool bSuccess = TryUpgrade(rGrade, nMatGrade, fRate, ref u.m_byUpgLv, ref u.m_fUpgFailBonus);
            c.Out.Put(bSuccess).Put(nUnitUID).Put(nConsume).Put(c.A.m_nGold).Put(u.m_fUpgFailBonus);
            return JError.eFRET_OK;
        }

        JError ItemUpgrade(Ctx c)
        {
            long nItemUID = c.L();
            long nConsume = c.L();
            JItemInfo i = Item(c, nItemUID), m = Item(c, nConsume);
            if (i == null || m == null || nItemUID == nConsume)
                return JError.eFRET_ITEM_NOT_ENOUGH;
            Row rGrade = w.Tables.ItemGrade(w.ItemGrade(i));
            JError eRet = Pay(c.Acc, EMoneyType.eGold, rGrade.Int("UpgradeGold_" + i.m_byUpgLv, 0));
            if (eRet != JError.eFRET_OK)
                return eRet;
            Row rMat = w.Tables.Item(m.m_sItemID) ?? new Row();
            float fRate = rMat.GetValueOrDefault("OnlyUpg") == "O" ? 1.2f : 1f;
            int nMatGrade = w.ItemGrade(m);
            w.RemoveItem(c.Acc, nConsume);
            bool bSuccess = TryUpgrade(rGrade, nMatGrade, fRate, ref i.m_byUpgLv, ref i.m_fUpgFailBonus);
            c.Out.Put(bSuccess).Put(nItemUID).Put(nConsume).Put(c.A.m_nGold).Put(i.m_fUpgFailBonus);
            return JError.eFRET_OK;
        }

        // Field: unit UID; a unit of grade 5 or more upgraded 5 times or more (Info.byLimitReincarnationUnitGrade/UpgLv)
        // is reborn as a new unit of its class and grade, level 1 and not upgraded. Answer: the old unit's UID, the new unit, gold held.
        JError UnitReincarnation(Ctx c)
        {
            long nUnitUID = c.L();
            JUnitInfo u = Unit(c, nUnitUID);
            if (u == null || Locked(c, nUnitUID))
                return JError.eFRET_UNIT_NOT_EXISTS;
            int nGrade = w.UnitGrade(u);
            if (nGrade < Info.byLimitReincarnationUnitGrade)
                return JError.eFRET_UNIT_REINCARNATION_NOT_GRADE;
            if (u.m_byUpgLv < Info.byLimitReincarnationUnitUpgLv)
                return JError.eFRET_UNIT_REINCARNATION_NOT_UPG;
            string strClass = w.Tables.Unit(u.m_sUnitID).GetValueOrDefault("Class");
            List<Row> rows = w.Tables.Units.Where(r => r.Int("Grade", 1) == nGrade && r.GetValueOrDefault("Class") == strClass).ToList();
            w.RemoveUnit(c.Acc, nUnitUID);
            JUnitInfo n = w.AddUnit(c.Acc, (short)rows[w.Rand.Next(rows.Count)].Int("UnitID", 1));
            c.Out.Put(nUnitUID).Put(n).Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Equipment

        // Fields: unit UID, item UID, slot (0 weapon, 1 accessory). The item taken off that slot costs its grade's SellGold,
        // the price the client's box names. Answer: the same, then the item taken off that slot (-1 if none), gold held.
        JError ItemEquipInsert(Ctx c)
        {
            long nUnitUID = c.L();
            long nItemUID = c.L();
            byte bySlot = c.B();
            JItemInfo i = Item(c, nItemUID);
            if (Unit(c, nUnitUID) == null)
                return JError.eFRET_UNIT_NOT_EXISTS;
            if (i == null)
                return JError.eFRET_ITEM_NOT_ENOUGH;
            JItemEquipUID eq;
            c.A.m_dictItemEquip.TryGetValue(nUnitUID, out eq);
            long nRemoveUID = eq == null ? -1 : bySlot == (byte)EEquipType.eITEM_WEAPON ? eq.m_nWeaponUID : eq.m_nAccessoryUID;
            JItemInfo removed = Item(c, nRemoveUID);
            if (removed != null)
            {
                JError eRet = Pay(c.Acc, EMoneyType.eGold, w.ItemSellGold(removed));
                if (eRet != JError.eFRET_OK)
                    return eRet;
                removed.m_nEquipUnitUID = -1;
            }
            if (i.m_nEquipUnitUID != -1)
                w.Unequip(c.Acc, i);
            if (!c.A.m_dictItemEquip.TryGetValue(nUnitUID, out eq))
                c.A.m_dictItemEquip[nUnitUID] = eq = new JItemEquipUID();
            if (bySlot == (byte)EEquipType.eITEM_WEAPON) eq.m_nWeaponUID = nItemUID; else eq.m_nAccessoryUID = nItemUID;
            i.m_nEquipUnitUID = nUnitUID;
            i.m_byEquipIdx = bySlot;
            c.Out.Put(nUnitUID).Put(nItemUID).Put(bySlot).Put(nRemoveUID).Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        // Field: item UID; taking it off costs its grade's SellGold. Answer: the item UID, gold held.
        JError ItemEquipDelete(Ctx c)
        {
            long nItemUID = c.L();
            JItemInfo i = Item(c, nItemUID);
            if (i == null)
                return JError.eFRET_ITEM_NOT_ENOUGH;
            if (i.m_nEquipUnitUID != -1)
            {
                JError eRet = Pay(c.Acc, EMoneyType.eGold, w.ItemSellGold(i));
                if (eRet != JError.eFRET_OK)
                    return eRet;
            }
            w.Unequip(c.Acc, i);
            c.Out.Put(nItemUID).Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Selling, decomposing, slots

        bool Locked(Ctx c, long nUnitUID)
        {
            return w.InDeque(c.Acc, nUnitUID) || c.A.m_nRepresentUnitUID == nUnitUID;
        }

        // Field: unit UID. Answer: unit UID, gold held.
        JError UnitSell(Ctx c)
        {
            long nUnitUID = c.L();
            JUnitInfo u = Unit(c, nUnitUID);
            if (u == null || Locked(c, nUnitUID))
                return JError.eFRET_UNIT_NOT_EXISTS;
            c.A.m_nGold += w.UnitSellGold(u);
            w.RemoveUnit(c.Acc, nUnitUID);
            c.Out.Put(nUnitUID).Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        JError ItemSell(Ctx c)
        {
            long nItemUID = c.L();
            JItemInfo i = Item(c, nItemUID);
            if (i == null)
                return JError.eFRET_ITEM_NOT_ENOUGH;
            c.A.m_nGold += w.ItemSellGold(i);
            w.RemoveItem(c.Acc, nItemUID);
            c.Out.Put(nItemUID).Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        // Field: grade; sells every free unit of that grade or lower. Answer: sold UIDs, gold held.
        JError UnitSellByGrade(Ctx c)
        {
            byte byGrade = c.B();
            List<long> list = c.A.m_dictUnit.Values.Where(u => w.UnitGrade(u) <= byGrade && !Locked(c, u.m_nUnitUID)).Select(u => u.m_nUnitUID).ToList();
            if (list.Count == 0)
                return JError.eFRET_UNIT_SELL_BY_GRADE_NOTHING;
            foreach (long nUID in list)
            {
                c.A.m_nGold += w.UnitSellGold(Unit(c, nUID));
                w.RemoveUnit(c.Acc, nUID);
            }
            c.Out.Put(list).Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        JError ItemSellByGrade(Ctx c)
        {
            byte byGrade = c.B();
            List<long> list = c.A.m_dictItem.Values.Where(i => w.ItemGrade(i) <= byGrade && i.m_nEquipUnitUID == -1).Select(i => i.m_nItemUID).ToList();
            if (list.Count == 0)
                return JError.eFRET_ITEM_SELL_BY_GRADE_NOTHING;
            foreach (long nUID in list)
            {
                c.A.m_nGold += w.ItemSellGold(Item(c, nUID));
                w.RemoveItem(c.Acc, nUID);
            }
            c.Out.Put(list).Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        // Field: unit UID; a unit of grade 2 or more becomes two units one grade lower. Answer: unit UID, the units got.
        JError UnitDecompose(Ctx c)
        {
            long nUnitUID = c.L();
            JUnitInfo u = Unit(c, nUnitUID);
            if (u == null || Locked(c, nUnitUID))
                return JError.eFRET_UNIT_NOT_EXISTS;
            int nGrade = w.UnitGrade(u);
            if (nGrade < Info.byLimitDecomposeGrade)
                return JError.eFRET_UNIT_DECOMPOSE_GRADE;
            if (w.UnitsFull(c.Acc, 1))
                return JError.eFRET_UNIT_COUNT_MAX;
            w.RemoveUnit(c.Acc, nUnitUID);
            List<JUnitInfo> list = new List<JUnitInfo> { w.AddUnit(c.Acc, w.RandomUnitID(nGrade - 1, true)), w.AddUnit(c.Acc, w.RandomUnitID(nGrade - 1, true)) };
            c.Out.Put(nUnitUID).Put(list);
            return JError.eFRET_OK;
        }

        // Field: item UID; an item of grade 2 or more becomes two items one grade lower. Answer: item UID, the items got.
        JError ItemDecompose(Ctx c)
        {
            long nItemUID = c.L();
            JItemInfo i = Item(c, nItemUID);
            if (i == null)
                return JError.eFRET_ITEM_NOT_ENOUGH;
            int nGrade = w.ItemGrade(i);
            if (nGrade < Info.byLimitDecomposeGrade)
                return JError.eFRET_ITEM_DECOMPOSE_GRADE;
            if (w.ItemsFull(c.Acc, 1))
                return JError.eFRET_ITEM_COUNT_MAX;
            w.RemoveItem(c.Acc, nItemUID);
            List<JItemInfo> list = new List<JItemInfo> { w.AddItem(c.Acc, w.RandomItemID(nGrade - 1, true)), w.AddItem(c.Acc, w.RandomItemID(nGrade - 1, true)) };
            c.Out.Put(nItemUID).Put(list);
            return JError.eFRET_OK;
        }

        // Slots grow up to the table's Unit/ItemLimitExtendSlot (the client's list shows no more). Answer: cubic held, extra slots.
        JError SlotExtend(Ctx c, bool bItem)
        {
            short sExtend = bItem ? c.A.m_sItemInvenExtend : c.A.m_sUnitInvenExtend;
            int nSlots = bItem ? c.A.m_byItemLimitCount : c.A.m_byUnitLimitCount;
            if (nSlots + World.SlotExtendStep > w.Tables.Statics.Int(bItem ? "ItemLimitExtendSlot" : "UnitLimitExtendSlot", 100))
                return JError.eFRET_MAX_UNIT_SLOT_EXTEND;
            JError eRet = Pay(c.Acc, EMoneyType.eCubic, w.Tables.Statics.Int(bItem ? "ItemLimitExtendCubic" : "UnitLimitExtendCubic", 10));
            if (eRet != JError.eFRET_OK)
                return eRet;
            sExtend += World.SlotExtendStep;
            if (bItem) c.A.m_sItemInvenExtend = sExtend; else c.A.m_sUnitInvenExtend = sExtend;
            if (bItem) c.A.m_byItemLimitCount += World.SlotExtendStep; else c.A.m_byUnitLimitCount += World.SlotExtendStep;
            c.Out.Put(c.A.m_nCubic).Put(sExtend);
            return JError.eFRET_OK;
        }
    }
}
