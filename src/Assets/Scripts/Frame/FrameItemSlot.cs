/*
 * An NGUI item slot that shows one item (name, icon, grade, upgrade level, and equipped, selected
 * or disabled overlays) and turns a click into a command string on its UIButtonMessage. Which
 * command it writes depends on a mode shared by every slot through Info.m_eItemSlotState. Awake
 * must run first, because it caches the child widgets by name. Init or SetItem stores an item UID
 * and then redraws the slot through RefreshSlot and SetVisible. OnSelected writes cmds[0] and
 * cmds[1], and through SetMaterialItem and SetEvolutionMat it changes the shared Info.matItemUID,
 * ItemEvolMat1 and ItemEvolMat2 that the other slots read when they redraw.
 */
using UnityEngine;

public class FrameItemSlot : Frame {
	/// <summary>
	/// Slot modes. eItemSell has no case of its own in OnSelected, so it reaches the default
	/// branch, which writes "-1".
	/// </summary>
	public enum EState {
		eNormal,
		eItemEquip,
		eItemUpgrade,
		eItemEvolution,
		eItemOverlimit,
		eItemSell,
		eItemUnitInfo,
		eItemDunReward,
	}

	/// <summary>
	/// Read from shared Info rather than stored per slot, so changing the mode affects every slot
	/// at once.
	/// </summary>
	private EState m_eState {
		get { return Info.m_eItemSlotState; }
	}
	private UILabel uiUID;
	private GUIGradeSprite uiGrade;
	private UITexture uiIcon;
	private UILabel uiUpgrade;
	private UISprite uiDownArrow;
	private BoxCollider boxCollider;
	private UILabel uiIsEquip;
	private UISprite uiSelected;
	private UISprite uiDisable;
	/// <summary>
	/// Overlimit count cached by the last SetItemUID. IsCompareItemInfo compares against it to
	/// notice when the same item has changed.
	/// </summary>
	private byte m_byOverLimitCnt = 0;

	private UIButtonMessage uiMessage;
	[HideInInspector]
	public bool m_bIsEquipSlot = false;
	[HideInInspector]
	public bool m_bIsInven = false;
	[HideInInspector]
	public bool m_bIsUpgOnly = false;
	[HideInInspector]
	public bool m_bColliderOff = false;

	//========================== inner 
	private long m_nItemUID = -1;
	private long m_nEquipUnitUID = -1;
	/// <summary>
	/// -1 means Init has not run yet. Equip slots also cast this index to JDict.EEquipType.
	/// </summary>
	private int m_nIndex = -1;

	public FrameItemSlot() {}


