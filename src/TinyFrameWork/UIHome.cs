/*
 * Runs the home screen for a bound device. On awake it looks up the buttons and status icons once
 * and wires each button to open another window or start a server request. Results come back as
 * named messages, which the window listens for from ShowWindow until OnDisable. OnMessage turns
 * those results into binding, online and battery icons by reading shared GameData fields such as
 * bindDogMachineCode, online, powerCharge and powerPercentage, which are filled in elsewhere.
 * While the window is active, Update polls about every five seconds, re-requesting the binding
 * when none is recorded and then asking for power info. isVideoOpen links the live-play request to
 * its result so the video is opened only once per play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TinyFrameWork
{
    public class UIHome : UIWindowBase
    {
        //随手拍模板
        private GameObject billItemTemplete;

        private ContextGestureInput context;
        //小猪仔
        GameObject btnFun;
        GameObject btnRemote;
        GameObject btnFeed;
        GameObject btnWatchdog;

        GameObject btnSetting;
        GameObject btnBack;
        GameObject btnBind;

        
        GameObject unbindContainer;
        UISprite iconOnline;
        UISprite iconPower;

        GameObject feedbackContainer,FC;
        UITable table;
        UIInput inputFeedback;
        GameObject buttonConfirm;

        UITexture maskBlur;
        UILabel labelUpdate;

        /// <summary>
        /// Reset to false on each ShowWindow and on any LiveControlSucc result other than PLAY. It
        /// is set true once the video is opened, which keeps a repeated PLAY result from opening it
        /// again. ChangeScreenCh also reads it to pick the orientation.
        /// </summary>
        bool isVideoOpen = false;

        /// <summary>
        /// Rows are chosen by charging state (0 means not charging, 1 means charging) and columns
        /// by the power bar 0–5 computed in UpdateMachineOnlineAndPowerInfo. For example, charging
        /// at 65% selects [1,3].
        /// </summary>
        string[,] chargePowerArr = new string[2, 6]{
            { "state_battery_0@2x", "state_battery_20@2x", "state_battery_40@2x", "state_battery_60@2x", "state_battery_80@2x", "state_battery_100@2x" },
            { "state_racharge_0@2x", "state_racharge_20@2x", "state_racharge_40@2x", "state_racharge_60@2x", "state_racharge_80@2x", "state_racharge_100@2x" }
        };

        /// <summary>
        /// Message names registered in ShowWindow and removed in OnDisable.
        /// </summary>
        List<string> messageList = new List<string>() { "getBindingMachineSucc", "LiveControlSucc", "GetAccompanySucc", "GetPowerInfoSucc" };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Home;
        }
        /// <summary>
        /// Seconds since the last poll in Update. Starting at 6 rather than below 5 makes the very
        /// first Update poll at once and reset this to 0.
        /// </summary>
        float time = 6;
        //赋值
        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnFun = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/ButtonFun").gameObject;
            btnRemote = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/ButtonRemote").gameObject;
            btnFeed = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/ButtonFeed").gameObject;
            btnWatchdog = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/ButtonWatchdog").gameObject;

            btnSetting = GameUtility.FindDeepChild(gameObject, "OperationPan/ButtonSetting").gameObject;
            btnBack = GameUtility.FindDeepChild(gameObject, "OperationPan/btnBack").gameObject;
            btnBind = GameUtility.FindDeepChild(gameObject, "OperationPan/UnBindContainer/btnBind").gameObject;

            unbindContainer = GameUtility.FindDeepChild(gameObject, "OperationPan/UnBindContainer").gameObject;
            iconOnline = GameUtility.FindDeepChild(gameObject, "OperationPan/IconOnline").GetComponent<UISprite>();
            iconPower = GameUtility.FindDeepChild(gameObject, "OperationPan/IconPower").GetComponent<UISprite>();

            // The icons start as unbound until a getBindingMachineSucc or GetPowerInfoSucc message
            // reports otherwise.
            iconOnline.spriteName = "unbound";
            iconPower.spriteName = "unbound";

            UIEventListener.Get(btnFun).onClick = OpenFun;
            UIEventListener.Get(btnRemote).onClick = OpenRemote;
            UIEventListener.Get(btnFeed).onClick = OpenFeed;
            UIEventListener.Get(btnWatchdog).onClick = OpenWatchdog;

            UIEventListener.Get(btnSetting).onClick = OpenSetting;
            UIEventListener.Get(btnBind).onClick = OpenBind;
            // The back button asks whether to quit the app instead of navigating back.
            UIEventListener.Get(btnBack).onClick = QuitGame;


        }




        /// <summary>
        /// Hides the setting window first and then shows the gesture-password setup window in its
        /// place.
        /// </summary>
        void EnterSetGesturePwdView(GameObject o)
        {
            //发送隐藏设置界面的消息

            UICenterMasterManager.Instance.HideWindow(WindowID.WindowID_Setting);

            //发送打开设置手势界面的消息
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set);
        }

        /// <summary>
        /// Only the confirm button sends the unbind request, after it closes the box; cancel just
        /// closes the box. The result is handled as "UnbindPiggySucc" in OnMessage.
        /// </summary>
        private void UnbindPiggy(GameObject o)
        {
            UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("unbind"), OTManager.Get("cancel"), (GameObject a) =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();
            }, OTManager.Get("confirm"), delegate (GameObject a)
            {
                UICenterMasterManager.Instance.CloseMessageBox();
                HttpManager.Instance.Ask_Unbind_Piggybank(GameData.useInfo.accid);
            });
        }

        /// <summary>
        /// Opens Config.updateUrl only when the stored check result says a forced or gentle update
        /// is needed and the app runs on iPhone or Android. On any other platform nothing happens,
        /// and when no update is needed it only logs.
        /// </summary>
        void GotoUpdate(GameObject o)
        {
            if (GameData.versionUpdateResult == CheckVersionResult.NeedUpdateForce || GameData.versionUpdateResult == CheckVersionResult.NeedUpdateGentle)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Application.OpenURL(Config.updateUrl);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    Application.OpenURL(Config.updateUrl);
                }
            }
            else
            {
                Debuger.Log("已经是最新版本");
            }
        }

        /// <summary>
        /// The second button ("是") closes the box and shows the login window; the first only closes
        /// the box.
        /// </summary>
        void ExitLogin(GameObject o)
        {
            //点击退出登录按钮，显示退出账号对话框

            UICenterMasterManager.Instance.ShowMessageBox("是否退出当前账号", "否", (GameObject a) =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();
            }, "是", (GameObject a) =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();

                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login);
            });
        }


        //小猪聊天相关
        void OpenFun(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Fun);
        }
        //小猪直播相关
        void OpenRemote(GameObject o)
        {
            // No window opens here. The video opens later, when a LiveControlSucc message whose
            // body is "PLAY" arrives in OnMessage.
            HttpManager.Instance.LiveControl("PLAY");
        }
        //小猪投喂相关
        void OpenFeed(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Feed);
        }
        //小猪报警相关
        void OpenWatchdog(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_WatchDog);
        }
        //小猪设置相关
        void OpenSetting(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting);
        }
        //绑定设备
        void OpenBind(GameObject o)
        {

            // The Wi-Fi scan starts before the bind window is shown.
            PlatformTools.StartWifiScan();
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Bind);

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
            // Cleared so that a PLAY result after reopening this window opens the video again.
            isVideoOpen = false;
            RegisterMessage(this, messageList);
            //如果机器码不为空
            if (GameData.machineCode != "")
            {
                // Requested only when a machine code is known. The result arrives as
                // getBindingMachineSucc.
                HttpManager.Instance.Get_Binding_Machine();
            }
        }

        //更新是否显示新版本标志
        void UpdateVersionState(string version)
        {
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
        /// Treats both an empty code and the text "null" as not bound. In that case it shows the
        /// unbind container, which holds the bind button.
        /// </summary>
        void UpdateBindInfo()
        {
            if (GameData.bindDogMachineCode != "" && GameData.bindDogMachineCode != "null")
            {
                unbindContainer.SetActive(false);
            }
            else
            {
                unbindContainer.SetActive(true);
            }
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "UnbindPiggySucc":
                    BackWindow();
                    break;

                case "getBindingMachineSucc":
                    UpdateBindInfo();
                    // Uses the same empty-or-"null" test, so the icons and the container always
                    // agree on whether the device is bound.
                    UpdateMachineOnlineAndPowerInfo(GameData.bindDogMachineCode != "" && GameData.bindDogMachineCode != "null");
                    break;
                case "LiveControlSucc":
                    {
                        // The body is cast to string. For PLAY it opens video channel 0 once and
                        // then asks for the accompany type, whose GetAccompanySucc result triggers
                        // PlatformTools.UpdateAccompany.
                        string param = (string)(message.Body);
                        Debuger.Log("current status is" + isVideoOpen);
                        if (param == "PLAY")
                        {
                            if (isVideoOpen == false)
                            {
                                InternalMsgManager.instance.OpenVideo(0);
                                isVideoOpen = true;
                                HttpManager.Instance.GetAccompanyType();
                            }
                        }
                        else
                        {
                            isVideoOpen = false;
                        }

                        break;
                    }

                case "GetAccompanySucc":
                    PlatformTools.UpdateAccompany();
                    break;
                case "GetPowerInfoSucc":
                    // Power info is requested only when GetPowerInfo has found a binding, so its
                    // result is drawn as bound.
                    UpdateMachineOnlineAndPowerInfo(true);
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// With no video open, it sets landscape and then hands over to auto-rotation limited to
        /// landscape-left only. With a video open, it locks to portrait.
        /// </summary>
        public void ChangeScreenCh()
        {

            if (isVideoOpen == false)
            {
                Screen.orientation = ScreenOrientation.Landscape;
                Screen.orientation = ScreenOrientation.AutoRotation;
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = false;
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;
            }
            else
            {
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }

        /// <summary>
        /// Hides the setting window; OnMessage calls this when "UnbindPiggySucc" arrives.
        /// </summary>
        void BackWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.HideWindow(WindowID.WindowID_Setting);
        }

        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }








        /// <summary>
        /// Polling: time grows by deltaTime until it reaches 5, and the next frame polls and resets
        /// it to 0 without adding that frame. Each interval is therefore at least 5 seconds plus
        /// one frame.
        /// </summary>
        private void Update()
        {
            if (time < 5)
            {
                time += Time.deltaTime;
            }
            else
            {
                time = 0;
                if (GameData.machineCode != "")
                {
                    // The binding is re-requested only while a machine code exists and no binding
                    // is recorded. Once bound, each poll only asks for power info.
                    if (GameData.bindDogMachineCode == "" || GameData.bindDogMachineCode == "null")
                    {
                        HttpManager.Instance.Get_Binding_Machine();
                    }
                }
                GetPowerInfo();
            }

        }

        //获取小猪的信息
        void GetPowerInfo()
        {
            // Sends a request only when both a machine code and a binding exist. Otherwise it
            // resets the icons to unbound directly, without any request.
            if ((GameData.machineCode != "") && (GameData.bindDogMachineCode != "" && GameData.bindDogMachineCode != "null"))
            {
                HttpManager.Instance.GetPowerInfo();
            }
            else
            {
                UpdateMachineOnlineAndPowerInfo(false);
            }
        }

        /// <summary>
        /// Covers three states: not bound shows unbound sprites; bound but offline shows the closed
        /// sprites; bound and online shows the open logo and a battery sprite from chargePowerArr.
        /// </summary>
        void UpdateMachineOnlineAndPowerInfo(bool hasBound)
        {
            if (!hasBound)
            {
                iconOnline.spriteName = "unbound";
                iconPower.spriteName = "unbound";
            }
            else
            {
                if (!GameData.online)
                {
                    iconOnline.spriteName = "state_logo_close@2x";
                    iconPower.spriteName = "state_battery_close@2x";
                }
                else
                {
                    // Only a powerCharge of exactly 1 counts as charging; any other value selects
                    // row 0.
                    int iscarge = GameData.powerCharge == 1 ? 1 : 0;
                    int p = GameData.powerPercentage;
                    // Splits the percentage into 20-point steps: 79 gives 3, 80 gives 4, and 100
                    // or more gives 5. Anything below 20, negatives included, gives 0, so the
                    // column index stays within 0–5.
                    int powerBar = 0;
                    if (p >= 100)
                    {
                        powerBar = 5;
                    }
                    else if (p >= 80)
                    {
                        powerBar = 4;
                    }
                    else if (p >= 60)
                    {
                        powerBar = 3;
                    }
                    else if (p >= 40)
                    {
                        powerBar = 2;
                    }
                    else if (p >= 20)
                    {
                        powerBar = 1;
                    }
                    else
                    {
                        powerBar = 0;
                    }
                    iconOnline.spriteName = "state_logo_open@2x";
                    iconPower.spriteName = chargePowerArr[iscarge, powerBar];
                }
            }
        }


        /// <summary>
        /// Here the first button ("确定") confirms: it closes the box and calls Application.Quit. The
        /// second button only closes the box.
        /// </summary>
        void QuitGame(GameObject o = null)
        {
            UICenterMasterManager.Instance.ShowMessageBox("是否退出应用", "确定", (GameObject a) =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();
                Application.Quit();
            }, "取消", (GameObject a) =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();
            });
        }
    }
}
