/*
 * Runs the login screen: the user types a phone number and a password, and buttons lead to
 * registration, password recovery, or a login request. The server result comes back as a
 * "LoginSucc" message, which the window listens for from ShowWindow until OnDisable. On success it
 * shows a short notice and opens the main window. Non-null context data is read as a
 * ContextDataLogin, whose phone number pre-fills the input's placeholder.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TinyFrameWork
{
    public class UILogin : UIWindowBase
    {
        //账号输入框
        private UIInput inputPhoneNum;

        //密码输入框
        private UIInput inputPassword;

        //注册账号按钮
        private GameObject newAccountObj;

        //忘记密码按钮
        private GameObject getBackPasswordObj;

        //登录
        private GameObject buttonLogin;

        List<string> messageList = new List<string>() { "LoginSucc" };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Login;
        }



        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();




            inputPhoneNum = GameUtility.FindDeepChild<UIInput>(gameObject, "InputPhoneNum");
            inputPassword = GameUtility.FindDeepChild<UIInput>(gameObject, "InputPassword");
            newAccountObj = GameUtility.FindDeepChild(gameObject, "ButtonNewAccount").gameObject;
            getBackPasswordObj = GameUtility.FindDeepChild(gameObject, "LabelGetBackPassword").gameObject;
            buttonLogin = GameUtility.FindDeepChild(gameObject, "ButtonLogin").gameObject;

            UIEventListener.Get(newAccountObj).onClick = EnterLoginView;
            UIEventListener.Get(getBackPasswordObj).onClick = EnterGetBackPasswordView;
            UIEventListener.Get(buttonLogin).onClick = Login;

        }




        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            // Records the main menu as this window's previous window for navigation.
            preWindowID = WindowID.WindowID_MainMenu;
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);
            RegisterMessage(this, messageList);
            // Any non-null context is cast to ContextDataLogin, so another type throws
            // InvalidCastException. It sets defaultText, the placeholder, not value, so Login
            // still sees an empty number until the user types one.
            if (contextData != null)
            {
                inputPhoneNum.defaultText = ((ContextDataLogin)contextData).phoneNum;
            }
        }

        /// <summary>
        /// Opens the new-account window.
        /// </summary>
        void EnterLoginView(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_NewAccount);
        }


        void EnterGetBackPasswordView(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_GetBackPassword);
        }

        void Login(GameObject o)
        {
            // Both fields must be non-empty; otherwise a 1.5-second message appears and nothing is
            // sent. Only the phone number is passed to Ask_Login.
            if (inputPassword.value == "" || inputPhoneNum.value == "")
            {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("phonenumpwdblank"), 1.5f);
                return;
            }
            HttpManager.Instance.Ask_Login(inputPhoneNum.value);
        }


        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "LoginSucc":
                    //发送消息
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("loginsucc"), 1.5f);
                    // After a successful login this window opens WindowID_Main, while
                    // UILogin_Default opens the home window.
                    UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Main);
                    break;


                default:
                    break;
            }
        }

        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }
    }
}