	//===============================================================================
	/*
	==================================================
	Desc : 아이템 슬롯을 클릭하여 발생하는 이벤트 처리
	==================================================
	*/
	public void OnSelected() {
		// Tooltip modes send the item UID as the key and an x,y position in arrVal. In reward mode
		// the parent's world position is scaled into UI units. For example, with manualHeight 720,
		// screenRate 1.5 and parent (0.5, -0.2), x = 720*1.5/2*0.5 = 270 and y = 360*-0.2 = -72.
		if( m_eState == EState.eItemUnitInfo || m_eState == EState.eItemDunReward ) {
			string[] strKeys = new string[1];
			strKeys[0] = m_nItemUID.ToString();
			float[] arrVal = new float[2];
            if( m_eState == EState.eItemUnitInfo ) {
				arrVal[0] = m_nIndex == 0 ? -320.0f : -171.0f;
				arrVal[1] = -100.0f;
			} else {
				arrVal[0] = GUIMgr.single.uiRoot.manualHeight * GUIMgr.screenRate / 2 * transform.parent.position.x;
				arrVal[1] = GUIMgr.single.uiRoot.manualHeight / 2 * transform.parent.position.y;
			}
			uiMessage.SetEventKey( "show_item_tooltip", strKeys, arrVal );
		} else {
			// cmds[0] is reset first, so every early return below leaves "-1" rather than the
			// previous click's command.
			uiMessage.cmds[0] = "-1";

			if( m_eState == EState.eItemUnitInfo ) {
			} else if( m_eState == EState.eNormal && Info._selectedItem != null ) {
                Debug.LogError( "already exists selected item!\n" + GetLogStr() );
				return;
			} else if( m_eState != EState.eNormal && m_eState != EState.eItemEvolution && !m_bIsEquipSlot && Info._selectedItem == null ) {
                Debug.LogError( "No item selected!\n" + GetLogStr() );
				return;
			}

			if( m_eState == EState.eNormal && m_nItemUID == -1 ) {
				return;
			}

			// Stays -1 unless a slot is currently recorded as selected.
			long nSelectedItemUID = -1;
			if( Info._selectedItem != null ) {
				nSelectedItemUID = Info._selectedItemUID;
			}

			switch( m_eState ) {
				// Opens the info popup and records this slot and its UID as the selection that the
				// other modes later work on.
				case EState.eNormal: { //아이템 인포 처리
					uiMessage.cmds[0] = "popup_open";
					uiMessage.cmds[1] = "PopupItemInfo";
					Info._selectedItem = GetComponent<FrameItemSlot>();
					Info.nSaveSelectedItemUID = m_nItemUID;
				}
				break;
				case EState.eItemEquip: { //아이템 장착/해제 처리
					// Only an equip slot holding something other than the selected item can equip.
					// It accepts when it is empty or holds the same equip type. Clicks on
					// inventory slots in this mode cancel.
					if( m_bIsEquipSlot && nSelectedItemUID != m_nItemUID ) {
						if( m_nItemUID == -1 || Info.ItemIsSameEquipType( nSelectedItemUID, m_nItemUID ) ) {
							uiMessage.cmds[0] = "equip";
							uiMessage.cmds[1] = m_nEquipUnitUID.ToString();
						} else {
							uiMessage.cmds[0] = "cancel";
						}
					} else {
						uiMessage.cmds[0] = "cancel";
					}
				}
				break;
				case EState.eItemUpgrade: { //아이템 강화 처리
					// The selected item is the base being upgraded, and the clicked item becomes,
					// or stops being, its material.
					if( ( Info.ItemCheckEnable( nSelectedItemUID, EChkFlag.Upgrade ) & EChkFlag.Upgrade ) == 0 ) {
						uiMessage.cmds[0] = "popup_msgbox";
						uiMessage.cmds[1] = Strings.GetSTR( "UI0062" );
					} else if( SetMaterialItem() == false ) {
						uiMessage.cmds[0] = "popup_msgbox";
					} else {
						uiMessage.cmds[0] = "upgrade";
					}
				}
				break;
				case EState.eItemEvolution: { //아이템 진화 처리
					if( SetEvolutionMat() == false ) {
						uiMessage.cmds[0] = "popup_msgbox";
					} else {
						uiMessage.cmds[0] = "evolution";
					}
				}
				break;
				case EState.eItemOverlimit: { //아이템 초월 처리
					// SetMaterialItem may already have stored this item as material. If the
					// overlimit check then fails, matItemUID is cleared so no mismatched material
					// is left chosen.
					if( SetMaterialItem() == false || CheckOverlimit( nSelectedItemUID ) == false ) {
						uiMessage.cmds[0] = "popup_msgbox";
						Info.matItemUID = -1;
					} else {
						uiMessage.cmds[0] = "overlimit";
					}
				}
				break;
				case EState.eItemUnitInfo: {
				}
				break;
				default: {
					uiMessage.cmds[0] = "-1";
                    UnityEngine.Debug.Log( "State not selected. - " + m_eState );
				}
				break;
			}
		}
	}


	//===============================================================================
	// Function
	//===============================================================================
	/*
	==================================================
	Desc : 강화 | 초월 시 대상이 될 아이템 선택
		강화: One Time Consumption
	==================================================
	*/
	private bool SetMaterialItem() {
		// An item cannot be its own material, and an equipped item cannot be used either. The
		// reason goes into cmds[1] for the message box.
		if( m_nItemUID == Info._selectedItemUID || Info.IsEquipItem( m_nItemUID ) ) { // 장착 or 선택 중인 유닛 - 불가능
			if( m_nItemUID == Info._selectedItemUID ) {
				uiMessage.cmds[1] = Strings.GetSTR( "UI0153" );
			} else {
				uiMessage.cmds[1] = Strings.GetSTR( "UI0120" );
			}
			return false;
		} else {
			// Only one material is held. Clicking the current material deselects it, and clicking
			// any other item replaces it.
			if( Info.matItemUID == m_nItemUID ) {
				Info.matItemUID = -1;
			} else {
				Info.matItemUID = m_nItemUID;
			}
			return true;
		}
	}


