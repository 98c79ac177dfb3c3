// Stand-in for the in-app billing plugin (Google Play store wrapper): no purchase is ever paid, except when a test sets s_bTestPaid.
using UnityEngine;

public class JBillingMgr
{
    public static JBillingMgr Obj = new JBillingMgr();

    // Set only by tests: the store then pays every purchase.
    public static bool s_bTestPaid = false;

    public string m_strPlatformID = BundleHelper.GetPlatformID();

    bool m_bInit = false;
    string m_strProductID = string.Empty;
    bool m_bDailyPackage = false;

    public void Init()
    {
        m_bInit = true;
    }

    public bool IsInit()
    {
        return m_bInit;
    }

    public void SetPurchaseID(string strProductID, bool bDailyPackage)
    {
        m_strProductID = strProductID;
        m_bDailyPackage = bDailyPackage;
    }

    // Returns false when the store does not take the purchase.
    public bool StartPurchase(string strAuthNum)
    {
        if (!s_bTestPaid)
        {
            Debug.Log("JBillingMgr: purchase of " + m_strProductID + " not paid");
            return false;
        }

        // Paid: report it to the game server as the store's purchase callback does.
        int nAuthNum = int.Parse(strAuthNum);
        if (m_bDailyPackage)
        {
            JNetSys.JNetClient.Obj.DailyCubicPackageBuyFinish_REQ(m_strProductID, nAuthNum);
        }
        else
        {
            JNetSys.JNetClient.Obj.CubicChargeFinish_REQ(m_strProductID, nAuthNum);
        }
        return true;
    }
}
