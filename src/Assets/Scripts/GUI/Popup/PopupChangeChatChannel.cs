/*
 * Registers itself in Info, writes the allowed channel range into the input label, and exposes the
 * UIInput so other code can read the entry. Start flags the page's chat box as shown.
 */
using UnityEngine;
using JDefine;
using JNetSys;
using SceneSys;

public class PopupChangeChatChannel : GUIPageTiny
{
    public void Awake()
    {
        Info.puChangeChatChannel = this;

        Transform trInput = transform.FindChild("ChatInput");
        // A missing child ends Awake early, which leaves uiInput null.
        if (trInput == null) return;
        trInput = trInput.FindChild("Input");
        if (trInput == null) return;

        UILabel uiLabel = trInput.GetComponent<UILabel>();
        if (uiLabel)
        {
            string str = "( 1 ~ " + Info.sMaxChatChannel + " )";
            uiLabel.text = str;
        }

        uiInput = trInput.GetComponent<UIInput>();
    }

    public UIInput uiInput { get; set; }

    #region GUIPage Override
    public override void Start()
    {
        if (JPage.obj != null)
            JPage.obj.bShowChatBox = true;
    }
    #endregion GUIPage Override
}
