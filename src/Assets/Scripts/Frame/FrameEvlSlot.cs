/*
 * Shows one evolution stone reward. Awake finds the name, icon and background widgets, SetDepth
 * layers them over a parent depth, and SetEvlStone fills the icon sprite and text from a
 * JAttrStone built from the reward's attribute.
 */
using UnityEngine;

public class FrameEvlSlot : Frame {
	private UILabel m_uiName;
	private UISprite m_uiIcon;
	private UISprite m_uiBack;
	

	public FrameEvlSlot() {}


	//===============================================================================
	// Override functions
	//===============================================================================
	private void Awake() {
		m_uiName = Any.GetChild<UILabel>( transform, "name" );
		m_uiIcon = Any.GetChild<UISprite>( transform, "icon" );
		m_uiBack = Any.GetChild<UISprite>( transform, "background" );
	}


	//===============================================================================
	public void SetDepth( int nParentDepth ) {
		GetComponent<UIWidget>().depth = nParentDepth + 1;
		// Name and icon share depth +3, one above the background at +2, over the root at +1.
		m_uiName.depth = nParentDepth + 3;
		m_uiIcon.depth = nParentDepth + 3;
		m_uiBack.depth = nParentDepth + 2;
	}


	//===============================================================================
	// Function
	//===============================================================================
	public void SetEvlStone( JClass.JRewardEvlStone jInfo ) {
		// A null reward leaves the slot unchanged.
		if( jInfo == null ) {
			return;
		}

		JDict.JAttrStone jAttr = new JDict.JAttrStone( jInfo.m_eAttr );
		if( jAttr != null ) {
			if( m_uiIcon != null ) {
				m_uiIcon.spriteName = jAttr.spriteName;
			}

			if( m_uiName != null ) {
				m_uiName.text = jAttr.text;
			}
		}
	}
}
