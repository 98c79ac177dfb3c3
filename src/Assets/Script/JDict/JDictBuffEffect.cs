/*
 * Holds buff data: each JDictBuffEffectInfo carries an ID, a duration, an effect name and a list
 * of JDictEffective entries, each pairing an integer type with a JFloat value.
 */
using System;
using System.Collections.Generic;
using UtilSys;

namespace JDict
{
    public class JDictEffective
    {
        public Int32 m_nType; //EBaseBuffType 

        public JFloat m_fValue;

        public JDictEffective()
        {            
        }
    }

    public class JDictBuffEffectInfo
    {
        public string m_strID;

        public JFloat m_fTimeLength;

        public List<JDictEffective> listEffectiveness = new List<JDictEffective>();

        public string m_strEffectName;

        public JDictBuffEffectInfo()
        {            
        }
    }
}
