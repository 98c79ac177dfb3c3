using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in servers on their default ports and one booted game, logged in as the README's example does.
// The game keeps its state in statics, so every test that needs it shares this one.
public class GameFixture : IDisposable
{
    public const string Mail = "tester@example.com";
    public const string Nick = "Tester";
    public GameServer.Server server = new GameServer.Server();

    public GameFixture()
    {
        string strData = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../data"));
        // The boot below fetches its data from the third port, so these two must agree.
        server.Start(9995, 9994, 9996, strData);
        Player.Reset();
        Start.Game.Boot(strData, "http://127.0.0.1:9996/Feira/");
        // Each entry is a tap, or a field path with its text after "=". The password is the one
        // RefusedSavedLoginAsksAgain types again, and the nick is what the home and story screens
        // are compared against.
        foreach (string tap in new string[] { "open_total_login_panel", "join", "UserID/Input=" + Mail, "Password/Input=abc123", "ReInput/Input=abc123", "weldato_join", "Input=" + Nick, "create_nick" })
            Start.Game.Tap(tap);
    }

    // Runs a request as the pages do and the frames until its answer has been handled.
    public void Request(Action req)
    {
        req();
        Start.Game.Settle();
    }

    // A guild of the server's world with its master.
    public GameServer.Guild NewGuild(string strName, GameServer.Account master)
    {
        GameServer.World w = server.World;
        GameServer.Guild g = new GameServer.Guild { UID = w.NewGuildUID(), Name = strName };
        w.Guilds[g.UID] = g;
        w.SetGuild(master, g, 0);
        return g;
    }

    public void Dispose()
    {
        JNetSys.JNetClient.Obj.Shutdown();
        server.Stop();
    }
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}
