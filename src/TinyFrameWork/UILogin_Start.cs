/*
 * Shows the login-or-register choice reached from the first-run screen and starts a version check
 * each time it appears. Login opens the default login window when GameData holds a phone number
 * from an earlier login, otherwise the phone-and-code login window; Register opens the new-account
 * window. ShowWindow registers for login-success and system-notification messages, which OnDisable
 * removes. A notification's body holds a version string that is passed to
 * GameData.CheckIsNeedUpdateVersion; login success shows a message and opens the main window.
 */
using Game;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork {
    public class UILogin_Start : UIWindowBase
    {
        private GameObject buttonLogin;
        private GameObject buttonRegister;

        private List<string> messageList = new List<string>() { MessageName.Msg_LoginSucc , MessageName.Msg_UpdateSystemNotification};

        protected override void SetWindowId() {
            ID = WindowID.WindowID_Login_Start;
        }

        public override void InitWindowOnAwake() {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            buttonLogin = GameUtility.FindDeepChild(gameObject, "OperationPan/btnLogin").gameObject;
            buttonRegister = GameUtility.FindDeepChild(gameObject, "OperationPan/btnRegister").gameObject;

            UIEventListener.Get(buttonLogin).onClick = Login;
            UIEventListener.Get(buttonRegister).onClick = Register;
        }

        protected override void InitWindowCoreData() {
            base.InitWindowCoreData();

            preWindowID = WindowID.WindowID_MainMenu;
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void ShowWindow(BaseWindowContextData contextData = null) {
            base.ShowWindow(contextData);

            RegisterMessage(this, messageList);
            // Registering first means a notification raised while the check runs can already reach
            // OnMessage.
            GameMonoHelper.GetInstance().CheckVersionUpdate();
        }

        private void EnterLoginView(GameObject o) {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_NewAccount);
        }

        private void EnterGetBackPasswordView(GameObject o) {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_GetBackPassword);
        }

        private void Login(GameObject o) {
            // IsNullOrEmpty treats both null and an empty string as no saved number, choosing the
            // phone-and-code login.
            if(!string.IsNullOrEmpty(GameData.phoneNum)) {
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_Default);
            }
            else {
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_Other);
            }
        }

        private void UpdateVersionState(string version) {
            int updateState = GameData.CheckIsNeedUpdateVersion(version);
            // A NeedUpdateForce result returns at once.
            if (updateState == CheckVersionResult.NeedUpdateForce) {
                return;
            }
            GameData.CheckIsNeedUpdateVersion(version);
        }

        private void Register(GameObject o) {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_NewAccount);
        }

        public override void OnMessage(IMessage message) {
            switch (message.Name) {
                case MessageName.Msg_LoginSucc:
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("loginsucc"), 1.5f);
                    UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Main);
                    break;

                case MessageName.Msg_UpdateSystemNotification:
                    // The body is cast directly, so a body that is not a string throws
                    // InvalidCastException here.
                    string version = (string)message.Body;
                    UpdateVersionState(version);
                    break;
            }
        }

        private void OnDisable() {
            // Unregistering on disable pairs with the registration made on every ShowWindow.
            RemoveMessage(this, messageList);
        }
    }
}
