/*
 * Drives one costume entry in a costume list. SetDefault or SetProduct fills the name, icon and
 * costume ID, and RefreshEquip then sets how the slot looks and which event its buy button sends.
 * RefreshEquip compares the slot's costume ID with shared values on Info: the selected costume,
 * the costumes the account owns and the costume equipped on the selected unit. It has to be called
 * again whenever those values change. Awake caches the child widgets that every other method uses,
 * so it must run first.
 */
using UnityEngine;

public class FrameCostumeSlot : Frame {
    private UILabel uiName;
    private UITexture uiIcon;
    private UILabel uiIsEquip;
    private UISprite uiSelected;
    private UIButtonMessage uiMessage;
	private UIButtonMessage uiBtnBuy;
	private UILabel uiPrice;
	private UILabel uiChange;
	/// <summary>
	/// Shop product key sent as the event key of the buy button; SetDefault stores "-1" here.
	/// </summary>
	private string m_strProductID = string.Empty;
	/// <summary>
	/// -1 stands for the default costume, which RefreshEquip treats as owned without checking the
	/// account's list.
	/// </summary>
	private short m_sCostumeID = -1;


	public FrameCostumeSlot() {}


	//===============================================================================
	// Override functions
	//===============================================================================
	public void Awake() {
        uiName = Any.GetChild<UILabel>(transform, "name");
        uiIcon = Any.GetChild<UITexture>(transform, "icon");
        uiIsEquip = Any.GetChild<UILabel>(transform, "equiped");
        uiSelected = Any.GetChild<UISprite>(transform, "selected");
        uiMessage = GetComponent<UIButtonMessage>();
        uiBtnBuy = Any.GetChild<UIButtonMessage>(transform, "btnBuy");
		uiPrice = Any.GetChild<UILabel>(uiBtnBuy.transform, "price");
		uiChange = Any.GetChild<UILabel>(uiBtnBuy.transform, "change");
	}


	/// <summary>
	/// Stacks the slot's widgets above the parent depth: background +1, icon +2, name +3, equip
	/// sprite +5, equip text +6, selection +10. With a parent depth of 10, the selection sprite
	/// lands at 20, above everything else.
	/// </summary>
	public void SetDepth( int nParentDepth ) {
		GetComponent<UIWidget>().depth = nParentDepth + 1;
		uiIcon.depth = nParentDepth + 2;
		uiName.depth = nParentDepth + 3;
		uiIsEquip.depth = nParentDepth + 6;
		// The sprite under the equipped label is looked up on each call instead of being cached in
		// Awake.
		UISprite uiIsEquipLabel = Any.GetChild<UISprite>(uiIsEquip.transform, "label");
		uiIsEquipLabel.depth = nParentDepth + 5;
		uiSelected.depth = nParentDepth + 10;
	}


	public short GetCostumeID() {
		return m_sCostumeID;
	}


	//===============================================================================
	public void SetDefault() {
		uiName.text = "Default";
		uiIcon.material = new Material( Shader.Find( "Unlit/Transparent Colored" ) );
		uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex( "Face_default" );
		uiIcon.material.mainTexture = uiIcon.mainTexture;

		// With ID -1, RefreshEquip shows the slot as owned and gives it a change button instead of
		// a price.
		m_strProductID = "-1";
		m_sCostumeID = -1;
		RefreshEquip();
	}


	//===============================================================================
	public void SetProduct( string strProductID ) {
        JDict.JDictShopInfo jInfo = new JDict.JDictShopInfo();
        // An unknown product logs an error and leaves the slot's earlier content as it was.
        if( JData.ShopList.TryGetValue( strProductID, out jInfo ) == false ) {
            Debug.LogError( "Invalid Shop product!" );
            return;
        }
		m_strProductID = strProductID;
		uiIcon.material = new Material( Shader.Find( "Unlit/Transparent Colored" ) );
		uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex( jInfo.m_strRes );
		uiIcon.material.mainTexture = uiIcon.mainTexture;
		uiName.text = Strings.GetSTR( jInfo.m_strName );
		// The product value is narrowed to a short costume ID, so values above 32767 wrap around.
		m_sCostumeID = (short)jInfo.m_nProductValue;
		JDict.JDictCostumeInfo jCost = JData.Unit.GetCostumeInfo( m_sCostumeID );
		// If no costume info exists for that ID, the icon, name and ID stay set but RefreshEquip
		// is skipped. The selection mark, the button and the equipped mark then keep their earlier
		// state.
		if( jCost == null ) {
			Debug.LogError( "Invalid CostumeID!" );
			return;
		}

		RefreshEquip();
	}


	//===============================================================================
	public void RefreshEquip() {
		// The selection mark follows Info._selectedCostumeID and is turned off only when it is
		// currently active.
		if( Info._selectedCostumeID == m_sCostumeID ) {
			uiSelected.gameObject.SetActive( true );
		} else if( uiSelected.gameObject.activeSelf ) {
			uiSelected.gameObject.SetActive( false );
		}
		//==============================
		bool bIsEquip = false;

		// The slot's own click message carries the costume ID as its first value.
		uiMessage.vals[0] = m_sCostumeID;
		// Owned or default costume: the price is hidden and the change label shown, and the slot
		// is compared with the costume stored for the selected unit. A unit with no stored entry
		// counts as wearing -1, so in that case the default slot shows as equipped.
		if( Info.jAccountInfo.m_listCostume.Contains( m_sCostumeID ) || m_sCostumeID == -1 ) { //유닛 코스튬 구매한 경우 or 기본 코스튬 
			uiPrice.gameObject.SetActive( false );
			uiChange.gameObject.SetActive( true );
			short sCostID = -1;
			if( Info.jAccountInfo.m_dicCostumeEquip.TryGetValue( Info._selectedCosUnitUID, out sCostID ) == false ) {
				sCostID = -1;
			}
			if( sCostID == m_sCostumeID ) {
				bIsEquip = true;
			}
			string[] arrKey = new string[1] { m_strProductID };
			float[] arrVal = new float[1] { (float)m_sCostumeID };
			// Both branches send the product ID as key and the costume ID as value; only the event
			// name differs.
			uiBtnBuy.SetEventKey( "costume_change", arrKey, arrVal );
		} else {
			uiPrice.gameObject.SetActive( true );
			uiChange.gameObject.SetActive( false );
			string[] arrKey = new string[1] { m_strProductID };
			float[] arrVal = new float[1] { (float)m_sCostumeID };
			uiBtnBuy.SetEventKey( "costume_buy", arrKey, arrVal );
		}

		// A costume already equipped disables the button and shows the equipped label, so the
		// change event cannot fire for the costume being worn.
		if( bIsEquip ) {
			uiBtnBuy.ButtonEnable( false );
			uiIsEquip.gameObject.SetActive( true );
		} else {
			uiBtnBuy.ButtonEnable( true );
			uiIsEquip.gameObject.SetActive( false );
		}
	}
}