	/// <summary>
	/// Checks run in this order: not equipped, evolvable, info found, upgrade level at least
	/// Info.nMininumEvolutionUpg, and the same equip type as each material already chosen. Only
	/// then is a material slot assigned.
	/// </summary>
	private bool SetEvolutionMat() {
		if( Info.IsEquipItem( m_nItemUID ) ) { // 장착 or 선택 중인 유닛 - 불가능
			uiMessage.cmds[1] = Strings.GetSTR( "UI0120" );
			return false;
		}

		if( ( Info.ItemCheckEnable( m_nItemUID, EChkFlag.Evolution ) & EChkFlag.Evolution ) == 0 ) {
			uiMessage.cmds[1] = Strings.GetSTR( "UI0063" );
			return false;
		}
		//-----------------------------------------
		JClass.JItemInfo jSelect = new JClass.JItemInfo();
		if( Info.ItemGetInfo( m_nItemUID, out jSelect ) == false ) {
			uiMessage.cmds[1] = Strings.GetSTR( "UI0065" );
			return false;
		}

		if( jSelect.m_byUpgLv < Info.nMininumEvolutionUpg ) {
			uiMessage.cmds[1] = Strings.GetSTR( "UI0066" );
			return false;
		}

		if( Info.ItemEvolMat1 != -1 && Info.ItemEvolMat1 != m_nItemUID && Info.ItemIsSameEquipType( Info.ItemEvolMat1, m_nItemUID ) == false ) {
			uiMessage.cmds[1] = Strings.GetSTR( "UI0237" );
			return false;
		}

		if( Info.ItemEvolMat2 != -1 && Info.ItemEvolMat2 != m_nItemUID && Info.ItemIsSameEquipType( Info.ItemEvolMat2, m_nItemUID ) == false ) {
			uiMessage.cmds[1] = Strings.GetSTR( "UI0237" );
			return false;
		}

		//-----------------------------------------
		if( Info.ItemEvolMat1 == -1 && Info.ItemEvolMat2 == -1 ) {
			Info.ItemEvolMat1 = m_nItemUID;
		} else if( Info.ItemEvolMat1 != -1 && Info.ItemEvolMat1 == m_nItemUID ) {
			Info.ItemEvolMat1 = -1;
		} else if( Info.ItemEvolMat2 != -1 && Info.ItemEvolMat2 == m_nItemUID ) {
			Info.ItemEvolMat2 = -1;
		} else if( Info.ItemEvolMat1 != -1 && Info.ItemIsSameGrade( Info.ItemEvolMat1, m_nItemUID ) ) {
			Info.ItemEvolMat2 = m_nItemUID;
		} else if( Info.ItemEvolMat2 != -1 && Info.ItemIsSameGrade( Info.ItemEvolMat2, m_nItemUID ) ) {
			Info.ItemEvolMat1 = m_nItemUID;
		} else {
			uiMessage.cmds[1] = Strings.GetSTR( "UI0068" );
			return false;
		}

		return true;
	}


	/// <summary>
	/// The selected item is the base. It must allow overlimit, both infos must resolve, and the
	/// material must have the same item ID as the base.
	/// </summary>
	private bool CheckOverlimit( long nSelectedItemUID ) {
		if( ( Info.ItemCheckEnable( nSelectedItemUID, EChkFlag.Overlimit ) & EChkFlag.Overlimit ) == 0 ) {
			uiMessage.cmds[1] = Strings.GetSTR( "UI0064" );
			return false;
		}
		//-----------------------------------------
		JClass.JItemInfo jSelect = new JClass.JItemInfo();
		JClass.JItemInfo jTarget = new JClass.JItemInfo();
		if( Info.ItemGetInfo( nSelectedItemUID, out jSelect ) == false ||
			Info.ItemGetInfo( m_nItemUID, out jTarget ) == false ) {
			uiMessage.cmds[1] = Strings.GetSTR( "UI0065" );
			return false;
		}

		if( jSelect.m_sItemID != jTarget.m_sItemID ) {
			uiMessage.cmds[1] = Strings.GetSTR( "UI0069" );
			return false;
		}

		return true;
	}


