/*
 * Adds a long press: holding for more than 0.5 seconds of real time sends a second event built
 * from keyEx, cmdsEx and valsEx. The click that follows the release is then swallowed.
 */
using UnityEngine;

public class UIButtonMessageAdv : UIButtonMessage
{
	public string keyEx = string.Empty;
	public string[] cmdsEx;
	public float[] valsEx;

	bool invalide_click = false;
	float timeToPressed = 0f;

	public void SetEventKeyEx(string keyTo, string[] cmdsTo, float[] valsTo)
	{
		if (keyTo.Length == 0)
			return;

		keyEx = keyTo;
		cmdsEx = cmdsTo;
		valsEx = valsTo;
	}

	void Update()
	{
		// Clearing the timestamp makes the long press fire only once per hold.
		if( timeToPressed > 0 && Time.realtimeSinceStartup - timeToPressed > 0.5f )
		{
			invalide_click = true;
			timeToPressed = 0;
			SendEx();
		}
	}

	void OnPress(bool isPressed)
	{
		if (!enabled)
			return;

		// Releasing clears the timer, so short presses never reach the long-press send.
		timeToPressed = isPressed ? Time.realtimeSinceStartup : 0f;
	}

	public override void OnClick()
	{
		// Consumes the click that follows a long press, so only the long-press event is sent.
		if( invalide_click )
		{
			invalide_click = false;
			return;
		}

		base.OnClick();
	}

	void SendEx()
	{
		if (keyEx.Length == 0)
			return;

		EventSys.EventKey evtKeyEx = new EventSys.EventKey();
		evtKeyEx.key = keyEx;
		evtKeyEx.cmds = cmdsEx;
		evtKeyEx.values = valsEx;

		evtKeyEx.Run(transform);
	}
}
