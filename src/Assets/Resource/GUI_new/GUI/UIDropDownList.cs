/*
 * Keeps a map of ID to text and a list of rows, where row 0 is a header showing the current choice
 * and rows 1 onward hold the entries. Refresh grows the rows to entries plus one, fills them and
 * hides the entries. Clicking the header calls ShowItem, and clicking an entry calls SelectItem,
 * which stores the ID and refreshes, closing the list again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIDropDownList : Frame
{
	[HideInInspector]
	public int nCurID = -1;
	[HideInInspector]
	public Dictionary<int, string> dicValue = new Dictionary<int, string>();

	private List<UIDropDownItem> mItems = new List<UIDropDownItem>();

	public override void Start()
	{
		AddItem();
	}

	public void AddData(string strDesc, int nID)
	{
		// Nothing appears until Refresh runs, and a repeated ID makes Add throw.
		dicValue.Add(nID, strDesc);
	}

	public void Refresh()
	{
		if( dicValue.Count + 1> mItems.Count)
		{
			for( int i = 0; i < dicValue.Count + 1 - mItems.Count; ++i)
				AddItem();
		}
	
		if( dicValue.Count + 1 != mItems.Count)
		{
			Debug.LogError("Creation Item is failed.");
		}

		string strVal = string.Empty;
		// If nCurID has no entry, for example -1 before any choice, the header keeps its earlier
		// text.
		if( dicValue.TryGetValue( nCurID, out strVal) == true)
		{
			mItems[0].SetValue( -1, strVal);
		}

		int nIdx = 1;
		IDictionaryEnumerator it = dicValue.GetEnumerator();
		it.Reset();
		while( it.MoveNext() )
		{
			if( nIdx >= mItems.Count)
				break;

			mItems[nIdx].SetValue( (int)it.Key, (string)it.Value);
			mItems[nIdx].gameObject.SetActive(false);
			++nIdx;
		}
	}

	public void ShowItem()
	{
		for( int i = 1; i < mItems.Count; ++i)
		{
			mItems[i].gameObject.SetActive(true);
		}
	}
	
	private void AddItem()
	{
		GameObject res = GUIMgr.single.Create( ContainerSys.GUIContainer.single.GetGUI("UIDropDownItem") );
		res.transform.parent = this.transform;
		UIDropDownItem item = res.GetComponent<UIDropDownItem>();
		item.init(mItems.Count, this.transform);

		mItems.Add( item );

		Refresh();
	}

	public void SelectItem(int nID)
	{
		nCurID = nID;
		Refresh();
	}
}