	/// <summary>
	/// State name followed by each ancestor's name, one per line, nearest parent first.
	/// </summary>
	private string GetLogStr() {
		string sLog = m_eState.ToString();
		for( Transform tr = transform.parent ; tr != null ; tr = tr.parent ) {
			sLog += "\n" + tr.name;
		}
		return sLog;
	}


	//===============================================================================
	// Override functions
	//===============================================================================
	public void Awake() {
		// Later methods use these fields directly. Only uiIsEquip, uiSelected, uiDisable and
		// uiMessage are null-checked anywhere, and uiIsEquip can be destroyed by DisableEquip.
		uiUID = Any.GetChild<UILabel>( transform, "uid" );
		uiGrade = Any.GetChild<GUIGradeSprite>( transform, "grade" );
		uiIcon = Any.GetChild<UITexture>( transform, "icon" );
		uiUpgrade = Any.GetChild<UILabel>( transform, "upgrade" );
		uiDownArrow = Any.GetChild<UISprite>( transform, "downArrow" );
		boxCollider = GetComponent<BoxCollider>();
		uiIsEquip = Any.GetChild<UILabel>( transform, "equiped" );
		uiSelected = Any.GetChild<UISprite>( transform, "selected" );
		uiDisable = Any.GetChild<UISprite>( transform, "disable" );
		uiMessage = GetComponent<UIButtonMessage>();
	}


	/// <summary>
	/// Layer order: frame +1, icon +2, labels, arrow and grade +3, disable overlay +9, selection
	/// mark +10. This keeps the selection drawn above the disable overlay.
	/// </summary>
	public void SetDepth( int nParentDepth ) {
		GetComponent<UIWidget>().depth = nParentDepth + 1;
		uiIcon.depth = nParentDepth + 2;
		uiUID.depth = nParentDepth + 3;
		uiUpgrade.depth = nParentDepth + 3;
		uiDownArrow.depth = nParentDepth + 3;
		uiIsEquip.depth = nParentDepth + 3;
		uiGrade.GetComponent<UIWidget>().depth = nParentDepth + 3;
		uiSelected.depth = nParentDepth + 10;
		uiDisable.depth = nParentDepth + 9;
	}


	//===============================================================================
	// Getter
	//===============================================================================
	public long itemUID {
		get { return m_nItemUID; }
	}


	//===============================================================================
	// Functions
	//===============================================================================
	private void SetVisible( bool bOpen ) {
		// All children are switched together first. The refresh calls below then hide whichever
		// parts this item and mode do not need.
		NGUITools.SetActiveChildren( gameObject, bOpen );

		if( uiUID.gameObject.activeSelf ) {
			uiUID.gameObject.SetActive( true );
		}

		//슬롯 UI 리프레시
		RefreshDownArrow();
		RefreshBoxCollider();
		//장착한 유닛 처리
		if( uiIsEquip != null ) {
			// The equipped mark appears only on non-equip slots whose item is equipped.
			if( !m_bIsEquipSlot && Info.IsEquipItem( m_nItemUID ) ) {
				uiIsEquip.gameObject.SetActive( true );
			} else if( uiIsEquip.gameObject.activeSelf ) {
				uiIsEquip.gameObject.SetActive( false );
			}
		}
		//선택된 아이템 처리
		if( uiSelected != null ) {
			// The selection mark is shown only in inventory slots, outside evolution mode, on the
			// slot whose UID matches the selected item.
			if( m_bIsInven && m_nItemUID != -1 && Info.m_eItemSlotState != EState.eItemEvolution && Info._selectedItem != null
				&& m_nItemUID == Info._selectedItemUID ) {
                UnityEngine.Debug.Log( Info.m_eItemSlotState.ToString() );
				uiSelected.gameObject.SetActive( true );
			} else if( uiSelected.gameObject.activeSelf ) {
				uiSelected.gameObject.SetActive( false );
			}
		}

		RefreshShadow();
		// An empty slot, or an item whose info cannot be found, gets its upgrade text cleared.
		if( RefreshItemInfo() == false ) {
			uiUpgrade.text = string.Empty;
		}
	}


