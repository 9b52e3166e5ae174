/*
 * Runs a quick-login screen for the remembered account. It shows GameData.phoneNum in a label and
 * logs in with that number when OK is pressed, with links to switch to another account or go back.
 * Like UILogin, it listens for "LoginSucc" from ShowWindow until OnDisable, but on success it
 * opens the home window.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TinyFrameWork
{
    public class UILogin_Default : UIWindowBase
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


        //其他账户
        private GameObject lblOther;

        //默认账户（手机号）
        private UILabel lblDefault;

        //返回按钮
        private GameObject buttonBack;

        /// <summary>
        /// Registered in ShowWindow and removed in OnDisable.
        /// </summary>
        List<string> messageList = new List<string>() { "LoginSucc" };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Login_Default;
        }



        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            buttonLogin = GameUtility.FindDeepChild(gameObject, "ButtonOK").gameObject;
            buttonBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;

            lblOther = GameUtility.FindDeepChild(gameObject, "lblOther").gameObject;
            lblDefault = GameUtility.FindDeepChild(gameObject, "lblDefault").GetComponent<UILabel>();

            UIEventListener.Get(lblOther).onClick = EnterLoginView;
            UIEventListener.Get(buttonLogin).onClick = Login;
            UIEventListener.Get(buttonBack).onClick = BackWindow;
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
            Debuger.Log("Gamedata.phoneNum" + GameData.phoneNum);
            // The label is refreshed on every show, so Login sends the phone number that GameData
            // held when the window was last shown.
            lblDefault.text = GameData.phoneNum;
        }

        //返回主界面
        public void BackWindow(GameObject o)
        {
            // Pops the navigation stack instead of opening a fixed window.
            UICenterMasterManager.Instance.PopNavigationWindow();
        }




        /// <summary>
        /// Opens the window for logging in with a different account.
        /// </summary>
        void EnterLoginView(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_Other);
        }


        void EnterGetBackPasswordView(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_GetBackPassword);
        }

        /// <summary>
        /// The label text is sent without checking whether it is empty, unlike UILogin.Login.
        /// </summary>
        void Login(GameObject o)
        {
            //发送消息
            HttpManager.Instance.Ask_Login(lblDefault.text);
        }


        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "LoginSucc":
                    //发送消息
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("loginsucc"), 1.5f);
                    // A successful login here opens the home window.
                    UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Home);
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
