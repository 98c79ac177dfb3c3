// Stand-in for the chat server: channels and guild chat relayed to the connected JChatNetClient clients, the sender included, and notices (CHS_* packets).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using JClass;
using JEvtSys;

namespace GameServer
{
    public class Chat
    {
        const int ChannelUsers = 50;
        const int MaxMsgLength = 200;
        const int GuildChatKept = 20;

        class Session
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public int AccountUID = -1;
            public short Channel = -1;
        }

        readonly World w;
        readonly List<Session> m_listSessions = new List<Session>();
        TcpListener m_listener;
        volatile bool m_bRun;

        public int Port { get; private set; }

        public Chat(World world)
        {
            w = world;
        }

        public void Start(int nPort)
        {
            m_bRun = true;
            m_listener = new TcpListener(IPAddress.Loopback, nPort);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true, Name = "ChatServer" }.Start();
        }

        public void Stop()
        {
            m_bRun = false;
            m_listener.Stop();
            lock (m_listSessions)
            {
                foreach (Session s in m_listSessions)
                    s.Client.Close();
                m_listSessions.Clear();
            }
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
                Session s = new Session { Client = client, Stream = client.GetStream() };
                lock (m_listSessions)
                    m_listSessions.Add(s);
                new Thread(() => Serve(s)) { IsBackground = true }.Start();
            }
        }

        void Serve(Session s)
        {
            try
            {
                byte[] arPacket;
                while ((arPacket = Packet.Read(s.Stream)) != null)
                {
                    // Request: short event ID, the fields as List<byte>.
                    JEventBuff packet = new JEventBuff(Packet.Decrypt(arPacket));
                    short sEventID = -1;
                    List<byte> listFields = new List<byte>();
                    packet.Get(ref sEventID).Get(ref listFields);
                    Handle(s, (EEventID)sEventID, new JEventBuff(listFields.ToArray()));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (m_listSessions)
                    m_listSessions.Remove(s);
                s.Client.Close();
            }
        }

        // Answer: short event ID, short JError, the fields as List<byte>.
        void Send(Session s, EEventID eID, JError eRet, JEventBuff fields)
        {
            JEventBuff answer = new JEventBuff();
            answer.Put((short)eID).Put((short)eRet).Put(fields == null ? new List<byte>() : fields.m_listBuff);
            try
            {
                lock (s)
                    Packet.Write(s.Stream, answer.m_listBuff.ToArray());
            }
            catch (Exception)
            {
                s.Client.Close();
            }
        }

        List<Session> Sessions(Func<Session, bool> match)
        {
            lock (m_listSessions)
                return m_listSessions.Where(x => x.AccountUID != -1 && match(x)).ToList();
        }

        // A speaker message for everyone logged in.
        public void Broadcast(JChatMsg msg)
        {
            foreach (Session s in Sessions(x => true))
                Send(s, EEventID.eCHS_Chat_NOT, JError.eFRET_OK, new JEventBuff().Put(msg));
        }

        // Tells everyone logged in that someone got a rare unit or item.
        public void Notice(JUserGetNotice notice)
        {
            foreach (Session s in Sessions(x => true))
                Send(s, EEventID.eCHS_UserGetNotice_NOT, JError.eFRET_OK, new JEventBuff().Put(notice));
        }

        void Handle(Session s, EEventID eID, JEventBuff r)
        {
            if (eID == EEventID.eCHS_Login_REQ)
            {
                Login(s, r);
                return;
            }
            if (s.AccountUID == -1)
                return;

            string strNick;
            Guild g;
            lock (w.Lock)
            {
                Account acc = w.Get(s.AccountUID);
                strNick = acc == null ? string.Empty : acc.Info.m_strNick;
                g = acc == null ? null : w.GuildOf(acc);
            }

            switch (eID)
            {
                case EEventID.eCHS_Chat_REQ:
                {
                    string strMsg = string.Empty;
                    r.Get(ref strMsg);
                    if (strMsg.Length > MaxMsgLength)
                    {
                        Send(s, EEventID.eCHS_Chat_ACK, JError.eFRET_CHAT_TOO_LONG, null);
                        break;
                    }
                    Send(s, EEventID.eCHS_Chat_ACK, JError.eFRET_OK, null);
                    JChatMsg msg = new JChatMsg { m_strNick = strNick, m_strMsg = strMsg, m_eType = EChatType.eNormal };
                    foreach (Session other in Sessions(x => x.Channel == s.Channel))
                        Send(other, EEventID.eCHS_Chat_NOT, JError.eFRET_OK, new JEventBuff().Put(msg));
                    break;
                }
                case EEventID.eCHS_ChangeChannel_REQ:
                {
                    short sChannel = 0;
                    r.Get(ref sChannel);
                    if (sChannel < 1 || sChannel > World.ChatChannels || Sessions(x => x.Channel == sChannel).Count >= ChannelUsers)
                    {
                        Send(s, EEventID.eCHS_ChangeChannel_ACK, JError.eFRET_CHAT_NOT_ENOUGH_CHANNEL, null);
                        break;
                    }
                    s.Channel = sChannel;
                    Send(s, EEventID.eCHS_ChangeChannel_ACK, JError.eFRET_OK, new JEventBuff().Put(sChannel));
                    break;
                }
                case EEventID.eCHS_Guild_Chat_REQ:
                {
                    string strMsg = string.Empty;
                    r.Get(ref strMsg);
                    if (g == null)
                    {
                        Send(s, EEventID.eCHS_Guild_Chat_ACK, JError.eFRET_CHAT_GUILD_NOT_JOIN, null);
                        break;
                    }
                    JChatGuildMsg msg = new JChatGuildMsg { m_strNick = strNick, m_strMsg = strMsg, m_tDateTime = DateTime.Now };
                    HashSet<int> setMembers;
                    lock (w.Lock)
                    {
                        g.Chat.Add(msg);
                        if (g.Chat.Count > GuildChatKept)
                            g.Chat.RemoveAt(0);
                        setMembers = new HashSet<int>(g.Members.Keys);
                    }
                    Send(s, EEventID.eCHS_Guild_Chat_ACK, JError.eFRET_OK, null);
                    foreach (Session other in Sessions(x => setMembers.Contains(x.AccountUID)))
                        Send(other, EEventID.eCHS_Guild_Chat_NOT, JError.eFRET_OK, new JEventBuff().Put(msg));
                    break;
                }
                case EEventID.eCHS_Guild_Chat_Join_REQ:
                    GuildJoin(s);
                    break;
                case EEventID.eCHS_Guild_Chat_Accept_Join_NOT:
                {
                    int nUID = 0;
                    r.Get(ref nUID);
                    foreach (Session other in Sessions(x => x.AccountUID == nUID))
                        GuildJoin(other);
                    break;
                }
                case EEventID.eCHS_Guild_Chat_Withdrawal_REQ:
                    Send(s, EEventID.eCHS_Guild_Chat_Withdrawal_ACK, JError.eFRET_OK, null);
                    break;
                case EEventID.eCHS_Guild_Chat_Kick_Withdrawal_NOT:
                {
                    int nUID = 0;
                    r.Get(ref nUID);
                    foreach (Session other in Sessions(x => x.AccountUID == nUID))
                        Send(other, EEventID.eCHS_Guild_Chat_Withdrawal_ACK, JError.eFRET_OK, null);
                    break;
                }
                case EEventID.eCHS_Guild_Chat_Breakup_REQ:
                    Send(s, EEventID.eCHS_Guild_Chat_Breakup_ACK, JError.eFRET_OK, null);
                    break;
            }
        }

        // Fields: account UID, auth code (from the game server's login answer). Answer: channel joined, channel count, recent guild chat.
        void Login(Session s, JEventBuff r)
        {
            int nAccountUID = 0;
            short sAuthCode = 0;
            r.Get(ref nAccountUID).Get(ref sAuthCode);
            List<JChatGuildMsg> listGuild = new List<JChatGuildMsg>();
            lock (w.Lock)
            {
                Account acc = w.Get(nAccountUID);
                if (acc == null || acc.Info.m_sAuthCode != sAuthCode)
                {
                    Send(s, EEventID.eCHS_Login_ACK, JError.eFRET_WRONG_AUTH_CODE, null);
                    return;
                }
                Guild g = w.GuildOf(acc);
                if (g != null)
                    listGuild.AddRange(g.Chat);
            }
            s.AccountUID = nAccountUID;
            s.Channel = -1;
            short sChannel = 1;
            while (sChannel < World.ChatChannels && Sessions(x => x.Channel == sChannel).Count >= ChannelUsers)
                ++sChannel;
            s.Channel = sChannel;
            Send(s, EEventID.eCHS_Login_ACK, JError.eFRET_OK, new JEventBuff().Put(sChannel).Put((short)World.ChatChannels).Put(listGuild));
        }

        // Answer: the guild's buff ID, recent guild chat.
        void GuildJoin(Session s)
        {
            string strBuffID;
            List<JChatGuildMsg> listGuild;
            lock (w.Lock)
            {
                Account acc = w.Get(s.AccountUID);
                Guild g = acc == null ? null : w.GuildOf(acc);
                if (g == null)
                {
                    Send(s, EEventID.eCHS_Guild_Chat_Join_ACK, JError.eFRET_CHAT_GUILD_NOT_JOIN, null);
                    return;
                }
                w.RefreshGuildInfo(acc);
                strBuffID = acc.Info.m_jGuildInfo.m_strGuildBuffID;
                listGuild = new List<JChatGuildMsg>(g.Chat);
            }
            Send(s, EEventID.eCHS_Guild_Chat_Join_ACK, JError.eFRET_OK, new JEventBuff().Put(strBuffID).Put(listGuild));
        }
    }
}
