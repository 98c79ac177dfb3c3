/*
 * Runs the loading screen. Start begins additive async loads of several data scenes. Each Update
 * blends per-category rates reported through SetGaugeRate into a smoothed gauge. Reaching category
 * thresholds starts follow-up work once each: the event data load, billing init and the title
 * effect. The gauge also drives the title tween and Time.timeScale. The object deactivates itself
 * after every category and every tracked async load is complete, and shows an error message if
 * that takes over 8 seconds after the gauge fills.
 */
using UnityEngine;

public class LoadingState : MonoBehaviour
{
	public enum Category
	{
		None = -1,

		Data,
		Effect,
		Event,

		Max,
	}

	private static LoadingState _instance;

	public bool completed = false;
	private float now_fill = 0f;
	private float[] stateCat = new float[(int)LoadingState.Category.Max];
	/// <summary>
	/// Weights for Data, Effect and Event in enum order; they sum to 1, so the weighted total is an
	/// overall fraction.
	/// </summary>
	private float[] partCat = new float[(int)LoadingState.Category.Max] { 0.3f, 0.5f, 0.2f };

	private bool startLoadEvt = false;
	private bool startLoadShop = false;

	private bool effCreated = false;

	UILabel uiDesc;
	UISprite uiGauge;

	AsyncOperation asyncMusic;
	AsyncOperation asyncDict;
	AsyncOperation asyncAni;
	AsyncOperation asyncEffect;
	AsyncOperation asyncUITex;
	AsyncOperation asyncUnit;
	AsyncOperation asyncSound;

	float timeToFill = 0f;
	bool move_title = false;

	void Start()
	{
		uiDesc = Any.GetChild<UILabel>(transform, "Msg");
		uiGauge = Any.GetChild<UISprite>(transform, "Gauge");

		asyncMusic = Application.LoadLevelAdditiveAsync("DataMusic");
		asyncDict = Application.LoadLevelAdditiveAsync("DataDict");
		asyncAni = Application.LoadLevelAdditiveAsync("DataAnimation");
		asyncEffect = Application.LoadLevelAdditiveAsync("DataEffect");
		asyncUITex = Application.LoadLevelAdditiveAsync("DataUITex");
		asyncUnit = Application.LoadLevelAdditiveAsync("DataUnit");
		asyncSound = Application.LoadLevelAdditiveAsync("DataSound");
	}

	void Update()
	{
		float val = 0f;
		for (Category i = Category.Data; i != Category.Max; ++i)
		{
			val += stateCat[(int)i] * partCat[(int)i];
		}
		// Moves 10% of the remaining gap per frame toward 1.1 times the target. The 1.1 overshoot
		// plus the clamp lets now_fill actually hit exactly 1, which the completion check below
		// needs; a target of 1 would only be approached.
		now_fill += (val * 1.1f - now_fill) * 0.1f;
		if (now_fill > 1f)
			now_fill = 1f;

		uiGauge.fillAmount = now_fill;

		// The event data scene is only loaded after the Effect category reports full.
		if (!startLoadEvt && stateCat[(int)Category.Effect] >= 1f)
		{
			Application.LoadLevelAdditiveAsync("DataEvent");
			startLoadEvt = true;
		}

		if (!startLoadShop && stateCat[(int)Category.Data] >= 1f)
		{
			startLoadShop = true;
			JBillingMgr.Obj.Init();

		}

		if (!effCreated && EffectSys.EffManager.exist && EffectSys.EffManager.single.ready_ui)
		{
			effCreated = true;
			EffectSys.EffManager.single.activated = true;
			transform.parent.FindChild("BtnTitle").FindChild("Effect").gameObject.SetActive(true);
		}

		// Time scale stays 0 until the gauge passes 0.3, then ramps: 0.5 gives 0.3, and 0.9667 or
		// more gives 1.
		if (now_fill > 0.3f)
		{
			if (!move_title)
			{
				move_title = true;
				TweenPosition tp = transform.parent.FindChild("BtnTitle").FindChild("Title").GetComponent<TweenPosition>();
				tp.enabled = true;
			}

			Time.timeScale = Mathf.Min(1, (now_fill - 0.3f) * 1.5f);
		}


		// A full gauge is not enough; every category rate and every tracked async operation must
		// also be done.
		if (now_fill == 1f)
		{
			bool loaded = true;
			for (Category i = Category.Data; i != Category.Max; ++i)
			{
				if (stateCat[(int)i] < 1f)
					loaded = false;
			}

			if (asyncMusic.progress < 1f || asyncDict.progress < 1f || asyncAni.progress < 1f ||
				asyncEffect.progress < 1f || asyncUITex.progress < 1f || asyncUnit.progress < 1f ||
				asyncSound == null || asyncSound.progress < 1f)
				loaded = false;

			/* check load fail */
			if (!loaded)
			{
				// 0 means no timer yet, a positive value is when the first incomplete check
				// happened, and -1 means the message was already shown. When several loads are
				// unfinished, the last matching line decides the text.
				if (timeToFill == 0)
					 timeToFill = Time.realtimeSinceStartup;
				else if (timeToFill > 0f && timeToFill + 8f < Time.realtimeSinceStartup )
				{
					timeToFill = -1;
					if (asyncMusic.progress < 1f) uiDesc.text = "Can not load to Music";
					if (asyncDict.progress < 1f) uiDesc.text = "Can not load to Dictionary";
					if (asyncAni.progress < 1f) uiDesc.text = "Can not load to Animation";
					if (asyncEffect.progress < 1f) uiDesc.text = "Can not load to Effect";
					if (asyncUITex.progress < 1f) uiDesc.text = "Can not load to Texture";
					if (asyncUnit.progress < 1f) uiDesc.text = "Can not load to Unit";
					if (asyncSound == null || asyncSound.progress < 1f) uiDesc.text = "Can not load to Sound";
				}
			}

			if (loaded && !completed)
			{
				// Restores normal time, which the ramp above may have left below 1.
				Time.timeScale = 1f;
				completed = true;

				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Finds the instance lazily and returns null when none exists in the scene.
	/// </summary>
	public static LoadingState single
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(LoadingState)) as LoadingState;
				if (_instance == null)
				{
					return null;
				}
			}

			return _instance;
		}
	}

	/// <summary>
	/// Ignores the sentinel categories and does nothing without an instance, so callers may report
	/// progress at any time.
	/// </summary>
	public static void SetGaugeRate(Category cat, float rate)
	{
		if( cat == Category.None || cat == Category.Max )
			return;

		if (single)
			single.stateCat[(int)cat] = rate;
	}
}
