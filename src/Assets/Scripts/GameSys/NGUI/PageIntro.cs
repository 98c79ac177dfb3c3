/*
 * Registers the intro page in Info.pgIntro and caches the nickname input from
 * NickPanel/UserID/Input.
 */
using UnityEngine;

public class PageIntro : GUIPage
{
	[HideInInspector]
	public UIInput m_uiNick;

	public void Awake()
	{
		Info.pgIntro = this;

		Transform trNick	= transform.FindChild("NickPanel");
		Transform trUserId	= trNick.FindChild("UserID");
		m_uiNick		= Any.GetChild<UIInput>(trUserId, "Input");
	}
}
