/*
 * An NGUI button that turns the chosen input trigger into an EventSys.EventKey dispatch built from
 * key, cmds and vals, after an optional onClickCall delegate. Start can add click sound, scale and
 * color feedback, Awake can register the button with the tutorial, and ButtonEnable switches
 * between a normal look and a dimmed, non-clickable one. Global lock flags in Info can suppress
 * any send.
 */
using UnityEngine;

/// <summary>
/// Simple script that sends a message to the specified object.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Message")]
public class UIButtonMessage : MonoBehaviour
{
	public string key = "";

	public string[] cmds;
	public float[] vals;

	public bool autoAnimation = false;
	public bool autoSound = false;
	public bool autoClose = false;
	public bool useTutorial = false;

	EventSys.EventKey evtKey;
	bool button_disabled = false;

	public Trigger trigger = Trigger.OnClick;

	/// <summary>
	/// Which type of collisions will trigger the event?
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	bool mStarted = false;
	bool mHighlighted = false;

	public EventDelegate onClickCall;

	void Awake () 
	{ 
		if (useTutorial)
			 SceneSys.JTuto.obj.addTutoBtn = this.transform;
	}

	void Start ()
	{
		mStarted = true;

		// A key set through SetEventKey before Start is kept, not overwritten by the inspector
		// fields.
		if (evtKey == null)
			SetEventKey(key, cmds, vals);

		if (autoSound && ContainerSys.SoundContainer.is_exist)
		{
			AudioClip a = ContainerSys.SoundContainer.single.Get("clickbutton");
			if (a)
			{
				UIPlaySound s = gameObject.AddComponent<UIPlaySound>();
				s.audioClip = a;
			}
		}

		if (autoAnimation)
		{
			UIButtonScale bs = gameObject.AddComponent<UIButtonScale>();
			bs.duration = 0.1f;
			bs.hover = Vector3.one;
			bs.pressed = Vector3.one * 1.1f;

			UIButtonColor bc = gameObject.AddComponent<UIButtonColor>();
			bc.duration = 0.1f;
			bc.pressed = Color.grey;
		}
	}

	public void ButtonEnable(bool enable)
	{
		// Returns early when the button is already in the requested state; for disabling, the
		// collider's enabled flag is the state check.
		if (enable)
		{
			if (!button_disabled)
				return;
		}
		else if(!collider.enabled)
			return;

		button_disabled = !enable;
		float alpha = enable ? 1f : 0.5f;
		Color col = new Color(alpha, alpha, alpha, alpha);

		Color normal = new Color(1, 1, 1, 1);
		Color pressed = new Color(0.5f, 0.5f, 0.5f, 1);

		UIWidget w = GetComponent<UIWidget>();
		if (w)
		{
			w.color = enable ? normal : pressed;
			w.alpha = alpha;
		}

		TweenColor tc = GetComponent<TweenColor>();
		if (tc)
		{
			if (!enable)
				tc.enabled = false;
			else
			{
				tc.from = normal;
				// Setting to equal to from makes the color tween hold the normal color.
				tc.to = tc.from;
			}
		}

		UIButtonColor bc = GetComponent<UIButtonColor>();
		if (bc) 
		{
			bc.defaultColor = col;
			bc.enabled = enable;
		}
		if (collider) 
			collider.enabled = enable;

		if (w)
		{
			w.color = enable ? normal : pressed;
			w.alpha = alpha;
		}
	}

	public void SetEventKey(string keyTo, string[] cmdsTo = null, float[] valsTo = null)
	{
		// An empty key is ignored and the previous event stays in place; otherwise the event and
		// the public fields are kept in step.
		if (keyTo.Length == 0)
			return;

		if (evtKey == null)
			evtKey = new EventSys.EventKey();

		evtKey.key = keyTo;
		evtKey.cmds = cmdsTo;
		evtKey.values = valsTo;

		key = keyTo;
		cmds = cmdsTo;
		vals = valsTo;
	}

	/// <summary>
	/// When re-enabled, re-checks hover so a hover-triggered event matches the pointer's current
	/// position.
	/// </summary>
	void OnEnable () { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }
	void OnHover (bool isOver) { if (enabled) { if (((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send(); mHighlighted = isOver; } }
	void OnPress (bool isPressed) { if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send(); }

	public virtual void OnClick () 
	{
		// Clicks are ignored while Info.frmWaitAbtUp is set.
		if (Info.frmWaitAbtUp != null)
			return;
		if (enabled && trigger == Trigger.OnClick ) Send(); 
	}
	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	/// <summary>
	/// Send the notification.
	/// </summary>
	void Send()
	{
		if (Info.lockPacketSend)
			return;
		if (Info.lockAllBtn)
			return;

		// The delegate runs before the evtKey check, so it still fires on a button with no event
		// key.
		if (onClickCall.isValid && !onClickCall.Execute())
			Debug.LogError("failed to run onClickCall function " + onClickCall.methodName);

		if (evtKey == null)
			return;

		// 예외처리
		if (Info.trCurtainObj != null)
		{
			// If the tutorial curtain points at this button, the tutorial advances and the curtain
			// closes; a press on any other button breaks the tutorial.
			if (Info.trCurtainObj == transform)	{		
				SceneSys.JTuto.obj.Next(); 
				SceneSys.JPage.obj.CloseCurtain();
			}
			else
				SceneSys.JTuto.obj.TutoBreak();
			Info.trCurtainObj = null;
		}

		// The popup close event is dispatched before this button's own event.
		if (autoClose)
		{
			EventSys.EventKey evtKeyClose = new EventSys.EventKey();
			evtKeyClose.key = "popup_close";
			evtKeyClose.Run(transform);
		}

		evtKey.Run(transform);
	}
}
