/*
 * Unit book page: a list of units and a detail panel with stats, a 3D render and story buttons.
 * Awake finds each part in turn and logs an error if one is missing. It then stops, leaving every
 * field after that part unset. PlayAni plays an animation on the rendered unit's builder.
 * moveStory reads the dictionary entry of the unit currently selected in unitInvenListBook.
 */
using UnityEngine;

using SceneSys;
using ContainerSys;
using UnitSys;
using EffectSys;

public class PageBook : GUIPage
{
	public FrameUnitStat frmUnitInfo;
	public Transform transRender;
	public Transform transDetail;
	public UnitUIRender unit3D;
	public UnitInvenListBook unitInvenListBook;
	
	private UIButtonMessage nextStory;
	private UIButtonMessage prevStory;
	
	public PageBook()
	{
	}
	
	// Initialize
	public void Awake()
	{
		keyEscape = "page_close";
		Info.pgBook = this;
		
		transDetail = transform.FindChild("UnitDetailInfo");
		if (transDetail == null)
		{
			Debug.LogError("not find UnitDetailInfo -> PageBook.cs");
			return;
		}
		
		Transform _unitInfo = transDetail.FindChild("UnitStat");
		if (_unitInfo == null)
		{
			Debug.LogError("not find UnitDetailInfo:unitInfo -> PageBook.cs");
			return;
		}
		frmUnitInfo = _unitInfo.GetComponent<FrameUnitStat>();
		
		transRender = transDetail.FindChild("unitRender");
		if (transRender == null)
		{
			Debug.LogError("not find UnitDetailInfo:unitRender -> PageBook.cs");
			return;
		}
		
		nextStory = transDetail.GetChild<UIButtonMessage>("Next");
		prevStory = transDetail.GetChild<UIButtonMessage>("Prev");
		
		Transform _unitList = transform.FindChild("UnitList");
		if (_unitList == null)
		{
			Debug.LogError("not find UnitList -> PageBook.cs");
			return;
		}
		unitInvenListBook = transform.FindChild("UnitList").GetComponent<UnitInvenListBook>();
		if (unitInvenListBook == null)
		{
			Debug.LogError("not find UnitList::Component - UnitInvenListBook -> PageBook.cs");
			return;
		}

		unit3D = transRender.transform.GetChild<UnitUIRender>("UnitRender");
	}
	
	public override void OnFocus()
	{
		base.OnFocus();
	}
	
	public void PlayAni( UnitSys.AniCat cat )
	{
		// The builder is looked up again on every call, under UnitRender/_3D. Nothing happens if
		// either object is missing.
		Transform tr = transRender.FindChild("UnitRender");
		if( tr )
		{
			UnitSys.UnitBuilder builder = tr.GetChild<UnitBuilder>("_3D");
			if( builder )
			{
				builder.PlayAnimation(cat);
			}
		}
	}
	
	public void moveStory( bool bNext )
	{
		JDict.JDictUnitInfo daUnit = JData.Unit.GetUnitInfo( unitInvenListBook.sCurUnitID );
	}
}
