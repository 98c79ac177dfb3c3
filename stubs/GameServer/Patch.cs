// Stand-in for the patch web server: plain HTTP on 127.0.0.1 serving FeiraSky.txt, FeiraSkyNotice.txt and other files from the data folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class Patch
    {
        readonly string m_strDataDir;
        TcpListener m_listener;
        volatile bool m_bRun;

        public int Port { get; private set; }

        public Patch(string strDataDir)
        {
            m_strDataDir = Path.GetFullPath(strDataDir ?? "data");
        }

        public void Start(int nPort)
        {
            m_bRun = true;
            m_listener = new TcpListener(IPAddress.Loopback, nPort);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "PatchServer" }.Start();
        }

        public void Stop()
        {
            m_bRun = false;
            m_listener.Stop();
        }

        void AcceptLoop()
        {
            while (m_bRun)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        // The URL path, then its shorter tails, under data/patch/ and then data/ (so /Feira/FeiraSky.txt finds data/patch/FeiraSky.txt).
        public string Find(string strUrlPath)
        {
            string[] arSegs = Uri.UnescapeDataString(strUrlPath.Split('?')[0]).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strRoot in new string[] { Path.Combine(m_strDataDir, "patch"), m_strDataDir })
            {
                for (int i = 0; i < arSegs.Length; ++i)
                {
                    string strPath = Path.GetFullPath(Path.Combine(strRoot, string.Join("/", arSegs, i, arSegs.Length - i)));
                    if (strPath.StartsWith(m_strDataDir, StringComparison.Ordinal) && File.Exists(strPath))
                        return strPath;
                }
            }
            return null;
        }

        void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                StringBuilder sb = new StringBuilder();
                int n;
                while (!sb.ToString().Contains("\r\n\r\n") && (n = stream.ReadByte()) >= 0)
                    sb.Append((char)n);
                string[] arRequest = sb.ToString().Split(' ');
                string strPath = arRequest.Length > 1 && (arRequest[0] == "GET" || arRequest[0] == "HEAD") ? Find(arRequest[1]) : null;

                byte[] arBody = strPath == null ? Encoding.UTF8.GetBytes("Not Found") : File.ReadAllBytes(strPath);
                string strHead = (strPath == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\n"
                    + "Content-Type: " + (strPath != null && strPath.EndsWith(".txt") ? "text/plain; charset=utf-8" : "application/octet-stream") + "\r\n"
                    + "Content-Length: " + arBody.Length + "\r\nConnection: close\r\n\r\n";
                byte[] arHead = Encoding.ASCII.GetBytes(strHead);
                stream.Write(arHead, 0, arHead.Length);
                if (arRequest[0] != "HEAD")
                    stream.Write(arBody, 0, arBody.Length);
                stream.Flush();
            }
            catch (Exception)
            {
            }
            finally
            {
                client.Close();
            }
        }
    }
}
