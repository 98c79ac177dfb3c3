// Stand-in for the game server's request dispatch: reads a client JEvent (event ID, account UID, auth code, fields) and builds the answer the client reads.
using System;
using System.Collections.Generic;
using JClass;
using JEvtSys;

namespace GameServer
{
    public delegate JError Handler(Ctx c);

    // One request being answered: the account, the request's fields to read and the answer's fields to write.
    public class Ctx
    {
        public Account Acc;
        public int AccountUID;
        public short AuthCode;
        public bool Robot;
        public JEventBuff In;
        public JEventBuff Out = new JEventBuff();

        public JAccountInfo A { get { return Acc.Info; } }

        public short S() { short v = 0; In.Get(ref v); return v; }
        public int I() { int v = 0; In.Get(ref v); return v; }
        public long L() { long v = 0; In.Get(ref v); return v; }
        public byte B() { byte v = 0; In.Get(ref v); return v; }
        public bool Z() { bool v = false; In.Get(ref v); return v; }
        public float F() { float v = 0; In.Get(ref v); return v; }
        public string Str() { string v = string.Empty; In.Get(ref v); return v; }
        public List<long> ListL() { List<long> v = new List<long>(); In.Get(ref v); return v; }
        public List<int> ListI() { List<int> v = new List<int>(); In.Get(ref v); return v; }
    }

    public partial class Game
    {
        readonly World w;
        readonly Chat m_chat;
        readonly Dictionary<EEventID, Handler> m_map = new Dictionary<EEventID, Handler>();
        // Requests answered before an account is logged in.
        readonly HashSet<EEventID> m_setNoLogin = new HashSet<EEventID>
        {
            EEventID.eAccountLogin_REQ, EEventID.eWeldatoAccountCreate_REQ, EEventID.eWeldatoPasswordFind_REQ, EEventID.eDeviceConfirm_REQ,
        };

        public Game(World world, Chat chat)
        {
            w = world;
            m_chat = chat;
            RegisterAccount();
            RegisterUnit();
            RegisterBattle();
            RegisterSocial();
        }

        void On(EEventID eID, Handler h) { m_map[eID] = h; }

        // Request: short event ID, int account UID, short auth code, the fields as List<byte>.
        // Answer: short event ID, short JError, Dictionary<short, byte> completed achievements, the fields as List<byte>.
        // The answer's ID is the request's ACK (JEventAck), which JNetClient's handlers are registered under;
        // JNetRobot registers its handlers under the request IDs, so its accounts (RobotMgr's "ID0000@jcrrobot") get the request's ID back.
        public byte[] Handle(byte[] arPlain)
        {
            JEventBuff packet = new JEventBuff(arPlain);
            short sEventID = -1;
            Ctx c = new Ctx();
            List<byte> listFields = new List<byte>();
            packet.Get(ref sEventID).Get(ref c.AccountUID).Get(ref c.AuthCode).Get(ref listFields);
            c.In = new JEventBuff(listFields.ToArray());
            EEventID eID = (EEventID)sEventID;

            JError eRet;
            lock (w.Lock)
                eRet = Run(eID, c);
            if (eRet != JError.eFRET_OK)
                c.Out = new JEventBuff();

            EEventID eAnswerID = JEventAck.GetAckID(eID);
            if (c.Robot || eAnswerID == EEventID.eDefault)
                eAnswerID = eID;
            JEventBuff answer = new JEventBuff();
            Dictionary<short, byte> dictDone = new Dictionary<short, byte>();
            if (c.Acc != null && !c.Robot)
            {
                lock (w.Lock)
                {
                    dictDone = new Dictionary<short, byte>(c.Acc.AchievesDone);
                    c.Acc.AchievesDone.Clear();
                }
            }
            answer.Put((short)eAnswerID).Put((short)eRet).Put(dictDone).Put(c.Out.m_listBuff);
            return answer.m_listBuff.ToArray();
        }

        JError Run(EEventID eID, Ctx c)
        {
            Handler h;
            if (!m_map.TryGetValue(eID, out h))
                return JError.eFRET_FAILED;
            if (!m_setNoLogin.Contains(eID))
            {
                c.Acc = w.Get(c.AccountUID);
                if (c.Acc == null)
                    return JError.eFRET_ACCOUNT_NOT_EXISTS;
                c.Robot = World.IsRobot(c.Acc.Info.m_strMail);
                if (c.Acc.Info.m_sAuthCode != c.AuthCode)
                    return JError.eFRET_WRONG_AUTH_CODE;
                c.Acc.LastConnect = DateTime.Now;
            }
            try
            {
                return h(c);
            }
            catch (ArgumentException)
            {
                // The request was shorter than the fields read.
                return JError.eFRET_FAILED;
            }
        }
    }
}
