// Stand-in for the Weldato publisher platform SDK (sign-in chooser, banner ads, XignCode anti-cheat cookie, analytics).
using UnityEngine;
using EventSys;

// Callers also compare m_nLastLoginType with 4 (Naver).
public enum ELoginType
{
    WELDATO = 1,
    FACEBOOK = 2,
    GOOGLE_PLUS = 3,
}

public class WeldatoLoginSystem
{
    public static WeldatoLoginSystem Obj = new WeldatoLoginSystem();

    // Only the game's own e-mail (Weldato) account can be signed in.
    public int m_nLastLoginType = (int)ELoginType.WELDATO;

    public string GetLoginTypeName()
    {
        return ((ELoginType)m_nLastLoginType).ToString();
    }

    // No social sign-in is offered: go straight to the game's e-mail login panel.
    public void SetWeldatoUiLayout()
    {
        new EventKey()
        {
            key = "open_login_panel"
        }.Run(null);
    }

    public string GetXigncodeCookie()
    {
        return string.Empty;
    }

    public void WeldatoAnalyStart(string strVersion)
    {
    }

    public void BannerInit(string strPlatformID, string strVersion)
    {
    }

    public void BannerShowPrimary()
    {
    }

    public bool BannerIsShowPrimary()
    {
        return false;
    }

    // The closing banner ends the app; with no banner to show, it ends at once.
    public void BannerFinish()
    {
        Application.Quit();
    }

    // The player cannot relaunch itself: it quits, to be started again.
    public void AppRestart()
    {
        Debug.Log("WeldatoLoginSystem: app restart");
        Application.Quit();
    }
}
