/*
 * Runs a timed animation while a unit or item upgrade-style request waits for its result, then
 * shows the outcome and unlocks the UI. A caller first runs one of the Setup methods to place
 * tweens on the target and source widgets, then calls Play, which registers this instance in
 * Info.frmWaitAbtUp so other code can fill get_result, success, error and the first_maxlv fields.
 * Update sends each frame to one of three state machines chosen by mode. Each state machine steps
 * through Enter, Wait and Out, measuring time from the last ChangeState. Wait ends on a result, an
 * error, or a 30-second timeout.
 */
using UnityEngine;
using JDefine;
using JClass;
using JDict;
using EffectSys;
public class FrameWaitAbilityUp : Frame {
	public enum Mode {
		LevelUp, UnitUpg, UnitEvol, UnitOver, ItemUpg, ItemEvol, ItemOver, Decompose,
		Max
	};
	/// <summary>
	/// Chooses which update routine runs each frame: LevelUp, Decompose, or the shared upgrade
	/// routine for every other value.
	/// </summary>
	Mode						mode;
	
	/// <summary>
	/// Written from outside through Info.frmWaitAbtUp and polled during Wait; Play clears this
	/// field, success and error before each run.
	/// </summary>
	public bool					get_result = false;
	public string				error = string.Empty;
	public bool					success = false;	
    public bool                 first_maxlv = false;
    public long                 first_maxlv_unitUID = -1;

    public int                  first_maxlv_reward_cubic = 0;

	/// <summary>
	/// Tweens attached to the target and source objects; null entries in trSrc mark unused material
	/// slots.
	/// </summary>
	TweenPosition				tpTar;
	TweenPosition[]				trSrc;
	Vector3						moveTo;
	Vector3						originTar;
	Vector3[]					originSrc;
	/// <summary>
	/// Counts material slots already handled in the LevelUp and Decompose paths; Wait checks for a
	/// result only once this reaches 5.
	/// </summary>
	int							arrived_material = 0;

	public enum State {
		None = -1,
		Enter, Wait, Out,
		Max
	};
	State					state = State.None;
	/// <summary>
	/// Realtime stamp taken by ChangeState; every dt is measured from it, so time scale does not
	/// slow the sequence.
	/// </summary>
	float					timeToState = 0;
	/// <summary>
	/// Wait-relative time of the next effect in the upgrade path, advanced by 0.3s after each
	/// effect.
	/// </summary>
	float					timeToEffect = 0;

    /// <summary>
    /// In the upgrade path, alternates the effect between the target and the first source.
    /// </summary>
    bool                    tarEff = true;

	public void SetupCombine(Mode modeTo, Transform trTarget, Transform trSource) {
		mode = modeTo;

		originTar = trTarget.localPosition;
		originSrc = new Vector3[1];
		originSrc[0] = trSource.localPosition;

		// Both widgets meet halfway: a target at (0,0) and a source at (200,0) both move to
		// (100,0).
		moveTo = (originTar + originSrc[0]) * 0.5f;

		// Components are added only on the first call; later calls reuse them and only overwrite
		// their settings.
		if(tpTar == null) {
			tpTar = trTarget.gameObject.AddComponent<TweenPosition>();
			tpTar.enabled = false;
		}
		if(trSrc == null || trSrc.Length == 0) {
			trSrc = new TweenPosition[1];
		}
		if(trSrc[0] == null) {
			trSrc[0] = trSource.gameObject.AddComponent<TweenPosition>();
			trSrc[0].enabled = false;
		}
		// This object's own TweenPosition supplies the curve, so one must be on the same
		// GameObject.
		TweenPosition main = GetComponent<TweenPosition>();
		tpTar.duration = 0.7f;
		tpTar.style = UITweener.Style.Once;
		tpTar.animationCurve = main.animationCurve;
		tpTar.from = originTar;
		tpTar.to = moveTo;

		trSrc[0].duration = 0.7f;
		trSrc[0].style = UITweener.Style.Once;
		trSrc[0].animationCurve = main.animationCurve;
		trSrc[0].from = originSrc[0];
		trSrc[0].to = moveTo;
	}

