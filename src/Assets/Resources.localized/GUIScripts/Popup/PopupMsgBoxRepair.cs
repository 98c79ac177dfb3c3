using UnityEngine;

// The message box of a server repair ('!' messages): as PopupMsgBoxConfirm, but the Escape key does not close it.
public class PopupMsgBoxRepair : PopupMsgBoxConfirm
{
	public override void OnEscapeKey()
	{
	}
}
