/*
 * Second step of setting a gesture password: the pattern drawn here is compared with the one
 * carried in from the set window, and a match is sent to the server. A GesturePad component is
 * added to the gesture container at awake. OnMessage reacts to GesturePwdComplete, whose body is
 * the drawn pattern as text, and then to the server's SetGesturePasswordSucc reply, which routes
 * the user onward. Both messages are subscribed each time the window is shown and removed when it
 * is disabled. The ContextGestureConfirm received in ShowWindow is kept in contextGesture, and it
 * must be set before a pattern arrives.
 */
namespace TinyFrameWork
{
    using System.Collections.Generic;
    using UnityEngine;

    public class UIGesturePwd_Confirm : UIWindowBase
    {
        Transform incomeTable;

        GameObject line;

        GameObject buttonBack;

        /// <summary>
        /// Holds the first-drawn password and the pending message fields. It is replaced only when
        /// ShowWindow gets a non-null context, so a show without one keeps the previous value.
        /// </summary>
        ContextGestureConfirm contextGesture = null;

        UITexture maskBlur;

        /// <summary>
        /// Subscribed in ShowWindow and removed in OnDisable; OnMessage handles exactly these two
        /// names.
        /// </summary>
        List<string> messageList = new List<string>()
        {
            ConstDefineGM2.GesturePwdComplete,
            ConstDefineGM2.SetGesturePasswordSucc
        };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_GesturePwd_Confirm;
        }

        public override void InitWindowOnAwake()
        {
            // Core data is filled before base.InitWindowOnAwake, the same order every window in
            // these files uses.
            InitWindowCoreData();

            base.InitWindowOnAwake();

            buttonBack = GameUtility.FindDeepChild(this.gameObject, "ButtonBack").gameObject;
            maskBlur = GameUtility.FindDeepChild<UITexture>(this.gameObject, "maskBlur");

            UIEventListener.Get(buttonBack).onClick = BackWindow;
            GameUtility.FindDeepChild(this.gameObject, "GestureContainer").gameObject.AddComponent<GesturePad>();
        }

        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();

            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);

            RegisterMessage(this, messageList);

            if (contextData != null)
            {
                // The as-cast yields null if a different context type is passed.
                contextGesture = contextData as ContextGestureConfirm;
            }
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {

                case ConstDefineGM2.GesturePwdComplete:
                    {
                        string data = message.Body.ToString();
                        // Exact string comparison with the pattern from the set step. A mismatch
                        // only shows a tip for 2 seconds, and the user can draw again in this same
                        // window.
                        if (data != contextGesture.password)
                        {
                            Debuger.Log("两次密码不一致");
                            UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("tips_diffpwd"), 2f);
                        }
                        else
                        {
                            // The save is a request to the server; navigation happens only when
                            // SetGesturePasswordSucc comes back.
                            HttpManager.Instance.Set_Gesture_Password(GameData.useInfo.accid, data);
                        }
                    }

                    break;
                // The pending message id decides where to go next: back to input to approve that
                // message, or to the main window when there is none (a plain change carries a
                // null id).
                case ConstDefineGM2.SetGesturePasswordSucc:
                    if (contextGesture != null && !string.IsNullOrEmpty(contextGesture.msgId))
                    {
                        ShowWindowData showData = new ShowWindowData();

                        ContextGestureInput contextData = new ContextGestureInput();
                        contextData.msgId = contextGesture.msgId;
                        contextData.msgType = contextGesture.msgType;
                        contextData.msgValue = contextGesture.msgValue;
                        contextData.tagString = contextGesture.tagString;

                        showData.contextData = contextData;

                        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Input, showData);
                    }
                    else
                    {
                        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Main);
                    }

                    // The success tip is shown on both routes, after the next window has been
                    // opened.
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("changesucc"), 1.5f);
                    break;
            }
        }

        private void BackWindow(GameObject o)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        /// <summary>
        /// Paired with the RegisterMessage in ShowWindow so that a disabled window stops receiving
        /// these messages.
        /// </summary>
        private void OnDisable()
        {
            RemoveMessage(this, messageList);
        }
    }
}
