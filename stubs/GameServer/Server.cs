// Stand-in for the game server's network side: loopback listeners for the game (one JEvent answered per request), the chat server and the patch web server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UtilSys;
using System.Text;
using System.Threading;
using JEvtSys;

namespace GameServer
{
    public class Server
    {
        public World World;
        public Game Game;
        public Chat Chat;
        public Patch Patch;

        TcpListener m_gameListener;
        Thread m_thGame;
        volatile bool m_bRun;
        readonly List<TcpClient> m_listClients = new List<TcpClient>();

        public int GamePort { get; private set; }
        public int ChatPort { get { return Chat.Port; } }
        public int PatchPort { get { return Patch.Port; } }

        // Port 0 picks a free port (read back from GamePort/ChatPort/PatchPort).
        public void Start(int nGamePort, int nChatPort, int nPatchPort, string strDataDir)
        {
            World = World ?? new World(strDataDir);     // started again after Stop: the same world, as a real server keeps its database
            Chat = new Chat(World);
            Game = new Game(World, Chat);
            Patch = new Patch(strDataDir);

            m_bRun = true;
            m_gameListener = new TcpListener(IPAddress.Loopback, nGamePort);
            m_gameListener.Start();
            GamePort = ((IPEndPoint)m_gameListener.LocalEndpoint).Port;
            m_thGame = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer" };
            m_thGame.Start();

            Chat.Start(nChatPort);
            Patch.Start(nPatchPort);
        }

        public void Stop()
        {
            m_bRun = false;
            m_gameListener.Stop();
            lock (m_listClients)
            {
                foreach (TcpClient c in m_listClients)
                    c.Close();
                m_listClients.Clear();
            }
            Chat.Stop();
            Patch.Stop();
        }

        void AcceptLoop()
        {
            while (m_bRun)
            {
                TcpClient client;
                try
                {
                    client = m_gameListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                lock (m_listClients)
                    m_listClients.Add(client);
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        // The client sends one packet and reads one answer per connection (JNetRobot); more are answered in turn.
        void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] arPacket;
                while ((arPacket = Packet.Read(stream)) != null)
                {
                    byte[] arAnswer = Game.Handle(Packet.Decrypt(arPacket));
                    Packet.Write(stream, arAnswer);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (m_listClients)
                    m_listClients.Remove(client);
                client.Close();
            }
        }
    }

    // The clients' framing: a little-endian short total length (itself included), then the AES block of the JEventBuff fields (keys as in JUtil.EncryptData).
    public static class Packet
    {
        public static byte[] Decrypt(byte[] arCipher)
        {
            byte[] arPlain;
            JUtil.DecryptData(arCipher, out arPlain);
            return arPlain;
        }

        // One framed packet's encrypted part, or null at end of stream.
        public static byte[] Read(Stream stream)
        {
            byte[] arLen = ReadExactly(stream, 2);
            if (arLen == null)
                return null;
            int nTotal = (ushort)BitConverter.ToInt16(arLen, 0);
            if (nTotal < 2)
                return null;
            return ReadExactly(stream, nTotal - 2);
        }

        static byte[] ReadExactly(Stream stream, int nCount)
        {
            byte[] ar = new byte[nCount];
            int nRead = 0;
            while (nRead < nCount)
            {
                int n = stream.Read(ar, nRead, nCount - nRead);
                if (n <= 0)
                    return null;
                nRead += n;
            }
            return ar;
        }

        public static void Write(Stream stream, byte[] arPlain)
        {
            byte[] arCipher = JUtil.EncryptData(arPlain);
            byte[] arFrame = new byte[arCipher.Length + 2];
            BitConverter.GetBytes((short)arFrame.Length).CopyTo(arFrame, 0);
            arCipher.CopyTo(arFrame, 2);
            stream.Write(arFrame, 0, arFrame.Length);
            stream.Flush();
        }
    }
}
