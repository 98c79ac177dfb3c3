/*
 * Holds one tip entry: tip and group IDs, both -1 until set, plus a prefab key and text.
 */
using UnityEngine;


namespace JDict
{
    public class JDictTipInfo
    {
        public short m_sTipID = -1;
        public short m_sGroupID = -1;
        public string m_strPrefabID;
        public string m_strTipText;

        public JDictTipInfo()
        {
        }
    }
}
