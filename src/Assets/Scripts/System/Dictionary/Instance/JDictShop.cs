/*
 * Loads the shop and billing tables and maps product IDs both to shop entries and to
 * store-specific billing IDs. LoadInfo asks ReadTabTxt for both files at once, so v[0] holds the
 * xls.Shop rows and v[1] holds the xls.Billing rows. Shop rows fill the product table, a price
 * table for cash-priced products and a costume lookup. Billing rows fill one inner dictionary per
 * platform code, which GetBillingData and IsBillingProductID then read by platform code and
 * product ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JClass;

namespace JDict
{
    /// <summary>
    /// Holds one shop row. The eMax defaults stand for a type that was never set, and m_nCategory
    /// starts at -1.
    /// </summary>
    public class JDictShopInfo
    {
        public string m_strProductID;
        public string m_strName;
        public string m_strRes;
        public string m_strDesc;

        public EShopType m_eShopType;

        public EMoneyType m_eRequireType;
        public int m_nRequirePrice;

        public EMoneyType m_eProductType;
        public int m_nProductValue;

        public int m_nCategory; //서버가 구분하는 캐쉬템 타입

        public JDictShopInfo()
        {
            m_strProductID = string.Empty;
            m_strName = string.Empty;
            m_eShopType = EShopType.eMax;
            m_eRequireType = EMoneyType.eMax;
            m_nRequirePrice = 0;
            m_eProductType = EMoneyType.eMax;
            m_nProductValue = 0;
            m_nCategory = -1;
        }
    }

    public class JDictShop
    {
        //현재 사용중인 플랫폼
        public const string g_strPlatformTStore = "0401";
        /// <summary>
        /// These codes are the outer keys of m_dicBillingInfo, and callers pass one of them as
        /// strPlatform.
        /// </summary>
        public const string g_strPlatformOlleh = "0402";
        public const string g_strPlatformGoogle = "0405"; 
        public const string g_strPlatformNaver = "0407"; 

        public JDictShop() { }

        public string ShowDataCount()
		{
            return "m_dicShopInfo: " + m_dicShopInfo.Count;
		}

        /// <summary>
        /// Maps product ID to shop entry. Every accepted shop row is added here.
        /// </summary>
        public Dictionary<string, JDictShopInfo> m_dicShopInfo = new Dictionary<string, JDictShopInfo>();
        /// <summary>
        /// Maps the costume value (ProductValue narrowed to short) to the product ID. Only
        /// eCostumeBuy rows fill it, and two such rows with the same value throw on Add.
        /// </summary>
        public Dictionary<short, string> m_dicCostumeKey = new Dictionary<short, string>();
        /// <summary>
        /// Maps a platform code to a dictionary from product ID to that store's billing ID.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> m_dicBillingInfo = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Maps product ID to RequirePrice, only for rows paid in eCash.
        /// </summary>
        public Dictionary<string, int> m_dictBillingPrice = new Dictionary<string, int>();

        /// <summary>
        /// Nothing is cleared first, so a second call throws ArgumentException at the first key it
        /// adds again.
        /// </summary>
        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, string>>> v;
            List<string> listFile = new List<string>();
            listFile.Add("xls.Shop");
            listFile.Add("xls.Billing");

            if (UtilSys.JUtil.ReadTabTxt(path, listFile, out v) == false)
                return false;

            foreach (Dictionary<string, string> dic in v[0])
            {
                JDictShopInfo info = new JDictShopInfo();
                info.m_strProductID = dic["ProductID"];
                info.m_strName = dic["Name"];
                info.m_strRes = dic["Resource"];
                info.m_strDesc = dic["Desc"];
                // Type columns go through Convert.ToByte, so a non-numeric cell or one above 255
                // throws instead of returning false.
                info.m_eShopType = (EShopType)Convert.ToByte(dic["ShopType"]);
                info.m_eRequireType = (EMoneyType)Convert.ToByte(dic["RequireType"]);
                info.m_nRequirePrice = Convert.ToInt32(dic["RequirePrice"]);
                info.m_eProductType = (EMoneyType)Convert.ToByte(dic["ProductType"]);
                info.m_nProductValue = Convert.ToInt32(dic["ProductValue"]);
                info.m_nCategory = int.Parse(dic["Category"]);

                // Returns false partway through the load if either money type equals eMax. Rows
                // read before that one stay in the tables, and the billing table is not read.
                if (info.m_eRequireType == EMoneyType.eMax || info.m_eProductType == EMoneyType.eMax)
                    return false;

                if(info.m_eRequireType == EMoneyType.eCash) m_dictBillingPrice.Add(info.m_strProductID, info.m_nRequirePrice);
                m_dicShopInfo.Add(info.m_strProductID, info);

                // 의상 정보에 추가
                if (info.m_eShopType == EShopType.eCostumeBuy)
                    m_dicCostumeKey.Add((short)info.m_nProductValue, info.m_strProductID);
            }

            // Each billing row registers its product ID under all four platform codes at once, so
            // a ProductID repeated in this table throws on Add. Nothing checks that the product ID
            // exists in the shop table.
            foreach (Dictionary<string, string> dic in v[1])
            {
                string strProductID = dic["ProductID"];

                string strGoogle_ID = dic["Google_ID"];
                string strTstore_ID = dic["TStore_ID"];
                string strNaver_ID = dic["Naver_ID"];
                string strOlleh_ID = dic["Olleh_ID"];

                //Google
                if (m_dicBillingInfo.ContainsKey(g_strPlatformGoogle))
                    m_dicBillingInfo[g_strPlatformGoogle].Add(strProductID, strGoogle_ID);
                else
                {
                    // The first billing row creates each platform's inner dictionary, and later
                    // rows add to it.
                    Dictionary<string, string> newDic = new Dictionary<string, string>();
                    newDic.Add(strProductID, strGoogle_ID);
                    m_dicBillingInfo.Add(g_strPlatformGoogle, newDic);
                }
                
                //Tstore
                if (m_dicBillingInfo.ContainsKey(g_strPlatformTStore))
                    m_dicBillingInfo[g_strPlatformTStore].Add(strProductID, strTstore_ID);
                else
                {
                    Dictionary<string, string> newDic = new Dictionary<string, string>();
                    newDic.Add(strProductID, strTstore_ID);
                    m_dicBillingInfo.Add(g_strPlatformTStore, newDic);
                }

                //Naver
                if (m_dicBillingInfo.ContainsKey(g_strPlatformNaver))
                    m_dicBillingInfo[g_strPlatformNaver].Add(strProductID, strNaver_ID);
                else
                {
                    Dictionary<string, string> newDic = new Dictionary<string, string>();
                    newDic.Add(strProductID, strNaver_ID);
                    m_dicBillingInfo.Add(g_strPlatformNaver, newDic);
                }

                //Olleh
                if (m_dicBillingInfo.ContainsKey(g_strPlatformOlleh))
                    m_dicBillingInfo[g_strPlatformOlleh].Add(strProductID, strOlleh_ID);
                else
                {
                    Dictionary<string, string> newDic = new Dictionary<string, string>();
                    newDic.Add(strProductID, strOlleh_ID);
                    m_dicBillingInfo.Add(g_strPlatformOlleh, newDic);
                }
            }

            return true;
        }

        public void GetBillingData(string strPlatform, out Dictionary<string, string> dictOut)
        {
            // For an unknown platform, TryGetValue leaves dictOut null, so callers must check it.
            m_dicBillingInfo.TryGetValue(strPlatform, out dictOut);
        }

        /// <summary>
        /// Returns true and writes the store ID only when both the platform and the product are
        /// found. Otherwise strBillingProductID keeps the value the caller passed in.
        /// </summary>
        public bool IsBillingProductID(string strPlatform, string strProductID, ref string strBillingProductID)
        {
            Dictionary<string, string> dic;
            if(m_dicBillingInfo.TryGetValue(strPlatform, out dic) == false)
                return false;
            string str;
            if (dic.TryGetValue(strProductID, out str) == false)
                return false;
            strBillingProductID = str;
            return true;
        }
    }
}
