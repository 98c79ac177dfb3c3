/*
 * Guild-creation form. OnOpen shows the creation cost from settings and OnClose clears both
 * inputs. GetGuildName and GetGuildIntro let a caller check the inputs, and on failure they show a
 * message box, clear the field and return false.
 */
using UnityEngine;
using SceneSys;

public class PopupCreateGuild : GUIPage
{
	// [UI]
	UILabel						m_uiDescCreate;
	UIInput						m_uiInputName;
	UIInput						m_uiInputIntro;

	#region MonoBehaviour override
	void Awake()
	{
		// If InfoPanel or one of its children is missing, the matching fields stay null.
		Transform trInfo = transform.FindChild("InfoPanel");
		if(trInfo)
		{
			Transform trName = trInfo.FindChild("NameInput");
			if(trName)
				m_uiInputName = Any.GetChild<UIInput>(trName, "Input");
			trName = trInfo.FindChild("IntroInput");
			if (trName)
				m_uiInputIntro = Any.GetChild<UIInput>(trName, "Input");

			m_uiDescCreate = Any.GetChild<UILabel>(trInfo, "DescCreate");
		}
	}
	#endregion MonoBehaviour override

	#region GUIPage override
	public override void OnOpen()
	{
		base.OnOpen();
		m_uiDescCreate.text = Strings.GetSTR("UI0497", JData.Settings.GetCreateGuildGold().ToString());
	}

	public override void OnClose()
	{
		base.OnClose();

		m_uiInputName.value = string.Empty;
		m_uiInputIntro.value = string.Empty;
	}
	#endregion GUIPage override
	
	/// <summary>
	/// Name must be 2 to 8 characters and free of banned words, checked in that order. For example,
	/// a 1-character name fails the first check and a 9-character one fails the second. On failure
	/// the out value stays empty.
	/// </summary>
	public bool GetGuildName(out string strGuildName)
	{
		strGuildName = string.Empty;

		// 최소 길이 체크.
		if (m_uiInputName.value.Length < 2)
		{
			JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0498"));
			m_uiInputName.value = string.Empty;
			return false;
		}


		// 최대 길이 체크.
		if (m_uiInputName.value.Length > 8)
		{
			JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0451"));
			m_uiInputName.value = string.Empty;
			return false;
		}

		// 금지어 체크.
		if (Strings.IsBanWord(m_uiInputName.value))
		{
			JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0682"));
			m_uiInputName.value = string.Empty;
			return false;
		}

		strGuildName = m_uiInputName.value;

		return true;
	}

	/// <summary>
	/// Intro has no minimum length, so empty text passes. It is limited to 30 characters and
	/// checked with IsBanChat, not IsBanWord.
	/// </summary>
	public bool GetGuildIntro(out string strGuildIntro)
	{
		strGuildIntro = string.Empty;

		// 최대 길이 체크.
		if (m_uiInputIntro.value.Length > 30)
		{
			JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0452"));
			m_uiInputIntro.value = string.Empty;

			return false;
		}

		// 금지어 체크.
		if (Strings.IsBanChat(m_uiInputIntro.value))
		{
			JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0682"));
			m_uiInputIntro.value = string.Empty;
			return false;
		}
		strGuildIntro = m_uiInputIntro.value;

		return true;
	}
}
