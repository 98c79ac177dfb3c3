// Stand-in for the NGUI library (Tasharen): UIToggle, an on/off control (check box, tab).
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		set { mValue = value; }
	}

	// A click flips it.
	void OnClick()
	{
		if (enabled)
			value = !value;
	}
}
