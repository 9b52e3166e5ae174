/*
 * Checks a drawn gesture against the stored one before approving a pending message, and offers a
 * way into setting a new gesture. A GesturePwdComplete body is compared with
 * GameData.useInfo.gesturePass. On a match, the message named by the ContextGestureInput is
 * confirmed with the server and the window pops. The modify button passes the same message fields
 * on to the set window, which forwards them to the confirm window, and from there the chain
 * returns here. Messages are subscribed on show and removed on disable.
 */
namespace TinyFrameWork
{
    using System.Collections.Generic;
    using UnityEngine;

    public class UIGesturePwd_Input : UIWindowBase
    {
        GameObject billItemTemplete = null;

        /// <summary>
        /// Set from ShowWindow. OnMessage reads msgId, msgType, msgValue and tagString from it when
        /// the pattern matches.
        /// </summary>
        ContextGestureInput context = null;

        GameObject buttonModify;
        GameObject buttonBack;
        UITexture maskBlur;

        List<string> messageList = new List<string>()
        {
            ConstDefineGM2.GesturePwdComplete
        };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_GesturePwd_Input;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            buttonModify = GameUtility.FindDeepChild(this.gameObject, "GestureContainer/ButtonModify").gameObject;
            buttonBack = GameUtility.FindDeepChild(this.gameObject, "ButtonBack").gameObject;
            maskBlur = GameUtility.FindDeepChild<UITexture>(this.gameObject, "maskBlur");

            UIEventListener.Get(buttonModify).onClick = EnterGestureSetView;
            UIEventListener.Get(buttonBack).onClick = BackWindow;
            GameUtility.FindDeepChild(this.gameObject, "GestureContainer").gameObject.AddComponent<GesturePad>();
        }

        /// <summary>
        /// The default parameter lets this be called without a sender as well as from the click
        /// listener. When no context is held, showData goes out without context data. The set and
        /// confirm windows then carry a null msgId, so the chain ends on the main window rather
        /// than returning here.
        /// </summary>
        void EnterGestureSetView(GameObject o = null)
        {
            ShowWindowData showData = new ShowWindowData();

            ContextGestureSet contextData = new ContextGestureSet();
            if (context != null)
            {
                contextData.msgId = context.msgId;
                contextData.msgType = context.msgType;
                contextData.msgValue = context.msgValue;
                contextData.password = context.password;
                contextData.tagString = context.tagString;

                showData.contextData = contextData;
            }

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set, showData);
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
                context = contextData as ContextGestureInput;
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case ConstDefineGM2.GesturePwdComplete:
                    {
                        string pwd = message.Body.ToString();
                        
                        // An empty stored gesture never matches, so when none is set every attempt
                        // shows the wrong-gesture tip. Otherwise the drawn text must equal the
                        // stored text exactly; any difference shows the tip for 1.5 seconds.
                        if(GameData.useInfo.gesturePass!="" && GameData.useInfo.gesturePass == pwd)
                        {
                            // The message fields and the literal 1 are passed as they stand. The
                            // window pops right after the call, without waiting for a reply.
                            HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, context.msgId, context.msgType, context.msgValue, 1, context.tagString);
                            UICenterMasterManager.Instance.PopNavigationWindow();
                        }
                        else
                        {
                            UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("tips_gesturewrong"), 1.5f);
                        }
                            
                    }

                    break;
            }
        }

        /// <summary>
        /// 回退窗口
        /// </summary>
        private void BackWindow(GameObject o)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        private void OnDisable()
        {
            // Removes the subscription made in ShowWindow.
            RemoveMessage(this, messageList);
        }
    }
}
