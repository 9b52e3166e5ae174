/*
 * Completes a password reset with the phone number and code handed over by the find-back window.
 * ShowWindow keeps the incoming ContextDataModifyPassword and registers for the find-back success
 * message; HideWindow and OnDisable both unregister it. Confirm checks that both password fields
 * are filled, that they match and that the password has at least six characters, then sends phone,
 * new password and code to the server. On success it shows a message and, after 1.5 seconds, opens
 * the login window with the phone number in a ContextDataLogin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork {
    public class UILogin_ModifyPassword : UIWindowBase
    {
        private UIInput inputPassword;
        private UIInput inputConfirmPassword;

        private GameObject buttonOK;
        private GameObject buttonBack;

        private List<string> messageList = new List<string>() { MessageName.Msg_FindbackPwdSucc };

        private ContextDataModifyPassword context;

        protected override void SetWindowId() {
            ID = WindowID.WindowID_Login_ModifyPassword;
        }

        public override void InitWindowOnAwake() {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            inputPassword = GameUtility.FindDeepChild<UIInput>(gameObject, "InputPassword");
            inputConfirmPassword = GameUtility.FindDeepChild<UIInput>(gameObject, "InputConfirmPassword");

            buttonOK = GameUtility.FindDeepChild(gameObject, "ButtonOK").gameObject;
            buttonBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;

            UIEventListener.Get(buttonOK).onClick = OnConfirmClick;
            UIEventListener.Get(buttonBack).onClick = OnBackClick;

        }

        protected override void InitWindowCoreData() {
            base.InitWindowCoreData();

            preWindowID = WindowID.WindowID_Login;
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void ShowWindow(BaseWindowContextData contextData = null) {
            base.ShowWindow(contextData);

            RegisterMessage(this, messageList);
            if(contextData != null) {
                // A context of another type becomes null through the as cast, while a null
                // contextData leaves the previous context in place.
                context = contextData as ContextDataModifyPassword;
            }
        }

        private void OnConfirmClick(GameObject o) {
            if (inputPassword.value == "" || inputConfirmPassword.value == "") {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("phonenumpwdblank"), 1.5f);
                return;
            }
            else if (inputPassword.value != inputConfirmPassword.value) {
                // For a mismatch the box waits for OK, and both fields are cleared only in the
                // callback run after the box has closed.
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("diffpwd"), "OK", (GameObject a) => {
                    UICenterMasterManager.Instance.CloseMessageBox(() => {
                        inputPassword.value = "";
                        inputConfirmPassword.value = "";
                    });
                });
                return;
            }
            else if (inputPassword.value.Length < 6) {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("accpwdatleast6"), "OK", (GameObject a) => {
                    UICenterMasterManager.Instance.CloseMessageBox(() => {
                        inputPassword.value = "";
                        inputConfirmPassword.value = "";
                    });
                });
                return;
            }
            // The phone number and code come from the context stored in ShowWindow; the outcome
            // arrives later as Msg_FindbackPwdSucc in OnMessage.
            HttpManager.Instance.Findback_Pass(context.phoneNumber, inputPassword.value, context.verifyCode);
        }

        private void OnBackClick(GameObject o) {
            // Instead of popping one window, the back sequence is cleared and login is opened
            // directly.
            UICenterMasterManager.Instance.ClearBackSequence();
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login);
        }

        public override void HideWindow(Action action = null) {
            // Unregistering both here and in OnDisable covers a hide through the manager as well
            // as the object being deactivated.
            RemoveMessage(this, messageList);
            base.HideWindow(action);
        }

        private void OnDisable() {
            RemoveMessage(this, messageList);
        }

        public override void OnMessage(IMessage message) {
            switch (message.Name) {
                case MessageName.Msg_FindbackPwdSucc:
                    ShowWindowData showData = new ShowWindowData();
                    ContextDataLogin loginContext = new ContextDataLogin();
                    loginContext.phoneNum = this.context.phoneNumber;
                    showData.contextData = loginContext;
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("changesucc"), 1.5f);
                    // The 1.5-second delay matches the message's display time, so login opens as
                    // the message ends; showData is captured by the lambda.
                    StartCoroutine(GameUtility.DelayToInvokeDo(() => {
                        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login, showData);
                    }, 1.5f));
                    break;
            }
        }
    }
}
