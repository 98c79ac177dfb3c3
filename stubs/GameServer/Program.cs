// Stand-in for the game, chat and patch servers: the command line that starts them on 127.0.0.1.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        // Arguments: [gamePort [chatPort [patchPort [dataDir]]]]
        public static int Main(string[] args)
        {
            int nGamePort = args.Length > 0 ? int.Parse(args[0]) : 9995;
            int nChatPort = args.Length > 1 ? int.Parse(args[1]) : 9994;
            int nPatchPort = args.Length > 2 ? int.Parse(args[2]) : 9996;
            string strDataDir = args.Length > 3 ? args[3] : FindDataDir();

            Server server = new Server();
            server.Start(nGamePort, nChatPort, nPatchPort, strDataDir);
            Console.WriteLine("GameServer: game 127.0.0.1:" + server.GamePort + ", chat 127.0.0.1:" + server.ChatPort
                + ", patch http://127.0.0.1:" + server.PatchPort + "/, data " + strDataDir);

            ManualResetEvent evtQuit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; evtQuit.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => evtQuit.Set();
            evtQuit.WaitOne();
            server.Stop();
            return 0;
        }

        // The repository's data/ folder, searched upwards from the working and program folders.
        static string FindDataDir()
        {
            foreach (string strStart in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                DirectoryInfo dir = new DirectoryInfo(strStart);
                while (dir != null)
                {
                    string strPath = Path.Combine(dir.FullName, "data");
                    if (Directory.Exists(strPath))
                        return strPath;
                    dir = dir.Parent;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }
    }
}
