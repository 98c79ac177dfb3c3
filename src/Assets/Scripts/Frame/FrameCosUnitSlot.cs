/*
 * Fills a costume-shop slot with a unit's face, name and level, and binds its button to the
 * costume_unit_clicked event. Both setters look up a unit table entry and hand it to SetDict,
 * which draws the face and builds the button's payload from the stored initial and UID. For that
 * reason those two fields are set before SetDict runs. Awake must run before either setter.
 */
using UnityEngine;
using System.Collections.Generic;

// A slot of the costume shop: a look (resInitial) in the list of looks (m_bSelectMode), or an owned unit (unitUID) to dress.
// A tap runs costume_unit_clicked { initial, unit UID } { unit ID }.
public class FrameCosUnitSlot : Frame
{
	public bool m_bSelectMode = false;
	[HideInInspector] public UIButtonMessage uiMessage;

	UITexture	m_uiFace;
	UILabel		m_uiName;
	UILabel		m_uiLevel;
	UISprite	m_uiSelected;

	string		m_strInitial = string.Empty;
	/// <summary>
	/// -1 means no owned unit; RefreshSlot then hides the level and the selected mark.
	/// </summary>
	long		m_nUnitUID = -1L;

	void Awake()
	{
		uiMessage		= GetComponent<UIButtonMessage>();
		m_uiFace		= Any.GetChild<UITexture>(transform, "face");
		m_uiName		= Any.GetChild<UILabel>(transform, "name");
		m_uiLevel		= Any.GetChild<UILabel>(transform, "level");
		m_uiSelected	= Any.GetChild<UISprite>(transform, "selected");
	}

	public string resInitial
	{
		set
		{
			List<short> listID;
			// An unknown initial or an empty ID list leaves the slot as it was; otherwise the
			// first listed unit ID supplies the face and name.
			if (!JData.Unit.m_dicInitialUnit.TryGetValue(value, out listID) || listID.Count <= 0)
				return;

			m_strInitial = value;
			// Cleared so the tap sends "-1" as the UID and no level shows.
			m_nUnitUID = -1L;
			SetDict(JData.GetUnitInfo(listID[0]));
		}
	}

	public long unitUID
	{
		get { return m_nUnitUID; }
		set
		{
			JClass.JUnitInfo jUnit;
			// A UID that has no unit info, or whose unit has no table entry, leaves the slot
			// unchanged.
			if (!Info.UnitGetInfo(value, out jUnit))
				return;

			JDict.JDictUnitInfo jDict = JData.GetUnitInfo(jUnit.m_sUnitID);
			if (jDict == null)
				return;

			m_nUnitUID = value;
			m_strInitial = jDict.m_strResInitial;
			m_uiLevel.text = "Lv." + JData.UnitGetLevel(jUnit).ToString();
			SetDict(jDict);
		}
	}

	void SetDict(JDict.JDictUnitInfo jDict)
	{
		if (jDict == null)
			return;

		m_uiFace.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		m_uiFace.mainTexture = ContainerSys.UITexContainer.single.GetTex(jDict.m_strIcon);
		m_uiFace.material.mainTexture = m_uiFace.mainTexture;
		m_uiName.text = jDict.m_strName;

		uiMessage.SetEventKey("costume_unit_clicked", new string[] { m_strInitial, m_nUnitUID.ToString() }, new float[] { jDict.m_sUnitID });
		RefreshSlot();
	}

	public void RefreshSlot()
	{
		m_uiLevel.gameObject.SetActive(!m_bSelectMode && m_nUnitUID != -1L);
		// Only an owned unit outside select mode can be marked; call again after
		// Info._selectedCosUnitUID changes.
		m_uiSelected.gameObject.SetActive(!m_bSelectMode && m_nUnitUID != -1L && m_nUnitUID == Info._selectedCosUnitUID);
	}
}
