/*
 * Handles a feedback form with one text field for the message and one for contact details. Send
 * checks both fields and only then passes their values to HttpManager.SubmitFeedback. Back pops
 * the navigation stack. Nothing is cached between sends, so each tap reads the inputs afresh.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{


    public class UISetting_Feedback : UIWindowBase
    {
        private GameObject btnBack;
        private UIInput inputFeedback;
        private UIInput inputPhone;
        private GameObject btnSend;

        private List<string> messageList = new List<string>() { };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Setting_Feedback;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnBack = GameUtility.FindDeepChild(this.gameObject, "OperationPan/btnBack").gameObject;
            btnSend = GameUtility.FindDeepChild(this.gameObject, "OperationPan/btnSend").gameObject;
            inputFeedback = GameUtility.FindDeepChild<UIInput>(this.gameObject, "OperationPan/inputFeedback");
            inputPhone = GameUtility.FindDeepChild<UIInput>(this.gameObject, "OperationPan/inputPhone");


            // Send and back are wired once at awake. The inputs are read only when Send is
            // clicked.
            UIEventListener.Get(btnBack).onClick = BackWindow;
            UIEventListener.Get(btnSend).onClick = SendFeedback;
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
            
        }


        private void SendFeedback(GameObject o = null)
        {
            // The checks run in order, feedback first, so with both fields empty only the
            // missing-content notice shows. Each notice is a ShowMessageBox call with 1f, followed
            // by a return before anything is sent.
            if (inputFeedback.value == "")
            { 
                UICenterMasterManager.Instance.ShowMessageBox("内容不能为空", 1f);
                return;
            }
            // Only an exactly empty string is rejected, so a value made of spaces passes both
            // checks.
            if (inputPhone.value == "")
            {
                UICenterMasterManager.Instance.ShowMessageBox("联系方式不能为空", 1f);
                return;
            }
            HttpManager.Instance.SubmitFeedback(inputFeedback.value, inputPhone.value);
        }


        private void BackWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.PopNavigationWindow(); 
        }
    }
}
