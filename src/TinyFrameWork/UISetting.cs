/*
 * Implements the settings window: on awake it looks up its buttons by child path and wires each
 * one to open a sub-window through UICenterMasterManager. Three toggles form one group that sets
 * the device volume. Showing the window registers for the "GetSoundInfoSucc" message and asks
 * HttpManager for the current volume. The reply is routed through OnMessage to UpdateSound, which
 * selects the matching toggle. The subscription is removed again in OnDisable, and the Bind/Dev
 * buttons are swapped on each show depending on whether a machine code is bound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TinyFrameWork;

namespace TinyFrameWork
{
    public class UISetting : UIWindowBase
    {
        private GameObject billItemTemplete;
        ContextGestureInput context;

        private GameObject buttonClose;
        private GameObject buttonUpdate;
        private GameObject buttonExitLogin;
        private GameObject buttonFeedback;
        private GameObject buttonGesture;
        private GameObject buttonUnbind;

        private GameObject feedbackContainer;
        private GameObject FC;
        private UITable table;
        private UIInput inputFeedback;
        private GameObject buttonConfirm;
        private UITexture maskBlur;
        private UILabel labelUpdate;
        private GameObject btnProblem;
        private GameObject btnAboutUs;
        private GameObject btnFeedback;
        private GameObject btnService;
        private GameObject btnDev;
        private GameObject btnBind;

        public UIToggle[] togs;

        private UIProgressBar proPower;

        /// <summary>
        /// Messages this window subscribes to in ShowWindow and unsubscribes from in OnDisable;
        /// OnMessage handles exactly this one name.
        /// </summary>
        List<string> messageList = new List<string>
                {
                    "GetSoundInfoSucc"
                };
        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Setting;
        }

        /// <summary>
        /// InitWindowCoreData runs before the base awake logic, so windowData is already configured
        /// when the base class initialises.
        /// </summary>
        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            buttonClose = GameUtility.FindDeepChild(gameObject, "OperationPan/btnBack").gameObject;


            btnProblem = GameUtility.FindDeepChild(gameObject, "OperationPan/BottomBtns/btnProblem").gameObject;
            btnService = GameUtility.FindDeepChild(gameObject, "OperationPan/BottomBtns/btnService").gameObject;
            btnFeedback = GameUtility.FindDeepChild(gameObject, "OperationPan/BottomBtns/btnFeedback").gameObject;
            btnAboutUs = GameUtility.FindDeepChild(gameObject, "OperationPan/BottomBtns/btnAboutUs").gameObject;
            btnDev = GameUtility.FindDeepChild(gameObject, "OperationPan/btnDev").gameObject;
            btnBind = GameUtility.FindDeepChild(gameObject, "OperationPan/btnBind").gameObject;
            proPower = GameUtility.FindDeepChild(gameObject, "OperationPan/power/pro").GetComponent<UIProgressBar>();
            // SoundChange reads the fourth character of each toggle's name as the volume level, so
            // these objects must keep the names tog1, tog2 and tog3.
            togs = new UIToggle[] { GameUtility.FindDeepChild<UIToggle>(gameObject, "tog1"), GameUtility.FindDeepChild<UIToggle>(gameObject, "tog2"), GameUtility.FindDeepChild<UIToggle>(gameObject, "tog3") };
            foreach (UIToggle tog in togs)
            {
                // NGUI toggles sharing a non-zero group act as radio buttons, so at most one
                // volume level is checked at a time.
                tog.group = 1;
                // EventDelegate.Set replaces any onChange handlers already on the toggle rather
                // than adding to them.
                EventDelegate.Set(tog.onChange, SoundChange);
            }
            UIEventListener.Get(buttonClose).onClick = BackWindow;
            UIEventListener.Get(btnProblem).onClick = OpenProblem;
            UIEventListener.Get(btnService).onClick = OpenService;
            UIEventListener.Get(btnFeedback).onClick = OpenFeedback;
            UIEventListener.Get(btnAboutUs).onClick = OpenAboutUs;
            UIEventListener.Get(btnDev).onClick = OpenDev;
            UIEventListener.Get(btnBind).onClick = OpenBind;
        }

        void EnterSetGesturePwdView(GameObject o)
        {
            UICenterMasterManager.Instance.HideWindow(WindowID.WindowID_Setting, null);
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set, null);
        }



        void UnbindPiggy(GameObject o)
        {
            // Cancel only closes the box. Confirm closes it first and then sends the unbind
            // request for the current account id.
            UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("unbind"), OTManager.Get("cancel"), (GameObject a) =>
                    {
                        UICenterMasterManager.Instance.CloseMessageBox(null);
                    }, OTManager.Get("confirm"), (GameObject a) =>
                    {
                        UICenterMasterManager.Instance.CloseMessageBox(null);

                        HttpManager.Instance.Ask_Unbind_Piggybank(GameData.useInfo.accid);
                    });
        }
        void GotoUpdate(GameObject o)
        {
            // The store URL opens only when the stored check result asks for a forced or gentle
            // update, and only on Android or iPhone; on other platforms the click does nothing.
            if (GameData.versionUpdateResult == CheckVersionResult.NeedUpdateForce || GameData.versionUpdateResult == CheckVersionResult.NeedUpdateGentle)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    Application.OpenURL(Config.updateUrl);

                }
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Application.OpenURL(Config.updateUrl);
                }
            }
            else
            {
                Debuger.Log("已经是最新版本");
            }
        }

        void ExitLogin(GameObject o)
        {
            // Choosing yes closes the box and shows the login window; nothing in this method
            // clears account data.
            UICenterMasterManager.Instance.ShowMessageBox("是否退出当前账号", "否", (GameObject a) =>
                   {
                       UICenterMasterManager.Instance.CloseMessageBox(null);
                   }, "是", (GameObject a) =>
                   {
                       UICenterMasterManager.Instance.CloseMessageBox(null);

                       UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login, null);

                   });
        }

        void OpenFeedback(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting_Feedback, null);
        }

        void OpenProblem(GameObject o)
        {

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting_Problem, null);
        }

        void OpenAboutUs(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting_AboutUs, null);
        }
        void OpenDev(GameObject o )
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting_Dev,null);
        }
        void OpenService(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting_Service, null);
        }
        void OpenBind(GameObject o)
        {
            // A Wi-Fi scan is started before the bind window is shown.
            PlatformTools.StartWifiScan();
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Bind, null);
        }

        void FeedbackSubmit(GameObject o)
        {
            feedbackContainer.SetActive(false);

            FC.SetActive(false);
            table.Reposition();
            buttonFeedback.SetActive(true);
        }
        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();

            // HideOtherWindow plus normal navigation puts this window on the navigation stack,
            // which BackWindow pops to return to the previous window.
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;

        }


        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);
            // Registration happens on every show and is undone in OnDisable, so messages reach
            // this window only while it is active.
            RegisterMessage(this, messageList);

            // GetVolume answers asynchronously with a "GetSoundInfoSucc" message, which OnMessage
            // turns into an UpdateSound call.
            HttpManager.Instance.GetVolume();
            UpdatePower();

            // An empty string or the literal text "null" both mean no device is bound: only Bind
            // is shown. Any other code shows Dev instead.
            if (GameData.bindDogMachineCode == "" || GameData.bindDogMachineCode == "null")
            {
                btnBind.SetActive(true);
                btnDev.SetActive(false);
            }
            else
            {
                btnBind.SetActive(false);
                btnDev.SetActive(true);
            }

        }

        void UpdateVersionState(string version)
        {


            // The label shows the localized new-version text only for a forced or gentle update
            // result; otherwise it is hidden.
            if (GameData.CheckIsNeedUpdateVersion(version) == CheckVersionResult.NeedUpdateForce || GameData.CheckIsNeedUpdateVersion(version) == CheckVersionResult.NeedUpdateGentle)
            {
                labelUpdate.gameObject.SetActive(true);
                labelUpdate.text = OTManager.Get("newversion");
            }
            else
            {
                labelUpdate.gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Fires on every toggle change, including the toggle being switched off; only the toggle
        /// that becomes checked sends a volume. For example, "tog2".Substring(3, 1) gives "2", so
        /// SetVolume(2) is sent.
        /// </summary>
        public void SoundChange()
        {
            Debuger.Log(UIToggle.current.value + UIToggle.current.name);
            if (UIToggle.current.value)
            {
                HttpManager.Instance.SetVolume(int.Parse(UIToggle.current.name.Substring(3, 1)));
                return;
            }
        }


        /// <summary>
        /// Maps GameData.sound 1–3 onto toggle indices 0–2. For example, sound 2 checks togs[1] and
        /// clears the other two; any value outside 1–3 clears all three.
        /// </summary>
        void UpdateSound()
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == GameData.sound - 1 && GameData.sound <= 3 && GameData.sound >= 1)
                {
                    togs[i].value = true;
                }
                else
                {

                    togs[i].value = false;
                }
            }


        }

        void UpdatePower()
        {
            // Converts a 0–100 percentage into the bar's 0–1 range; for example, 75 becomes 0.75.
            proPower.value = GameData.powerPercentage / 100f;
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "GetSoundInfoSucc": { UpdateSound(); break; }
            }
        }


        /// <summary>
        /// Returns to whichever window is below this one on the navigation stack.
        /// </summary>
        void BackWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();

        }

        /// <summary>
        /// Unsubscribes so a hidden window no longer reacts to volume replies.
        /// </summary>
        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }
    }
}
