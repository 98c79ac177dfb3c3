using System;
using System.Collections.Generic;
using System.Globalization;
using UtilSys;

namespace JDict
{
///--- JDictTutoTaskInfo
public class JDictTutoTaskInfo
{
	public short			m_sSortIdx			= -1;				//--- 정렬 순서
	/// <summary>
	/// Only the fields for this step's m_eType are set by the Add methods. The other fields keep
	/// their field defaults.
	/// </summary>
	public ETutoType		m_eType				= ETutoType.eMAX;	//--- 튜토리얼 타입-0. 커튼 클릭;1. GUITalk; 2. 도움말

	//--- m_eType == ETutoType.eCurtainClick
	public string			m_strObjName		= string.Empty;	//--// 터치하는 오브젝트 이름 (null이면 xClickX, yClickY 좌표로 이벤트 실행)
	public float			m_fClickX			= -1f;			//--// 커튼에 구멍을 뚫어 보여주고 싶은 화면 X(-1은 화면 중앙)
	public float			m_fClickY			= -1f;			//--// 커튼에 구멍을 뚫어 보여주고 싶은 화면 Y(-1은 화면 중앙)

	//--- m_eType == ETutoType.eGUITalk
	public int				m_nFontSize			= 40;			//--// Talk 폰트 사이즈
	public string			m_strTalkerTexName	= string.Empty;	//--// 말하는 사람 이미지(Lobby/WindowCharImg)
	public string			m_strTalkBoxEff		= string.Empty;	//--// Talk Box Effect
	public string			m_strTalkerNameID	= string.Empty;	//--// 말하는 사람 이름
	public string			m_strTalkDescID		= string.Empty;	//--// 말하는 내용

	//--- 도움말
	public short			m_sTipID			= -1;			//--//로딩 팁 그룹번호 (-1이 아닐 경우 화면에 보여줌)
	public string			m_strTipPrefab		= string.Empty;	//--// 튜토리얼에 때 팁창 종류(Prefab 이름)의 이름을 붙여준다.
};

///--- JDictTuto
public class JDictTutoInfo
{
    public ulong			m_unHistoryID		= 0;			//--// 히스토리 아이디
	public uint				m_unReqHistoryID	= 0;			//--// 현재 튜토리얼을 실행 할 수 있는 조건이 되는 히스토리ID
	public short			m_sTaskID			= -1;			//--// 튜토리얼 task 아이디
	public short			m_sGroupID			= -1;			//--// 튜토리얼 그룹 아이디(dic_primary : m_sTask)
	public ETutoCheck		m_eCheckType		= ETutoCheck.eMAX;	//--// 튜토리얼을 실행할 수 있는 타입
	public string			m_strCheckVal		= string.Empty;	//--// 조건 체크하기 위한 스트링. ETutoCheck.eLevelUp에서는 플레이어 레벨 증진 값 적어준다.
	public short			m_sReqLevel			= -1;			//--// 요구 레벨

	/// <summary>
	/// Steps are appended in the file's row order. m_sSortIdx is stored but the list is not sorted
	/// by it here.
	/// </summary>
	public List<JDictTutoTaskInfo> m_listTuto	= new List<JDictTutoTaskInfo>(); //--// 튜토리얼 task list

	//--- member func
	public void AddGUITalk(short sSortIdx, int nFontSize, string strTalkerTexName, string strTalkBoxEff, string strTalkerName, string strTalkDesc)
	{
		JDictTutoTaskInfo tutoTask   = new JDictTutoTaskInfo();
		tutoTask.m_sSortIdx          = sSortIdx;
		tutoTask.m_eType             = ETutoType.eGUITalk;
		tutoTask.m_nFontSize         = nFontSize;
		tutoTask.m_strTalkerTexName  = strTalkerTexName;
		tutoTask.m_strTalkBoxEff     = strTalkBoxEff;
		tutoTask.m_strTalkerNameID   = strTalkerName;
		tutoTask.m_strTalkDescID     = strTalkDesc;

		m_listTuto.Add( tutoTask );
	}

