/*
 * Wraps one event as an ID, a result code, a UID and a payload buffer. Every constructor starts
 * the result at eFRET_OK and the UID at -1 unless one is given, and creates a fresh buffer. Read
 * and Write return that same buffer, Write(JError) also records the result, and IsOK checks it.
 */
using JClass;

namespace JEvtSys
{
    public class JEvent
    {
        public JEvent()
        {
            m_eEventID = EEventID.eDefault;
            m_eRetValue = JError.eFRET_OK;
            m_jBuff = new JEventBuff();
            m_nUID = -1;
        }

        public JEvent(EEventID eEventID)
        {
            m_eEventID = eEventID;
            m_eRetValue = JError.eFRET_OK;
            m_jBuff = new JEventBuff();
            m_nUID = -1;
        }

        public JEvent(EEventID eEventID, int nUID)
        {
            m_eEventID = eEventID;
            m_nUID = nUID;
            m_eRetValue = JError.eFRET_OK;
            m_jBuff = new JEventBuff();
        }

        public JEventBuff Read()
        {
            return m_jBuff;
        }

        public JEventBuff Read(bool bReset)
        {
            // Resetting the read index lets a handler read the payload again from its start.
            if (bReset) m_jBuff.ResetReadIdx();
            return m_jBuff;
        }

        public bool IsOK()
        {
            return m_eRetValue == JError.eFRET_OK;
        }

        public JEventBuff Write(JError eRet)
        {
            m_eRetValue = eRet;
            return m_jBuff;
        }

        public JEventBuff Write()
        {
            return m_jBuff;
        }

        public EEventID m_eEventID;
        public JError m_eRetValue;
        public JEventBuff m_jBuff;
        public int m_nUID;
    }
}
