/*
 * Sets the message, and for a non-empty key binds that key with its commands and values to the
 * single button.
 */
using UnityEngine;
using JClass;
using ContainerSys;
using EffectSys;


public class PopupMsgBoxConfirm : GUIPageTiny
{
	UILabel uiLabel;

	UIButtonMessage uiBtnYES;

	public void Awake()
	{
		uiLabel = Any.GetChild<UILabel>(transform, "label");
		uiBtnYES = Any.GetChild<UIButtonMessage>(transform, "btnClose");
	}

	public void setInfo(string strMsg, string key, string[] cmds, float[] vals)
	{
		uiLabel.text = strMsg;

		// A null or empty key leaves the button's event as it was.
		if (key != null && key.Length > 0) uiBtnYES.SetEventKey(key, cmds, vals);
	}
}
