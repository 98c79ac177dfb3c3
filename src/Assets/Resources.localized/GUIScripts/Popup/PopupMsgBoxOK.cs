/*
 * A yes/no message box that calls StopBattle(true) on focus and StopBattle(false) on hide. Each
 * setInfo overload sets the text and binds only the keys that are non-empty.
 */
using UnityEngine;
using JClass;
using ContainerSys;
using EffectSys;


public class PopupMsgBoxOK : GUIPageTiny
{
	UILabel uiLabel;

	UIButtonMessage uiBtnYES;
	UIButtonMessage uiBtnNO;

	public void Awake()
	{
		uiLabel = Any.GetChild<UILabel>(transform, "label");
		uiBtnYES = Any.GetChild<UIButtonMessage>(transform, "btnYES");
		uiBtnNO = Any.GetChild<UIButtonMessage>(transform, "btnNO");
	}

	public override void OnFocus()
	{
		base.OnFocus();

		StopBattle(true);
	}

	public override void OnHide()
	{
		base.OnHide();

		StopBattle(false);
	}

	public void setInfo(string strMsg, string key)
	{
		uiLabel.text = strMsg;

		if (key != null && key.Length > 0) uiBtnYES.SetEventKey(key);
	}

	public void setInfo(string strMsg, string key, string[] cmds, float[] vals)
	{
		uiLabel.text = strMsg;

		if (key != null && key.Length > 0) uiBtnYES.SetEventKey(key, cmds, vals);
	}

	/// <summary>
	/// The yes and no keys are checked separately, so either button can be left as it was.
	/// </summary>
	public void setInfo(string strMsg, string keyYes, string keyNo)
	{
		uiLabel.text = strMsg;

		if (keyYes != null && keyYes.Length > 0) uiBtnYES.SetEventKey(keyYes);
		if (keyNo != null && keyNo.Length > 0) uiBtnNO.SetEventKey(keyNo);
	}
}
