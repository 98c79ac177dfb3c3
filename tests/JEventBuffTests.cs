/*
 * Writes an account record holding one unit and one item into an event's buffer, then reads it
 * back into a fresh record and checks that the plain fields and both dictionaries came through.
 */
using JClass;
using JEvtSys;
using Xunit;

public class JEventBuffTests
{
    [Fact]
    public void AccountRecordWithUnitsAndItemsCrossesTheWireIntact()
    {
        JAccountInfo jSent = new JAccountInfo();
        jSent.m_nAccountUID = 7;
        jSent.m_strNick = "Feira";
        jSent.m_nGold = 12000;
        jSent.m_nCubic = 30;
        jSent.m_dictUnit.Add(100, new JUnitInfo { m_nUnitUID = 100, m_sUnitID = 11, m_nUnitExp = 250, m_byUpgLv = 2 });
        jSent.m_dictItem.Add(500, new JItemInfo { m_nItemUID = 500, m_sItemID = 3, m_byUpgLv = 1, m_fValue1 = 1.5f, m_nEquipUnitUID = 100 });

        JEvent jevt = new JEvent(EEventID.eAccountLogin_REQ);
        jevt.Write().Put(jSent);

        // The reader is a JEventBuff built from a copy of the event's byte list, so the result
        // depends only on the bytes Put wrote and not on the JEvent object.
        JEventBuff jBuff = new JEventBuff(jevt.Read().m_listBuff.ToArray());
        JAccountInfo jGot = new JAccountInfo();
        jBuff.Get(ref jGot);

        Assert.Equal(7, jGot.m_nAccountUID);
        Assert.Equal("Feira", jGot.m_strNick);
        Assert.Equal(12000, jGot.m_nGold);
        Assert.Equal(30, jGot.m_nCubic);
        // Entries are looked up by the keys they were added under, so the dictionaries' keys must
        // survive as well as their values.
        Assert.Equal(250, jGot.m_dictUnit[100].m_nUnitExp);
        Assert.Equal((short)11, jGot.m_dictUnit[100].m_sUnitID);
        Assert.Equal(1.5f, jGot.m_dictItem[500].m_fValue1);
        Assert.Equal(100, jGot.m_dictItem[500].m_nEquipUnitUID);
    }
}
