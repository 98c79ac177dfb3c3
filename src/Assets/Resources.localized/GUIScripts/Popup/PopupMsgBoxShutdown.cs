/*
 * Sets the message text, looking up the label on each call.
 */
using UnityEngine;


public class PopupMsgBoxShutdown : GUIPageTiny
{
    public void setInfo(string strMsg)
    {
        UILabel label = Any.GetChild<UILabel>(transform, "label");
        label.text = strMsg;
    }
}
