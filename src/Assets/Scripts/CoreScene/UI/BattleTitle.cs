/*
 * Shows a single battle title banner. Awake stores the instance in obj and hides it. ShowTitle
 * forwards to that instance. _ShowTitle finds the children once, sets the text and a short or tall
 * shadow and effect depending on whether there is a description, resets the colours to yellow,
 * restarts the alpha tween and the effect, and stores a start time. Update then blends the colours
 * and outline over unscaled time, so it still runs while the game is paused. Finish hides the
 * banner.
 */
using UnityEngine;
using ContainerSys;

public class BattleTitle : MonoBehaviour
{
	UILabel uiTitle;
	UILabel uiDesc;
	UIWidget uiShadow;
	TweenAlpha taTotal;
	bool init;

	public static BattleTitle obj;
	EffectSys.EffGUICreator effect;

	float timeToStart;
	//--------
	void Awake()
	{
		obj = this;
		gameObject.SetActive( false );
	}
	void Init()
	{
		if( init ) return;
		init = true;
		taTotal = GetComponent<TweenAlpha>();
		uiTitle = Any.GetChild<UILabel>(transform, "Title");
		uiDesc = Any.GetChild<UILabel>(transform, "Desc");
		uiShadow = Any.GetChild<UISprite>(transform, "Shadow");
		effect = uiShadow.GetComponent<EffectSys.EffGUICreator>();
	}
	public static void ShowTitle( string title, string desc )
	{
		if( obj == null ) return;
		obj._ShowTitle( title, desc );
	}
	//--------
	public void _ShowTitle( string title, string desc )
	{
		// An empty title shows nothing.
		if( title.Length == 0 ) return;
		Init();

		uiTitle.text = title;
		uiDesc.text = desc;

		if( desc.Length == 0 ) {
			uiShadow.transform.localPosition = Vector3.zero;
			uiShadow.height = 75;
			effect.eff_name = "titleskill_mini";
		} else {
			uiShadow.transform.localPosition = new Vector3( 0, -15, 0 );
			uiShadow.height = 100;
			effect.eff_name = "titleskill";
		}
		uiTitle.gradientTop = new Color( 1, 1, 0, 1 );
		uiTitle.gradientBottom = new Color( 1, 1, 0, 1 );
		uiTitle.effectColor = new Color( 1, 1, 0, 1 );
		uiDesc.gradientTop = new Color( 1, 1, 0, 1 );
		uiDesc.gradientBottom = new Color( 1, 1, 0, 1 );
		uiDesc.effectColor = new Color( 1, 1, 0, 1 );
		// The effect is disabled before the object is activated and enabled afterwards, so it is
		// switched on again on every show.
		effect.enabled = false;

		gameObject.SetActive( true );
		taTotal.ResetToBeginning();
		taTotal.PlayForward();
		enabled = true;
		effect.enabled = true;

		timeToStart = Time.unscaledTime;
	}
	void Update()
	{
		// A start time of 0 means no animation is running.
		if( timeToStart == 0 ) return;
		float p = Time.unscaledTime - timeToStart;
		if( p > 0.15f ) {
			// t runs from 0 at 0.2 s to 1 at 0.7 s. At p = 0.45, t = 0.5 and s = 0.5, so the
			// outline distance is (4.5, 4.5). Between 0.15 s and 0.2 s t is slightly negative, so
			// s is a little above 1.
			float t = (p-0.20f) / 0.5f;
			// At the end the values are clamped and Update turns itself off until the next show.
			if( t > 1 ) { t = 1; timeToStart = 0; enabled = false; }
			float s = 1-t;

			Vector2 ds = Vector2.one + Vector2.one * 7 * s;

			uiTitle.gradientTop = new Color( 1, 1, 0, 1 ) * s + new Color( 1, 1, 0.50f, 1 ) * t;
			uiTitle.gradientBottom = new Color( 1, 1, 0, 1 ) * s + new Color( 1, 0.5f, 0.20f, 1 ) * t;
			uiTitle.effectColor = new Color( 1, 1, 0, 1 ) * s + new Color( 1, 1, 0, 0 ) * t;
			uiTitle.effectDistance = ds;

			uiDesc.gradientTop = new Color( 1, 1, 0, 1 ) * s + new Color( 1, 0.75f, 0.25f, 1 ) * t;
			uiDesc.gradientBottom = new Color( 1, 1, 0, 1 ) * s + new Color( 1, 0.34f, 0.20f, 1 ) * t;
			uiDesc.effectColor = new Color( 1, 1, 0, 1 ) * s + new Color( 1, 1, 0, 0 ) * t;
			uiDesc.effectDistance = ds;

		}
	}
	public void Finish()
	{
		gameObject.SetActive( false );
	}
}