	public void Init( int index, long nEquipUnit, long nItemUID ) {
		// Init is one-time. A second call returns immediately, even with a different item.
		if( m_nIndex != -1 ) {
			return;
		}

		m_nIndex = index;
		// vals[0] and vals[1] travel with every button message, so the receiver learns the slot
		// index and the owning unit.
		uiMessage.vals[0] = m_nIndex; //순서대로면 파괴하고 만들 필요가 없음
		uiMessage.vals[1] = nEquipUnit;
		m_nEquipUnitUID = nEquipUnit;

		if( nItemUID != -1 ) {
			SetItem( nItemUID );
		}
	}


	public void RefreshSlot() {
		SetVisible( m_nItemUID != -1 );
	}


	public void SetUnit( long nUnitUID ) {
		// Keeps vals[1] in step with the new unit so later equip messages name it.
		m_nEquipUnitUID = nUnitUID;
		uiMessage.vals[1] = m_nEquipUnitUID;
	}


	public void DisableEquip() {
		if( uiIsEquip == null ) {
			return;
		}
		// The equipped mark is destroyed permanently. The null checks in SetVisible then skip it.
		Destroy( uiIsEquip.gameObject );
		uiIsEquip = null;
	}


	public void SetItem( long nNewItemUID ) {
		SetItemUID( nNewItemUID );
		RefreshSlot();
	}


	private bool IsCompareItemInfo( long nNewItemUID ) {
		// Returns false, so no redraw happens, only when the UID is unchanged and either its info
		// is missing or its overlimit count matches the cache. For example, the same item going
		// from overlimit 0 to 1 returns true and its grade is redrawn.
		if( m_nItemUID == nNewItemUID ) { //제자리면 업데이트 무시
			JClass.JItemInfo jInfo = new JClass.JItemInfo();
			if( Info.ItemGetInfo( nNewItemUID, out jInfo ) == false ) {
				return false;
			}

			if( (UtilSys.JByte)m_byOverLimitCnt == jInfo.m_byOverLimit ) {
				return false;
			}
		}
		return true;
	}


	private void SetItemUID( long nNewItemUID ) {
		if( IsCompareItemInfo( nNewItemUID ) == false ) {
			return;
		}

		// Stored before the lookup so that -1 empties the slot. Its old visuals are then hidden by
		// SetVisible(false) rather than cleared.
		m_nItemUID = nNewItemUID;
		if( m_nItemUID == -1 ) {
			return;
		}
		//-------------------------------------
		JClass.JItemInfo jInfo = new JClass.JItemInfo();
		if( Info.ItemGetInfo( m_nItemUID, out jInfo ) == false ) {
            UnityEngine.Debug.LogError( "Invalid Item UID! " + m_nItemUID );
			return;
		}

		m_byOverLimitCnt = jInfo.m_byOverLimit;
		JDict.JDictItemInfo dictInfo = JData.Item.GetItemInfo( jInfo.m_sItemID );
		if( dictInfo == null ) {
			return;
		}

		// Copied from the dictionary entry each time a different item is set.
		m_bIsUpgOnly = dictInfo.m_bOnlyUpg;

		uiUID.text = dictInfo.m_strName;
		// A fresh material is created for every item set, carrying the icon texture.
		uiIcon.material = new Material( Shader.Find( "Unlit/Transparent Colored" ) );
		uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex( dictInfo.m_strIcon );
		uiIcon.material.mainTexture = uiIcon.mainTexture;

		// Any overlimit count above zero tells the grade sprite to use its overlimit look.
		bool bIsOverlimit = jInfo.m_byOverLimit > 0;
		uiGrade.SetGrade( dictInfo.m_byGrade, bIsOverlimit );
	}


