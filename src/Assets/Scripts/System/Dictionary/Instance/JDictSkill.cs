/*
 * Loads the player and monster skill tables into one dictionary keyed by the SkillID text and
 * serves lookups from it. LoadInfo builds a fresh dictionary on each call, then parses xls.Skill
 * from v[0] and xls.MonSkill from v[1] with the same column rules. An ID may therefore appear only
 * once across the two files, or Add throws. GetSkillInfo returns null for an unknown ID, and
 * GetStrIcon turns the stored icon name into an attribute-specific one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace JDict
{
    public class JDictSkillInfo
    {
		public int m_iSkillID = -1;
		public string m_strSkillID;
        public UtilSys.JFloat m_fAtkPower;
		public UtilSys.JFloat m_fCoolTime;
		public string m_strSkillName;
		public string m_strSkillActionTooltip;
		public string m_strSkillTooltip;
        public string m_strAniName;
        public string m_strEvtName;
        public string m_strIconName
        {
            get { return m_strIconNameOrigin; }
            set { m_strIconNameOrigin = value; }
        }
		public string m_strBuffID;

        private string m_strIconNameOrigin;

		public JDictSkillInfo()
		{
			m_fAtkPower = 0f;
			m_fCoolTime = 0f;
            m_strSkillName = "-";
            m_strSkillActionTooltip = string.Empty;
            m_strSkillTooltip = "-";
		}

		/// <summary>
		/// The text before the first '[' is the base name. A name without '[' is returned whole;
		/// otherwise the base gets a colour suffix, so "Slash[A]" with eRED becomes "Slash_RED".
		/// Any other attribute returns the stored name unchanged, bracket included.
		/// </summary>
		public string GetStrIcon(EUnitAttr eAttr)
		{
            string[] str = m_strIconNameOrigin.Split(new char[] { '[' });
            if (str.Length == 1)
                return str[0];

			switch (eAttr)
			{
				case EUnitAttr.eRED:
                    return str[0] + "_RED";
				case EUnitAttr.eBLUE:
                    return str[0] + "_BLUE";
				case EUnitAttr.eGREEN:
                    return str[0] + "_GREEN";
				case EUnitAttr.eWHITE:
                    return str[0] + "_WHITE";
				case EUnitAttr.eBLACK:
                    return str[0] + "_BLACK";
				default:
					return m_strIconNameOrigin;
			}
		}
    }

    public class JDictSkill
    {
        public Dictionary<string, JDictSkillInfo> m_dicSkill;

		/// <summary>
		/// m_dicSkill stays null until LoadInfo runs, so calling this earlier throws
		/// NullReferenceException.
		/// </summary>
		public string ShowDataCount()
		{
			return m_dicSkill.Count.ToString() + " skills loaded";
		}

		public bool LoadInfo(string path)
		{
			m_dicSkill = new Dictionary<string, JDictSkillInfo >();

            List<List<Dictionary<string, string>>> v;
            List<string> listFile = new List<string>();
            listFile.Add("xls.Skill");
            listFile.Add("xls.MonSkill");

			if (UtilSys.JUtil.ReadTabTxt(path, listFile, out v) == false)
                return false;

            for (int i = 0; i < 2; ++i)
            {
                int nCount = 0;
                foreach (Dictionary<string, string> dic in v[i])
                {
                    JDictSkillInfo info = new JDictSkillInfo();
                    info.m_strSkillID = dic["SkillID"];

					// A SkillID that is not an integer sets m_iSkillID to 0, because TryParse
					// writes 0 when it fails.
					int.TryParse (info.m_strSkillID, out info.m_iSkillID);

                    info.m_fCoolTime = Convert.ToSingle(dic["Cooltime"], CultureInfo.InvariantCulture);
                    info.m_fAtkPower = Convert.ToSingle(dic["AtkPower"], CultureInfo.InvariantCulture);
                    info.m_strSkillName = Strings.GetSTR(dic["Skillname"]);
                    info.m_strBuffID = dic["BuffID"];
                    // An empty ActionTooltip cell keeps the constructor's string.Empty instead of
                    // a looked-up string.
                    if (dic["ActionTooltip"].Length > 0)
                        info.m_strSkillActionTooltip = Strings.GetSTR(dic["ActionTooltip"]);
                    // Animation and event names are stored in lower case, so code comparing
                    // against them has to use lower-case names.
                    info.m_strAniName = dic["Animation"].ToLower();
                    info.m_strEvtName = dic["Event"].ToLower();
                    info.m_strIconName = dic["SkillIcon"];

                    ++nCount;

                    m_dicSkill.Add(info.m_strSkillID, info);
                }
			
			}

            return true;
        }

       public JDictSkillInfo GetSkillInfo(string id)
        {
            JDictSkillInfo ret;
            m_dicSkill.TryGetValue(id, out ret);
            return ret;
        }
    }
}
