/*
 * Shows a first-run consent screen with accept and cancel buttons and links to the user agreement
 * and privacy policy windows. InitWindowOnAwake fills the window's core data before the base awake
 * call, then finds the four controls under OperationPan and wires their clicks. Each ShowWindow
 * registers for login-success and system-notification messages, and accepts at once if the
 * FirstLogin preference already exists, so the screen is passed through once it has been accepted.
 * Accepting writes that preference and opens the start window; cancelling quits the application.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork {
    public class UILogin_First: UIWindowBase
    {
        private GameObject btnCancel;
        private GameObject btnOk;
        private GameObject lblUserGreement;
        private GameObject lblPrivacyPolicy;

        private List<string> messageList = new List<string>() { MessageName.Msg_LoginSucc , MessageName.Msg_UpdateSystemNotification};

        protected override void SetWindowId() {
            ID = WindowID.WindowID_Login_First;
        }

        public override void InitWindowOnAwake() {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            // Paths are relative to this window's root and the result is dereferenced at once, so
            // a renamed or moved node makes awake fail here.
            btnCancel = GameUtility.FindDeepChild(gameObject, "OperationPan/btnCancel").gameObject;
            btnOk = GameUtility.FindDeepChild(gameObject, "OperationPan/btnOk").gameObject;
            lblUserGreement = GameUtility.FindDeepChild(gameObject, "OperationPan/lblUserGreement").gameObject;
            lblPrivacyPolicy = GameUtility.FindDeepChild(gameObject, "OperationPan/lblPrivacyPolicy").gameObject;

            UIEventListener.Get(btnCancel).onClick = EnterCancel;
            UIEventListener.Get(btnOk).onClick = EnterOk;
            UIEventListener.Get(lblUserGreement).onClick = EnterUserGreement;
            UIEventListener.Get(lblPrivacyPolicy).onClick = EnterPrivacyPolicy;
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

            // Only the presence of the key is tested; the value EnterOk stores is never read.
            if (PlayerPrefs.HasKey("FirstLogin")) {
                // The sender is null here, which EnterOk tolerates because it never uses its
                // parameter.
                EnterOk(null);
            }
        }

        private void EnterCancel(GameObject o) {
            // Application.Quit does nothing in the Unity editor; in a built player it closes the
            // app.
            Application.Quit();
        }

        private void EnterOk(GameObject o) {
            // 保存 FirstLogin 值，下次打开软件就直接进入游戏
            PlayerPrefs.SetInt("FirstLogin", 10);

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_Start);
        }

        private void EnterUserGreement(GameObject o) {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting_UserGreement);
        }

        private void EnterPrivacyPolicy(GameObject o) {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting_PrivacyPolicy);
        }
    }
}
