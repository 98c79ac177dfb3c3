/*
 * Sign-up popup holding the e-mail, password and re-entered password fields. Callers read and
 * write them through the getters and setters, and closing clears all three.
 */
using JDefine;
using UnityEngine;

public class PopupWeldatoJoin : GUIPage {
	private UIInput m_uiEmail;
	private UIInput m_uiPass;
	private UIInput m_uiReInputPass;

	

	public PopupWeldatoJoin() { }
	
	private void Awake() {
		Transform k;

		k = transform.FindChild("UserID");
		if(k)
			m_uiEmail = Any.GetChild<UIInput>(k, "Input");

		k = transform.FindChild("Password");
		if(k)
			m_uiPass = Any.GetChild<UIInput>(k, "Input");

		k = transform.FindChild("ReInput");
		if(k)
			m_uiReInputPass = Any.GetChild<UIInput>(k, "Input");
	}
	
	public override void OnClose()
	{
		base.OnClose();
		m_uiEmail.value = string.Empty;
		m_uiPass.value = string.Empty;
		m_uiReInputPass.value = string.Empty;
	}

	// Email, 패스워드 셋팅
	public void SetEmail(string strSetVal) { m_uiEmail.value = strSetVal; }
	/// <summary>
	/// Both password fields get the same value, so the re-entry matches the password.
	/// </summary>
	public void SetPass(string strSetVal) { m_uiPass.value = strSetVal; m_uiReInputPass.value = strSetVal; }

	// UITEXT
	public string GetEmail() 			{ return m_uiEmail.value; }
	public string GetPass() 			{ return m_uiPass.value; }
	/// <summary>
	/// Returns the re-entry field as typed, so a caller can compare it with GetPass.
	/// </summary>
	public string GetReInputPass() 		{ return m_uiReInputPass.value; }
	
}
