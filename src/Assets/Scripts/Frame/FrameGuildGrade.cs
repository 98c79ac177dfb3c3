/*
 * Shows a guild grade as an icon texture with a grade label. SetData looks the grade up in the
 * guild table and applies the icon named there and the grade text.
 */
using UnityEngine;

public class FrameGuildGrade : Frame {
	private UILabel m_uiGrade = null;
	private UITexture m_uiIcon = null;
	//==================================


	public FrameGuildGrade() {}


	//===============================================================================
	// Override functions
	//===============================================================================
	private void Awake() {
		Init();
	}
	//===============================================================================


	//===============================================================================
	// Function
	//===============================================================================
	private void Init() {
		m_uiGrade = Any.GetChild<UILabel>( transform, "Grade" );
		// The icon is the UITexture on this same object, not on a child.
		m_uiIcon = transform.GetComponent<UITexture>();
	}


	public void SetData( byte byGrade ) {
		JDict.JDictGuildInfo jGuildInfo;
		// Grades missing from the table change nothing.
		if( JData.Guild.m_dictGuildInfo.TryGetValue( byGrade, out jGuildInfo ) == true ) {
			// Init runs again here when the widgets are still unset, because SetData can be called
			// before Awake has run.
			if( m_uiIcon == null || m_uiGrade == null ) {
				Init();
			}

			m_uiIcon.material = new Material( Shader.Find( "Unlit/Transparent Colored" ) );
			m_uiIcon.material.mainTexture = ContainerSys.UITexContainer.single.GetTex( jGuildInfo.m_strIconName );
			m_uiIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex( jGuildInfo.m_strIconName );
			// Fixed depths 20 and 21 keep the label above the icon, whatever the parent's depth
			// is.
			m_uiIcon.depth = 20;

			m_uiGrade.text = JData.Guild.GetGuildGrade( byGrade );
			m_uiGrade.depth = 21;
		}
	}
}
