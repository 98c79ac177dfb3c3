/*
 * Drives the whole client against a local game server, one xUnit fact per part of the app, by
 * tapping named keys and reading the text dump that Start.Game.Screen returns. Every fact takes
 * the same GameFixture through the Game collection, so they run one after another on one client,
 * one server world and one set of static state. That is why tests put back what they change
 * (server values, environment variables, timers, the quit flag), often in finally blocks, and why
 * most begin with Home(). Me reads the server's account and Info.jAccountInfo the client's copy,
 * so many asserts check both. The tests count frames at 30 a second, so Player.Run(30 * n) covers
 * n seconds of game time.
 */
using System;
using System.IO;
using System.Xml;
using EventSys;
using JClass;
using JNetSys;
using SceneSys;
using UnityEngine;
using jarvis;
using Xunit;
using GameServer;

// The app's frame: launcher, loading, login, nickname, opening, popups, buttons, top bar, options, daily rewards, tutorial.
[Collection("Game")]
public class AppTests
{
    /// <summary>
    /// The collection's shared fixture. Its server.World is the server-side data that the tests
    /// edit and check directly.
    /// </summary>
    GameFixture game;
    public AppTests(GameFixture fixture) { game = fixture; }

    /// <summary>
    /// Looked up by mail on every read. The client's copy in Info.jAccountInfo only follows these
    /// edits after a new login or a request, which is why several tests log in again after changing
    /// Me.
    /// </summary>
    Account Me { get { return game.server.World.FindByMail(GameFixture.Mail); } }

    /// <summary>
    /// Asserts search this dump for entries such as "PopupMsgBoxConfirm/label: ..." or "== scene:
    /// Home".
    /// </summary>
    static string Shown { get { return Start.Game.Screen(); } }

    /// <summary>
    /// Sends the keys in order. In the tests a key can carry arguments after a colon
    /// ("page_open:Home"), or set an input as path=value.
    /// </summary>
    static void Tap(params string[] taps)
    {
        foreach (string tap in taps)
            Start.Game.Tap(tap);
    }

    // The home page with no popup over it.
    static void Home()
    {
        Tap("page_open:Home");
        // Closes at most five stacked popups. If more are left, the assert below fails rather than
        // looping forever.
        for (int i = 0; i < 5 && JPage.obj.GetCurPageName() != "PageHome"; i++)
            Tap("popup_close");
        Assert.Equal("PageHome", JPage.obj.GetCurPageName());
    }

