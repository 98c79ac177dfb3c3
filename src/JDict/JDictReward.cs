/*
 * Loads seven reward tables into separate dictionaries and builds post-reward entries from them.
 * LoadInfo requests the tables in a fixed order and reads them back by the same index.
 * PostRewardMinInfo then selects the dictionary and key by post type and copies money type and
 * value into a caller-supplied JPostListMinInfo. The other getters read the fixed and coupon
 * dictionaries directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UtilSys;

using JClass;

namespace JDict
{
    /// <summary>
    /// A money type and amount pair, shared by most reward tables. The type starts at eMax until a
    /// loader assigns one.
    /// </summary>
    public class JDictRewardBaseInfo
    {
        public JClass.EMoneyType m_eMoneyType;
        public int m_nValue;

        public JDictRewardBaseInfo()
        {
            this.m_eMoneyType = EMoneyType.eMax;
            this.m_nValue = 0;
        }
    }
    /// <summary>
    /// Wraps a base reward with a byte count that starts at 0, and creates its own base reward.
    /// </summary>
    public class JDictRewardInfo
    {
        public Byte m_byCount;
        public JDictRewardBaseInfo m_jDictRewardInfo;

        public JDictRewardInfo()
        {
            this.m_byCount = 0;
            m_jDictRewardInfo = new JDictRewardBaseInfo();
        }
    }

    /// <summary>
    /// Pairs a post type, starting at eMax, with its own base reward.
    /// </summary>
    public class JDictRewardFiexdInfo
    {
        public EPostType m_ePostType;
        public JDictRewardBaseInfo m_jDictRewardInfo;

        public JDictRewardFiexdInfo()
        {
            this.m_ePostType = EPostType.eMax;
            m_jDictRewardInfo = new JDictRewardBaseInfo();
        }
    }

    /// <summary>
    /// Pairs a money type with a random box id, which starts at -1.
    /// </summary>
    public class JDictRewardCoupon
    {
        public JClass.EMoneyType m_eMoneyType;
        public Int16 m_sRandomBoxID;

        public JDictRewardCoupon()
        {
            this.m_eMoneyType = EMoneyType.eMax;
            this.m_sRandomBoxID = -1;
        }
    }

    /// <summary>
    /// A recommend reward step and level. The reward inside is created here and later filled by
    /// LoadInfo.
    /// </summary>
    public class JDictRewardRecommendInfo
    {
        public byte m_byStep;
        public Byte m_byLv;
        public JDictRewardBaseInfo m_jDictRewardInfo;

        public JDictRewardRecommendInfo()
        {
            this.m_byStep = 0;
            this.m_byLv = 0;
            m_jDictRewardInfo = new JDictRewardBaseInfo();
        }
    }

    public class JDictReward
    {
        /// <summary>
        /// Post type to its display name, which is passed through Strings.GetSTR.
        /// </summary>
        public Dictionary<EPostType, string> dictRewardTypeInfo = new Dictionary<EPostType, string>();
        /// <summary>
        /// The attend, level-up and invite tables each map a byte key to a reward: attend day,
        /// level and invite count.
        /// </summary>
        public Dictionary<Byte, JDictRewardBaseInfo> dictRewardAttendInfo = new Dictionary<Byte, JDictRewardBaseInfo>();
        public Dictionary<Byte, JDictRewardBaseInfo> dictRewardLvUpInfo = new Dictionary<Byte, JDictRewardBaseInfo>();
        public Dictionary<Byte, JDictRewardBaseInfo> dictRewardInviteInfo = new Dictionary<Byte, JDictRewardBaseInfo>();
        /// <summary>
        /// Rewards that do not depend on a byte key, keyed by post type alone.
        /// </summary>
        public Dictionary<EPostType, JDictRewardBaseInfo> dictRewardFixedInfo = new Dictionary<EPostType, JDictRewardBaseInfo>();
        /// <summary>
        /// Money type to random box id.
        /// </summary>
        public Dictionary<EMoneyType, Int16> dictRewardCouponInfo = new Dictionary<EMoneyType, Int16>();
        /// <summary>
        /// Keyed by Step. Lv is kept inside the entry but is not part of the key.
        /// </summary>
        public Dictionary<byte, JDictRewardRecommendInfo> dictRewardRecommendInfo = new Dictionary<byte, JDictRewardRecommendInfo>();

        public JDictReward()
        {
            // nothing.
        }

        public string ShowDataCount()
        {
            // Sums the entry counts of all seven dictionaries into one total.
            int takeCount = dictRewardTypeInfo.Count + dictRewardAttendInfo.Count + dictRewardLvUpInfo.Count + dictRewardInviteInfo.Count + dictRewardFixedInfo.Count + dictRewardCouponInfo.Count + dictRewardRecommendInfo.Count;
            return ("m_dictReward: " + takeCount.ToString());
        }

        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, string>>> aFileList;

            List<string> arrFileName = new List<string>();
            arrFileName.Add("xls.RewardType");
            arrFileName.Add("xls.RewardAttend");
            arrFileName.Add("xls.RewardLvUp");
            arrFileName.Add("xls.RewardInvite");
            arrFileName.Add("xls.RewardFixed");
            arrFileName.Add("xls.RewardCoupon");
            arrFileName.Add("xls.RewardRecommend");

            // The tables come back in request order, so index 0 is RewardType through index 6
            // RewardRecommend. On false no dictionary has been touched.
            if (false == JUtil.ReadTabTxt(path, arrFileName, out aFileList))
            {
                return false;
            }

            int nTemp = 0;

            // RewardType.
            foreach (Dictionary<string, string> dicTemp in aFileList[0])
            {
                // Values are converted to byte before the enum cast. Text above 255 throws
                // OverflowException, while any in-range number is accepted even if the enum has no
                // such member.
                EPostType eType = (EPostType)Convert.ToByte(dicTemp["PostType"]);
                string strType = Strings.GetSTR(dicTemp["Name"]);

                nTemp++;

                dictRewardTypeInfo.Add(eType, strType);
            }

            nTemp = 0;

            // RewardAttend.
            foreach (Dictionary<string, string> dicTemp in aFileList[1])
            {
                JDictRewardBaseInfo jInfo = new JDictRewardBaseInfo();

                // A repeated key in any of these tables makes Add throw and ends the load partway.
                Byte byInfo = Convert.ToByte(dicTemp["AttendDay"]);
                jInfo.m_eMoneyType = (EMoneyType)Convert.ToByte(dicTemp["Reward"]);
                jInfo.m_nValue = Convert.ToInt32(dicTemp["Value"]);

                nTemp++;

                dictRewardAttendInfo.Add(byInfo, jInfo);
            }

            nTemp = 0;

            // RewardLvUp.
            foreach (Dictionary<string, string> dicTemp in aFileList[2])
            {
                JDictRewardBaseInfo jInfo = new JDictRewardBaseInfo();

                Byte byInfo = Convert.ToByte(dicTemp["Level"]);
                jInfo.m_eMoneyType = (EMoneyType)Convert.ToByte(dicTemp["Reward"]);
                jInfo.m_nValue = Convert.ToInt32(dicTemp["Value"]);

                nTemp++;

                dictRewardLvUpInfo.Add(byInfo, jInfo);
            }

            nTemp = 0;

            // RewardInvite.
            foreach (Dictionary<string, string> dicTemp in aFileList[3])
            {
                JDictRewardBaseInfo jInfo = new JDictRewardBaseInfo();

                Byte byInfo = Convert.ToByte(dicTemp["InviteCount"]);
                jInfo.m_eMoneyType = (EMoneyType)Convert.ToByte(dicTemp["Reward"]);
                jInfo.m_nValue = Convert.ToInt32(dicTemp["Value"]);

                nTemp++;

                dictRewardInviteInfo.Add(byInfo, jInfo);
            }

            nTemp = 0;

            // RewardFixed.
            foreach (Dictionary<string, string> dicTemp in aFileList[4])
            {
                JDictRewardBaseInfo jInfo = new JDictRewardBaseInfo();

                EPostType eType = (EPostType)Convert.ToByte(dicTemp["PostType"]);
                jInfo.m_eMoneyType = (EMoneyType)Convert.ToByte(dicTemp["Reward"]);
                jInfo.m_nValue = Convert.ToInt32(dicTemp["Value"]);

                nTemp++;

                dictRewardFixedInfo.Add(eType, jInfo);
            }

            nTemp = 0;

            // RewardCoupon.
            foreach (Dictionary<string, string> dicTemp in aFileList[5])
            {
                EMoneyType eType = (EMoneyType)Convert.ToByte(dicTemp["MoneyType"]);
                Int16 sType = Convert.ToInt16(dicTemp["RandomBoxID"]);

                nTemp++;

                dictRewardCouponInfo.Add(eType, sType);
            }
            
            nTemp = 0;

            // RewardRecommend.
            foreach (Dictionary<string, string> dicTemp in aFileList[6])
            {
                JDictRewardRecommendInfo jInfo = new JDictRewardRecommendInfo();

                jInfo.m_byStep = Convert.ToByte(dicTemp["Step"]);
                jInfo.m_byLv = Convert.ToByte(dicTemp["Lv"]);
                // Recommend rewards are always cubic. Only the amount comes from the table.
                jInfo.m_jDictRewardInfo.m_eMoneyType = EMoneyType.eCubic;
                jInfo.m_jDictRewardInfo.m_nValue =  Convert.ToInt32(dicTemp["Cubic"]);

                nTemp++;
                dictRewardRecommendInfo.Add(jInfo.m_byStep, jInfo);
            }



            return true;
        }

        /// <summary>
        /// Returns 0 for an unknown post type, which looks the same as a configured 0.
        /// GeteFixedRewardInfoByPostType returns null instead, so callers can tell the two apart.
        /// </summary>
        public int GeteFixedValueByPostType(EPostType ePostType)
        {
            JDictRewardBaseInfo jRewardInfo;
            if (!dictRewardFixedInfo.TryGetValue(ePostType, out jRewardInfo))
            {
                return 0;
            }

            return jRewardInfo.m_nValue;
        }

        public JDictRewardBaseInfo GeteFixedRewardInfoByPostType(EPostType ePostType)
        {
            JDictRewardBaseInfo jRewardInfo;
            if (!dictRewardFixedInfo.TryGetValue(ePostType, out jRewardInfo))
            {
                return null;
            }

            return jRewardInfo;
        }

        public bool PostRewardMinInfo(EPostType ePostType,Byte byKey, string strPostType, ref JClass.JPostListMinInfo jInfo)
        {
            string strContent = strPostType;
            JDictRewardBaseInfo jRewardInfo;
            // The attend, level-up, invite and recommend types look up byKey, while the four fixed
            // types ignore byKey and use the post type. Example: eLevelUp with byKey 10 reads
            // dictRewardLvUpInfo[10]. Any other post type returns false.
            switch (ePostType)
            {
                case EPostType.eAttend:
                    if (!dictRewardAttendInfo.TryGetValue(byKey, out jRewardInfo))
                    {
                        return false;
                    }
                    break;
                case EPostType.eLevelUp:
                    if (!dictRewardLvUpInfo.TryGetValue(byKey, out jRewardInfo))
                    {
                        return false;
                    }
                    break;
                case EPostType.eInvite:
                    if (!dictRewardInviteInfo.TryGetValue(byKey, out jRewardInfo))
                    {
                        return false;
                    }
                    break;
                case EPostType.eReview:
                case EPostType.eGift:
                case EPostType.eInviteInstall:
                case EPostType.eTutoComplete:
                    if (!dictRewardFixedInfo.TryGetValue(ePostType, out jRewardInfo))
                    {
                        return false;
                    }
                    break;

                case EPostType.eRecommendUserLv:
                    JDictRewardRecommendInfo jInfo2;
                    // The recommend table is keyed by step, so byKey must be a step number here.
                    if (!dictRewardRecommendInfo.TryGetValue(byKey, out jInfo2))
                    {
                        return false;
                    }
                    jRewardInfo = jInfo2.m_jDictRewardInfo;
                    break;


                default:
                    return false;
            }


            // Reached only after a successful lookup. On every false path jInfo is left unchanged,
            // so callers must check the return value.
            jInfo.m_ePostType = ePostType;
            jInfo.m_strPostType = strContent;
            jInfo.m_eMoneyType = jRewardInfo.m_eMoneyType;
            // The int value is converted to JInt before it is stored.
            jInfo.m_nValue= (JInt)jRewardInfo.m_nValue;

            return true;
        }

        public Dictionary<EMoneyType, Int16> GetRewardCouponInfo()
        {
            // Returns the live dictionary rather than a copy, so a caller's changes alter the
            // loaded coupon data.
            return dictRewardCouponInfo;
        }
    }
}
