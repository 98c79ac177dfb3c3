/*
 * Shows one dungeon entry in a scrolling list. Awake caches the child widgets. SetData loads the
 * dungeon record by ID into jDict and paints the title, chapter, story text, attribute textures,
 * counter-attribute hint, button gradient and boss face. Setting playable greys or restores the
 * row through SetPlayable, which also reads jDict to decide on the attribute hint. SelectDungeon
 * copies the loaded dungeon ID into Info, so it needs a prior successful SetData.
 */
using UnityEngine;
using System;
using JDict;

public class DungeonListItem : Frame
{
    private UITexture m_uiBossFace;
	UITexture		background, start;
	UILabel			enter;
	UILabel 		m_uiDescription;
	private UILabel m_uiTitle;
    private UILabel m_uiChapter;
	UILabel			m_uiWarn;
    private UILabel m_uiDescAttr;
    private UISprite m_uiIconAttr;

	/// <summary>
	/// Holds the record loaded by SetData. Init sets it to null, which SetPlayable tolerates but
	/// SelectDungeon does not.
	/// </summary>
	JDictDungeonInfo jDict = new JDictDungeonInfo();

	bool mPlayable = true;

	/// <summary>
	/// Setting the flag immediately reapplies the row's look through SetPlayable, so it must not be
	/// set before Awake has cached the widgets.
	/// </summary>
	public bool playable {
		set {
			mPlayable = value;

			SetPlayable ();
		}
		get {
			return mPlayable;
		}
	}

	/// <summary>
	/// Both tables are indexed by the attribute's integer value, so that value must fall within
	/// their six entries. Start colours feed the label's bottom gradient and end colours its top.
	/// </summary>
	static Color[] col_enter_start = new Color[] { new Color(1f, 0.5f, 0.2f, 1f), new Color(0.2f, 0.5f, 1f, 1f), new Color(0.5f, 1f, 0.5f, 1f), new Color(0.8f, 0.7f, 0.8f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.4f, 0.3f, 1f, 1f) };
	static Color[] col_enter_end = new Color[] { new Color(1f, 1f, 0.5f, 1f), new Color(0.5f, 1f, 1f, 1f), new Color(0.85f, 1f, 0.85f, 1f), new Color(1f, 1f, 1f, 1f), new Color(0.8f, 0.8f, 0.8f, 1f), new Color(0.8f, 0.8f, 1f, 1f) };

	public void Awake()
	{
        m_uiBossFace = Any.GetChild<UITexture>(transform, "BossFace");
		background = Any.GetChild<UITexture> (transform, "bg");
		start = Any.GetChild<UITexture>( transform, "BtnStart");

		enter = Any.GetChild<UILabel>( start.transform, "Label");

		m_uiTitle		= Any.GetChild<UILabel>( transform, "title");
        m_uiChapter		= Any.GetChild<UILabel>( transform, "chapter");
        m_uiWarn = Any.GetChild<UILabel>(transform, "warn");

		m_uiDescription = Any.GetChild<UILabel>( transform, "discription");

        m_uiDescAttr = Any.GetChild<UILabel>(transform, "DescAttr");
        m_uiIconAttr = Any.GetChild<UISprite>(transform, "IconAttr");
	}
    
	public override void Start() 
	{   // 상속받아서 사용할 수 있다. 
		start.gameObject.AddComponent<UIDragScrollView>().scrollView = GetComponent<UIDragScrollView>().scrollView;
	}

	/// <summary>
	/// Clears the record and two texts only; chapter, textures and face keep their previous values.
	/// </summary>
	public void Init()
	{
		jDict = null;	
		m_uiTitle.text = string.Empty;
		m_uiDescription.text = string.Empty;

	}

	// 던전 정보 셋팅

	public void SetData(Int16 sDunID)
	{
		// On failure, logs the ID and returns, leaving the labels as they were.
		if( JData.Dungeon.GetDungeon(sDunID, out jDict) == false ) {
			Debug.LogError("Invalid Dungeon set into ITem. " + sDunID);
			return;
		}

		m_uiTitle.text = jDict.m_strName;
        m_uiChapter.text = jDict.m_strChapter;
		m_uiDescription.text = jDict.m_strStoryExplain;

        string strTex;
		strTex = "panel" + Stat.colInitial[(int)jDict.eAttr];
		background.mainTexture = ContainerSys.UITexContainer.single.GetTex(strTex);

		strTex = "btnstart" + Stat.colInitial[(int)jDict.eAttr];
		start.mainTexture = ContainerSys.UITexContainer.single.GetTex(strTex);
		{
			// Same counter mapping as the boss list. SetData only switches the hint on; switching
			// it off happens in SetPlayable.
			EUnitAttr attr = EUnitAttr.eNONE;

			if (jDict.eAttr == EUnitAttr.eRED)
				attr = EUnitAttr.eBLUE;
			else if (jDict.eAttr == EUnitAttr.eGREEN)
				attr = EUnitAttr.eRED;
			else if (jDict.eAttr == EUnitAttr.eBLUE)
				attr = EUnitAttr.eGREEN;
			else if (jDict.eAttr == EUnitAttr.eWHITE)
				attr = EUnitAttr.eBLACK;
			else if (jDict.eAttr == EUnitAttr.eBLACK)
				attr = EUnitAttr.eWHITE;

			if (attr != EUnitAttr.eNONE)
			{
				m_uiIconAttr.spriteName = "ELM_" + Stat.colFull[(int)attr];
				m_uiDescAttr.gameObject.SetActive(true);
				m_uiIconAttr.gameObject.SetActive(true);
			}
		}

		// Btn Color
		enter.gradientTop = col_enter_end[(int)jDict.eAttr];
		enter.gradientBottom = col_enter_start[(int)jDict.eAttr];

        // Face Icon
        {
            string strTexName = "iconmondefault";

            JDict.JDictMonsterInfo stMon = JData.GetMonster(jDict.m_sBossID);
            if (null != stMon)
                strTexName = stMon.m_strIcon;

            Texture tex = ContainerSys.UITexContainer.single.GetTex(strTexName);
            m_uiBossFace.mainTexture = tex;
        }
	}

	void SetPlayable ()
	{
		// Calls SetActive only when the state actually differs.
		if( start.gameObject.activeSelf != mPlayable )
			start.gameObject.SetActive( mPlayable );

		// A locked row gets a half-grey background and a black boss silhouette, hides its texts
		// and shows the warning label instead.
		background.color = mPlayable ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
        m_uiBossFace.color = mPlayable ? Color.white : new Color(0f, 0f, 0f, 1f);

		m_uiChapter.gameObject.SetActive( mPlayable );
		m_uiTitle.gameObject.SetActive( mPlayable );
		m_uiDescription.gameObject.SetActive( mPlayable );
		m_uiWarn.gameObject.SetActive( !mPlayable );

        // The attribute hint shows only when a record is loaded, its attribute is not eNONE, and
        // the row is playable.
        bool bSetActive = jDict != null && jDict.eAttr != JDict.EUnitAttr.eNONE && mPlayable;
        m_uiDescAttr.gameObject.SetActive(bSetActive);
        m_uiIconAttr.gameObject.SetActive(bSetActive);
	}

	/// <summary>
	/// Marks this dungeon as both the current and the reserved selection in Info.
	/// </summary>
	public void SelectDungeon()
	{
		Info.m_sCurSelectedDunID = jDict.m_sDungeonID;
		Info.m_sReserveDunID = jDict.m_sDungeonID;
	}
}
