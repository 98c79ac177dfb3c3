/*
 * Reads loading-tip rows from a tab-separated sheet into a tip-by-ID table and a group-to-tip-ID
 * index, then copies the group keys into m_groupID. All three members stay empty until LoadInfo
 * returns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{

///--- JDictTips
public class JDictTips
{ 
	/// member variable
    public short[] m_groupID;
    public Dictionary<short, JDictTipInfo>	m_dicTipList    = new Dictionary<short, JDictTipInfo>();
    public Dictionary<short, List<short>>	m_dicTipGroup   = new Dictionary<short, List<short>>();

    public bool LoadInfo(string path)
    {
        List<List<Dictionary<string, string>>> listOut;
        List<string> names = new List<string>();
        names.Add( "xls.LoadingTip" );
        // On a failed read the method returns false before touching any member; listOut[0] is then
        // read as the rows of the one requested sheet, each a column-name-to-value map.
        if( false == JUtil.ReadTabTxt( path, names, out listOut) )
        {
            return false;
        }

        foreach (Dictionary<string, string> info in listOut[0])
        {
            JDictTipInfo jTipInfo        = new JDictTipInfo();

            jTipInfo.m_sTipID           = Convert.ToInt16( info["TipID"] );
            jTipInfo.m_sGroupID          = Convert.ToInt16( info["TipGroupID"] );
            jTipInfo.m_strPrefabID       = info["PrefabID"];
            jTipInfo.m_strTipText        = info["TipText"];

            // Add throws on a repeated TipID, which stops the load with the earlier rows already
            // stored.
            m_dicTipList.Add( jTipInfo.m_sTipID, jTipInfo) ;

            List<short> listTipGroup;

            // The first tip of a group creates that group's list; tip IDs then stay in row order
            // within each group.
            if ( false == m_dicTipGroup.TryGetValue( jTipInfo.m_sGroupID, out listTipGroup ) )
            {
                m_dicTipGroup.Add( jTipInfo.m_sGroupID, new List<short>() );
                listTipGroup = m_dicTipGroup[jTipInfo.m_sGroupID];
            }

            listTipGroup.Add( jTipInfo.m_sTipID );
        }

        m_groupID = new short[m_dicTipGroup.Count];

        int nIdx = 0;
        // m_groupID gets one slot per group, filled in the dictionary's enumeration order; Key
        // comes back as object and is unboxed to short.
        IDictionaryEnumerator iter = m_dicTipGroup.GetEnumerator();
        while( iter.MoveNext() )
        {
            short sID = (short)iter.Key;

            m_groupID[nIdx++] = sID;
        }

        return true;
    }

    public string ShowDataCount()
    {
        return "m_dicTipList" + m_dicTipList.Count +
        "\nm_dicTipGroup: " + m_dicTipGroup.Count;
    }
};

}
