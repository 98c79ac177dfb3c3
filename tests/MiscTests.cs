using System;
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

    // Issue 8 and job 49: the home builds the party's units from the tables; an effect template plays on one.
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
    }

    // Job 54: a drag orbits the unit camera, which keeps turning after the release and slows down;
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
}