	private void RefreshDownArrow() {
		long nSelectedItemUID = -1;
		if( Info._selectedItem != null ) {
			nSelectedItemUID = Info._selectedItemUID;
		}

		// The slot index doubles as the equip type. The arrow marks the equip slot that can take
		// the selected item.
		if( m_eState == EState.eItemEquip && m_bIsEquipSlot && Info.ItemIsSameEquipType( nSelectedItemUID, (JDict.EEquipType)m_nIndex ) ) {
			uiDownArrow.gameObject.SetActive( true );
		} else {
			uiDownArrow.gameObject.SetActive( false );
		}
	}


	private void RefreshBoxCollider() {
		// The order matters: the forced-off flag wins first. Next, the base item in upgrade or
		// overlimit mode cannot be clicked as its own material. After that any filled slot is
		// clickable, and an empty equip slot is clickable only if it accepts the selected item's
		// type.
		if( m_bColliderOff ) {
			boxCollider.enabled = false;
			return;
		}

		long nSelectedItemUID = -1;
		if( Info._selectedItem != null ) {
			nSelectedItemUID = Info._selectedItemUID;
		}

		if( ( m_eState == EState.eItemOverlimit && nSelectedItemUID == m_nItemUID ) || ( m_eState == EState.eItemUpgrade && nSelectedItemUID == m_nItemUID ) ) {
			boxCollider.enabled = false;
		} else if( m_nItemUID != -1 ) {
			boxCollider.enabled = true;
		} else if( m_eState == EState.eItemEquip && m_bIsEquipSlot && Info.ItemIsSameEquipType( nSelectedItemUID, (JDict.EEquipType)m_nIndex ) ) {
			boxCollider.enabled = true;
		} else {
			boxCollider.enabled = false;
		}
	}


	private void RefreshShadow() {
		bool bColliderShadow = false;
		bool bShadow = false;

		//강화 / 진화 / 초월등의 용도로 사용됨
		if( m_bIsInven && m_nItemUID != -1 ) {
			if( Info.m_listMatUnitUID.Contains( m_nItemUID ) || Info.matItemUID == m_nItemUID || Info.ItemEvolMat1 == m_nItemUID || Info.ItemEvolMat2 == m_nItemUID ) {
				bColliderShadow = true;
			}
			if( ( Info.ItemEvolMat1 != -1 && Info.ItemIsSameGrade( Info.ItemEvolMat1, m_nItemUID ) == false ) ||
				( Info.ItemEvolMat1 != -1 && Info.ItemIsSameEquipType( Info.ItemEvolMat1, m_nItemUID ) == false ) ||
				( Info.ItemEvolMat2 != -1 && Info.ItemIsSameGrade( Info.ItemEvolMat2, m_nItemUID ) == false ) ||
				( Info.ItemEvolMat2 != -1 && Info.ItemIsSameEquipType( Info.ItemEvolMat2, m_nItemUID ) == false ) ) {
				bShadow = true;
			}
		}

		if( uiMessage ) {
			uiMessage.ButtonEnable( !bColliderShadow );
		}
		if( uiDisable ) {
			if( bShadow ) {
				uiDisable.gameObject.SetActive( true );
			} else if( uiDisable.gameObject.activeSelf ) {
				uiDisable.gameObject.SetActive( false );
			}
		}
	}


	private bool RefreshItemInfo() {
		// Returns false for an empty slot or missing info so SetVisible clears the text. A level
		// of 3 shows as "+3", and level 0 hides the label.
		if( m_nItemUID == -1 ) {
			return false;
		}
		//------------------------------------
		JClass.JItemInfo jInfo = new JClass.JItemInfo();
		if( Info.ItemGetInfo( m_nItemUID, out jInfo ) == false ) {
			return false;
		}
		//------------------------------------
		if( jInfo.m_byUpgLv > 0 ) {
			uiUpgrade.text = "+" + jInfo.m_byUpgLv;
			uiUpgrade.gameObject.SetActive( true );
		} else {
			uiUpgrade.gameObject.SetActive( false );
		}
		return true;
	}
}
