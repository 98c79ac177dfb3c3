/*
 * Loads xls.Story, where each row is one line of dialogue, and groups the rows into stories keyed
 * by StoryID. Rows with the same StoryID are appended to one talk list in file order, while the
 * story-level fields come from the first row seen for that ID. Each new story's ID is also listed
 * under its tutorial check type, and those lists are sorted in ascending order once every row has
 * been read. GetStoryInfo and GetStoryIDList look up the two tables and return null for keys they
 * do not hold.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace JDict
{
    public class JDictStoryTalk
    {
        public string m_strTalkerTexName =      string.Empty;       // 대화자 초상화
        public string m_strTalkBoxEff =         string.Empty;       // 말풍선 효과
        public string m_strTalkerNameID =       string.Empty;       // 대화자 이름   // *_ID가 꼭 xls 파일에 있어야 한다 - //RUN_TIME_LOCALIZATION
        public string m_strTalkDescID =         string.Empty;       // 대화내용      // *_ID가 꼭 xls 파일에 있어야 한다 - //RUN_TIME_LOCALIZATION
        public int m_nFontSize;                                     // 폰트 사이즈   
        public bool m_bUseNick;                                     // 닉사용여부    
    }

    
    public class JDictStoryInfo
    {
        public int m_nStoryID;                                      // story ID     
        public int m_nPrevStoryID;                                  // 이전 스토리
        public short m_sDunID;                                      // 던전 ID      
        public EDunLv m_eDunLv;                                     // 던전 급수    
        public ETutoCheck m_eCheckType;                             // 튜토리얼      체크 타입
        /// <summary>
        /// Holds the talk lines in the order their rows appear in the file.
        /// </summary>
        public List<JDictStoryTalk> m_listTalk = new List<JDictStoryTalk>();
    }


    public class JDictStory
    {
        public JDictStory() { }

        public Dictionary<int, JDictStoryInfo> m_dicStoryList = new Dictionary<int, JDictStoryInfo>();
        /// <summary>
        /// Maps a check type to the IDs of stories with that type, in ascending order once LoadInfo
        /// finishes.
        /// </summary>
        public Dictionary<ETutoCheck, List<int>> m_dicSortByTutoCheckType = new Dictionary<ETutoCheck, List<int>>();


        public bool LoadInfo(string path)
        {
            List<List<Dictionary<string, string>>> v;
            List<string> listFile = new List<string>();
            listFile.Add("xls.Story");

            if (UtilSys.JUtil.ReadTabTxt(path, listFile, out v) == false)
                return false;

            foreach (Dictionary<string, string> dic in v[0])
            {
                int nStoryID = Convert.ToInt32(dic["StoryID"]);

                JDictStoryTalk info = new JDictStoryTalk();
                info.m_nFontSize = Convert.ToInt32(dic["FontSize"]);
                // Any UseNick value above 0 turns the flag on, while 0 or a negative value leaves
                // it off.
                info.m_bUseNick = (Convert.ToInt32(dic["UseNick"]) > 0) ? true : false;
                info.m_strTalkerTexName = dic["TalkerTextrueName"];
                info.m_strTalkBoxEff = dic["TalkBoxEff"];
                info.m_strTalkerNameID = dic["TalkerName"];
                info.m_strTalkDescID = dic["Talk"];

                JDictStoryInfo infoTalkList;
                // Only the first row of a story sets PrevStoryID, DunID, DunLv and CheckType, and
                // those cells on later rows of the same StoryID are ignored.
                if (m_dicStoryList.TryGetValue(nStoryID, out infoTalkList) == false)
                {
                    infoTalkList = new JDictStoryInfo();

                    infoTalkList.m_nStoryID = nStoryID;
                    infoTalkList.m_nPrevStoryID = Convert.ToInt32(dic["PrevStoryID"]);
                    infoTalkList.m_sDunID = Convert.ToInt16(dic["DunID"]);
                    infoTalkList.m_eDunLv = (EDunLv)Convert.ToInt32(dic["DunLv"]);
                    infoTalkList.m_eCheckType = (ETutoCheck)Convert.ToInt32(dic["CheckType"]);
                    infoTalkList.m_listTalk.Add(info);

                    m_dicStoryList.Add(nStoryID, infoTalkList);

                    List<int> list;
                    // Each story ID enters its check-type list once, when the story is first
                    // created, so repeated rows do not add it again.
                    if (m_dicSortByTutoCheckType.TryGetValue(infoTalkList.m_eCheckType, out list) == false)
                    {
                        list = new List<int>();
                        list.Add(infoTalkList.m_nStoryID);

                        m_dicSortByTutoCheckType.Add(infoTalkList.m_eCheckType, list);
                    }
                    else
                    {
                        list.Add(infoTalkList.m_nStoryID);
                    }
                }
                else
                {
                    infoTalkList.m_listTalk.Add(info);
                }
            }

            // Sorting.
            foreach (KeyValuePair<ETutoCheck, List<int>> pair in m_dicSortByTutoCheckType)
            {
                // Sorts in ascending numeric order, so a list holding 30, 10, 20 becomes 10, 20,
                // 30.
                pair.Value.Sort(delegate(int x, int y)
                {
                    if (x < y)
                        return -1;
                    else if (x > y)
                        return 1;
                    else
                        return 0;
                });
            }

            return true;
        }

       public string ShowDataCount()
        {
            return "m_dicStoryList: " + m_dicStoryList.Count;
        }

        /// <summary>
        /// 스토리정보 읽기
        /// </summary>
        public JDictStoryInfo GetStoryInfo(int nStoryID)
        {
            JDictStoryInfo pInfo;
            // Returns null instead of throwing when the story ID is not loaded.
            if (m_dicStoryList.TryGetValue(nStoryID, out pInfo) == false)
                return null;

            return pInfo;
        }

        /// <summary>
        /// 튜토리얼 체크 타입별 스토리 ID 목록
        /// </summary>
        public List<int> GetStoryIDList(ETutoCheck eCheckType)
        {
            // Returns the stored list itself, so a caller that changes it also changes what later
            // calls return.
            List<int> pInfo;
            if (m_dicSortByTutoCheckType.TryGetValue(eCheckType, out pInfo) == false)
                return null;

            return pInfo;
        }

    }


}
