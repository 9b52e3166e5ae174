/*
 * Lets a user start a password reset by entering a phone number, requesting a code, typing the
 * code and confirming. Clicking the code button sends a code request with the number and the value
 * 3, then restarts a Countdown coroutine that disables and greys the button for about six seconds
 * before restoring it. ShowWindow clears both inputs and resets the button, since a hide can cut a
 * countdown short. Confirm checks the inputs and passes phone number and code in a
 * ContextDataModifyPassword to the modify-password window, which sends the actual reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork {
    public class UILogin_GetBackPassword : UIWindowBase
    {
        private UIInput inputPhoneNum;
        private UIInput inputVerify;

        private GameObject buttonVerify;
        private UILabel labelVerify;

        private GameObject buttonOK;
        private GameObject buttonBack;

        protected override void SetWindowId() {
            ID = WindowID.WindowID_Login_GetBackPassword;
        }

        public override void InitWindowOnAwake() {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            inputPhoneNum = GameUtility.FindDeepChild<UIInput>(gameObject, "InputPhoneNum");
            inputVerify = GameUtility.FindDeepChild<UIInput>(gameObject, "InputVerification");

            buttonBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;
            buttonOK = GameUtility.FindDeepChild(gameObject, "ButtonOK").gameObject;

            buttonVerify = GameUtility.FindDeepChild(gameObject, "ButtonVerify").gameObject;
            // The label is found inside the verify button so its outline colour can follow the
            // button's enabled state.
            labelVerify = GameUtility.FindDeepChild<UILabel>(buttonVerify, "Label");

            UIEventListener.Get(buttonBack).onClick = OnReturn;
            UIEventListener.Get(buttonOK).onClick = OnConfirm;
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

            inputPhoneNum.value = "";
            inputVerify.value = "";
            // A hide stops a countdown mid-run, so the code button is restored here.
            buttonVerify.transform.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
            buttonVerify.transform.GetComponent<BoxCollider>().enabled = true;
            Color color;
            // #4c3205 is the enabled outline colour; Countdown switches to #666666 while disabled
            // and back to this value when it ends.
            ColorUtility.TryParseHtmlString("#4c3205", out color);
            labelVerify.effectColor = color;
        }

        private void OnVerifyClick(GameObject o) {
            // Sends whatever is in the phone field, even if empty; the length checks exist only in
            // OnConfirm.
            HttpManager.Instance.Get_Phone_Code(inputPhoneNum.value, 3);
            // Starting the coroutine by name lets StopCoroutine with the same string cancel a
            // running countdown, so a new request restarts the timer instead of running two.
            StopCoroutine("Countdown");
            StartCoroutine("Countdown");
        }

        IEnumerator Countdown() {
            // The loop decrements before each one-second wait: 6, 5 … down to 0 gives six waits,
            // so the button stays disabled about six seconds.
            float time = 6;

            buttonVerify.transform.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
            // Turning off the collider is what keeps NGUI from delivering clicks during the
            // countdown; the UIButton state only changes its look.
            buttonVerify.transform.GetComponent<BoxCollider>().enabled = false;

            Color color;
            ColorUtility.TryParseHtmlString("#666666", out color);
            labelVerify.effectColor = color;

            while (time > 0) {
                time--;
                yield return new WaitForSeconds(1f);
            }

            buttonVerify.transform.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
            buttonVerify.transform.GetComponent<BoxCollider>().enabled = true;
            ColorUtility.TryParseHtmlString("#4c3205", out color);
            labelVerify.effectColor = color;
        }

        private void OnReturn(GameObject o) {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        private void OnConfirm(GameObject o) {
            // Checks stop at the first failure, each showing a localized message for 1.5 seconds:
            // empty phone, phone not exactly 11 characters, then empty code.
            if(inputPhoneNum.value == "") {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("phonenumpwdblank"), 1.5f);
                return;
            }
            // Only the length is tested, not the characters: a 10-character entry fails, any
            // 11-character entry passes.
            if (inputPhoneNum.value.Length != 11) {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("wrongphonenum"), 1.5f);
                return;
            }
            if(inputVerify.value == null || inputVerify.value == "") {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("verificationblank"), 1.5f);
                return;
            }
            ShowWindowData showData = new ShowWindowData();
            ContextDataModifyPassword context = new ContextDataModifyPassword();
            context.phoneNumber = inputPhoneNum.value;
            context.verifyCode = inputVerify.value;
            showData.contextData = context;
            // The context is the only way the next window learns the phone number and code.
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_ModifyPassword, showData);
        }
    }
}
