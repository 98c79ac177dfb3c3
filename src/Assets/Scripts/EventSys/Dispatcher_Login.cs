using System;
using SimpleJSON;

using UnityEngine;

using JClass;
using JDict;
using JNetSys;
using SceneSys;
using UtilSys;

namespace EventSys
{
    public class DispatcherLogin : DispatcherPopup
    {
        /// <summary>
        /// Filled by EventOpenLoginPanel from children of LoginPanel; EventLogin reads it, so the
        /// panel must have been opened first.
        /// </summary>
        [HideInInspector]
        public UIInput uiUserID;

        [HideInInspector]
        public UIInput uiPassword;

        /// <summary>
        /// When set on the component, Awake deletes the three saved login keys, so
        /// EventOpenLoginPanel finds no stored credentials and shows the panel.
        /// </summary>
        public bool deleteLoginInfo;
        /// <summary>
        /// Set by EventOpenTotalLoginPanel; once true, Update stops changing the touch button and
        /// message frame.
        /// </summary>
        bool touched = false;

        /// <summary>
        /// Decided in Start from the PlayerPrefs key and cleared after the first send in Update, so
        /// the request goes out once per instance.
        /// </summary>
        bool mustSendDeviceID = false;

        GameObject objTouch = null;
        /// <summary>
        /// Assigned only when EventOpenLoginPanel shows the panel. The join and find-password
        /// handlers hide it, so they need that call to have run first.
        /// </summary>
        private GameObject objLoginPanel = null;

        public DispatcherLogin()
            : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            _init();

            if (deleteLoginInfo)
            {
                PlayerPrefs.DeleteKey("LastLoginType");
                PlayerPrefs.DeleteKey("LastLoginMail");
                PlayerPrefs.DeleteKey("LastLoginPass");
            }

            // The label text is extended, not replaced, with the version string and the store
            // short name.
            Transform tr = GUIMgr.single.GetPanelChild("UserGrade15");
            if (tr)
            {
                tr.gameObject.SetActive(true);
                UILabel uiLabel = Any.GetChild<UILabel>(tr, "Copyright");
                if (uiLabel)
                {
                    uiLabel.text += " " + Info.GetVersionString() + BundleHelper.GetStoreShortName();
                }
            }
        }

        void _init()
        {
            // 로그인패널 이벤트
            EventKey.RegisterRunable("open_login_panel", EventOpenLoginPanel);
            EventKey.RegisterRunable("open_total_login_panel", EventOpenTotalLoginPanel);
            EventKey.RegisterRunable("retry_total_login_panel", EventRetryTotalLoginPanel);

            //이메일로그인
            EventKey.RegisterRunable("login", EventLogin);

            // 가입(Weldato) 패널
            EventKey.RegisterRunable("join", EventPopupWeldatoJoin);
            EventKey.RegisterRunable("weldato_join", EventWeldatoJoin);
            EventKey.RegisterRunable("weldato_join_cancel", EventWeldatoJoinCancel);

            // 비밀번호 변경 팝업
            EventKey.RegisterRunable("popup_find_password", EventPopupFindPassword);
            EventKey.RegisterRunable("find_password_cancel", EventFindPasswordCancel);

            WeldatoLoginSystem.Obj.WeldatoAnalyStart( Info.GetVersionString() );
            WeldatoLoginSystem.Obj.BannerInit( JBillingMgr.Obj.m_strPlatformID, Info.GetVersionString() );
            WeldatoLoginSystem.Obj.BannerShowPrimary();
        }

        protected override void Start()
        {
            base.Start();

            // Checked in Start, so the device confirmation is sent from the first Update that
            // follows.
            mustSendDeviceID = !PlayerPrefs.HasKey("reported_device_id");
        }

