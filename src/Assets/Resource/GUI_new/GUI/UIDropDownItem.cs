/*
 * One row of a drop-down list: init places it by index and wires its click to Select, SetValue
 * gives it an ID and text, and Select tells the owning UIDropDownList either to open the list
 * (header row, ID -1) or to pick this row's ID.
 */
using UnityEngine;

public class UIDropDownItem : Frame
{
	int			mID;
	UISprite	mUISprite;
	UILabel		mUILabel;
	UIButtonMessage mUIMessage;
	UIDropDownList mUIParent;

	public string mValue;

	public void Awake()
	{
		mID = -1;
		mUISprite = GetComponent<UISprite>();
		mUILabel = transform.GetChild<UILabel>("label");
		mUIMessage = GetComponent<UIButtonMessage>();
	}

	public void init( int nIdx, Transform parent)
	{
		// Rows stack downward by sprite height, with a 5-unit offset; with height 30, index 2 sits
		// at y -65.
		mUISprite.transform.localPosition = new Vector3(0, -(nIdx * mUISprite.height) - 5, 0);

		if( nIdx == 0)
			mUISprite.spriteName = "TitleFrame_glow";

		mUILabel.transform.parent = mUISprite.transform;
		mUILabel.transform.localPosition = Vector3.zero;
		mUILabel.text = mValue;

		mUIMessage = GetComponent<UIButtonMessage>();
		mUIMessage.onClickCall.target = GetComponent<UIDropDownItem>();
		mUIMessage.onClickCall.methodName = "Select";

		mUIParent = parent.GetComponent<UIDropDownList>();
	}
	
	public void SetValue( int nID, string strVal)
	{
		mID = nID;
		mValue = strVal;

		if( mUILabel != null)
			mUILabel.text = mValue;
	}

	public void Select()
	{
		if( mID == -1)
			mUIParent.ShowItem();
		else 
			mUIParent.SelectItem( mID );
	}
}
