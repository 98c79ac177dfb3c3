/*
 * Base for upper-menu items. Awake finds the child "Label" that SetText and subclasses write to,
 * and SetMsgKey configures an optional "BtnCharge" child button.
 */
using UnityEngine;


public class FrameUpperMenuLabel : Frame
{
	protected UILabel lbLabel;
	public	string strProductCmd;

	/// <summary>
	/// Virtual so subclasses can extend it; they must call base.Awake to get lbLabel.
	/// </summary>
	public virtual void Awake()
	{
		lbLabel = Any.GetChild<UILabel>(transform, "Label");
	}

	public void SetMsgKey(string key, string[] cmds, float[] vals) {
		UIButtonMessage msg = Any.GetChild<UIButtonMessage>(transform, "BtnCharge");
		if(msg != null) {
			msg.SetEventKey(key,cmds,vals);
		}
	}

	public void SetText(string strNewValue)
	{
		lbLabel.text = strNewValue;
	}
}
