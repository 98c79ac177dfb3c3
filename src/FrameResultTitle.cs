/*
 * Plays a result banner. Awake gathers tweens from this object, its "Sword" child and that child's
 * "Msg" label. Start writes the title and the upper tween's target height, and every later enable
 * restarts the tweens. Init stamps a start time that Update uses to fade the label's outline and
 * gradient from white into their final colors.
 */
using UnityEngine;

public class FrameResultTitle : Frame {
	bool ready;

	public string title = "VICTORY";

	TweenPosition tpUpper;
	TweenPosition tpSword;
	TweenScale tsSword;

	UILabel uiMsg;
	TweenPosition tpMsg;
	TweenScale tsMsg;
	TweenAlpha taMsg;

	public float final_height = 300;

	Color colTop = new Color(1f, 1.0f, 0.50f, 1f);
	Color colBottom = new Color(1f, 0.5f, 0.20f, 1f);

	float timeToStart;

	void Awake() {
		tpUpper = GetComponent<TweenPosition>();

		tpSword = Any.GetChild<TweenPosition>(transform, "Sword");

		tsSword = Any.GetChild<TweenScale>(transform, "Sword");

		Transform tmp = tpSword.transform;
		tpMsg = Any.GetChild<TweenPosition>(tmp, "Msg");
		tsMsg = Any.GetChild<TweenScale>(tmp, "Msg");

		uiMsg = Any.GetChild<UILabel>(tmp, "Msg");
	}

	public override void Start() {
		base.Start();

		uiMsg.text = title;

		tpUpper.to = new Vector3(0f,final_height,0f);

		ready = true;
		Init();
	}

	void Init() {

		timeToStart = Time.realtimeSinceStartup;

		uiMsg.effectColor = Color.white;
		uiMsg.gradientTop = Color.white;
		uiMsg.gradientBottom = Color.white;
	}

	void OnEnable() {
		// The first enable runs before Start, so the tweens are only restarted on re-enables that
		// come after Start has set the text and tween target.
		if(!ready)
			return;

		tpUpper.ResetToBeginning();
		tpUpper.PlayForward();

		tpSword.ResetToBeginning();
		tpSword.PlayForward();
		tsSword.ResetToBeginning();
		tsSword.PlayForward();

		tpMsg.ResetToBeginning();
		tpMsg.PlayForward();
		tsMsg.ResetToBeginning();
		tsMsg.PlayForward();

		Init();
	}

	void Update() {
		// Zero marks a finished fade, and Update does nothing until Init stamps a new start time.
		if(timeToStart==0f) return;

		float dd = Time.realtimeSinceStartup - timeToStart;
		if(dd > 1f) {
			// Colors stay white for the first second and then blend over half a second. At 1.25 s
			// the rate is 0.5, halfway between white and the final colors.
			float rate = (dd-1f) * 2f;
			uiMsg.effectColor = (Color.white * (1f-rate)) + (Color.black * (rate));
			uiMsg.gradientTop = (Color.white * (1f-rate)) + (colTop    * (rate));
			uiMsg.gradientBottom = (Color.white * (1f-rate)) + (colBottom * (rate));
			if(rate>1f) {
				timeToStart = 0f;
			}
		}

	}

}
