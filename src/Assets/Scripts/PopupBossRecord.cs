/*
 * Lists the damage ranking for one boss. SetBossUID stores the UID and sends the rank request, and
 * SetRecordList takes the ranked entries, building one BossRecordListItem per entry inside the
 * scroll view and stacking them downward. Opening the popup first shows the empty marker and
 * destroys the previous rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupBossRecord : GUIPage
{
	private long						m_nBossUID;
	
	private UIScrollView 				m_uiRecordList;
	private UIPanel 					m_scrollPanel;
	private Transform					m_transEmpty;

	private List<BossRecordListItem>	m_listItem;

	private void Awake()
	{
		Transform t = transform.FindChild("UIDragScrollView");
		if(t)
		{
			m_uiRecordList	= Any.GetChild<UIScrollView>(t, "UIScrollView");
			m_scrollPanel = Any.GetChild<UIPanel>(t, "UIScrollView");
		}
		
		m_transEmpty   = transform.FindChild("empty");
		// Without the "empty" child, the item list is never created.
		if(m_transEmpty == null) 
			return;
		
		m_listItem = new List<BossRecordListItem>();
	}

	// open
	public override void OnOpen()
	{
		base.OnOpen();
		Init();
	}

	public void SetBossUID(long nBossUID)
	{
		m_nBossUID = nBossUID;
		
		JNetSys.JNetClient.Obj.BossRank_REQ(m_nBossUID);
	}
	
	public void Init()
	{
		m_transEmpty.gameObject.SetActive(true);
		ClearRecordList();
	}

	public void SetRecordList(Dictionary<byte, JClass.JBossDamageInfo> dicList)
	{
		if(dicList == null || dicList.Count == 0)
			return;
		
		// The boss data comes from Info.m_uidBossFocus, not from the UID stored by SetBossUID.
		JClass.JBossListInfo bossList = Info.GetBossInList( Info.m_uidBossFocus );
		if(bossList == null)
			return;
		
		
		JDict.EUnitAttr attr = JDict.EUnitAttr.eNONE;
		// Only an awakened boss passes its monster attribute to the rows; otherwise they get
		// eNONE.
		if(bossList.m_bAwakening)
		{
			JDict.JDictMonsterInfo monInfo = JData.GetMonster(bossList.m_sMonsterID);
			if(monInfo != null)
			{
				attr = monInfo.m_eMonAttribute;
			}
		}
		
		m_transEmpty.gameObject.SetActive(false);
		
		const float SLOT_HEIGHT = 80f;
		GameObject go;
		List<GameObject> listSlot	= new List<GameObject>();
		for(int i=0; i<dicList.Count; ++i)
		{
			go = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("BossRecordListItem"));
			go.name = "{index:"+ i +"}";
			
			go.transform.parent	= m_uiRecordList.transform;
			go.AddComponent<UIDragScrollView>().scrollView = m_uiRecordList;
			
			listSlot.Add(go);
			
			BossRecordListItem item = go.GetComponent<BossRecordListItem>();
			if(item != null)
			{
				// Keys are read as ranks 1 to Count, so the dictionary is expected to hold exactly
				// those keys; a missing rank throws on lookup.
				byte key = (byte)(i + 1);
				item.SetData(key, dicList[key], bossList.m_strCreatorNick, attr);
			}
			
			m_listItem.Add(item);
		}
		
		// slot position
		float x = 0f;
		// Places the first row near the top. For example, clip y 0 and height 400 give y =
		// (400-80-20)/2 = 150, and each further row sits 80 lower: 150, 70, -10.
		float y = m_scrollPanel.baseClipRegion.y + ((m_scrollPanel.baseClipRegion.w - SLOT_HEIGHT - 20) * 0.5f);
		for(int i=0; i<listSlot.Count; ++i)
		{
			Transform t;
			Vector3 pos;
			t = listSlot[i].transform;
			pos = Vector3.zero;
			pos.x = pos.x + x;
			pos.y = pos.y - (-y + i * SLOT_HEIGHT);
			t.localPosition = pos;
		}			
	}
	
	private void ClearRecordList()
	{
		if(m_uiRecordList == null)
			return;
		
		if(m_listItem.Count > 0)
			m_listItem.Clear();
		
		// Destroy takes effect at the end of the frame, so childCount stays the same while this
		// loop runs.
		for(int i=0; i<m_uiRecordList.transform.childCount; ++i)
		{
			DestroyObject(	m_uiRecordList.transform.GetChild(i).gameObject );
		}
	}
}
