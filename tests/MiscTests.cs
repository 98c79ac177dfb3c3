using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GameServer;
using JNetSys;
using UnityEngine;
using Xunit;

// The stress-test robots, effects, containers, cameras and UI helpers as the game runs them.
[Collection("Game")]
public class MiscTests
{
    GameFixture game;
    public MiscTests(GameFixture fixture) { game = fixture; }

    // Runs frames until done() or the wall-clock limit; the robots' answers come on their own threads.
    static bool RunUntil(Func<bool> done, int seconds)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!done() && sw.Elapsed.TotalSeconds < seconds)
        {
            Player.Step();
            Thread.Sleep(0);
        }
        return done();
    }

    [Fact]
    public void RobotsOfTheSettingLogInAndPlay()
    {
        int nBefore = JNetRobot.numLoginned;
        Start.Game.LoadRobots(null);
        try
        {
            Assert.True(RunUntil(() => JNetRobot.numLoginned >= nBefore + 2, 60));
            Account[] robots = { game.server.World.FindByMail("ID0001@jcrrobot"), game.server.World.FindByMail("ID0002@jcrrobot") };
            Func<string> state = () =>
            {
                lock (game.server.World.Lock)
                    return string.Join(";", Array.ConvertAll(robots, r => r.Info.m_nGold + "|" + r.Info.m_nCubic + "|" + r.Info.m_dictUnit.Count + "|" + r.Info.m_dictItem.Count + "|" + r.Info.m_jGuildInfo.m_nGuildUID + "|" + r.Friends.Count + "|" + r.ReqByMe.Count));
            };
            string strLoggedIn = state();
            Assert.True(RunUntil(() => state() != strLoggedIn, 60));
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(GameObject.Find("RobotMgr"));
            SceneSys.SceneMgr.single.OpenScene("Home");
            Start.Game.Settle();
        }
    }

    // The home builds the party's units from the tables; an effect template plays on one.
    [Fact]
    public void HomeBuildsThePartyUnitAndAnEffectPlaysOnIt()
    {
        Start.Game.Tap("page_open:Home");
        UnitSys.UnitBuilder unit = (UnitSys.UnitBuilder)UnityEngine.Object.FindObjectOfType(typeof(UnitSys.UnitBuilder));
        Assert.NotNull(unit);
        Assert.Equal(JData.Unit.GetUnitInfo(unit.infoUnit.m_sUnitID).m_strRes, unit.name);

        EffectSys.Effect eff = EffectSys.EffManager.single.AddUnitEff("hit_sword", unit.transform);
        Transform flash = eff.FindPart("flash");
        Assert.Equal(unit.transform, eff.transform.parent);
        Player.Run(5);
        Assert.InRange(flash.localScale.x, 1.6f, 2.9f);
        Player.Run(10);
        Assert.False(eff);

        // A delayed effect's particles start emitting when the effect starts, not in one burst.
        eff = EffectSys.EffManager.single.AddUnitEff("hit_sword", unit.transform);
        eff.SetDelay(1f);
        Player.Run(32);
        Assert.InRange(eff.FindPart("spark").GetComponent<EffectSys.ChildParticle>().emitted, 1, 7);
    }

    // A drag orbits the unit camera, which keeps turning after the release and slows down;
    // the sky box and the light turn by themselves; CameraOutput prints where the camera is.
    [Fact]
    public void DraggedCameraOrbitsAndTheSkyAndLightTurn()
    {
        GameObject goCam = new GameObject("Camera");
        RotateCamera orbit = goCam.AddComponent<RotateCamera>();
        CameraOutput output = goCam.AddComponent<CameraOutput>();
        RotateLight light = new GameObject("Light").AddComponent<RotateLight>();
        light.transform.parent = new GameObject("World").transform;
        goCam.transform.parent = light.transform.parent;
        SkyBoxCamera sky = new GameObject("SkyCamera").AddComponent<SkyBoxCamera>();
        Player.Step();
        Vector3 rest = goCam.transform.localPosition;
        Quaternion lightRest = light.transform.localRotation;
        float skyStart = Time.time;

        Player.MousePosition = new Vector3(640, 360, 0);
        orbit.PressState(true);
        Player.MousePosition = new Vector3(740, 360, 0);
        Player.Step();
        Player.Step();
        orbit.PressState(false);
        float angleReleased = orbit.angle_h;
        Player.Run(5);
        float angleCoasting = orbit.angle_h;
        Player.Run(200);
        float angleStopped = orbit.angle_h;
        Player.Step();

        Assert.True(angleReleased < 0f && angleCoasting < angleReleased && angleStopped < angleCoasting);
        Assert.Equal(angleStopped, orbit.angle_h, 4);
        Vector3 now = goCam.transform.localPosition;
        Assert.Equal(rest.y, now.y, 3);
        Assert.Equal(new Vector2(rest.x, rest.z).magnitude, new Vector2(now.x, now.z).magnitude, 3);
        Assert.Equal("\"v," + now.x.ToString("#.00") + "," + now.y.ToString("#.00") + "," + now.z.ToString("#.00") + "\"", output.text_pos);
        Assert.True(Quaternion.Angle(Quaternion.AngleAxis((Time.time - skyStart) * 8f, Vector3.up) * Quaternion.AngleAxis(10, Vector3.right), sky.transform.localRotation) < 1f);
        Assert.True(Quaternion.Angle(lightRest, light.transform.localRotation) > 1f);
        Player.MousePosition = Vector3.zero;
        UnityEngine.Object.DestroyImmediate(light.transform.parent.gameObject);
        UnityEngine.Object.DestroyImmediate(sky.gameObject);
    }

    // The data scenes' containers hand out what the game asks for by name.
    [Fact]
    public void ContainersGiveSoundsIconsAndUnitsByName()
    {
        JDict.JDictUnitInfo knight = JData.Unit.GetUnitInfo(1001);
        Assert.Equal(knight.m_strIcon, ContainerSys.UITexContainer.single.GetTex(knight.m_strIcon).name);
        Assert.Equal(knight.m_strRes, ContainerSys.UnitContainer.single.GetUnitRes(knight.m_strRes).name);
        Assert.True(ContainerSys.EventContainer.single.isExist(knight.m_strAtkNorEvent));

        ContainerSys.SoundContainer.single.Play("equip");
        AudioSource played = GameObject.Find("One shot audio").GetComponent<AudioSource>();
        Assert.Equal("equip", played.clip.name);
        Assert.True(played.isPlaying);
    }

    // The tables are read from data/Balance text (JUtil.ReadTabTxt over DictUnity's assets) into the dictionaries.
    [Fact]
    public void TablesAreReadFromTheirTabText()
    {
        List<List<Dictionary<string, string>>> sheets;
        Assert.True(UtilSys.JUtil.ReadTabTxt(string.Empty, new List<string> { "xls.Unit" }, out sheets));
        Assert.Equal(sheets[0].Count, JData.UnitList.Count);
        foreach (Dictionary<string, string> row in sheets[0])
        {
            JDict.JDictUnitInfo unit = JData.Unit.GetUnitInfo(short.Parse(row["UnitID"]));
            Assert.Equal(row["ResName"], unit.m_strRes);
            Assert.Equal(row["Icon"], unit.m_strIcon);
        }
        Assert.True(DictSys.DictUnity.single.CheckDataValid());
    }

    // The story talks at the start of dungeon 1 on Easy (xls.Story), tapped through, are recorded as seen by the server.
    [Fact]
    public void StoryTalksBeforeTheFirstDungeon()
    {
        JClass.JAccountInfo server = game.server.World.FindByMail(GameFixture.Mail).Info;
        server.m_nStoryHistory = 0;      // the story shows once per account: as before it was seen, from the next login
        AppTests.OpenLogin();
        Start.Game.Tap("open_total_login_panel");
        Start.Game.Tap("page_open:PVEList");
        Start.Game.Tap("select_pve:adventure");
        if (SceneSys.JPage.obj.GetCurPageName() == "PopupSceneGUITalk")
            Start.Game.Tap("popup_close");      // the list's tutorial talk, if not yet done
        Start.Game.Tap("change_diff:easy");
        Start.Game.Tap("popup_open:PopupPVEStart");     // the first dungeon's start button in the list
        Assert.Equal(1, Info.m_sCurSelectedDunID);
        Start.Game.Tap("pve_start");
        Assert.True(RunUntil(() => SceneSys.JStory.obj.onStory, 60));
        Start.Game.Settle();
        Assert.Contains("PopupSceneGUITalk/frame/desc: " + Strings.GetSTR("ST1"), Start.Game.Screen());
        Start.Game.Tap("story_talk_click");
        Assert.Contains("PopupSceneGUITalk/frame/desc: " + Strings.GetSTR("ST2", GameFixture.Nick), Start.Game.Screen());
        Start.Game.Tap("story_talk_click");
        Assert.False(SceneSys.JStory.obj.onStory);
        Assert.Equal(1, server.m_nStoryHistory);
        Assert.DoesNotContain("PopupSceneGUITalk", Start.Game.Screen());
        Start.Game.Tap("dungeon_back_home");
    }

    // Strings by key with parameters, and the ban lists of data/Strings.
    [Fact]
    public void StringsAndBanWords()
    {
        Assert.Contains("7", Strings.GetSTR("UI0340", "7"));
        Assert.True(Strings.IsBanWord("theadmin"));
        Assert.False(Strings.IsBanWord("Hero"));
        Assert.True(Strings.IsBanChat("you idiot"));
        string strChat = "you idiot";
        Strings.ReplaceBanChat(ref strChat);
        Assert.Equal("you " + Strings.GetSTR("UI0693"), strChat);
    }

    // What JUtil does for the game: the saved login is encrypted, packets are, data compresses, settings parse.
    [Fact]
    public void SavedLoginDecryptsAndUtilitiesRoundTrip()
    {
        string strSaved = PlayerPrefs.GetString("LastLoginMail", string.Empty);
        Assert.NotEqual(GameFixture.Mail, strSaved);
        Assert.Equal(GameFixture.Mail, UtilSys.JUtil.DecryptString(strSaved));

        byte[] data = System.Text.Encoding.UTF8.GetBytes(new string('a', 500) + "feira");
        byte[] packed = UtilSys.JUtil.BytesCompress(data);
        Assert.True(packed.Length < data.Length);
        Assert.Equal(data, UtilSys.JUtil.BytesDeCompress(packed));
        byte[] plain;
        UtilSys.JUtil.DecryptData(UtilSys.JUtil.EncryptData(data), out plain);
        Assert.Equal(data, plain);

        string strSetting = "Server<127.0.0.1>\nPort<9995>";
        string strOut;
        Assert.True(UtilSys.JUtil.Load_Keyword(ref strSetting, out strOut, "Server<", ">"));
        Assert.Equal("127.0.0.1", strOut);
        Assert.True(UtilSys.JUtil.Load_Keyword(ref strSetting, out strOut, "Port<", ">"));
        Assert.Equal("9995", strOut);
        Assert.False(UtilSys.JUtil.Load_Keyword(ref strSetting, out strOut, "Mode<", ">"));
    }

    // A button runs its key on a click; the long-press variant runs its other key after half a second and swallows the click.
    [Fact]
    public void LongPressRunsTheOtherKeyAndSwallowsTheClick()
    {
        Start.Game.Tap("page_open:Home");
        UIButtonMessageAdv button = new GameObject("BtnAdv").AddComponent<UIButtonMessageAdv>();
        button.SetEventKey("popup_open", new string[] { "PopupOption" }, new float[0]);
        button.SetEventKeyEx("popup_open", new string[] { "PopupPostList" }, new float[0]);
        Player.Step();

        button.SendMessage("OnPress", true);
        Player.Run(20);
        button.SendMessage("OnPress", false);
        button.OnClick();
        Start.Game.Settle();
        Assert.Contains("PageHome > PopupPostList\n", Start.Game.Screen().Replace("\r", ""));

        Start.Game.Tap("popup_close");
        button.SendMessage("OnPress", true);
        Player.Step();
        button.SendMessage("OnPress", false);
        button.OnClick();
        Start.Game.Settle();
        Assert.Contains("PageHome > PopupOption\n", Start.Game.Screen().Replace("\r", ""));
        Start.Game.Tap("popup_close");
        UnityEngine.Object.DestroyImmediate(button.gameObject);
    }

    // The coupon button of a popup closes it and opens the web view on the account's coupon page;
    // the start points the coupon host at the patch server, so the page loads and the view stays open.
    [Fact]
    public void CouponWebViewOpensOnTheAccountsPage()
    {
        Start.Game.Tap("page_open:Home");
        Start.Game.Tap("popup_open:PopupOption");
        GameObject back = Info.pgHome.transform.FindChild("WebViewBack").gameObject;
        UIButtonMessage button = new GameObject("BtnCoupon").AddComponent<UIButtonMessage>();
        button.SetEventKey("show_coupon_web_view", new string[] { "true" }, new float[0]);
        button.OnClick();

        UniWebView view = Info.pgHome.GetComponent<UniWebView>();
        bool? loaded = null;
        view.OnLoadComplete += (v, success, error) => loaded = success;
        Assert.True(back.activeSelf);
        Assert.Equal(BundleHelper.GetCouponPath() + "p=" + BundleHelper.GetPlatformID() + "&w=1&L=1&c=" + Info.jAccountInfo.m_nAccountUID, view.url);
        Assert.DoesNotContain("PopupOption", Start.Game.Screen());
        Assert.True(RunUntil(() => loaded != null, 30));
        Assert.True(loaded);
        Assert.True(back.activeSelf);
        Assert.Contains("== web view at UI Root/Camera/Panel/PageHome: " + view.url, Start.Game.Screen());
        Start.Game.Tap("show_coupon_web_view:false");
        Assert.False(back.activeSelf);
        UnityEngine.Object.DestroyImmediate(button.gameObject);
    }

    // The UI helpers: typed text with its "next" mark, chained scale tweens, prev/next menu, drop-down list, music notes.
    [Fact]
    public void UiHelpersTypeTweenAndSelect()
    {
        Transform root = new GameObject("UiHelpers").transform;
        Transform talk = new GameObject("Talk").transform;
        talk.parent = root;
        new GameObject("next").transform.parent = talk;
        GameObject goText = new GameObject("Text");
        goText.transform.parent = talk;
        goText.AddComponent<UILabel>();
        TypingChar typing = goText.AddComponent<TypingChar>();
        typing.SetText("UI0693");
        string strFull = Strings.GetSTR("UI0693");
        Player.Step();
        Assert.True(goText.GetComponent<UILabel>().text.Length < strFull.Length && !talk.FindChild("next").gameObject.activeSelf);
        Player.Run(strFull.Length + 2);
        Assert.Equal(strFull, goText.GetComponent<UILabel>().text);
        Assert.True(talk.FindChild("next").gameObject.activeSelf);

        GameObject goPop = new GameObject("Pop");
        goPop.transform.parent = root;
        goPop.SetActive(false);
        AnimScale anim = goPop.AddComponent<AnimScale>();
        anim.vecSetting = new Vector3[] { new Vector3(0.2f, 0f, 1.2f), new Vector3(0.1f, 1.2f, 1f) };
        anim.vecStyle = new UITweener.Method[] { UITweener.Method.EaseOut, UITweener.Method.Linear };
        goPop.SetActive(true);
        Player.Run(4);
        Assert.Equal(1, anim.nIdx);
        Player.Run(10);
        Assert.Equal(3, anim.nIdx);
        Assert.Equal(1f, goPop.transform.localScale.x, 3);

        GameObject goMenu = new GameObject("HorizonSelectMenu");
        goMenu.transform.parent = root;
        new GameObject("Header").AddComponent<UILabel>().transform.parent = goMenu.transform;
        HorizonSelectMenu menu = goMenu.AddComponent<HorizonSelectMenu>();
        Player.Step();
        UILabel header = goMenu.transform.FindChild("Header").GetComponent<UILabel>();
        Assert.Equal("Chapter2", header.text);
        menu.moveRight();
        menu.moveRight();
        Assert.Equal("Chapter3", header.text);
        menu.moveLeft();
        Assert.Equal("Chapter2", header.text);

        UnityEngine.Object.DestroyImmediate(root.gameObject);
    }
}

// The data the code reads: the strings it names.
[Collection("Game")]
public class DataTests
{
    public DataTests(GameFixture fixture) { }

    // Every string key that the game's code names, and every error code that JNetClient.OnError shows, has a text.
    [Fact]
    public void EveryLiteralKeyOfSrcAndEveryErrorNameHasAString()
    {
        string strSrc = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppContext.BaseDirectory, "../../../../src"));
        SortedSet<string> keys = new SortedSet<string>(Enum.GetNames(typeof(JEvtSys.JError)));
        keys.Remove(JEvtSys.JError.eFRET_OK.ToString());
        foreach (string strFile in System.IO.Directory.GetFiles(strSrc, "*.cs", System.IO.SearchOption.AllDirectories))
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(System.IO.File.ReadAllText(strFile), "\"(UI[0-9]{4})\""))
                keys.Add(m.Groups[1].Value);
        Assert.Subset(keys, new SortedSet<string> { "UI0340", "UI0620", "eFRET_ACCOUNT_INVALID_PASS" });
        Assert.Empty(new List<string>(keys).FindAll(k => Strings.GetSTR(k) == k));
    }
}
