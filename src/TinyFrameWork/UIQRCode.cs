/*
 * Shows a QR code built from the context string and waits for a machine binding. While the window
 * is active it polls the binding every three seconds. When "getBindingMachineSucc" reports a bound
 * code, it stops the wifi scan and opens the home window. Messages are registered in ShowWindow
 * and removed in OnDisable. The back button pops the navigation stack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIQRCode : UIWindowBase
    {
        private ContextGestureInput context;
        private GameObject btnFun;
        private GameObject btnRemote;
        private GameObject btnFeed;
        private GameObject btnPlay;
        private GameObject btnSetting;
        private GameObject btnBack;
        private UITexture qrTex;
        private GameObject feedbackContainer;
        private GameObject FC;
        private UITable table;
        private UIInput inputFeedback;
        private GameObject buttonConfirm;
        private UITexture maskBlur;
        private UILabel labelUpdate;
        private List<string> messageList = new List<string> { "getBindingMachineSucc" };
        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_QRCode;
        }

        public override void InitWindowOnAwake()
        {
            // windowData is filled here before the base Awake logic runs.
            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;
            qrTex = GameUtility.FindDeepChild<UITexture>(gameObject, "qrTexture");
            UIEventListener.Get(btnBack).onClick = BackWindow;
        }

        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            windowData.windowType = UIWindowType.Normal;
            // Showing this window hides the other windows.
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);
            // Registration happens on every show and is paired with RemoveMessage in OnDisable.
            RegisterMessage(this, messageList);
            // The cast gives null when no context is passed or its type differs, and in that case
            // the texture keeps its previous content.
            var context = contextData as ContextQRCode;
            if (context != null)
            {
                CreateQR.instance.CreatQr(context.qrStr, qrTex);
            }
        }
        /// <summary>
        /// Seconds gathered by Update since the last binding poll.
        /// </summary>
        float time; 
        public override void OnMessage(IMessage message)
        {
            switch(message.Name)
            {
                case "UnbindPiggySucc":
                    BackWindow();
                    break;
                case "getBindingMachineSucc":
                    // A code that is empty or equals the text "null" counts as unbound, so nothing
                    // happens.
                    if(GameData.bindDogMachineCode != "" && GameData.bindDogMachineCode != "null")
                    {
                        PlatformTools.StopWifiScan();
                        UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Home);
                    }
                    break;
                case "UpdateSystemNotification":
                    var marqueeStr = (string)message.Body;
                    // An empty notification hides the label by setting its alpha to zero. Any
                    // other text is shown after a colored prefix.
                    if (marqueeStr.Length == 0)
                    {
                        labelUpdate.alpha = 0f;
                    }
                    else
                    {
                        labelUpdate.alpha = 1f;
                        string tempStr = "<color=#FF0000FF>重要通知: </color>";
                        labelUpdate.text = tempStr + marqueeStr;
                    }
                    break;
            }
        }
        void BackWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }
        

        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }
        

        void Update()
        {
            // Time adds up each frame until it reaches 3 seconds, then resets and polls once. At
            // 60 fps that is about one request every 180 frames.
            if(time < 3)
            {
                time += Time.deltaTime;
            }
            else
            {
                time = 0;
                // A request is sent only while a machine code is known and no bound code has
                // arrived yet.
                if (GameData.machineCode != "")
                {
                    if (GameData.bindDogMachineCode == "" || GameData.bindDogMachineCode == "null")
                    {
                        HttpManager.Instance.Get_Binding_Machine();
                        
                    }
                }
            }
        }
    }
}