	public void AddCurtainClick(short sSortIdx, string strObjName, float fX, float fY)
	{
		JDictTutoTaskInfo tutoTask   = new JDictTutoTaskInfo();
		tutoTask.m_sSortIdx          = sSortIdx;
		tutoTask.m_eType             = ETutoType.eCurtainClick;
		tutoTask.m_strObjName        = strObjName;
		tutoTask.m_fClickX           = fX;
		tutoTask.m_fClickY           = fY;

		m_listTuto.Add( tutoTask );
	}

	public void AddHelpInfo(short sSortIdx, short sTipID, string strTipPrefab)
	{
		JDictTutoTaskInfo tutoTask   = new JDictTutoTaskInfo();
		tutoTask.m_sSortIdx          = sSortIdx;
		tutoTask.m_eType             = ETutoType.eHelpInfo;
		tutoTask.m_sTipID            = sTipID;
		tutoTask.m_strTipPrefab      = strTipPrefab;

		m_listTuto.Add( tutoTask );
	}
};

///--- JDictTuto
public class JDictTuto
{
	/// member variable
	public Dictionary<short, List<short>>		m_dicTutoGroup			= new Dictionary<short, List<short>>();	//--// GroupID로 Task 찾아주는 dictionary
	public Dictionary<short, JDictTutoInfo>		m_dicTutoList			= new Dictionary<short, JDictTutoInfo>();	//--// TaskID로 Tutorial을 찾아주는 dictionary
	public Dictionary<ETutoCheck, List<short>>	m_dicTutoCheckType		= new Dictionary<ETutoCheck, List<short>>();	//--// 튜토리얼 확인 타입으로 Task 찾아주는 dictionary

	//--- member func
	public bool LoadInfo(string path)
	{
		// Each row is one step of a task, and several rows may share a TaskID. Only the first row
		// seen for a TaskID supplies the task-level columns (HistoryID, CheckType, CheckVal,
		// ReqHistoryID, RegLevel). Later rows for that task are read only for their step columns.
		List<List<Dictionary<string, string>>> listOut;
		List<string> names = new List<string>();
		names.Add( "xls.Tutorial" );
		if( false == JUtil.ReadTabTxt( path, names, out listOut) )
		{			
			return false;
		}

		foreach (Dictionary<string, string> info in listOut[0])
		{
			short sGroupID     = Convert.ToInt16( info["GroupID"] );
			short sTaskID      = Convert.ToInt16( info["TaskID"] );

			//--- GroupID로 TaskID을 세팅합니다.
			List<short> pListTaskID;
			if ( false == m_dicTutoGroup.TryGetValue( sGroupID, out pListTaskID ) )
			{
				// A group's list is created only when a row adds a task to it, so every stored
				// list holds at least one task ID.
				m_dicTutoGroup.Add( sGroupID, new List<short>() );
				pListTaskID = m_dicTutoGroup[sGroupID];
			}

			if (false == pListTaskID.Contains(sTaskID))
			{
				pListTaskID.Add( sTaskID );
				// Sorting after each insert keeps the list ascending, which CheckFinishGroup and
				// IsStartTask rely on. Rows with task IDs 12, 10, 11 give [10, 11, 12].
				pListTaskID.Sort();
			}

			//--- TaskID로 Tutorial 세팅합니다.
			JDictTutoInfo info2;
			if ( false == m_dicTutoList.ContainsKey( sTaskID ) )
			{
				info2                  = new JDictTutoInfo();
				info2.m_sTaskID        = sTaskID;
				info2.m_sGroupID       = sGroupID;
				info2.m_unHistoryID    = Convert.ToUInt64( info["HistoryID"] );
				info2.m_eCheckType     = (ETutoCheck) Convert.ToInt32( info["CheckType"] );
				info2.m_strCheckVal    = ( info["CheckVal"] );
				info2.m_unReqHistoryID = Convert.ToUInt32( info["ReqHistoryID"] );
				info2.m_sReqLevel      = Convert.ToInt16( info["RegLevel"] );

				m_dicTutoList.Add( sTaskID, info2 );
			}

			info2                    = m_dicTutoList[sTaskID];

			short	sSortIdx		= Convert.ToInt16( info["SortIdx"] );
			byte	byTutoType		= Convert.ToByte( info["TutoType"] );

			// A TutoType outside these three cases adds no step. The task is still registered in
			// the group and check-type maps.
			switch ( (ETutoType)byTutoType )
			{
			case ETutoType.eCurtainClick:		//--- 커튼 클릭 타입
				// The invariant culture makes "0.5" parse the same way on machines whose locale
				// uses a comma as the decimal separator.
				info2.AddCurtainClick( sSortIdx, info["ObjectName"], Convert.ToSingle( info["ClickX"], CultureInfo.InvariantCulture ), Convert.ToSingle( info["ClickY"], CultureInfo.InvariantCulture ) );
				break;

			case ETutoType.eHelpInfo:			//--- 도움말 타입
				info2.AddHelpInfo( sSortIdx, Convert.ToInt16( info["HelpTipID"] ), info["HelpTextureName"] );
				break;

			case ETutoType.eGUITalk:			//--- GUITalk 타입			
				info2.AddGUITalk( sSortIdx, Convert.ToInt32( info["FontSize"] ), info["TalkerTextrueName"], info["TalkBoxEff"], info["TalkerName"], info["Talk"] );
				break;
			}

			//--- Task 체크타입으로 Task를 세팅합니다.
			List<short> pListTaskID2;

			// The check type comes from the task's first row. Contains keeps a task that has
			// several rows from being listed more than once.
			if ( false == m_dicTutoCheckType.TryGetValue( info2.m_eCheckType, out pListTaskID2 ) )
			{
				m_dicTutoCheckType.Add( info2.m_eCheckType, new List<short>() );
				pListTaskID2 = m_dicTutoCheckType[info2.m_eCheckType];
			}

			if (false == pListTaskID2.Contains(info2.m_sTaskID))
			{
				pListTaskID2.Add( info2.m_sTaskID );
			}
		}

		return true;
	}

