// Stand-ins for the social sign-in SDKs (Facebook, Google Play Games, Naver, Kakao): nobody is ever signed in.
using System;
using UnityEngine;

public class AndroidFacebook
{
    public static AndroidFacebook Obj = new AndroidFacebook();

    public bool IsValid()
    {
        return false;
    }

    public void Logout()
    {
    }
}

public class AndroidGooglePlus
{
    public static AndroidGooglePlus Obj = new AndroidGooglePlus();

    public bool IsValid()
    {
        return false;
    }

    public void Logout()
    {
    }

    public void DisplayAchievement()
    {
    }

    public void DisplayLeaderboard(string strLeaderboardID)
    {
    }

    public void IncrementAchievement(string strAchieveID, int nSteps)
    {
    }

    public void UnlockAchievement(string strAchieveID)
    {
    }
}

public class AndroidNaver
{
    static AndroidNaver s_instance = new AndroidNaver();

    public static AndroidNaver GetInstance()
    {
        return s_instance;
    }

    public bool IsValid()
    {
        return false;
    }

    public void Logout()
    {
    }
}

public class KakaoNativeExtension
{
    public static KakaoNativeExtension Instance = new KakaoNativeExtension();

    public void Authorized(Action<bool> onAuthorized)
    {
        onAuthorized(false);
    }

    public void Login(Action onComplete, Action<string, string> onError)
    {
        onError("-1", "Kakao sign-in is not available");
    }

    public void ShowAlertMessage(string strMessage)
    {
        Debug.Log("Kakao: " + strMessage);
    }

    public void updateTokenCache(string strAccessToken, string strRefreshToken)
    {
    }
}