    // Points the patch host at a folder holding this FeiraSky.txt (and the real packs), runs body, points it back.
    void WithPatch(Func<string, string> edit, Action body)
    {
        // A new GUID-named folder for each call, so the files of two patches never mix.
        string dir = Path.Combine(Path.GetTempPath(), "feira-" + Guid.NewGuid().ToString("N"));
        string patch = Path.Combine(Player.DataPath, "patch");
        Directory.CreateDirectory(dir);
        // Only FeiraSky.txt passes through edit; the notice file is copied unchanged.
        File.WriteAllText(Path.Combine(dir, "FeiraSky.txt"), edit(File.ReadAllText(Path.Combine(patch, "FeiraSky.txt"))));
        File.Copy(Path.Combine(patch, "FeiraSkyNotice.txt"), Path.Combine(dir, "FeiraSkyNotice.txt"));
        string saved = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
        Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", BundleHelper.GetCorePath() + "=file://" + dir + "/");
        // The finally block restores the previous value even when body's asserts fail. If the
        // variable was unset, saved is null and the variable is removed.
        try { body(); }
        finally { Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", saved); }
    }

    // The title scene again. Its data scenes are loaded once a run (their loaders destroy a second copy),
    // so the loaders of this run report the data as loaded, as they do at the start. all: every part.
    public static void OpenLogin(bool all = true)
    {
        SceneMgr.single.OpenScene("Login");
        Player.Run(3);
        // With all false only the Data gauge is full, which is the half-loaded state
        // LoadingScreenLoadsTheDataAndShowsTheTitle starts from. With all true, Effect and Event
        // are filled too and the game is settled, so the title is ready to tap.
        LoadingState.SetGaugeRate(LoadingState.Category.Data, 1f);
        if (!all)
            return;
        LoadingState.SetGaugeRate(LoadingState.Category.Effect, 1f);
        LoadingState.SetGaugeRate(LoadingState.Category.Event, 1f);
        Start.Game.Settle();
    }

    // The player was told to quit: the next start.
    static void Restart()
    {
        // The setter of quitRequested is not public. GetSetMethod(true) returns it anyway, and the
        // target is null because the property is static.
        typeof(Player).GetProperty("quitRequested").GetSetMethod(true).Invoke(null, new object[] { false });
    }

    [Fact]
    public void LauncherStopsOnANewAppVersionAndOnServerRepair()
    {
        // Replace changes nothing if the real FeiraSky.txt does not hold AppVer<110> (or
        // ServerOff<> below) exactly. In that case the patch is the unchanged file and the assert
        // fails.
        WithPatch(s => s.Replace("AppVer<110>", "AppVer<111>\nLink_playstore<http://store.example/feirasky>"), () =>
        {
            Application.LoadLevel("Launcher");
            Start.Game.Settle();
            Assert.Contains("BundleHelper/msg: " + Strings.GetSTR("UI0411"), Shown);
        });
        WithPatch(s => s.Replace("ServerOff<>", "ServerOff<Down for repair until 10:00>"), () =>
        {
            Application.LoadLevel("Launcher");
            Start.Game.Settle();
            Assert.Contains("BundleHelper/msg: Down for repair until 10:00", Shown);
        });
        // Info is static and carries over to the next test. The repair flag and web link that the
        // launcher runs may have set are cleared here.
        Info._bRepairServer = false;
        Info._strLinkweb = string.Empty;
        Home();
    }

    [Fact]
    public void VersionCheckRestartsTheAppOnlyWhenTheServerHasANewVersion()
    {
        Home();
        float every = Any.timeCheckVersion;
        // With a 1-second interval, the check fires inside each 90-frame (3 s) run below. The old
        // interval is put back in finally.
        Any.timeCheckVersion = 1f;
        try
        {
            // The server still says 110, so the checks in these frames must not quit.
            Player.Run(90);
            Start.Game.Settle();
            Assert.False(Player.quitRequested);
            // The patch says 111 only during this run. A check inside these 90 frames sees the
            // newer version and asks to quit.
            WithPatch(s => s.Replace("AppVer<110>", "AppVer<111>"), () => Player.Run(90));
            Assert.True(Player.quitRequested);
        }
        finally
        {
            Any.timeCheckVersion = every;
            // Clears the quit flag for the next test, which shares the player.
            Restart();
        }
    }

    [Fact]
    public void LoadingScreenLoadsTheDataAndShowsTheTitle()
    {
        OpenLogin(false);
        Player.Run(60);
        UISprite gauge = GUIMgr.single.GetPanelChild("Loading").Find("Gauge").GetComponent<UISprite>();
        // After 60 frames (2 s) the gauge has moved but cannot reach 1 while Effect and Event are
        // unfilled. The 0.3 to 0.99 range checks that state.
        Assert.InRange(gauge.fillAmount, 0.3f, 0.99f);
        Assert.False(LoadingState.single.completed);
        Assert.False(GUIMgr.single.GetPanelChild("BtnTitle").collider.enabled);
        LoadingState.SetGaugeRate(LoadingState.Category.Effect, 1f);
        LoadingState.SetGaugeRate(LoadingState.Category.Event, 1f);
        Start.Game.Settle();
        Assert.True(LoadingState.single.completed);
        Assert.Equal(1f, gauge.fillAmount);
        // Finished loading leaves the game at normal speed.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(JBillingMgr.Obj.IsInit());
        Assert.True(GUIMgr.single.GetPanelChild("BtnTitle").collider.enabled);
        Assert.True(GUIMgr.single.GetPanelChild("MsgFrame").gameObject.activeSelf);
        Tap("open_total_login_panel");
        Assert.Contains("== scene: Home", Shown);
    }

    [Fact]
    public void LoginChecksAndRefusesAWrongPasswordThenTheSavedLoginSignsInAgain()
    {
        // With no saved login, the title tap opens the login panel instead of signing in at once.
        foreach (string key in new[] { "LastLoginType", "LastLoginMail", "LastLoginPass" })
            PlayerPrefs.DeleteKey(key);
        OpenLogin();
        Tap("open_total_login_panel");
        Assert.True(GUIMgr.single.GetPanelChild("LoginPanel").gameObject.activeSelf);

        // Password and ReInput differ by one character, so the join is refused with UI0534.
        Tap("join", "UserID/Input=new@example.com", "Password/Input=abc123", "ReInput/Input=abc124", "weldato_join");
        Assert.Contains(Strings.GetSTR("UI0534"), Shown);
        Tap("popup_close", "weldato_join_cancel", "popup_find_password", "UserID/Input=" + GameFixture.Mail);
        // OnSubmit is called directly. Settle then waits for the answer before the UI0556 check.
        JPage.obj.GetPageComponent<PopupWeldatoFindPassword>().OnSubmit();
        Start.Game.Settle();
        Assert.Contains(Strings.GetSTR("UI0556"), Shown);
        Tap("popup_close", "find_password_cancel");

        Tap("LoginPanel/UserID/Input=" + GameFixture.Mail, "LoginPanel/Password/Input=wrong1", "login");
        Assert.Contains(Strings.GetSTR("eFRET_ACCOUNT_INVALID_PASS"), Shown);
        // The box's OK goes back to the login panel, where a second refusal shows the box again.
        Tap("open_login_panel");
        Assert.Equal("PageLogin", JPage.obj.GetCurPageName());
        Tap("LoginPanel/UserID/Input=" + GameFixture.Mail, "LoginPanel/Password/Input=wrong2", "login");
        Assert.Equal("PopupMsgBoxConfirm", JPage.obj.GetCurPageName());
        Tap("open_login_panel", "LoginPanel/UserID/Input=" + GameFixture.Mail, "LoginPanel/Password/Input=abc123", "login");
        Assert.Contains("== scene: Home", Shown);
        // The mail is stored encrypted; decrypting the saved value must give the fixture's mail.
        Assert.Equal(GameFixture.Mail, UtilSys.JUtil.DecryptString(PlayerPrefs.GetString("LastLoginMail", "")));

        // The next start: Facebook is not signed in, so its retry stays on the title; the e-mail login is automatic.
        OpenLogin();
        // The type is set directly, so the retry takes the Facebook path with no Facebook session
        // and stays on the title.
        WeldatoLoginSystem.Obj.m_nLastLoginType = (int)ELoginType.FACEBOOK;
        Tap("retry_total_login_panel");
        Assert.Equal("PageLogin", JPage.obj.GetCurPageName());
        WeldatoLoginSystem.Obj.m_nLastLoginType = (int)ELoginType.WELDATO;
        Tap("open_total_login_panel");
        Assert.Contains("== scene: Home", Shown);
        // The matching nick shows the account itself was loaded, not only the Home scene.
        Assert.Equal(GameFixture.Nick, Info.jAccountInfo.m_strNick);
    }

    [Fact]
    public void NicknameIsCheckedForLengthBanWordsAndDuplicates()
    {
        // A second server account already holds the nick Taken, so the last bad try fails the
        // server's duplicate check.
        game.server.World.Create("nick@example.com", "pw").Info.m_strNick = "Taken";
        Tap("page_open:Intro");
        // FarTooLongNick (14 characters) fails the length check, admin1 the ban-word check and
        // Taken the duplicate check. popup_close dismisses each message before the next try.
        Tap("Input=FarTooLongNick", "create_nick");
        Assert.Contains(Strings.GetSTR("UI0394"), Shown);
        Tap("popup_close", "Input=admin1", "create_nick");
        Assert.Contains(Strings.GetSTR("UI0682"), Shown);
        Tap("popup_close", "Input=Taken", "create_nick");
        Assert.Contains(Strings.GetSTR("eFRET_ACCOUNT_NICK_EXISTS"), Shown);
        Tap("popup_close", "Input=" + GameFixture.Nick, "create_nick");
        Assert.Contains("== scene: Home", Shown);
        // The nick is now stored on the server account, not just shown by the client.
        Assert.Equal(GameFixture.Nick, Me.Info.m_strNick);
    }

    [Fact]
    public void OpeningPlaysItsEventsWithTheMusicThenShowsTheNicknamePanel()
    {
        Application.LoadLevel("Intro");
        Player.Run(2);
        Assert.True(Info.lockAllBtn);
        Transform cam = GameObject.Find("World").transform.Find("Cam");
        Player.Run(30 * 4);
        float at4 = ContainerSys.MusicContainer.single.GetPos();
        // The bounds follow z = -10 + 4t/6 for music time t, with 0.2 s of slack either side. For
        // example, at4 = 4 gives -7.47 to -7.20.
        Assert.InRange(cam.localPosition.z, -10f + 4f * (at4 - 0.2f) / 6f, -10f + 4f * (at4 + 0.2f) / 6f);
        // A unit it loaded (Load) is on by now and plays the motion its play event started.
        UnitSys.UnitBuilder mage = GameObject.Find("World").transform.Find("Mage").GetComponent<UnitSys.UnitBuilder>();
        Assert.True(mage.gameObject.activeSelf && mage.animation.IsPlaying("mg_mage_victory"));
        Start.Game.Settle();
        Assert.False(Info.lockAllBtn);
        // Once settled, the camera rests at -6 (checked to three decimals), the value the same
        // line reaches at t = 6.
        Assert.Equal(-6f, cam.localPosition.z, 3);
        Assert.True(GUIMgr.single.GetPanelChild("PageIntro").Find("NickPanel").gameObject.activeSelf);
        Home();
    }

    [Fact]
    public void AppFrameUpdatesTheCompassesEvery180SecondsAndQuits()
    {
        Home();
        Me.Info.m_sDIMCompass = 2;
        // 181 s of frames pass one 180-second update. After it the client holds at least the 2 set
        // on the server and fewer than 5.
        Player.Run(30 * 181);
        Start.Game.Settle();
        Assert.True(Info.jAccountInfo.m_sDIMCompass >= 2 && Info.jAccountInfo.m_sDIMCompass < 5);

        Tap("try_world_quit");
        Assert.Contains(Strings.GetSTR("UI0184"), Shown);
        Tap("popup_close", "app_quit");
        Assert.True(Player.quitRequested);
        Restart();
        // Puts the server value back for later tests.
        Me.Info.m_sDIMCompass = 5;
    }

    [Fact]
    public void PopupsStackByNameAndWaitBehindTheSpinner()
    {
        Home();
        JPage.obj.OpenPopup("PopupOption");
        // The spinner goes on top of the option popup. The box asked for next waits behind it, so
        // PopupWaiting stays current until CloseWait.
        JPage.obj.PopupWait();
        JPage.obj.MsgBoxConfirm("Hello there");
        Assert.Equal("PopupWaiting", JPage.obj.GetCurPageName());
        JPage.obj.CloseWait();
        Assert.Equal("PopupMsgBoxConfirm", JPage.obj.GetCurPageName());
        Assert.Contains("PopupMsgBoxConfirm/label: Hello there", Shown);
        // Each close returns to the page below: from the box to PopupOption, then from PopupOption
        // to PageHome.
        Tap("popup_close");
        Assert.Equal("PopupOption", JPage.obj.GetCurPageName());
        Tap("popup_close");
        Assert.Equal("PageHome", JPage.obj.GetCurPageName());

        JPage.obj.AddChatMsg(new JChatMsg { m_eType = EChatType.eNormal, m_strNick = "Rival", m_strMsg = "hi all" });
        // Chat lines show in the small chat box as "nick : message".
        Assert.Contains("ChatBox_Small: Rival : hi all", Shown);
    }

    [Fact]
    public void ButtonsRunTheirKeysOnClickAndLongPress()
    {
        Home();
        GameObject go = new GameObject("Btn");
        UIButtonMessageAdv button = go.AddComponent<UIButtonMessageAdv>();
        // A click runs popup_open with PopupOption; the Ex key runs messagebox with Held on a long
        // press.
        button.SetEventKey("popup_open", new[] { "PopupOption" });
        button.SetEventKeyEx("messagebox", new[] { "Held" }, null);
        go.SendMessage("OnPress", true);
        // Holding for 20 frames (about 0.67 s) fires the long-press key, and the Held box is
        // shown.
        Player.Run(20);
        go.SendMessage("OnPress", false);
        go.SendMessage("OnClick");
        Assert.Contains("PopupMsgBoxConfirm/label: Held", Shown);
        Tap("popup_close");
        // A plain click, with no long hold before it, runs the click key and opens the option
        // popup.
        go.SendMessage("OnClick");
        Assert.Equal("PopupOption", JPage.obj.GetCurPageName());
        UnityEngine.Object.Destroy(go);

        XmlDocument xml = new XmlDocument();
        xml.LoadXml("<Event key=\"popup_close\" time=\"0.5\"/>");
        // The key and time attributes are read from the XML element. Run executes popup_close,
        // which closes the option popup before the next line.
        EventKey key = new EventKey(xml.DocumentElement);
        Assert.Equal(0.5f, key.time);
        key.Run();
        Assert.Equal("PageHome", JPage.obj.GetCurPageName());
    }

    [Fact]
    public void TopBarCompassRechargesOnItsTimer()
    {
        // The server holds 3 boss compasses with the next due in 20 s. Logging in again below
        // gives the client these values.
        Me.Info.m_sBossCompass = 3;
        Me.NextCompass[1] = System.DateTime.Now.AddSeconds(20);
        OpenLogin();
        Tap("open_total_login_panel");
        Home();
        Assert.Contains("KeyBoss/Label: x 3", Shown);
        // 20 s of frames reach the due time. The count becomes 4 and a fresh countdown starts;
        // "29:5" matches anything from 29:50 to 29:59.
        Player.Run(20 * 30);
        Assert.Contains("KeyBoss/Label: x 4", Shown);
        Assert.Contains("KeyBoss/RemainTime: 29:5", Shown);
        // 30 s later the same countdown reads 29:2x.
        Player.Run(30 * 30);
        Assert.Contains("KeyBoss/RemainTime: 29:2", Shown);
        Me.Info.m_sBossCompass = 5;
        // A dynamic-data request lets the client take the restored 5 before the next test.
        game.Request(() => JNetClient.Obj.DynamicDataUpdate_REQ());
    }

    [Fact]
    public void OptionsShowNoticesAndSendTheAlarmOption()
    {
        Home();
        Tap("popup_open:PopupOption", "change_option_tab:notice", "view_detail_notice:0");
        Assert.Contains("Welcome to the local test server.", Shown);
        // The first banner's image must have been loaded for the notice tab.
        Assert.NotNull(Info._listBanner[0].img);
        Tap("view_notice_list", "change_option_tab:option");
        bool alarm = Me.Info.m_bPushMsg;
        // Each check_option::3 tap flips the alarm on both the server and the client; the second
        // tap flips it back.
        Tap("check_option::3");
        Assert.Equal(!alarm, Me.Info.m_bPushMsg);
        Assert.Equal(!alarm, Info.jAccountInfo.m_bPushMsg);
        Tap("check_option::3");
        Assert.Equal(alarm, Me.Info.m_bPushMsg);
        // Unregistering Naver leaves the option popup open.
        Tap("unregister_naver");
        Assert.Equal("PopupOption", JPage.obj.GetCurPageName());
        Tap("popup_close");
    }

    [Fact]
    public void DailyRewardsAttendanceAndDailyCubic()
    {
        // The day's first login attends the next day and pays its reward (the calendar shows it once a run of the app).
        Me.LastLogin = System.DateTime.Today.AddDays(-1);
        // With LastLogin set to yesterday, this login is the day's first. Attendance moves from
        // day 2 to day 3 and pays dictRewardAttendInfo[3].
        Me.Info.m_byAttendDay = 2;
        Me.Info.m_byRemainDay = 10;
        JDict.JDictRewardBaseInfo reward = JData.Reward.dictRewardAttendInfo[3];
        // Read from the client before the login, so the amount after it must be this plus the
        // reward's value.
        int nHeld = Info.GetMoney(reward.m_eMoneyType);
        OpenLogin();
        Tap("open_total_login_panel");
        Assert.Equal(nHeld + reward.m_nValue, Info.GetMoney(reward.m_eMoneyType));
        Assert.Equal(3, Info.jAccountInfo.m_byAttendDay);
        Home();

        int cubic = Me.Info.m_nCubic;
        Tap("popup_open:PopupDailyCubicInfo", "daily_cubic_receive");
        Assert.True(Me.Info.m_nCubic > cubic);
        Assert.Contains("UpperMenu/Cubic/Label: " + Me.Info.m_nCubic, Shown);
        // Receiving the daily cubic uses one of the 10 remaining days set above, leaving 9.
        Assert.Equal(9, Info.jAccountInfo.m_byRemainDay);
        Tap("popup_close");
    }

    [Fact]
    public void TutorialTalksOnEnteringPVEListAndIsKept()
    {
        Me.Info.m_nTutoHistory &= ~1;       // not seen yet, as the next login tells the client
        OpenLogin();
        Tap("open_total_login_panel");
        Home();
        Tap("page_open:PVEList");
        Assert.Equal("PopupSceneGUITalk", JPage.obj.GetCurPageName());
        Assert.Contains("frame/desc: " + Strings.GetSTR("TT1").Substring(0, 20), Shown);
        Tap("tutorial_click");
        Assert.Equal("PopupHelpInformation", JPage.obj.GetCurPageName());
        Tap("popup_close");
        Assert.False(JTuto.obj.onTutorial);
        // Bit 0 of the server's history now records the talk as seen.
        Assert.NotEqual(0, Me.Info.m_nTutoHistory & 1);
        Home();
    }

    [Fact]
    public void TutorialCurtainPointsAtTheAdventuresStartButtonWhoseTapGoesOn()
    {
        Me.Info.m_nTutoHistory = (Me.Info.m_nTutoHistory | 1) & ~2;     // the list's talk seen, the curtain not yet
        // For example, a history of 2 gives (2 | 1) & ~2 = 1, and 0 gives 1 too. This login hands
        // the new value to the client.
        OpenLogin();
        Tap("open_total_login_panel");
        Home();
        Tap("page_open:PVEList");
        if (JPage.obj.GetCurPageName() != "PopupClickCurtain")     // else the list has reopened the start of the dungeon picked last
            Tap("select_pve:adventure", "popup_open:PopupPVEStart");
        Assert.Equal("PopupClickCurtain", JPage.obj.GetCurPageName());
        Assert.Equal("PVEStart", Info.trCurtainObj.name);
        Tap("pve_start");
        Assert.Contains("== scene: Battle", Shown);
        // Tapping the button the curtain points at sets bit 1 on the server.
        Assert.NotEqual(0, Me.Info.m_nTutoHistory & 2);
        Tap("dungeon_back_home");
    }

    [Fact]
    public void MessageBoxesConfirmAskAndShutDown()
    {
        Home();
        JPage.obj.MsgBoxYesorNo("Sure?", "messagebox", new[] { "Yes said" });
        // Tapping the key with its argument runs messagebox with "Yes said", which opens a confirm
        // box over the yes/no box. That is why two closes follow.
        Assert.Contains("PopupMsgBoxOK", JPage.obj.GetCurPageName());
        Tap("messagebox:Yes said");
        Assert.Contains("PopupMsgBoxConfirm/label: Yes said", Shown);
        Tap("popup_close", "popup_close");
        // A leading ! makes the text a repair notice, which opens PopupMsgBoxRepair instead of a
        // confirm box.
        JPage.obj.MsgBoxConfirm("!Under repair");
        Assert.Equal("PopupMsgBoxRepair", JPage.obj.GetCurPageName());
        Tap("popup_close");
        JPage.obj.PopupShutdown("Server closed");
        Player.Run(2);
        Assert.Equal("PopupMsgBoxShutdown", JPage.obj.GetCurPageName());
        Assert.Contains("Server closed", Shown);
        JPage.obj.ClosePopup();

        JPage.obj.OpenPopup("PopupWaitingTips");
        Player.Run(2);
        // One of three tips is shown. The strings are joined as a regex alternation, so they must
        // contain no regex metacharacters.
        Assert.Matches(Strings.GetSTR("TIP1") + "|" + Strings.GetSTR("TIP2") + "|" + Strings.GetSTR("TIP3"), Shown);
        JPage.obj.ClosePopup();

        // Boxes asked for while the shutdown box stands over the spinner wait for the spinner, then show.
        JPage.obj.PopupWait();
        JPage.obj.PopupShutdown("Server closed");
        JPage.obj.MsgBoxConfirm("Hello there");
        JPage.obj.MsgBoxYesorNo("Sure?", "popup_close", new[] { "Yes said" });
        // Closing the shutdown box leaves the spinner current. The two boxes asked for meanwhile
        // wait until CloseWait and then both show.
        JPage.obj.ClosePopup();
        Assert.Equal("PopupWaiting", JPage.obj.GetCurPageName());
        JPage.obj.CloseWait();
        Assert.Contains("PopupMsgBoxConfirm/label: Hello there", Shown);
        Assert.Contains("Sure?", Shown);
        Tap("popup_close", "popup_close");
    }

    [Fact]
    public void BackButtonClosesAPopupButNotTheRepairBox()
    {
        Home();
        // !Escape is the back key. It closes the plain box, but the repair box stays until
        // @btnClose taps its own close button.
        Tap("messagebox:Hello there", "!Escape");
        Assert.Equal("PageHome", JPage.obj.GetCurPageName());
        Tap("messagebox:!Under repair", "!Escape");
        Assert.Equal("PopupMsgBoxRepair", JPage.obj.GetCurPageName());
        Tap("@btnClose");
        Assert.Equal("PageHome", JPage.obj.GetCurPageName());
    }

    // The game server stopped: the next request (the home page's news) opens the shutdown box.
    [Fact]
    public void StoppedServerOpensTheShutdownBox()
    {
        Home();
        // The finally block restarts the server even if the asserts fail, so later tests still
        // have a server.
        game.server.Stop();
        try
        {
            Tap("page_open:Home");
            Assert.Equal("PopupMsgBoxShutdown", JPage.obj.GetCurPageName());
            Assert.Contains("PopupMsgBoxShutdown/label: " + Strings.GetSTR("UI0488"), Shown);
        }
        finally
        {
            // The ports and data path have to be those the client connects to.
            game.server.Start(9995, 9994, 9996, Player.DataPath);
        }
        Tap("!Escape");     // the box has no button of its own: the back button closes it
        Assert.Equal("PageHome", JPage.obj.GetCurPageName());
        Player.Run(31 * 30);     // the chat logs in again (DispatcherCommon, every 30 s)
        Start.Game.Settle();

        // A server name that does not resolve fails that request alone: the next one gets through.
        Info.ServerInfo server = Info._listServers[0];
        // .invalid is a reserved top-level domain that never resolves, so only this request fails.
        Info._listServers[0] = new Info.ServerInfo(server.name, "no-such-host.invalid", server.port);
        Tap("page_open:Home");
        // The real entry is put back before the asserts, so a failing assert cannot leave the list
        // broken, and the later tap reaches the server.
        Info._listServers[0] = server;
        Assert.Equal("PopupMsgBoxShutdown", JPage.obj.GetCurPageName());
        Tap("!Escape");
        System.DateTime before = Me.LastConnect;
        Tap("page_open:Home");
        // A LastConnect later than before shows this request reached the server.
        Assert.True(Me.LastConnect > before);
    }
}