        protected override void Update()
        {
            base.Update();

            if (mustSendDeviceID)
            {
                // This might be the first time launching the game after device reset or re-install.
                // Since we are on the login page, with no AccountID usable, we have to report the DeviceID
                // prior to login request, to allow server to process ephemeral account creation.
                JNetClient.Obj.DeviceConfirm_REQ();
                mustSendDeviceID = false;
            }

            if (touched)
            {
                return;
            }

            // Touch to Start 버튼의 표시 조건.
            bool bShow = LoadingState.single.completed;
            bShow = bShow && !WeldatoLoginSystem.Obj.BannerIsShowPrimary();

            if (objTouch == null)
            {
                objTouch = GUIMgr.single.GetPanelChild("BtnTitle").gameObject;
            }

            // The collider and MsgFrame are changed only when the wanted state differs, so
            // SetActive isn't called every frame.
            if (objTouch.collider.enabled != bShow)
            {
                objTouch.collider.enabled = bShow;

                GameObject objMsg = GUIMgr.single.GetPanelChild("MsgFrame").gameObject;
                objMsg.SetActive(bShow);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventKey.UnregisterRunable("open_login_panel");
            EventKey.UnregisterRunable("retry_total_login_panel");
            EventKey.UnregisterRunable("open_total_login_panel");
            EventKey.UnregisterRunable("login");
            EventKey.UnregisterRunable("join");
            EventKey.UnregisterRunable("weldato_join");
            EventKey.UnregisterRunable("weldato_join_cancel");
            EventKey.UnregisterRunable("popup_find_password");
            EventKey.UnregisterRunable("find_password_cancel");
        }

        /// <summary>
        /// Only an empty email is refused here; the password is sent as typed. A wait popup with
        /// the network timeout opens before the request.
        /// </summary>
        void EventLogin(Transform transUnit, EventKey key)
        {
            if (uiUserID.value.Length == 0)
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0037"));  // 이메일 주소를 입력해주세요
                return;
            }

            JPage.obj.PopupWait(Any.timeWaitNetACK, true, true);

            JNetClient.Obj.AccountLogin_REQ(uiUserID.value, uiPassword.value, String.Empty, 0);
        }

        /// <summary>
        /// Hides the login panel and opens the join popup; its escape key raises open_login_panel,
        /// which brings the panel back.
        /// </summary>
        void EventPopupWeldatoJoin(Transform transUnit, EventKey key)
        {
            objLoginPanel.SetActive(false);

            JPage.obj.OpenPopup("PopupWeldatoJoin");

            GUIPage page = JPage.obj.GetCurPage();
            if (page)
            {
                page.keyEscape = "open_login_panel";   // 에스케이프 버튼 누를 시 로그인패널로 돌아가도록
            }
        }

        /// <summary>
        /// Email must be non-empty and contain "@". The password must be 6 to 8 characters
        /// inclusive, so 5 or 9 is refused, and it must equal the re-entered value. Each failure
        /// clears only the password or email field and shows a message, and the account request is
        /// sent only when all checks pass.
        /// </summary>
        void EventWeldatoJoin(Transform transUnit, EventKey key)
        {
            string email = string.Empty;
            string pass = string.Empty;
            string reInputPass = string.Empty;

            PopupWeldatoJoin script = JPage.obj.GetPageComponent<PopupWeldatoJoin>();
            if (script == null)
            {
                return;
            }

            email = script.GetEmail();
            pass = script.GetPass();
            reInputPass = script.GetReInputPass();

            if (email.Length == 0 || email.IndexOf("@") < 0)
            {
                script.SetEmail(string.Empty);
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0037"));  // 이메일 주소를 입력해 주세요.
                return;
            }
            if (pass.Length < 6 || pass.Length > 8)
            {
                script.SetPass(string.Empty);
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0532"));  // 6~8글자 입력해
                return;
            }
            if (pass != reInputPass)
            {
                script.SetPass(string.Empty);
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0534"));  // 확인 입력이 다릅니다.
                return;
            }

            JNetClient.Obj.WeldatoAccountCreate_REQ(email, pass);
        }

        void EventWeldatoJoinCancel(Transform transUnit, EventKey key)
        {
            // Raises open_login_panel through a new EventKey with no transform, the same path the
            // popup's escape key uses.
            new EventKey()
            {
                key = "open_login_panel"
            }.Run(null);
        }

        void EventPopupFindPassword(Transform transUnit, EventKey key)
        {
            objLoginPanel.SetActive(false);

            JPage.obj.OpenPopup("PopupWeldatoFindPassword");

            GUIPage page = JPage.obj.GetCurPage();
            if (page)
            {
                page.keyEscape = "open_login_panel";   // 에스케이프 버튼 누를 시 로그인패널로 돌아가도록
            }
        }

        void EventFindPasswordCancel(Transform transUnit, EventKey key)
        {
            new EventKey()
            {
                key = "open_login_panel"
            }.Run(null);
        }

