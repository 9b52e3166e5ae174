/*
 * First step of choosing a gesture password: the pattern drawn here is not checked but is passed
 * on to the confirm window to be drawn again. Each GesturePwdComplete builds a
 * ContextGestureConfirm holding the pattern. If this window was opened with a ContextGestureSet,
 * the pending message fields go along too, so the confirm step can return to approving that
 * message. The message is subscribed on show and removed on disable.
 */
namespace TinyFrameWork
{
    using System.Collections.Generic;
    using UnityEngine;

    public class UIGesturePwd_Set : UIWindowBase
    {
        Transform incomeTable, expendTable;

        GameObject billItemTemplete = null;

        /// <summary>
        /// Null when the window is opened without context data. The confirm context then has no
        /// msgId, and a successful save leads to the main window.
        /// </summary>
        ContextGestureSet context = null;

        GameObject buttonBack;
        UITexture maskBlur;

        List<string> messageList = new List<string>()
        {
            ConstDefineGM2.GesturePwdComplete
        };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_GesturePwd_Set;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            billItemTemplete = Resources.Load("UIPfrefab/BillItem") as GameObject;
            incomeTable = GameUtility.FindDeepChild(this.gameObject, "Table/Income/Tween/ScrollView/Table");
            expendTable = GameUtility.FindDeepChild(this.gameObject, "Table/Expend/Tween/Scrollview/Table");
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
                context = contextData as ContextGestureSet;
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {

                case ConstDefineGM2.GesturePwdComplete:
                    {
                        string data = message.Body.ToString();

                        ShowWindowData showData = new ShowWindowData();

                        ContextGestureConfirm contextData = new ContextGestureConfirm();
                        // The pattern is always carried, even without context, because the confirm
                        // window compares the second drawing against it.
                        contextData.password = data;
                        if (context != null)
                        {
                            contextData.msgId = context.msgId;
                            contextData.msgType = context.msgType;
                            contextData.msgValue = context.msgValue;
                            contextData.tagString = context.tagString;
                        }

                        showData.contextData = contextData;
                        
                        // No rule is applied to the pattern here; any drawing moves straight on to
                        // the confirm step.
                        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Confirm, showData);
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
            // Unsubscribes what ShowWindow registered, so a disabled window ignores further
            // patterns.
            RemoveMessage(this, messageList);
        }
    }
}
