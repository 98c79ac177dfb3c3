/*
 * Loads achievement entries and one leaderboard ID from two sheets of a tab-separated file. Each
 * achievement is keyed by its AchieveType number and keeps its ID text and two goal values.
 */
namespace JDict {
	using System;
	using UtilSys;

	public class JDictGoogleAchieveInfo {
		public EGoogleAchieve		m_eType;
		public String			m_strID;
		public Int32			m_nGoalVal_1;
		public Int32			m_nGoalVal_2;

		public JDictGoogleAchieveInfo() {
			m_eType = EGoogleAchieve.eMAX;
			m_strID = String.Empty;
			m_nGoalVal_1 = 0;
			m_nGoalVal_2 = 0;
		}
	}

	public class JDictGoogleService {
		public System.Collections.Generic.Dictionary<EGoogleAchieve, JDictGoogleAchieveInfo>	m_dictGSInfo = new System.Collections.Generic.Dictionary<EGoogleAchieve, JDictGoogleAchieveInfo>();
		public String										m_strLeaderBoardID = String.Empty;

		public JDictGoogleService() {
		}
		public String					ShowDataCount()
		{
			return	"m_dictGSInfo: " + m_dictGSInfo.Count.ToString();
		}
		// ----------------------------------------------------------------------------------------------
		public Boolean				LoadInfo	( String path )
		{
			System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.Dictionary< String, String >>>	ListTBL;
			System.Collections.Generic.List<String> ls = new System.Collections.Generic.List<String>();
			ls.Add("xls.GoogleAchieve");
			ls.Add("xls.GoogleLeaderBoard");
			// ListTBL[0] is read as the GoogleAchieve rows and ListTBL[1] as the GoogleLeaderBoard
			// rows, following the order in which the names are added.
			if( !JUtil.ReadTabTxt( path, ls, out ListTBL ) ) return false;
			// Google Achieve Info
			foreach( System.Collections.Generic.Dictionary< String, String > D in ListTBL[0] ) {
				JDictGoogleAchieveInfo	jDict = new JDictGoogleAchieveInfo();

				jDict.m_eType = (EGoogleAchieve)(Convert.ToByte(D["AchieveType"]));
				jDict.m_strID = D["AchieveID"];
				jDict.m_nGoalVal_1 = Convert.ToInt32( D["GoalVal_1"] );
				jDict.m_nGoalVal_2 = Convert.ToInt32( D["GoalVal_2"] );
				// A repeated AchieveType throws ArgumentException from Add and stops the load.
				m_dictGSInfo.Add( jDict.m_eType, jDict );
			}
			// Google Leader Board
			foreach( System.Collections.Generic.Dictionary< String, String > D in ListTBL[1] ) {
				// Each row overwrites the field, so only the last row's LeaderBoardID is kept;
				// with no rows it stays empty.
				m_strLeaderBoardID	= D["LeaderBoardID"];
			}
			return	true;
		}
	}
}