	public string ShowDataCount()
	{
		return "m_dicTutoList: " + m_dicTutoList.Count +
		"\nm_dicTutoGroup: " + m_dicTutoGroup.Count +
		"\nm_dicTutoCheckType: " + m_dicTutoCheckType.Count;
	}

	/// <summary>
	/// The argument is looked up as a key of m_dicTutoList, which LoadInfo keys by TaskID. Returns
	/// null when absent.
	/// </summary>
	public JDictTutoInfo GetTutoTask(short sGroupID)
	{
		JDictTutoInfo pInfo = new JDictTutoInfo();
		if ( false == m_dicTutoList.TryGetValue( sGroupID, out pInfo ) )
		{
			return null;
		}
		return pInfo;
	}

	/// <summary>
	/// Returns the stored list itself when present, otherwise a new empty list. It never returns
	/// null.
	/// </summary>
	public List<short> GetTutoListByCheckType(ETutoCheck eCheckType)
	{
		List<short> pInfo = new List<short>();
		if ( false == m_dicTutoCheckType.TryGetValue( eCheckType, out pInfo ) )
		{
			return new List<short>();
		}
		return pInfo;
	}

	/// <summary>
	/// True for a negative task ID, an unknown group, or a task ID at or above the group's highest.
	/// For group [10, 11, 12]: 11 gives false, 12 gives true.
	/// </summary>
	public bool CheckFinishGroup (short sGroupID, short sTaskID)
	{
		if(sTaskID < 0)
		{
			return true;
		}

		List<short> pInfo = new List<short>();
		if ( false == m_dicTutoGroup.TryGetValue( sGroupID, out pInfo ) )
		{
			return true;
		}

		if(sTaskID >= pInfo[pInfo.Count - 1])
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// True only for the lowest task ID of a known group. For [10, 11, 12], only 10 is a start
	/// task.
	/// </summary>
	public bool IsStartTask (short sGroupID, short sTaskID)
	{
		if(sTaskID < 0)
		{
			return false;
		}

		List<short> pInfo = new List<short>();
		if ( false == m_dicTutoGroup.TryGetValue( sGroupID, out pInfo ) )
		{
			return false;
		}
		
		if( pInfo.Count > 0 && sTaskID == pInfo[0] )
		{
			return true;
		}
		
		return false;
	}
};

}
