/*
 * Lets a guild member write a message and send it to the whole guild for a gold fee shown in the
 * title. OnSubmit checks the text and the account's gold in turn, shows a message box for the
 * first check that fails, and sends GuildAllMessage_REQ only when all of them pass.
 */
using UnityEngine;
using ContainerSys;
using EventSys;
using JNetSys;

public class PopupGuildSendMsg : GUIPage 
{
  UIInput m_uiInput;
  UILabel m_uiLimitVal;

  void Awake()
  {
    Transform msgInput = transform.FindChild("ChatInput");
    if (msgInput)
    {
      m_uiInput = Any.GetChild<UIInput>(msgInput, "Input");
    }

    Transform title = transform.FindChild("Title");
    if (title)
    {
      m_uiLimitVal = Any.GetChild<UILabel>(title, "Desc");
      if (m_uiLimitVal)
      {
        int gold = JData.Settings.GetGuildUserAllMessageGold();
        m_uiLimitVal.text = Strings.GetSTR("UI0550", gold.ToString());
      }
    }
  }

  public override void OnOpen()
  {
    base.OnOpen();

    // Each open starts with an empty input.
    m_uiInput.value = string.Empty;
  }

  public void OnSubmit()
  {
    bool bResult = true;
    
    // Checks run in order and only the first failure is reported; the length limit is 30 by string
    // length.
    if (m_uiInput.value.Length == 0)
    {
      bResult = false;
      SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0549"));
    }
    else if (m_uiInput.value.Length > 30)
    {
      bResult = false;
      SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0546"));
    }
    else if (Strings.IsBanChat(m_uiInput.value))
    {
      bResult = false;
      SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0682"));
    }
    else if (Info.jAccountInfo.m_nGold < JData.Settings.GetGuildUserAllMessageGold())
    {
      bResult = false;
      SceneSys.JPage.obj.MsgBoxYesorNoShop(Strings.GetSTR("UI0195"), ShopGacha.EShopGachaSellType.Gold);
    }

    if (bResult)
    {
      JNetClient.Obj.GuildAllMessage_REQ(m_uiInput.value);
    }

    // The input is cleared and deselected whether or not the message was sent, so GetSendMsg
    // returns an empty string after a submit.
    m_uiInput.value = string.Empty;
    m_uiInput.isSelected = false;
  }

  public string GetSendMsg()
  {
    return m_uiInput.value;
  }
}
