/*
 * Runs a device settings page that keeps a Wi-Fi scan going while shown and offers back, unbind
 * and change-network buttons. Showing starts the scan and subscribes to UnbindSucc. Unbinding asks
 * for confirmation, stops the scan and asks HttpManager to unbind, and an UnbindSucc message then
 * pops this window off navigation. Back also stops the scan before popping, and OnDisable drops
 * the subscription taken in ShowWindow.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{


    public class UISetting_Dev : UIWindowBase
    {
        private GameObject btnBack;
        private GameObject btnUnbind;
        private GameObject btnChange;
        /// <summary>
        /// These are the message names this window listens for. ShowWindow registers this same list
        /// and OnDisable removes it, so both must use it unchanged.
        /// </summary>
        List<string> messageList = new List<string>() { "UnbindSucc" };

        

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Setting_Dev;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnBack = GameUtility.FindDeepChild(this.gameObject, "OperationPan/btnBack").gameObject;
            btnUnbind = GameUtility.FindDeepChild(this.gameObject, "OperationPan/btnUnbind").gameObject;
            btnChange = GameUtility.FindDeepChild(this.gameObject, "OperationPan/btnChange").gameObject;


            UIEventListener.Get(btnBack).onClick = BackWindow;
            UIEventListener.Get(btnUnbind).onClick = UnbindDev;
            UIEventListener.Get(btnChange).onClick = ChangeNetwork;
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
            PlatformTools.StartWifiScan();
            base.ShowWindow(contextData);
            RegisterMessage(this, messageList);
        }

        void UnbindDev(GameObject o)
        {
            // The first button confirms and the second cancels. Only the confirm path stops the
            // scan and sends the unbind request, and both paths close the box.
            UICenterMasterManager.Instance.ShowMessageBox("确定解除绑定吗", "确定", a =>
            {
                PlatformTools.StopWifiScan();
                UICenterMasterManager.Instance.CloseMessageBox();
                HttpManager.Instance.UnbindMachine();
            }, "取消", a =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();
            }) ;
            
        }

        void ChangeNetwork(GameObject o)
        {
            // Opens the bind window while the Wi-Fi scan keeps running.
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Bind);
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                // Pops this window when UnbindSucc arrives. Any other message name falls through
                // to default and is ignored.
                case "UnbindSucc":
                { 
                    UICenterMasterManager.Instance.PopNavigationWindow();
                    break;
                }
                default:
                    break;
            }
        }

        private void BackWindow(GameObject o = null)
        {
            PlatformTools.StopWifiScan();
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        private void OnDisable()
        {
            RemoveMessage(this,messageList);
        }
    }
}