	/// <summary>
	/// Sets up to five materials to fly into the target, one for each entry in
	/// Info.m_listMatUnitUID, so trSource needs five elements. Each slot i starts after i*0.2s:
	/// slot 0 starts at once and slot 4 after 0.8s.
	/// </summary>
	public void SetupMultiShot (Transform trTarget, Transform[] trSource) {
		state = State.None;
        mode = Mode.LevelUp;

		originTar = trTarget.localPosition;
		originSrc = new Vector3[5];
		for(int i=0; i<5; ++i) {
			if( trSource[i] != null)
				originSrc[i] = trSource[i].localPosition;
			else
				originSrc[i] = Vector3.zero;
		}

		moveTo = originTar;

		TweenPosition main = GetComponent<TweenPosition>();
		// 5개짜리 열일하라. ㅠ
		if(trSrc == null || trSrc.Length == 0) {
			trSrc = new TweenPosition[5];
		}
		
		for(int i=0; i<5; ++i) {
			// Slots past the material count stay null, so Play and _update_lvup skip them.
			if(i >= Info.m_listMatUnitUID.Count)
			{
				trSrc[i] = null;
				continue;
			}
			trSrc[i] = trSource[i].gameObject.AddComponent<TweenPosition>();
			trSrc[i].enabled = false;

			trSrc[i].duration = 0.7f;
			trSrc[i].style = UITweener.Style.Once;
			trSrc[i].animationCurve = main.animationCurve;
			trSrc[i].from = originSrc[i];
			trSrc[i].to = moveTo;
			trSrc[i].delay = i * 0.2f;
		}
    }
    
	//리버스 연출 트윈 포스
	public void SetupReverseMultiShot (Transform trTarget, Transform[] trSource, int nResultCnt) {
		state = State.None;
		originTar = trTarget.localPosition;
		
		originSrc = new Vector3[5];
		for(int i=0; i<5; ++i) {
			if( trSource[i] != null)
				originSrc[i] = trSource[i].localPosition;
			else
				originSrc[i] = Vector3.zero;
		}
		
		moveTo = originTar;
		
		TweenPosition main = GetComponent<TweenPosition>();
		// 5개짜리 열일하라. ㅠ
		if(trSrc == null || trSrc.Length == 0) {
			trSrc = new TweenPosition[5];
		}
		for(int i=0; i<5; ++i) {
			if( i >= nResultCnt )
			{
				trSrc[i] = null;
				continue;
			}
			trSrc[i] = trSource[i].gameObject.AddComponent<TweenPosition>();
			trSrc[i].enabled = false;
			
			trSrc[i].duration = 0.7f;
			trSrc[i].style = UITweener.Style.Once;
			trSrc[i].animationCurve = main.animationCurve;
			trSrc[i].from = moveTo;
			trSrc[i].to = originSrc[i];
			trSrc[i].delay = i * 0.2f;
		}
	}
	/// <summary>
	/// For Decompose only the mode is stored and nothing starts until Play() is called.
	/// </summary>
	public void Play(Mode modeTo) {
		mode = modeTo;
        if( mode != Mode.Decompose)
            Play();
    }

    public void Play() {
        // Other code finds this instance through this registration to deliver the result.
        Info.frmWaitAbtUp = this;

        arrived_material = 0;

        get_result = false;
        success = false;
        error = string.Empty;

        timeToEffect = 0;
        if (tpTar) {
            tpTar.enabled = true;
			// Calling ResetToBeginning after PlayForward restarts the tween from its start, even
			// if it has already played.
			tpTar.PlayForward();
			tpTar.ResetToBeginning();
		}
		foreach(TweenPosition src in trSrc) {
			if(src) {
				src.enabled = true;
				src.PlayForward();
				src.ResetToBeginning();
			}
		}

		ChangeState(State.Enter);
	}

	void Update () {
		if(mode == Mode.LevelUp)				_update_lvup();
        else if(mode == Mode.Decompose)         _update_decompose();
        else										_update_upg();
	}

