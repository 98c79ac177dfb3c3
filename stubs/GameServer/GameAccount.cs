// Stand-in for the game server's account, shop, post and achievement requests.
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
        void RegisterAccount()
        {
            On(EEventID.eAccountLogin_REQ, AccountLogin);
            On(EEventID.eWeldatoAccountCreate_REQ, WeldatoAccountCreate);
            On(EEventID.eWeldatoPasswordFind_REQ, WeldatoPasswordFind);
            On(EEventID.eDeviceConfirm_REQ, c => JError.eFRET_OK);
            On(EEventID.eAccountNickCreate_REQ, AccountNickCreate);
            On(EEventID.eAccountUnregister_REQ, AccountUnregister);
            On(EEventID.eChangeUserOption_REQ, c => { c.A.m_bPushMsg = c.Z(); c.Out.Put(c.A.m_bPushMsg); return JError.eFRET_OK; });
            On(EEventID.eTutoUpdate_REQ, c => { c.A.m_nTutoHistory = c.I(); return JError.eFRET_OK; });
            On(EEventID.eTutoComplete_REQ, c => JError.eFRET_OK);
            On(EEventID.eStoryUpdate_REQ, c => { c.A.m_nStoryHistory = c.I(); return JError.eFRET_OK; });
            On(EEventID.eDynamicDataUpdate_REQ, DynamicDataUpdate);
            On(EEventID.eHomeNewCheck_REQ, HomeNewCheck);
            On(EEventID.eReviewReward_REQ, ReviewReward);
            On(EEventID.eRecommendUser_REQ, RecommendUser);
            On(EEventID.eRecommendUserList_REQ, RecommendUserList);

            // Shop
            On(EEventID.eCubicChargeStart_REQ, ChargeStart);
            On(EEventID.eCubicChargeFinish_REQ, CubicChargeFinish);
            On(EEventID.eDailyCubicPackageBuyStart_REQ, ChargeStart);
            On(EEventID.eDailyCubicPackageBuyFinish_REQ, DailyCubicPackageBuyFinish);
            On(EEventID.eDailyCubicReceipt_REQ, DailyCubicReceipt);
            On(EEventID.eGoldCharge_REQ, GoldCharge);
            On(EEventID.eCompassCharge_REQ, CompassCharge);
            On(EEventID.eFastBattleCharge_REQ, FastBattleCharge);
            On(EEventID.eSpeakerItemBuy_REQ, SpeakerItemBuy);
            On(EEventID.eSpeakerItemUse_REQ, SpeakerItemUse);
            On(EEventID.eShopCostumeBuy_REQ, ShopCostumeBuy);
            On(EEventID.eCostumeChange_REQ, CostumeChange);

            // Post
            On(EEventID.ePostList_REQ, c => { c.Out.Put(c.Acc.Posts); return JError.eFRET_OK; });
            On(EEventID.ePostListReceipt_REQ, PostListReceipt);
            On(EEventID.ePostListReceiptAll_REQ, PostListReceiptAll);
            On(EEventID.ePostCouponPay_REQ, PostCouponPay);

            // Achievements
            On(EEventID.eAchieveList_REQ, c => { c.Out.Put(c.Acc.Achieves); return JError.eFRET_OK; });
            On(EEventID.eAchieveGetReward_REQ, AchieveGetReward);
        }

        // Shop table row: price and product; a product missing from the table costs nPrice of eRequire and gives nValue of eProduct.
        void ShopRow(string strProductID, EMoneyType eRequire, int nPrice, EMoneyType eProduct, int nValue,
            out EMoneyType eReq, out int nReqPrice, out EMoneyType eProd, out int nProdValue)
        {
            Row r;
            if (w.Tables.Shop.TryGetValue(strProductID, out r))
            {
                eReq = (EMoneyType)r.Int("RequireType", (int)eRequire);
                nReqPrice = r.Int("RequirePrice", nPrice);
                eProd = (EMoneyType)r.Int("ProductType", (int)eProduct);
                nProdValue = r.Int("ProductValue", nValue);
                return;
            }
            eReq = eRequire;
            nReqPrice = nPrice;
            eProd = eProduct;
            nProdValue = nValue;
        }

        // Takes a price; the JError says which money is short.
        JError Pay(Account acc, EMoneyType eType, int nPrice)
        {
            if (eType == EMoneyType.eCash)
                return JError.eFRET_BUY_NOT;
            w.Recharge(acc);
            if (w.Money(acc, eType) < nPrice)
            {
                switch (eType)
                {
                    case EMoneyType.eGold: return JError.eFRET_GOLD_NOT_ENOUGH;
                    case EMoneyType.eCubic: return JError.eFRET_CUBIC_NOT_ENOUGH;
                    case EMoneyType.eFriendPoint: return JError.eFRET_FRIEND_POINT_NOT_ENOUGH;
                    case EMoneyType.eAdvCompass: return JError.eFRET_COMPASS_ADV_NOT_ENOUGH;
                    case EMoneyType.eBossCompass: return JError.eFRET_COMPASS_BOSS_NOT_ENOUGH;
                    case EMoneyType.eDimCompass: return JError.eFRET_COMPASS_DIM_NOT_ENOUGH;
                    case EMoneyType.eSpeakerItem: return JError.eFRET_SPEAKER_ITEM_NOT_ENOUGH;
                }
                return JError.eFRET_MONEY_NOT_ENOUGH;
            }
            w.AddMoney(acc, eType, -nPrice);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Account

        // Fields: ID (mail), password, push ID, social type, phone, advertising ID, country, platform, cookie.
        // An unknown ID makes a new account (no nick yet); a known one needs its password.
        JError AccountLogin(Ctx c)
        {
            string strID = c.Str();
            string strPassword = c.Str();
            c.Robot = World.IsRobot(strID);
            Account acc = w.FindByMail(strID);
            if (acc == null)
                acc = w.Create(strID, strPassword);
            else if (acc.Password != strPassword)
                return JError.eFRET_ACCOUNT_INVALID_PASS;

            acc.Info.m_sAuthCode = (short)w.Rand.Next(1, short.MaxValue);
            acc.LastConnect = DateTime.Now;
            // The first login of a day is attended (its day's reward of xls.RewardAttend) and shows the calendar, once.
            if (acc.LastLogin.Date != DateTime.Today)
            {
                acc.Info.m_bAttendView = true;
                if (acc.LastLogin != DateTime.MinValue)
                    acc.Info.m_byAttendDay = (byte)(acc.Info.m_byAttendDay % Math.Max(1, w.Tables.AttendRewards.Count) + 1);
                Row r = w.Tables.AttendRewards.FirstOrDefault(x => x.Int("AttendDay", 0) == acc.Info.m_byAttendDay);
                if (r != null)
                    w.AddMoney(acc, (EMoneyType)r.Int("Reward", 0), r.Int("Value", 0));
            }
            acc.LastLogin = DateTime.Now;
            w.Recharge(acc);
            w.RefreshGuildInfo(acc);
            acc.Info.m_bDailyCubicReceipt = acc.LastDailyCubic.Date == DateTime.Today;
            c.Out.Put(acc.Info).Put(acc.Info.m_strNick.Length == 0);
            acc.Info.m_bAttendView = false;
            return JError.eFRET_OK;
        }

        JError WeldatoAccountCreate(Ctx c)
        {
            string strMail = c.Str();
            string strPass = c.Str();
            if (strMail.IndexOf('@') <= 0)
                return JError.eFRET_ACCOUNT_EMAIL;
            if (strPass.Length == 0)
                return JError.eFRET_ACCOUNT_JOIN_PASS;
            if (w.FindByMail(strMail) != null)
                return JError.eFRET_ACCOUNT_EXIST_MAIL;
            w.Create(strMail, strPass);
            return JError.eFRET_OK;
        }

        JError WeldatoPasswordFind(Ctx c)
        {
            return w.FindByMail(c.Str()) == null ? JError.eFRET_ACCOUNT_NOT_EXISTS : JError.eFRET_OK;
        }

        JError AccountNickCreate(Ctx c)
        {
            string strNick = c.Str().Trim();
            if (strNick.Length == 0 || strNick.Length > 12 || strNick.IndexOfAny(new char[] { ' ', '\t', '\'', '"' }) >= 0)
                return JError.eFRET_NICK_STR_FILTER;
            Account other = w.FindByNick(strNick);
            if (other != null && other != c.Acc)
                return JError.eFRET_ACCOUNT_NICK_EXISTS;
            c.A.m_strNick = strNick;
            c.Out.Put(strNick);
            return JError.eFRET_OK;
        }

        JError AccountUnregister(Ctx c)
        {
            Guild g = w.GuildOf(c.Acc);
            if (g != null)
            {
                g.Members.Remove(c.A.m_nAccountUID);
                if (g.Members.Count == 0)
                    w.Guilds.Remove(g.UID);
                else if (!g.Members.ContainsValue(0))
                    g.Members[g.Members.Keys.First()] = 0;
            }
            foreach (Account other in w.Accounts.Values)
            {
                other.Friends.Remove(c.A.m_nAccountUID);
                other.ReqToMe.Remove(c.A.m_nAccountUID);
                other.ReqByMe.Remove(c.A.m_nAccountUID);
            }
            w.Accounts.Remove(c.A.m_nAccountUID);
            return JError.eFRET_OK;
        }

        JError DynamicDataUpdate(Ctx c)
        {
            w.Recharge(c.Acc);
            c.Out.Put(c.A.m_sAdvCompass).Put(c.A.m_sBossCompass).Put(c.A.m_sPVPCompass).Put(c.A.m_sDIMCompass).Put(c.A.m_nFastBattleRemainTime);
            return JError.eFRET_OK;
        }

        JError HomeNewCheck(Ctx c)
        {
            bool bNewPost = c.Acc.Posts.Any(p => !p.m_bRead);
            c.Out.Put(Rewardable(c, 0)).Put(Rewardable(c, 1)).Put(bNewPost).Put(c.Acc.ReqToMe.Count > 0);
            return JError.eFRET_OK;
        }

        // An achievement of the type (0 normal, 1 daily) has a step reached and not rewarded.
        bool Rewardable(Ctx c, int nType)
        {
            return c.Acc.Achieves.Values.Any(a => a.m_byRewardStep + 1 < a.m_byStep
                && w.Tables.Achieves.Any(r => r.Int("AchieveID", -1) == a.m_sAchieveID && r.Int("Type", 0) == nType));
        }

        // Answer: cubic held.
        JError ReviewReward(Ctx c)
        {
            if (c.Acc.ReviewRewarded)
                return JError.eFRET_REVIEW_REWARD_ALREADY;
            c.Acc.ReviewRewarded = true;
            c.A.m_nCubic += 10;
            c.Out.Put(c.A.m_nCubic);
            return JError.eFRET_OK;
        }

        // Field: the recommender's nick.
        JError RecommendUser(Ctx c)
        {
            string strNick = c.Str();
            Account other = w.FindByNick(strNick);
            if (strNick.Length == 0)
                return JError.eFRET_RECOMMEND_USER_NAME_NOT;
            if (other == null)
                return JError.eFRET_RECOMMEND_USER_NOT_EXISTS;
            if (other == c.Acc)
                return JError.eFRET_RECOMMEND_USER_ME;
            if (c.Acc.Recommender.Length > 0)
                return JError.eFRET_RECOMMEND_USER_MY_COUNT;
            c.Acc.Recommender = strNick;
            other.RecommendCount++;
            return JError.eFRET_OK;
        }

        // Answer: the accounts that named this one as recommender.
        JError RecommendUserList(Ctx c)
        {
            List<JRecommendUserInfo> list = new List<JRecommendUserInfo>();
            foreach (Account a in w.Accounts.Values.Where(x => x.Recommender.Length > 0 && x.Recommender == c.A.m_strNick))
            {
                JFriendInfo f = w.FriendInfo(a);
                list.Add(new JRecommendUserInfo { m_nAccountUID = f.m_nAccountUID, m_nAccountExp = f.m_nAccountExp, m_strNick = f.m_strNick, m_sUnitID = f.m_sUnitID, m_sLastConnectTime = f.m_sLastConnectTime, m_byFriendCount = f.m_byFriendCount, m_strGuildName = f.m_strGuildName });
            }
            c.Out.Put(list);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Shop

        // Fields: product ID (, platform). Answer: the purchase's auth number; nothing is given until the paid store's Finish.
        JError ChargeStart(Ctx c)
        {
            c.Acc.PendingProductID = c.Str();
            c.Acc.PendingAuthNum = w.NewAuthNum();
            c.Out.Put(c.Acc.PendingAuthNum);
            return JError.eFRET_OK;
        }

        // Fields: product ID, auth number, platform. Answer: cubic held. Pays only the cash product pending under that auth number.
        JError CubicChargeFinish(Ctx c)
        {
            string strProductID = c.Str();
            int nAuthNum = c.I();
            Row r;
            if (nAuthNum == 0 || nAuthNum != c.Acc.PendingAuthNum || strProductID != c.Acc.PendingProductID
                || !w.Tables.Shop.TryGetValue(c.Acc.PendingProductID, out r) || r.Int("RequireType", -1) != (int)EMoneyType.eCash)
                return JError.eFRET_BUY_NOT;
            c.Acc.PendingAuthNum = 0;
            w.AddMoney(c.Acc, (EMoneyType)r.Int("ProductType", (int)EMoneyType.eCubic), r.Int("ProductValue", 0));
            c.A.m_bFirstBuyCubic = true;
            c.Out.Put(c.A.m_nCubic);
            return JError.eFRET_OK;
        }

        // Fields: product ID, auth number. Answer: cubic held, days of the package left.
        JError DailyCubicPackageBuyFinish(Ctx c)
        {
            c.Str();
            int nAuthNum = c.I();
            if (nAuthNum == 0 || nAuthNum != c.Acc.PendingAuthNum)
                return JError.eFRET_BUY_NOT;
            c.Acc.PendingAuthNum = 0;
            c.A.m_byRemainDay = 30;
            c.Out.Put(c.A.m_nCubic).Put(c.A.m_byRemainDay);
            return JError.eFRET_OK;
        }

        // Answer: cubic held, days of the package left.
        JError DailyCubicReceipt(Ctx c)
        {
            if (c.A.m_byRemainDay == 0)
                return JError.eFRET_BUY_NOT;
            if (c.Acc.LastDailyCubic.Date == DateTime.Today)
                return JError.eFRET_DAILY_CUBIC_REMAIN_TIME;
            c.Acc.LastDailyCubic = DateTime.Now;
            c.A.m_byRemainDay--;
            c.A.m_bDailyCubicReceipt = true;
            c.A.m_nCubic += 30;
            c.Out.Put(c.A.m_nCubic).Put(c.A.m_byRemainDay);
            return JError.eFRET_OK;
        }

        // Field: market ID. Answer: cubic held, gold held.
        JError GoldCharge(Ctx c)
        {
            EMoneyType eReq, eProd;
            int nPrice, nValue;
            ShopRow(c.Str(), EMoneyType.eCubic, 10, EMoneyType.eGold, 10000, out eReq, out nPrice, out eProd, out nValue);
            JError eRet = Pay(c.Acc, eReq, nPrice);
            if (eRet != JError.eFRET_OK)
                return eRet;
            w.AddMoney(c.Acc, eProd, nValue);
            c.Out.Put(c.A.m_nCubic).Put(c.A.m_nGold);
            return JError.eFRET_OK;
        }

        // Field: market ID. Answer: money type paid, money held, compass kind (1 adventure, 2 boss, 3 DIM), compasses held.
        JError CompassCharge(Ctx c)
        {
            EMoneyType eReq, eProd;
            int nPrice, nValue;
            ShopRow(c.Str(), EMoneyType.eCubic, 5, EMoneyType.eAdvCompass, 5, out eReq, out nPrice, out eProd, out nValue);
            JError eRet = Pay(c.Acc, eReq, nPrice);
            if (eRet != JError.eFRET_OK)
                return eRet;
            int nCount = w.AddMoney(c.Acc, eProd, nValue);
            c.Out.Put((byte)eReq).Put(w.Money(c.Acc, eReq)).Put((byte)((int)eProd - 1)).Put(nCount);
            return JError.eFRET_OK;
        }

        // Field: market ID. Answer: cubic held, fast battle minutes left.
        JError FastBattleCharge(Ctx c)
        {
            EMoneyType eReq, eProd;
            int nPrice, nValue;
            ShopRow(c.Str(), EMoneyType.eCubic, 10, EMoneyType.eMax, 60, out eReq, out nPrice, out eProd, out nValue);
            JError eRet = Pay(c.Acc, eReq, nPrice);
            if (eRet != JError.eFRET_OK)
                return eRet;
            c.A.m_nFastBattleRemainTime = Math.Max(0, c.A.m_nFastBattleRemainTime) + nValue;
            c.Out.Put(c.A.m_nCubic).Put(c.A.m_nFastBattleRemainTime);
            return JError.eFRET_OK;
        }

        // Field: product ID. Answer: cubic held, speakers held.
        JError SpeakerItemBuy(Ctx c)
        {
            EMoneyType eReq, eProd;
            int nPrice, nValue;
            ShopRow(c.Str(), EMoneyType.eCubic, 5, EMoneyType.eSpeakerItem, 1, out eReq, out nPrice, out eProd, out nValue);
            JError eRet = Pay(c.Acc, eReq, nPrice);
            if (eRet != JError.eFRET_OK)
                return eRet;
            c.A.m_sSpeakerItemNum += (short)nValue;
            c.Out.Put(c.A.m_nCubic).Put(c.A.m_sSpeakerItemNum);
            return JError.eFRET_OK;
        }

        // Field: message, shown to everyone on chat. Answer: speakers left.
        JError SpeakerItemUse(Ctx c)
        {
            string strMsg = c.Str();
            if (c.A.m_sSpeakerItemNum <= 0)
                return JError.eFRET_SPEAKER_ITEM_NOT_ENOUGH;
            c.A.m_sSpeakerItemNum--;
            m_chat.Broadcast(new JChatMsg { m_strNick = c.A.m_strNick, m_strMsg = strMsg, m_eType = EChatType.eOperNotice });
            c.Out.Put(c.A.m_sSpeakerItemNum);
            return JError.eFRET_OK;
        }

        // Field: product ID. Answer: costume ID, money type paid, money held.
        JError ShopCostumeBuy(Ctx c)
        {
            EMoneyType eReq, eProd;
            int nPrice, nValue;
            ShopRow(c.Str(), EMoneyType.eCubic, 50, EMoneyType.eCostume, 1, out eReq, out nPrice, out eProd, out nValue);
            short sCostumeID = (short)nValue;
            if (c.A.m_listCostume.Contains(sCostumeID))
                return JError.eFRET_COSTUME_ALREADY_EXIST;
            JError eRet = Pay(c.Acc, eReq, nPrice);
            if (eRet != JError.eFRET_OK)
                return eRet;
            c.A.m_listCostume.Add(sCostumeID);
            c.Out.Put(sCostumeID).Put((byte)eReq).Put(w.Money(c.Acc, eReq));
            return JError.eFRET_OK;
        }

        // Fields: unit UID, costume ID (-1 takes it off). Answer: the same.
        JError CostumeChange(Ctx c)
        {
            long nUnitUID = c.L();
            short sCostumeID = c.S();
            if (!c.A.m_dictUnit.ContainsKey(nUnitUID))
                return JError.eFRET_UNIT_NOT_EXISTS;
            if (sCostumeID == -1)
                c.A.m_dicCostumeEquip.Remove(nUnitUID);
            else if (!c.A.m_listCostume.Contains(sCostumeID))
                return JError.eFRET_COSTUME_NOT_EXIST;
            else
                c.A.m_dicCostumeEquip[nUnitUID] = sCostumeID;
            c.Out.Put(nUnitUID).Put(sCostumeID);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Post

        JPostListReceipt Receive(Account acc, JPostList p)
        {
            acc.Posts.Remove(p);
            int nCur = w.AddMoney(acc, (EMoneyType)p.m_byRewardType, p.m_nValue);
            return new JPostListReceipt { m_nPostUID = p.m_nPostUID, m_byRewardType = p.m_byRewardType, m_nGetValue = p.m_nValue, m_nCurValue = nCur, m_byPostType = p.m_byPostType };
        }

        // The posts the client files under coupons (PopupPostList.DivideList): receiving all leaves them.
        static bool IsCoupon(JPostList p)
        {
            EMoneyType e = (EMoneyType)p.m_byRewardType;
            return e == EMoneyType.eCoupon_Upgrade || e == EMoneyType.eCoupon_Evolve || (e >= EMoneyType.eUnitCoupon && e <= EMoneyType.eItemCounpon_4_6);
        }

        // The coupons that draw units or items: the client receives them with PostCouponPay (PostListItem).
        static bool IsDraw(JPostList p)
        {
            EMoneyType e = (EMoneyType)p.m_byRewardType;
            return e == EMoneyType.eUnitCoupon || e == EMoneyType.eItemCoupon || (e >= EMoneyType.eUnitCounpon_1 && e <= EMoneyType.eItemCounpon_4_6);
        }

        JError PostListReceipt(Ctx c)
        {
            long nPostUID = c.L();
            JPostList p = c.Acc.Posts.FirstOrDefault(x => x.m_nPostUID == nPostUID);
            if (p == null || IsDraw(p))
                return JError.eFRET_REWARD_NOT_EXISTS;
            c.Out.Put(new List<JPostListReceipt> { Receive(c.Acc, p) });
            return JError.eFRET_OK;
        }

        JError PostListReceiptAll(Ctx c)
        {
            List<JPostListReceipt> list = new List<JPostListReceipt>();
            foreach (JPostList p in c.Acc.Posts.Where(x => !IsCoupon(x)).ToList())
                list.Add(Receive(c.Acc, p));
            c.Out.Put(list);
            return JError.eFRET_OK;
        }

        // A coupon post draws units or items. Answer: post UID, units, items.
        JError PostCouponPay(Ctx c)
        {
            long nPostUID = c.L();
            JPostList p = c.Acc.Posts.FirstOrDefault(x => x.m_nPostUID == nPostUID);
            if (p == null)
                return JError.eFRET_REWARD_NOT_EXISTS;
            List<JUnitInfo> listUnit = new List<JUnitInfo>();
            List<JItemInfo> listItem = new List<JItemInfo>();
            int nCount = Math.Max(1, p.m_nValue);
            bool bItem = (EMoneyType)p.m_byRewardType == EMoneyType.eItemCoupon || (EMoneyType)p.m_byRewardType >= EMoneyType.eItemCounpon_1;
            if (bItem ? w.ItemsFull(c.Acc, nCount) : w.UnitsFull(c.Acc, nCount))
                return bItem ? JError.eFRET_ITEM_COUNT_MAX : JError.eFRET_UNIT_COUNT_MAX;
            for (int i = 0; i < nCount; ++i)
            {
                if (bItem)
                    listItem.Add(w.AddItem(c.Acc, w.RandomItemID(1)));
                else
                    listUnit.Add(w.AddUnit(c.Acc, w.RandomUnitID(1)));
            }
            c.Acc.Posts.Remove(p);
            c.Out.Put(nPostUID).Put(listUnit).Put(listItem);
            return JError.eFRET_OK;
        }

        //------------------------------------------------------------------------------------
        // Achievements

        // Field: achievement ID. Answer: ID, step rewarded, money type, value given, value held (the step's reward in xls.Achieve).
        JError AchieveGetReward(Ctx c)
        {
            short sID = c.S();
            JAchieveInfo info;
            if (!c.Acc.Achieves.TryGetValue(sID, out info) || info.m_byRewardStep + 1 >= info.m_byStep)
                return JError.eFRET_REWARD_NOT_EXISTS;
            info.m_byRewardStep++;
            Row r = w.Tables.Achieves.FirstOrDefault(x => x.Int("AchieveID", -1) == sID && x.Int("Step", 0) == info.m_byRewardStep);
            EMoneyType eType = r == null ? EMoneyType.eCubic : (EMoneyType)r.Int("RewardType", 1);
            int nValue = r == null ? 10 : r.Int("RewardValue", 10);
            int nCur = w.AddMoney(c.Acc, eType, nValue);
            c.Out.Put(sID).Put(info.m_byRewardStep).Put(eType).Put(nValue).Put(nCur);
            return JError.eFRET_OK;
        }
    }
}