        /// <summary>
        /// Closes the wait popup. If the current page's escape key is open_login_panel, meaning a
        /// join or password popup is open, that popup is closed. The escape key is then set to
        /// open_total_login_panel.
        /// </summary>
        void EventOpenLoginPanel(Transform transUnit, EventKey key)
        {
            JPage.obj.CloseWait();

            GUIPage page = JPage.obj.GetCurPage();
            if (page)
            {
                if (page.keyEscape == "open_login_panel")
                {
                    JPage.obj.ClosePopup();
                }

                page.keyEscape = "open_total_login_panel";
            }

            // The login type is stored as a string and parsed; it defaults to "0" when absent, and
            // a non-numeric value makes Convert.ToInt32 throw.
            int nLastLoginType = Convert.ToInt32(PlayerPrefs.GetString("LastLoginType", "0"));

            if (nLastLoginType == (int)ELoginType.WELDATO)
            {
                string strEmail = PlayerPrefs.GetString("LastLoginMail", string.Empty);
                string strPass = PlayerPrefs.GetString("LastLoginPass", string.Empty);

                // Auto-login needs both stored values to be non-empty. They are decrypted before
                // the request, and returning here leaves the panel hidden.
                if (strEmail.Length > 0 && strPass.Length > 0)
                {
                    JPage.obj.PopupWait(Any.timeWaitNetACK, true, false);
                    JNetClient.Obj.AccountLogin_REQ(JUtil.DecryptString(strEmail), JUtil.DecryptString(strPass), String.Empty, 0);
                    return;
                }
            }

            // The panel and its two inputs are looked up again on every call, so uiUserID and
            // uiPassword follow the current panel.
            objLoginPanel = GUIMgr.single.GetPanelChild("LoginPanel").gameObject;
            objLoginPanel.SetActive(true);

            uiUserID = Any.GetChild<UISprite>(objLoginPanel.transform, "UserID").GetComponentInChildren<UIInput>();
            uiPassword = Any.GetChild<UISprite>(objLoginPanel.transform, "Password").GetComponentInChildren<UIInput>();
        }

        /// <summary>
        /// For Facebook or Google Plus logins this only logs out, and only when that client reports
        /// itself valid; it does not reopen the panel here. Any other login type reopens the
        /// combined login panel directly.
        /// </summary>
        void EventRetryTotalLoginPanel(Transform transUnit, EventKey key)
        {
            ELoginType logintype = (ELoginType)WeldatoLoginSystem.Obj.m_nLastLoginType;
            if (logintype == ELoginType.FACEBOOK)
            {
                if (AndroidFacebook.Obj.IsValid())
                {
                    AndroidFacebook.Obj.Logout();
                }
            }
            else if (logintype == ELoginType.GOOGLE_PLUS)
            {
                if (AndroidGooglePlus.Obj.IsValid())
                {
                    AndroidGooglePlus.Obj.Logout();
                }
            }
            else
            {
                EventOpenTotalLoginPanel(transUnit, key);
            }
        }

        /// <summary>
        /// Disables touch-to-start and sets touched so Update leaves the button alone. On a virtual
        /// device, both the message button and escape raise app_quit. Otherwise escape is set to
        /// "nothing", a wait popup opens and the Weldato login layout is shown.
        /// </summary>
        void EventOpenTotalLoginPanel(Transform transUnit, EventKey key)
        {
            // Touch to Start는 더 이상 표시가 불필요
            GameObject objTouch = GUIMgr.single.GetPanelChild("BtnTitle").gameObject;
            objTouch.collider.enabled = false;
            GameObject objMsg = GUIMgr.single.GetPanelChild("MsgFrame").gameObject;
            objMsg.SetActive(false);
            touched = true;

            if (Info.CheckVirtualDevice())
            {
                JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0610"), "app_quit");
                GUIPage page = JPage.obj.GetCurPage();
                if (page)
                {
                    page.keyEscape = "app_quit";
                }

                return;
            }

            GUIPage page2 = JPage.obj.GetCurPage();
            if (page2)
            {
                page2.keyEscape = "nothing";
            }

            JPage.obj.PopupWait();

            WeldatoLoginSystem.Obj.SetWeldatoUiLayout();
        }

        /// <summary>
        /// Starts the callback chain: onAuthorized starts a login only when not authorized, and its
        /// completion and error callbacks show an alert.
        /// </summary>
        void onInitComplete()
        {
            Debug.Log("Kakao onInitComplete");
            KakaoNativeExtension.Instance.Authorized(onAuthorized);
        }

        /// <summary>
        /// Passes both tokens to the extension's token cache.
        /// </summary>
        void onTokens(string accessToken, string refreshToken)
        {
            Debug.Log("Kakao onTokens");
            KakaoNativeExtension.Instance.updateTokenCache(accessToken, refreshToken);
        }

        void onAuthorized(bool bAuthorized)
        {
            Debug.Log("Kakao onAuthorized : " + bAuthorized);
            if (bAuthorized == true)
            {
            }
            else
            {
                KakaoNativeExtension.Instance.Login(onLoginComplete, onLoginError);
            }
        }

        void onLoginComplete()
        {
            KakaoNativeExtension.Instance.ShowAlertMessage("Login Success!");
        }

        void onLoginError(string status, string message)
        {
            KakaoNativeExtension.Instance.ShowAlertMessage("Login Error " + status + " | " + message);
        }
    }
}
