/*
 * Verification-code step of the login flow. When shown with context data, the window requests a
 * code for the context's phone number and starts a 60-second countdown that hides the resend
 * button until it ends. Confirm passes the number and the typed code on to the password-change
 * window. The window subscribes to the "RegisterSucc" message in ShowWindow and unsubscribes in
 * OnDisable. On that message it shows a notice and opens the context's next window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public class UILogin_Verify : UIWindowBase
    {

        UIInput inputVerification;
        UILabel labelResend;
        GameObject buttonResend;
        GameObject buttonBack;
        GameObject buttonOK;

        ContextDataLoginVerify context;

        /// <summary>
        /// Message names this window subscribes to; the same list is used to register and to remove
        /// them.
        /// </summary>
        List<string> msgList = new List<string>() { "RegisterSucc" };

        protected override void SetWindowId()
        {
            base.ID = WindowID.WindowID_Login_Verify;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();
            inputVerification = GameUtility.FindDeepChild<UIInput>(gameObject, "InputVerification");
            labelResend = GameUtility.FindDeepChild<UILabel>(gameObject, "LabelResend");
            buttonResend = GameUtility.FindDeepChild(gameObject, "ButtonResend").gameObject;
            buttonBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;
            buttonOK = GameUtility.FindDeepChild(gameObject, "ButtonOK").gameObject;
            UIEventListener.Get(buttonResend).onClick = ResendVerificationCode;
            UIEventListener.Get(buttonBack).onClick = OnReturn;
            UIEventListener.Get(buttonOK).onClick = OnConfirm;
        }

        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            this.preWindowID = WindowID.WindowID_Login_Verify;
            this.windowData.windowType = UIWindowType.Normal;
            this.windowData.showMode = UIWindowShowMode.HideOtherWindow;
            this.windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            this.windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        /// <summary>
        /// Without context data the window neither requests a code nor starts the countdown.
        /// </summary>
        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);
            IsLock = true;
            RegisterMessage(this, msgList);

            if (contextData != null)
            {
                context = contextData as ContextDataLoginVerify;
                HttpManager.Instance.Get_Phone_Code(context.phoneNumber, 1);
                // Stopping by name before starting keeps a single countdown running, so a repeat
                // show restarts the timer rather than racing it.
                StopCoroutine("Countdown");
                StartCoroutine("Countdown");
            }
        }

        /// <summary>
        /// The value is decremented before it is shown, so the label reads 59 down to 0. Each value
        /// is held for a second, and after the 0 the resend button comes back, about 60 seconds in
        /// all.
        /// </summary>
        IEnumerator Countdown()
        {
            float time = 60;
            buttonResend.SetActive(false);
            labelResend.gameObject.SetActive(true);
            while (time > 0)
            {
                time--;
                labelResend.text = "" + time + "秒后重新发送";
                yield return new WaitForSeconds(1);
            }
            buttonResend.SetActive(true);
            labelResend.gameObject.SetActive(false);
        }

        /// <summary>
        /// Restarts the same countdown as ShowWindow but passes 3 instead of 1 as the request's
        /// second argument.
        /// </summary>
        void ResendVerificationCode(GameObject o)
        {
            HttpManager.Instance.Get_Phone_Code(context.phoneNumber, 3);
            StopCoroutine("Countdown");
            StartCoroutine("Countdown");
        }

        private void OnReturn(GameObject o)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        private void OnConfirm(GameObject o)
        {
			if (context == null)
			{
				Debuger.Log("No Next WindowData");
				return;
			}
			ShowWindowData showData = new ShowWindowData();
			// Only the modify-password target is handled; any other nextWindow makes confirm do
			// nothing.
			switch (context.nextWindow)
			{
				case WindowID.WindowID_Login_ModifyPassword:
					ContextDataModifyPassword contextData = new ContextDataModifyPassword();
					contextData.phoneNumber = context.phoneNumber;
					contextData.verifyCode = inputVerification.value;
					showData.contextData = contextData;
					UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_ModifyPassword, showData);
					break;
			}
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "RegisterSucc":
                    UICenterMasterManager.Instance.ShowMessageBox("注册成功", 1.5f);
                    UICenterMasterManager.Instance.ShowWindow(context.nextWindow);
                    break;
            }
        }

        /// <summary>
        /// Undoes the registration made in ShowWindow, so hidden windows stop receiving the
        /// message.
        /// </summary>
        void OnDisable()
        {
            RemoveMessage(this, msgList);
        }

    }
}