	void _update_lvup() {
		// dt is the time since the current state began.
		float dt = Time.realtimeSinceStartup - timeToState;

		switch(state) {
		case State.Enter:
			if(dt >= 0.6f) {
				ChangeState(State.Wait);
			}
			break;

		case State.Wait:
            // Results are examined only after all five slots have been handled. A result or an
            // error moves to Out, and otherwise a fetched string becomes the error after 30s.
            if (arrived_material >= 5)
            {
                if (get_result == true)
                {
                    SceneSys.JPage.obj.GetCurPage().OnFinishDirecting();
                    ChangeState(State.Out);
                }
                else if (error.Length > 0)
                    ChangeState(State.Out);
                else if (dt > 30f) {
					error = Strings.GetSTR("UI0338");
					ChangeState(State.Out);
				}
			}
			else if(dt >= 0.1f + arrived_material*0.2f) {
				if(trSrc[arrived_material] != null) {
					EffGUICreator eff = trSrc[arrived_material].GetComponent<EffGUICreator>();
					eff.eff_name = "clickout";
					// Turning the component off and on triggers its OnEnable again, which replays
					// the named effect.
					eff.enabled = false;
					eff.enabled = true;
                    tarEff = !tarEff;

					// Hides the material once it has reached the target.
					trSrc[arrived_material].GetComponent<UIWidget>().alpha = 0;
					trSrc[arrived_material].enabled = false;
					ContainerSys.SoundContainer.single.Play("dequip");
				}
				// Incremented for null slots as well, so the count always reaches 5.
				++arrived_material;
			}
			break;

		case State.Out:
                if (dt > 0.5f)
                {
				ChangeState(State.None);
				// An error text replaces the default message.
				string str = error.Length>0 ? error : Strings.GetSTR("UI0312");
                
                Info.puUnitLvUp.btnLevelUp.ButtonEnable(true);
                Info.lockAllBtn = false;
				Info.frmWaitAbtUp = null;	
                    // When first_maxlv is set from outside, a special message box gets the unit
                    // UID and reward. The three fields are then cleared so the next run starts
                    // clean.
                    if (first_maxlv)
                    {
                        string[] strArr = { first_maxlv_unitUID.ToString(), first_maxlv_reward_cubic.ToString() };
                        SceneSys.JPage.obj.MsgBoxConfirm(str, 0f, "msgbox_first_maxlv", strArr, null);
                        first_maxlv = false;
                        first_maxlv_unitUID = -1;
                        first_maxlv_reward_cubic = 0;
                    }
                    else
                        SceneSys.JPage.obj.MsgBoxConfirm(str);
			}
			break;
		}
	}
	/// <summary>
	/// The target and one source meet in the middle while effects alternate between them. The
	/// result is accepted only after at least 1s of Wait, but an error ends Wait at once. On exit
	/// both tweens run backwards, and the message and button to re-enable depend on mode.
	/// </summary>
	void _update_upg() {
		float dt = Time.realtimeSinceStartup - timeToState;

		switch(state) {
		case State.Enter:
			if(dt > 0.5f) {
				ContainerSys.SoundContainer.single.Play("upgrade");
				ChangeState(State.Wait);
			}
			break;

		case State.Wait:
			// timeToEffect is zeroed in Play, so effects fire on entering Wait and then at 0.3s,
			// 0.6s, and so on.
			if(dt >= timeToEffect) {
				EffGUICreator eff = tarEff ? tpTar.GetComponent<EffGUICreator>() : trSrc[0].GetComponent<EffGUICreator>();
				eff.eff_name = "clickout";
				eff.enabled = false;
				eff.enabled = true;
                tarEff = !tarEff;
				timeToEffect += 0.3f;
			}

			if(error.Length > 0) {
				ChangeState(State.Out);
			}
			else if(dt > 1f) {
				if(get_result) {
					ChangeState(State.Out);
					SceneSys.JPage.obj.GetCurPage().OnFinishDirecting();
				}
				else if(dt > 30f) {
					error = Strings.GetSTR("UI0338");
					ChangeState(State.Out);
				}
			}

			// The tweens are reversed in the same frame that Out is entered, so the widgets return
			// during Out's 0.7s wait.
			if(state == State.Out) {
				tpTar.PlayReverse();
				foreach(TweenPosition src in trSrc) {
					src.PlayReverse();
				}
			}
			break;

		case State.Out:
			if(dt > 0.7f) {
				ChangeState(State.None);
				foreach(TweenPosition src in trSrc) {
					src.enabled = false;
				}

				// The message comes from mode. ItemEvol opens a popup and shows no message box.
				string str = string.Empty;
				if(mode == Mode.UnitUpg) {
					str = Strings.GetSTR(success ? "UI0313" : "UI0314");
					Info.puUnitUpg.btnUpg.ButtonEnable(true);
				} else if(mode == Mode.UnitEvol) {
					JUnitInfo jun = new JUnitInfo();
					// The evolved unit's name is used when the lookup works; if the unit exists
					// but has no dictionary entry, str stays empty.
					if(Info.UnitGetInfo(Info.UnitEvolResult, out jun)) {
						JDictUnitInfo junInfo = JData.GetUnitInfo(jun.m_sUnitID);
						if(junInfo != null) {
							str = Strings.GetSTR("UI0692") + junInfo.m_strName + "\n" + Strings.GetSTR("UI0644");
						}
					} else {
						str = Strings.GetSTR("UI0313");
					}
					Info.puUnitEvol.btnEvol.ButtonEnable(true);
				} else if(mode == Mode.UnitOver) {
					str = Strings.GetSTR("UI0315");
					Info.puUnitOver.btnOver.ButtonEnable(true);
				} else if(mode == Mode.ItemUpg) {
					str = Strings.GetSTR(success ? "UI0317" : "UI0318");
					Info.puItemUpg.btnUpg.ButtonEnable(true);
				} else if(mode == Mode.ItemEvol) {
					SceneSys.JPage.obj.OpenPopup("PopupShopItemBuy");
					Info.puItemEvol.btnEvol.ButtonEnable(true);
				} else if(mode == Mode.ItemOver) {
					str = Strings.GetSTR("UI0320");
					Info.puItemOver.btnOver.ButtonEnable(true);
				}
				// An error overrides the message for every mode.
				if(error.Length > 0) {
					str = error;
				}


                Info.lockAllBtn = false;
				Info.frmWaitAbtUp = null;
				if(mode != Mode.ItemEvol)
					SceneSys.JPage.obj.MsgBoxConfirm(str);
			}
			break;
		}
	}
	/// <summary>
	/// Same slot stepping as LevelUp, but Enter has no delay and the slots stay visible; Out shows
	/// a message box only when error is set.
	/// </summary>
	void _update_decompose() {
		float dt = Time.realtimeSinceStartup - timeToState;
		
		switch(state) {
		case State.Enter:
				ChangeState(State.Wait);
			break;
		
		case State.Wait:
			if(arrived_material >= 5) 
			{
				if(get_result == true)
				{
					SceneSys.JPage.obj.GetCurPage().OnFinishDirecting();	

					ChangeState(State.Out);
				}
				else if(error.Length > 0)
					ChangeState(State.Out);
				else if(dt > 30f) {
					error = Strings.GetSTR("UI0338");
					ChangeState(State.Out);
				}
			}
			else if(dt >= 0.1f + arrived_material*0.2f) {				
				if(trSrc[arrived_material] != null) {
					EffGUICreator eff = trSrc[arrived_material].GetComponent<EffGUICreator>();
					eff.eff_name = "clickout";
					eff.enabled = false;
					eff.enabled = true;
					
					ContainerSys.SoundContainer.single.Play("dequip");
				}
				++arrived_material;
			}
			break;

		case State.Out:
			if(dt > 0.5f) {
				tarEff = false;
				ChangeState(State.None);				
				
				string str = error;
				Info.lockAllBtn = false;
				Info.frmWaitAbtUp = null;	
				if(str.Length>0)
					SceneSys.JPage.obj.MsgBoxConfirm(str);				
			}
			break;
		}
	}
	
	/// <summary>
	/// Resets the clock for the new state, because every dt is measured from this stamp.
	/// </summary>
	void ChangeState(State stateTo) {
		timeToState = Time.realtimeSinceStartup;
		state = stateTo;
	}
}
