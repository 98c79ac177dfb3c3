/*
 * Shows an HP gauge that floats over a battle unit. Refresh binds the unit and resets the planes,
 * and Update then keeps the gauge over the unit and redraws it only when the HP ratio changes.
 * When the unit dies, becomes inactive or reaches zero HP, Update starts a one-second fade and
 * then hides the gauge.
 */
using UnityEngine;
using UnitSys;
public class FrameWorldHP : Frame {
	UnitBattle		unit;

	UIPlane planeGauge;
	UIPlane planeFrame;

	/// <summary>
	/// 0 means no fade is running; any other value is the realtime at which the gauge is hidden.
	/// </summary>
	float timeToFadeOut = 0;	
	/// <summary>
	/// -1 means the gauge has not been drawn, so the first _set_hp after Refresh does not return
	/// early.
	/// </summary>
	float rateHP = -1;

	public override void Refresh (GameObject obj) {
		if(obj == null)
			return;

		if(planeFrame == null)		planeFrame	= Any.GetChild<UIPlane>(transform, "Frame");
		if(planeGauge == null)		planeGauge	= Any.GetChild<UIPlane>(transform, "Gauge");
		planeFrame.ExternInit();
		planeFrame.widget.alpha = 1;
		planeGauge.ExternInit();
		planeGauge.widget.alpha = 1;

		unit = obj.GetComponent<UnitSys.UnitBattle>();
		if(unit == null)
			return;

		// Flags on the unit that a gauge has been attached to it.
		unit.uiGaugeCreated = true;
		gameObject.SetActive(true);
		rateHP = -1;
		_set_hp();
		_set_pos();
	}

	/// <summary>
	/// The anchor is 0.3 to the right for enemies or to the left for allies, and 0.6 up. It is
	/// projected through the world camera to the screen, then back through the GUI camera at z 0.
	/// </summary>
	void _set_pos() {
		Vector3 pos = unit.transform.localPosition;
		
		if(!unit.friendly) {
			pos.x += 0.3f;
		} else {
			pos.x -= 0.3f;
		}
		
		// 머리 위로 가기 위해 +..
		pos.y += 0.6f;
		pos = WorldSys.World.single.cam.WorldToScreenPoint(pos);
		this.transform.position = GUIMgr.single.cam.ScreenToWorldPoint( new Vector3(pos.x, pos.y, 0) );
	}

    void _set_hp()
    {
        float rate = unit.GetHPRate();
        // Exact comparison: the gauge and its flash change only when the ratio changes.
        if (rateHP == rate)
            return;
        rateHP = rate;

        planeGauge.SetFillAmount(rateHP);

        // The colour flash runs only while the plane is active in the hierarchy.
        if ( planeGauge.gameObject.activeInHierarchy)
            StartCoroutine(planeGauge.StartColorEvent(new Color(0.5f, 0, 0, 0.5f), new Color(0, 0.5f, 0, 0.5f), 0.5f, UIPlane.FadeAlg.Inc));
        if ( planeFrame.gameObject.activeInHierarchy )
            StartCoroutine(planeFrame.StartColorEvent(new Color(0.5f, 0.2f, 0.0f, 0.5f), new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.5f, UIPlane.FadeAlg.Inc));
    }

	public void Update() {
		if(unit == null)
			return;
		_set_pos ();
		_set_hp ();

		if(timeToFadeOut == 0) {
			// Any of these conditions starts a 1s linear fade to transparent on both planes.
			if(!unit.gameObject.activeSelf || unit.state == UnitBattle.State.Zombie || unit.state == UnitBattle.State.Die || rateHP <=0 ) {
				timeToFadeOut = Time.realtimeSinceStartup + 1f;
                if (planeGauge.gameObject.activeInHierarchy)
                    StartCoroutine(planeGauge.StartColorEvent(new Color(0.5f, 0.0f, 0, 0.5f), new Color(0.5f, 0, 0, 0), 1, UIPlane.FadeAlg.Lin));
                if (planeFrame.gameObject.activeInHierarchy)
                    StartCoroutine(planeFrame.StartColorEvent(new Color(0.5f, 0.5f, 0.5f, 0.5f), new Color(0.5f, 0.5f, 0.5f, 0f), 1, UIPlane.FadeAlg.Lin));
            }
		} else {
			// Once the deadline passes the object is deactivated, which stops Update until the
			// next Refresh.
			if(timeToFadeOut < Time.realtimeSinceStartup) {
				timeToFadeOut = 0;
				gameObject.SetActive(false);
			}
		}
	}
}
