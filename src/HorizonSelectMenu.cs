/*
 * Steps a header label back and forth through an ordered list of names and asks a PagePVEList on
 * mDataContainer to refresh after every move. No index is stored: each move looks up the header's
 * current text in the linked list. Start loads a fixed three-entry list with the second entry
 * selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JDefine;

// 이 스크립트는 Previous / Next 가로선택에 사용됩니다.

public class HorizonSelectMenu : MonoBehaviour {

	private LinkedList<string> m_listValue;
	private UILabel  lbCurrentName;

	public GameObject mDataContainer; // 목록.

	void Awake () {
		lbCurrentName = Any.GetChild<UILabel>(transform, "Header");
		lbCurrentName.text = "-1";
		m_listValue = new LinkedList<string>();
	}

	// Use this for initialization
	void Start () {
		// Test
		List<string> list = new List <string>();
		list.Add("Chapter1");
		list.Add("Chapter2");
		list.Add("Chapter3");
		this.SetMenuList("Chapter2", list);
	}
	
	/// <summary>
	/// Entries are appended without clearing earlier ones; on a missing current value the list is
	/// still filled but the header is left as is.
	/// </summary>
	bool SetMenuList(string strCurValue, List<string> listValue)
	{
		IEnumerator enumer = listValue.GetEnumerator();
		
		while(enumer.MoveNext())
		{
			m_listValue.AddLast(enumer.Current as string);
		}

		if(listValue.Contains(strCurValue) == false)
		{
			Debug.LogError("Invalid Index! : " + strCurValue);
			return false;
		}

		lbCurrentName.text = strCurValue;
		
		 
		return true;
	}

	public void moveLeft()
	{ 
        // Find returns the first matching node, so duplicate names move from the first copy; at
        // either end the header stays put but the refresh still runs.
        LinkedListNode<string> find = this.m_listValue.Find(this.lbCurrentName.text);
		
		if(null != find && find != this.m_listValue.First)
		{
			find = find.Previous;			
			lbCurrentName.text = find.Value;
		}

		if (mDataContainer != null)
		{
			mDataContainer.GetComponent<PagePVEList>().RefreshDungeonList();
		}
	}

	public void moveRight()
	{
		LinkedListNode<string> find = this.m_listValue.Find(this.lbCurrentName.text);

		if(null != find && find != this.m_listValue.Last)
		{
			find = find.Next;			
			lbCurrentName.text = find.Value;
		}


		if (mDataContainer != null)
		{
			mDataContainer.GetComponent<PagePVEList>().RefreshDungeonList();
		}
	}

}
