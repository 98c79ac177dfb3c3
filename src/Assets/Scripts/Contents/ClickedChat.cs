/*
 * Clicking this object clears PopupChatLargeBox's static speaker flag.
 */
using UnityEngine;

public class ClickedChat : MonoBehaviour
{
	public void OnClick()
	{
		PopupChatLargeBox.useSpeaker = false;
	}
}
