/*
 * Floating combat text. Refresh places the label over a unit on screen with a small random offset,
 * and the two Play overloads set the text and its gradient colours. The label widget is found once
 * in Awake under the child txDamageLabel, and Destroy removes the whole object.
 */
using UnityEngine;

public class FrameDmgLabel : Frame {
	private Transform trChild = null;
	//------------------------------------------------------
	private UILabel uiLabelText = null;
	// option-----------------
	public bool useBasicColor = false;
	//------------------------------------------------------


	public FrameDmgLabel() {}


	//===============================================================================
	// Override functions
	//===============================================================================
	private void Awake() {
		uiLabelText = GetLabel().GetComponent<UILabel>();
	}

	/// <summary>
	/// Caches the child transform on the first call so later calls skip the search.
	/// </summary>
	private Transform GetLabel() {
		if( trChild == null ) {
			trChild = transform.FindChild( "txDamageLabel" );
		}
		return trChild;
	}


	/// <summary>
	/// Projects a point near the target through the world camera to screen space, then back through
	/// the GUI camera, so the label sits over the unit in the UI layer.
	/// </summary>
	public override void Refresh( GameObject obj ) {
		Vector3 posOri = obj.transform.localPosition;

		// Random offset of up to 0.4 in any direction, added to a fixed 0.7 lift. For example,
		// angle 0 with jiggle 0.4 moves the point 0.4 right and 0.7 up.
		float jiggle = Random.Range( 0f, 0.4f );
		float angle = Random.Range( 0, 2 * Mathf.PI );
		posOri.x += Mathf.Cos( angle ) * jiggle;
		posOri.y += 0.7f + Mathf.Sin( angle ) * jiggle;

		Vector3 posNew = WorldSys.World.single.cam.WorldToScreenPoint( posOri );
		transform.position = GUIMgr.single.cam.ScreenToWorldPoint( new Vector3( posNew.x, posNew.y, 0.0f ) );
	}


	//===============================================================================
	// Functions
	//===============================================================================
	/*
	==================================================
	Desc : Play Text
	Args : 
		전투력 올라감: text : Strings.GetSTR( "UI0313" ),
		전투력 내려감: text : Strings.GetSTR( "UI0314" )
	==================================================
	*/
	public void Play( string text ) {
		uiLabelText.text = text;
		uiLabelText.gradientTop = new Color( 0.58f, 0.78f, 1.0f, 1f );
		uiLabelText.gradientBottom = new Color( 0f, 0.19f, 0.41f, 1f );
	}


	// argument hpChange is negative in damaged unit.
	public void Play( int hpChange ) {
		// Positive values get a plus sign, negative values show their absolute value, and zero
		// shows Miss. So 25 gives +25, and -25 gives 25.
		uiLabelText.text = ( hpChange > 0 ? "+" : string.Empty ) + ( hpChange == 0 ? "Miss" : Mathf.Abs( hpChange ).ToString() );
		// When useBasicColor is set, the gradient already on the label is kept.
		if( !useBasicColor ) {
			if( hpChange > 0 ) { //heal
				uiLabelText.gradientTop = new Color( 0.5f, 1.0f, 0.5f, 1f );
				uiLabelText.gradientBottom = new Color( 0.0f, 0.375f, 0.0f, 1f );
			} else { //damage
				// Zero also reaches this branch, so Miss uses the damage colours.
				uiLabelText.gradientTop = new Color( 1.0f, 1.0f, 0.25f, 1f );
				uiLabelText.gradientBottom = new Color( 0.375f, 0.0f, 0.0f, 1f );
			}
		}
	}


	public void Destroy() {
		Destroy( gameObject );
	}
}
