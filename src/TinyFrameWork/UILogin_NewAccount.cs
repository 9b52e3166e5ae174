/*
 * Registers a new account by phone number and verification code and then signs the user straight
 * in. ShowWindow locks the window, resets the code button and registers for register, login and
 * binding messages, which OnDisable removes. The code button validates the number, requests a code
 * and starts a 60-second Countdown that swaps the real button for a grey one showing the seconds
 * left. Confirm validates the fields and sends the register request; replies then chain: register
 * success sends a login, login success stores the phone number and fetches machine bindings, and
 * binding success opens the home window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork {
    public class UILogin_NewAccount : UIWindowBase
    {
        private UIInput inputPhoneNum;
        private UIInput inputVerify;
        private UIInput inputPassword;
        private UIInput inputConfirmPassword;

        private GameObject buttonOK;
        private GameObject buttonCancel;
        private GameObject buttonBack;

        private GameObject buttonVerify;
        private UILabel labelVerify;

        /// <summary>
        /// Grey button shown in place of buttonVerify while the countdown runs; labelResend on it
        /// displays the remaining seconds.
        /// </summary>
        private UISprite_shader buttonGray;
        private UILabel labelResend;

        /// <summary>
        /// ShowWindow and OnDisable register and remove exactly this list, and OnMessage handles
        /// each of its three messages.
        /// </summary>
        private List<string> msgList = new List<string>() { MessageName.Msg_RegisterSucc, MessageName.Msg_LoginSucc , MessageName.Msg_getBindingMachineSucc};

        protected override void SetWindowId() {
            ID = WindowID.WindowID_Login_NewAccount;
        }

        public override void InitWindowOnAwake() {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            inputPhoneNum = GameUtility.FindDeepChild<UIInput>(gameObject, "InputPhoneNum");
            inputVerify = GameUtility.FindDeepChild<UIInput>(gameObject, "InputVerification");
            inputPassword = GameUtility.FindDeepChild<UIInput>(gameObject, "InputPassword");
            inputConfirmPassword = GameUtility.FindDeepChild<UIInput>(gameObject, "InputConfirmPassword");

            buttonVerify = GameUtility.FindDeepChild(gameObject, "ButtonVerify").gameObject;
            labelVerify = GameUtility.FindDeepChild<UILabel>(buttonVerify, "Label");

            buttonOK = GameUtility.FindDeepChild(gameObject, "ButtonOK").gameObject;
            buttonCancel = GameUtility.FindDeepChild(gameObject, "ButtonCancel").gameObject;
            buttonBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;

            buttonGray = GameUtility.FindDeepChild(gameObject, "ButtonGray").GetComponent<UISprite_shader>();
            labelResend = GameUtility.FindDeepChild(buttonGray.gameObject, "Label").GetComponent<UILabel>();

            UIEventListener.Get(buttonOK).onClick = OnConfirmClick;
            UIEventListener.Get(buttonCancel).onClick = OnCancelClick;
            // The back arrow and the cancel button share one handler, both popping navigation.
            UIEventListener.Get(buttonBack).onClick = OnCancelClick;

            UIEventListener.Get(buttonVerify).onClick = OnVerifyClick;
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
            IsLock = true;
            // The grey countdown button starts hidden and the real button is back: a hide stops a
            // countdown mid-run, before it restores them.
            buttonGray.gameObject.SetActive(false);
            buttonVerify.transform.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
            buttonVerify.transform.GetComponent<BoxCollider>().enabled = true;
            buttonVerify.transform.GetComponent<UISprite_shader>().SetEnabled(true);
            buttonVerify.SetActive(true);
            RegisterMessage(this, msgList);
        }

        private void OnConfirmClick(GameObject o) {
            // Checks stop at the first failure, each showing a message for 1.5 seconds: empty
            // phone, phone not exactly 11 characters, then empty code.
            if(inputPhoneNum.value == "") {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("phonenumpwdblank"), 1.5f);
                return;
            }
            if (inputPhoneNum.value.Length != 11) {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("wrongphonenum"), 1.5f);
                return;
            }
            if (inputVerify.value == "") {
                UICenterMasterManager.Instance.ShowMessageBox("验证码不能为空", 1.5f);
                return;
            }
            if (inputPhoneNum.value.Length < 6) {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("accpwdatleat6"), "OK", (GameObject a) => {
                    UICenterMasterManager.Instance.CloseMessageBox(() => {
                        inputPassword.value = "";
                        inputConfirmPassword.value = "";
                    });
                });
                return;
            }
            // Registration sends just the phone number and code; the result comes back through
            // OnMessage rather than from this call.
            HttpManager.Instance.Ask_Register(inputPhoneNum.value, inputVerify.value);
        }

        private void OnVerifyClick(GameObject o) {
            // The code button runs its own phone checks, so a code is requested only for a
            // non-empty, 11-character number.
            if (inputPhoneNum.value == "") {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("phonenumpwdblank"), 1.5f);
                return;
            }
            if (inputPhoneNum.value.Length != 11) {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("wrongphonenum"), 1.5f);
                return;
            }
            HttpManager.Instance.RequestVerifyCode(inputPhoneNum.value);
            // Stopping by name before starting means a new request restarts the 60 seconds rather
            // than running a second timer.
            StopCoroutine("Countdown");
            StartCoroutine("Countdown");
        }

        IEnumerator Countdown() {
            // The label shows 60, then 59 in the same frame before the first wait, and reaches 0
            // before the last one: 60 one-second waits in total.
            float time = 60;

            buttonVerify.transform.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
            buttonVerify.transform.GetComponent<BoxCollider>().enabled = false;
            buttonVerify.transform.GetComponent<UISprite_shader>().SetEnabled(false);
            // The real button is hidden and the grey one shown in its place, with
            // SetEnabled(false) called on both sprites.
            buttonVerify.SetActive(false);
            buttonGray.gameObject.SetActive(true);
            buttonGray.transform.GetComponent<UISprite_shader>().SetEnabled(false);

            labelResend.text = time + "";

            while (time > 0) {
                time--;
                labelResend.text = time +"";
                yield return new WaitForSeconds(1f);
            }

            // Restores the real button and hides the grey one, matching the reset in ShowWindow.
            buttonVerify.transform.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
            buttonVerify.transform.GetComponent<BoxCollider>().enabled = true;
            buttonVerify.transform.GetComponent<UISprite_shader>().SetEnabled(true);
            buttonGray.gameObject.SetActive(false);
            buttonVerify.SetActive(true);
        }

        private void OnCancelClick(GameObject o) {
            //返回到上一界面
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        public override void OnMessage(IMessage message) {
            switch (message.Name) {
                case MessageName.Msg_RegisterSucc:
                    UICenterMasterManager.Instance.ShowMessageBox("注册成功", 1.5f);
                    // Login is sent with the phone field's current value, and its success
                    // continues the chain in the next case.
                    HttpManager.Instance.Ask_Login(inputPhoneNum.value);
                    break;

                case MessageName.Msg_LoginSucc:
                    // Saving the number in GameData is what lets the start window later choose the
                    // default login window.
                    GameData.phoneNum = inputPhoneNum.value;
                    UICenterMasterManager.Instance.ShowMessageBox("登录成功", 1.5f);
                    HttpManager.Instance.Get_Binding_Machine();
                    break;

                case MessageName.Msg_getBindingMachineSucc:
                    // Binding success is the last step of the chain and leaves for the home
                    // window.
                    UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Home);
                    break;
            }
        }

        private void OnDisable() {
            // Removing on disable keeps the window from receiving these messages while it is
            // inactive.
            RemoveMessage(this, msgList);
        }
    }
}
