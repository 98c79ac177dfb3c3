/*
 * Shows one reward in a slot with four alternative parts: a money sprite with its amount, an item
 * slot, a unit slot and a unit-look slot. Each Set method runs Init, lets Show turn on just its
 * part, fills that part and writes the name into Desc. The show_ flags decide whether the frame,
 * effect and description appear with a shown part, and Clear hides every part and empties the
 * description.
 */
using UnityEngine;
using JClass;

// Shows one reward or product: a material (money type and amount), an item, a unit or the look of a unit.
public class DynamicProduct : Frame
{
	public bool show_frame	= true;
	public bool show_effect	= true;
	public bool show_desc	= true;

	UISprite			m_uiMaterial;
	UILabel				m_uiAmount;
	FrameItemSlot		m_frmItem;
	FramePartySlot		m_frmUnit;
	FrameUnitResSlot	m_frmUnitRes;
	GameObject			m_objFrame;
	GameObject			m_objEffect;
	UILabel				m_uiDesc;

	/// <summary>
	/// Keeps the child lookups to a single run, whichever comes first: Awake or one of the public
	/// methods.
	/// </summary>
	bool				m_bInit;

	void Awake()
	{
		Init();
	}

	// Also run by the first call made before Awake (the frame may sit in a group still shut).
	void Init()
	{
		if (m_bInit)
			return;
		m_bInit = true;
		m_uiMaterial	= Any.GetChild<UISprite>(transform, "Material");
		// Amount is a child of the Material sprite, so it is hidden along with it.
		m_uiAmount		= Any.GetChild<UILabel>(m_uiMaterial.transform, "Amount");
		m_frmItem		= Any.GetChild<FrameItemSlot>(transform, "FrameItemSlot");
		m_frmUnit		= Any.GetChild<FramePartySlot>(transform, "FramePartySlot");
		m_frmUnitRes	= Any.GetChild<FrameUnitResSlot>(transform, "FrameUnitResSlot");
		m_objFrame		= transform.FindChild("Frame").gameObject;
		m_objEffect		= transform.FindChild("Effect").gameObject;
		m_uiDesc		= Any.GetChild<UILabel>(transform, "Desc");
	}

	public void Clear()
	{
		Init();
		Show(null);
		m_uiDesc.text = string.Empty;
	}

	public void SetMaterial(EMoneyType eType)
	{
		SetMaterial(eType, 0);
	}

	public void SetMaterial(EMoneyType eType, int nAmount)
	{
		Init();
		Show(m_uiMaterial.gameObject);
		m_uiMaterial.spriteName = JData.GetMoneyTypeSpriteName(eType);
		// SetMaterial(eType) passes 0, which hides the amount label; its text is still written as
		// x0.
		m_uiAmount.gameObject.SetActive(nAmount > 0);
		m_uiAmount.text = "x" + nAmount.ToString();
		m_uiDesc.text = JData.GetMoneyTypeText(eType);
	}

	public void SetItem(long nItemUID)
	{
		Init();
		Show(m_frmItem.gameObject);
		m_frmItem.SetItem(nItemUID);

		JItemInfo jItem;
		if (Info.ItemGetInfo(nItemUID, out jItem))
		{
			// When the item or its dictionary entry is not found, the description keeps its
			// previous text.
			JDict.JDictItemInfo jDict = JData.Item.GetItemInfo(jItem.m_sItemID);
			if (jDict != null)
				m_uiDesc.text = jDict.m_strName;
		}
	}

	public void SetUnit(long nUnitUID)
	{
		Init();
		Show(m_frmUnit.gameObject);
		m_frmUnit.SetUnit(nUnitUID);

		JUnitInfo jUnit;
		if (Info.UnitGetInfo(nUnitUID, out jUnit))
		{
			JDict.JDictUnitInfo jDict = JData.GetUnitInfo(jUnit.m_sUnitID);
			if (jDict != null)
				m_uiDesc.text = jDict.m_strName;
		}
	}

	public void SetUnitRes(short sUnitID)
	{
		Init();
		Show(m_frmUnitRes.gameObject);
		m_frmUnitRes.SetDictUnitID(sUnitID);

		JDict.JDictUnitInfo jDict = JData.GetUnitInfo(sUnitID);
		if (jDict != null)
			m_uiDesc.text = jDict.m_strName;
	}

	// Shows the given part only (none when null), with the frame, effect and description as set.
	void Show(GameObject objPart)
	{
		// Each part compares itself with objPart, so only the matching part stays active, and null
		// turns them all off.
		m_uiMaterial.gameObject.SetActive(m_uiMaterial.gameObject == objPart);
		m_frmItem.gameObject.SetActive(m_frmItem.gameObject == objPart);
		m_frmUnit.gameObject.SetActive(m_frmUnit.gameObject == objPart);
		m_frmUnitRes.gameObject.SetActive(m_frmUnitRes.gameObject == objPart);

		// The frame, effect and description follow their flags only while a part is shown; with
		// none, all three are off.
		m_objFrame.SetActive(show_frame && objPart != null);
		m_objEffect.SetActive(show_effect && objPart != null);
		m_uiDesc.gameObject.SetActive(show_desc && objPart != null);
	}
}
