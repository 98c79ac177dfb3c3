/*
 * Password-recovery popup. OnSubmit sends the find-password request only when the e-mail field is
 * non-empty and contains "@". Otherwise it shows a message, clears the field and deselects it.
 */
using JDefine;
using UnityEngine;

public class PopupWeldatoFindPassword : GUIPage {
	private UIInput m_uiInput;

	

	public PopupWeldatoFindPassword() { }
	
	private void Awake() {
		Transform k;

		k = transform.FindChild("UserID");
		if(k)
			m_uiInput = Any.GetChild<UIInput>(k, "Input");

	}

	public void OnSubmit()
	{
		bool bInpuCheckFlag = true;
		// The empty check runs first, so an empty field gets UI0549 rather than UI0037.
		if(m_uiInput.value.Length == 0)
		{
			bInpuCheckFlag = false;
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0549"));
		}
		else if(m_uiInput.value.IndexOf("@") < 0)
		{
			bInpuCheckFlag = false;
			SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0037"));
		}

		if(bInpuCheckFlag)
		{
			JNetSys.JNetClient.Obj.WeldatoPasswordFind_REQ(m_uiInput.value);
		}
		else
		{
			m_uiInput.value = string.Empty;
			m_uiInput.isSelected = false;
		}
	}

	public override void OnClose()
	{
		base.OnClose();
		// Clearing on close means the field starts empty the next time the popup opens.
		m_uiInput.value = string.Empty;
	}

	public void InitEmail() 
	{ 
		m_uiInput.value = string.Empty;
		m_uiInput.isSelected = false;
	}

}
