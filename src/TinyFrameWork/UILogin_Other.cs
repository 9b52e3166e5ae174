/*
 * Logs in with a phone number and verification code; the start window opens this screen when
 * GameData holds no saved phone number. Its handling follows the new-account window: ShowWindow
 * locks the window, resets the code button and registers for login and binding messages, which
 * OnDisable removes. The code button checks the number, asks for a code and runs a 60-second
 * Countdown showing the seconds on a grey button. Confirm sends a login with phone and code; login
 * success stores the number and fetches machine bindings, and binding success opens the home
 * window.
 */
using Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork {
    public class UILogin_Other : UIWindowBase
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

        private UISprite_shader buttonGray;
        private UILabel labelResend;
        /// <summary>
        /// OnMessage handles exactly these two messages, in the order login then bindings.
        /// </summary>
        private List<string> msgList = new List<string>() { MessageName.Msg_LoginSucc , MessageName.Msg_getBindingMachineSucc};

        protected override void SetWindowId() {
            ID = WindowID.WindowID_Login_Other;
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
            // A hide stops a countdown mid-run, so the real button is restored here.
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
            if (inputPhoneNum.value == "") {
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
            // This overload takes the phone number and code, while the new-account window's login
            // after registering passes only the number.
            HttpManager.Instance.Ask_Login(inputPhoneNum.value, inputVerify.value);
        }

        private void OnVerifyClick(GameObject o) {
            // The code button has its own phone checks, so a code is requested only for a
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
            // Stopping by name before starting means a new request restarts the timer rather than
            // running a second one.
            StopCoroutine("Countdown");
            StartCoroutine("Countdown");
        }

        IEnumerator Countdown() {
            // The label goes 60, then 59 in the same frame, down to 0 before the last wait: 60
            // one-second waits while the real button is hidden.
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
                labelResend.text = time + "";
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
                case MessageName.Msg_LoginSucc:
                    UICenterMasterManager.Instance.ShowMessageBox("登录成功", 1.5f);
                    // The number is stored before bindings are fetched, so it is set when the home
                    // window opens and the start window can pick the default login next time.
                    GameData.phoneNum = inputPhoneNum.value;
                    HttpManager.Instance.Get_Binding_Machine();
                    break;
  
                case MessageName.Msg_getBindingMachineSucc:
                    // Binding success ends the chain by opening the home window.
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
