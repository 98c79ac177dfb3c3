/*
 * Holds one monster's base data: resources, type, grade, attribute and combat stats, plus its
 * skill IDs and size values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using JDefine;

namespace JDict
{
    public class JDictMonsterInfo
    {
        public short m_sMonID;
        public string m_strResource;
        public string m_strResInitial;
        public string m_strIcon;
        public char m_cMonType;
        public string m_strBoneType;
        public byte m_byGrade;
        public string m_strName;
        public string m_strEffect;
        public string m_strAttribute;
        public EUnitAttr m_eMonAttribute;
        public int m_nMaxHP;
        public float m_fAtkPow;
        public float m_fAtkSpeed;
        public float m_fCriRate;
        public float m_fCriPower;
        public List<string> listSkillID = new List<string>();
        public int fillWidth;
        public int fillVertical;
        public float m_fScale;
        public float m_fHeight;

        /// <summary>
        /// m_strIcon, m_strBoneType and m_strEffect are not set here and stay null. m_cMonType '-'
        /// and m_sMonID -1 mark an entry not yet filled from data.
        /// </summary>
        public JDictMonsterInfo()
        {
            m_sMonID = -1;
            m_strResource = string.Empty;
            m_strResInitial = string.Empty;
            m_cMonType = '-';
            m_byGrade = 0;
            m_strName = string.Empty;
            m_strAttribute = string.Empty;
            m_eMonAttribute = EUnitAttr.eRED;
            m_nMaxHP = 0;
            m_fAtkPow = 0f;
            m_fAtkSpeed = 0f;
            m_fCriRate = 0f;
            m_fCriPower = 0f;
        }
    }
}
