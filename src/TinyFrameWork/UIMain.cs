/*
 * Drives the main screen of a money-box app: it shows balance, bound id and a scrolling list of
 * pending messages, opens other windows, lets the user pick or add tags, and walks the user
 * through scanning for the device's hotspot and sending it Wi-Fi settings. Clicks are wired once
 * in InitWindowOnAwake, while ShowWindow subscribes to the names in msgList so that OnMessage
 * receives data updates and the device's replies. The Wi-Fi setup is a chain of string-named
 * coroutines: each Send* coroutine repeats one hex-encoded frame every second until the matching
 * Ask* reply arrives, and OnMessage then stops it and starts the next. MaxTimeout and
 * CheckPiggyOnline run beside that chain for 20 seconds, reading the isWifiInfoSend and isIDSend
 * flags and GameData.piggybankInfo.wifiState to decide between success, timeout and failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// Main window registered under WindowID_Main; it both reacts to UI clicks and, as an IView, to
    /// named framework messages delivered through OnMessage.
    /// </summary>
    public class UIMain : UIWindowBase, IView
    {
        /// <summary>
        /// Seconds that MaxTimeout and CheckPiggyOnline each wait for the Wi-Fi handshake to
        /// finish.
        /// </summary>
        private const float MAX_TIMEOUT = 20f;
        private GameObject itemTemplete;
        private GameObject getItemTemplete;
        private GameObject payItemTemplete;
        private GameObject promiseItemTemplete;
        private GameObject gestureItemTemplete;
        private GameObject emptyItemTemplete;
        private GameObject messaTagTemplete;
        private GameObject buttonIcon;
        private GameObject boundAccountContainer;
        private GameObject buttonProduct;
        private GameObject buttonGoal;
        private GameObject buttonPromise;

        private UILabel labelBalance;
        private UILabel labelBLEState;
        private UILabel labelPiggyWifiState;
        private UILabel labelPiggyId;

        private GameObject buttonConnect;
        private GameObject objConnected;

        private GameObject unboundAccountContainer;
        private GameObject buttonBound;

        private GameObject bleContainer;
        private GameObject buttonCancel;
        private UILabel labelBleConnect;

        private GameObject wifiContainer;
        private UILabel labelScanState;
        private GameObject buttonReScan;
        private GameObject buttonWifiClose;

        private GameObject wifiSettingContainer;
        private UIInput inputWifiAcc;
        private UIInput inputWifiPwd;
        private GameObject buttonComplete;
        private GameObject buttonReset;
        private GameObject buttonWifiSettingClose;
        private UILabel labelFail;
        private UILabel labelConnecting;

        private GameObject tagContainer;
        private Transform tagTable;
        private UIInput inputTag;
        private GameObject buttonTagOK;
        private GameObject buttonTagClose;
        /// <summary>
        /// Holds the nine tag slots found under tagTable, in slot order 1 to 9; FillTagItem fills
        /// them by index from the stored tag array.
        /// </summary>
        private List<GameObject> tagList = new List<GameObject>();

        private Transform grid;

        /// <summary>
        /// Both flags are set together only when the device's AskAccID reply arrives, and every new
        /// scan or Complete click clears them; MaxTimeout and CheckPiggyOnline poll them each
        /// frame.
        /// </summary>
        private bool isIDSend = false;
        private bool isWifiInfoSend = false;

        /// <summary>
        /// Guards the Complete button so a second click can't restart the handshake while one
        /// attempt is running; it is cleared when the settings panel reopens or when
        /// CheckPiggyOnline gives up.
        /// </summary>
        private bool isWifiSettingComplete = false;

        /// <summary>
        /// Message names subscribed in ShowWindow and unsubscribed in HideWindow and OnDisable;
        /// OnMessage switches on these names, and a name with no case there is ignored.
        /// </summary>
        private List<string> msgList = new List<string>
    {
        //消息更新回调事件名称
        "UserInfoUpdate",
        "PiggybankInfoUpdate",
        "Data_Change",
        "MessageListReposition",
        "AddTag",
        "PiggyFound",
        "LostPiggyConnect",
        "MsgConfirmSucc",
        "GetPiggyId",
        "WifiInfoDone",
        "AccIdDone",
        "AskWifiSSID",
        "AskWifiPwd",
        "AskServerIP",
        "AskAccID",
        "AskTime",
        "SendUdpFail",
        "RefreshMultiLocalize"
    };

        private byte[] data;

        void Start()
        {
            
        }
        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Main;
        }
        /// <summary>
        /// Loads the list-item prefabs, looks up every widget by its path under this window, hides
        /// the nine tag slots and binds all click handlers; the paths must match the prefab's
        /// hierarchy or the lookup fails.
        /// </summary>
        public override void InitWindowOnAwake()
        {
            // windowData is filled in by InitWindowCoreData before the base awake logic runs.
            InitWindowCoreData();
            base.InitWindowOnAwake();

            // Six item prefabs are loaded, one per message kind plus the empty placeholder, and
            // FillMessageItems instantiates them into grid.
            itemTemplete = Resources.Load("UIPrefab/UIMessageItem") as GameObject;
            getItemTemplete = Resources.Load("UIPrefab/UIMessageGetItem") as GameObject;
            payItemTemplete = Resources.Load("UIPrefab/UIMessagePayItem") as GameObject;
            promiseItemTemplete = Resources.Load("UIPrefab/UIMessagePromiseItem") as GameObject;
            gestureItemTemplete = Resources.Load("UIPrefab/UIMessageGestureItem") as GameObject;
            emptyItemTemplete = Resources.Load("UIPrefab/UIMessageEmptyItem") as GameObject;

            buttonIcon = GameUtility.FindDeepChild(gameObject, "OperationPan/ButtonIcon").gameObject;
            boundAccountContainer = GameUtility.FindDeepChild(gameObject, "OperationPan/BoundContainer").gameObject;

            labelBalance = GameUtility.FindDeepChild<UILabel>(gameObject, "OperationPan/BoundContainer/LabelBalance");
            labelPiggyWifiState = GameUtility.FindDeepChild<UILabel>(gameObject, "OperationPan/BoundContainer/LabelWifiState");
            labelPiggyId = GameUtility.FindDeepChild<UILabel>(gameObject, "OperationPan/BoundContainer/LabelPiggyId");
            buttonConnect = GameUtility.FindDeepChild(gameObject, "OperationPan/BoundContainer/ButtonConnect").gameObject;
            objConnected = GameUtility.FindDeepChild(gameObject, "OperationPan/BoundContainer/Connected").gameObject;
            buttonProduct = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/ButtonProduct").gameObject;
            buttonGoal = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/ButtonGoal").gameObject;
            buttonPromise = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/ButtonPromise").gameObject;

            unboundAccountContainer = GameUtility.FindDeepChild(gameObject, "OperationPan/UnboundContainer").gameObject;
            buttonBound = GameUtility.FindDeepChild(gameObject, "OperationPan/UnboundContainer/ButtonBound").gameObject;

            grid = GameUtility.FindDeepChild<Transform>(gameObject, "OperationPan/ScrollView/Grid");

            wifiContainer = GameUtility.FindDeepChild(gameObject, "OperationPan/WifiContainer").gameObject;
            labelScanState = GameUtility.FindDeepChild<UILabel>(gameObject, "OperationPan/WifiContainer/LabelState");
            buttonReScan = GameUtility.FindDeepChild(gameObject, "OperationPan/WifiContainer/ButtonReScan").gameObject;
            buttonWifiClose = GameUtility.FindDeepChild(gameObject, "OperationPan/WifiContainer/ButtonClose").gameObject;

            wifiSettingContainer = GameUtility.FindDeepChild(gameObject, "OperationPan/WifiSettingContainer").gameObject;
            inputWifiAcc = GameUtility.FindDeepChild<UIInput>(gameObject, "OperationPan/WifiSettingContainer/InputAccount");
            inputWifiPwd = GameUtility.FindDeepChild<UIInput>(gameObject, "OperationPan/WifiSettingContainer/InputPassword");
            buttonComplete = GameUtility.FindDeepChild(gameObject, "OperationPan/WifiSettingContainer/ButtonComplete").gameObject;
            buttonReset = GameUtility.FindDeepChild(gameObject, "OperationPan/WifiSettingContainer/ButtonReset").gameObject;
            buttonWifiSettingClose = GameUtility.FindDeepChild(gameObject, "OperationPan/WifiSettingContainer/ButtonClose").gameObject;
            labelFail = GameUtility.FindDeepChild<UILabel>(gameObject, "OperationPan/WifiSettingContainer/LabelFail");
            labelConnecting = GameUtility.FindDeepChild<UILabel>(gameObject, "OperationPan/WifiSettingContainer/LabelConnecting");

            tagContainer = GameUtility.FindDeepChild(gameObject, "OperationPan/InputTagContainer").gameObject;
            tagTable = GameUtility.FindDeepChild(gameObject, "OperationPan/InputTagContainer/TagTable");
            buttonTagOK = GameUtility.FindDeepChild(gameObject, "OperationPan/InputTagContainer/LabelOK").gameObject;
            inputTag = GameUtility.FindDeepChild<UIInput>(gameObject, "OperationPan/InputTagContainer/InputTag");
            buttonTagClose = GameUtility.FindDeepChild(gameObject, "OperationPan/InputTagContainer/ButtonClose").gameObject;

            tagList.Clear();
            // Tag slots are looked up by the child names "1" to "9", each holding a "MessageTag"
            // object, and start hidden until FillTagItem shows them.
            for (int i = 0; i < 9; i++)
            {
                var go = GameUtility.FindDeepChild(tagTable.gameObject, (i + 1) + "/MessageTag").gameObject;
                go.SetActive(false);
                tagList.Add(go);
            }
             
                // Each handler takes the clicked GameObject, which is why several methods keep a
                // GameObject parameter they do not use.
                UIEventListener.Get(buttonIcon).onClick = OpenSettingView;
            UIEventListener.Get(labelBalance.gameObject).onClick = OpenBillView;
            UIEventListener.Get(buttonProduct).onClick = OpenProductView;
            UIEventListener.Get(buttonGoal).onClick = OpenGoalView;
            UIEventListener.Get(buttonPromise).onClick = OpenPromiseView;
            UIEventListener.Get(buttonBound).onClick = OnBoundClick;
            UIEventListener.Get(buttonConnect).onClick = OnConnectClick;
            UIEventListener.Get(buttonReScan).onClick = OnReScanClick;
            UIEventListener.Get(buttonWifiClose).onClick = OnCloseWifiContainer;
            UIEventListener.Get(buttonComplete).onClick = SettingComplete;
            UIEventListener.Get(buttonReset).onClick = ResetWifi;
            UIEventListener.Get(buttonTagOK).onClick = AddTag;
            UIEventListener.Get(buttonTagClose).onClick = CloseTagInput;
            UIEventListener.Get(buttonWifiSettingClose).onClick = OnCloseWifiSettingContainer;
        }

        /// <summary>
        /// The base values are set first and then overridden: a normal window that hides the others
        /// when shown and takes part in normal navigation.
        /// </summary>
        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        void OpenSettingView(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting);
        }

        void OpenBillView(GameObject o)
        {

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Bill);
        }

        void OpenProductView(GameObject o)
        {

        }

        /// <summary>
        /// Opens the goal detail only when a goal exists with a value above 0; otherwise opens the
        /// goal setting window with forceResetWindow so it starts blank.
        /// </summary>
        void OpenGoalView(GameObject o)
        {
            if (GameData.piggybankInfo.goalInfo != null && GameData.piggybankInfo.goalInfo.goalValue > 0)
            {
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Goal_Detail);
            }
            else
            {
                ShowWindowData data = new ShowWindowData();
                data.forceResetWindow = true;
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Goal_Setting, data);
            }
        }

        /// <summary>
        /// Any message of type Appoint means a promise already exists, so the first one found opens
        /// the promise detail; with none, the promise setting window opens with forceResetWindow
        /// set.
        /// </summary>
        void OpenPromiseView(GameObject o)
        {

            for (int i = 0; i < GameData.piggybankInfo.messages.Count; i++)
            {
                if (GameData.piggybankInfo.messages[i].type == PiggybankMsgType.Appoint)
                {
                    UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Promise_Detail);
                    return;
                }
            }

            var data = new ShowWindowData();
            data.forceResetWindow = true;
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Promise_Setting, data);
        }

        /// <summary>
        /// Starts binding: Android scans for the device's hotspot first, iOS skips scanning and
        /// asks for confirmation before opening the Wi-Fi form directly, and other platforms do
        /// nothing.
        /// </summary>
        void OnBoundClick(GameObject o = null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                OpenWifiContainer();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer
                && PlatformTools.IsLargeThanVersion11() != 1)
            {
                // On iOS this branch runs only when PlatformTools.IsLargeThanVersion11 doesn't
                // return 1; the confirm button closes the box and opens the Wi-Fi settings panel,
                // the cancel button just closes it.
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("confirmconnect"), OTManager.Get("hasconnected"), (a) =>
                {
                    UICenterMasterManager.Instance.CloseMessageBox();
                    OnOpenWifiSettingContainer();
                }, OTManager.Get("cancel"), (a) =>
                {
                    UICenterMasterManager.Instance.CloseMessageBox();
                });
            }
        }

        /// <summary>
        /// Scan timer of 10 seconds counted down by frame time; if nothing stops it first, the scan
        /// is reported as failed.
        /// </summary>
        IEnumerator ScanCD()
        {
            float time = 10f;

            while (time > 0)
            {
                time -= Time.deltaTime;

                yield return 0;
            }
            // The dot animation must stop before the failure text is written, or its next tick
            // would overwrite the red "not found" message.
            StopCoroutine("WordAnimate");
            labelScanState.text = "[ff3c00]" + OTManager.Get("notfindhotspot") + "[-]";
            // Rescan and close only appear after a failed scan; OpenWifiContainer and
            // OnReScanClick hide them again.
            buttonReScan.SetActive(true);
            buttonWifiClose.SetActive(true);
        }

        /// <summary>
        /// Cycles the scan label through one, two and three dots once per second until stopped by
        /// name.
        /// </summary>
        IEnumerator WordAnimate()
        {
            int dot = 0;
            while (true)
            {
                // dot is bumped before use, so the first tick shows two dots, then three, then
                // one: 1 gives "..", 2 gives "...", 3 wraps to 0 and gives ".".
                dot++;
                if (dot == 3)
                {
                    dot = 0;
                }

                if (dot == 0)
                {
                    // The [6ae5ff] ... [-] wrapping is NGUI color markup for the label text.
                    labelScanState.text = "[6ae5ff]" + OTManager.Get("scanning") + ".[-]";
                }
                else if (dot == 1)
                {
                    labelScanState.text = "[6ae5ff]" + OTManager.Get("scanning") + "..[-]";
                }
                else if (dot == 2)
                {
                    labelScanState.text = "[6ae5ff]" + OTManager.Get("scanning") + "...[-]";
                }

                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Same dot cycle as WordAnimate but on the connecting label of the Wi-Fi settings panel;
        /// it runs while a settings attempt is in progress.
        /// </summary>
        IEnumerator ConnectingWordAnimate()
        {
            labelConnecting.text = "";
            int dot = 0;
            while (true)
            {
                dot++;
                if (dot == 3)
                {
                    dot = 0;
                }

                if (dot == 0)
                {
                    labelConnecting.text = "[6ae5ff]" + OTManager.Get("connecting") + ".[-]";
                }
                else if (dot == 1)
                {
                    labelConnecting.text = "[6ae5ff]" + OTManager.Get("connecting") + "..[-]";
                }
                else if (dot == 2)
                {
                    labelConnecting.text = "[6ae5ff]" + OTManager.Get("connecting") + "...[-]";
                }

                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Reconnect from the bound view: on Android, an existing device connection goes straight
        /// to the settings form, otherwise the scan panel opens; iOS behaves like OnBoundClick.
        /// </summary>
        void OnConnectClick(GameObject o)
        {
            if (Application.platform == RuntimePlatform.Android)
            {

                if (InternalMsgManager.instance.isPiggyConnect)
                {
                    OnOpenWifiSettingContainer();
                }
                else
                {
                    OpenWifiContainer();
                }
                // On Android this call comes after the branch, so when OpenWifiContainer ran a
                // scan has already been started and this starts another.
                PlatformTools.StartWifiScan();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer
                 && PlatformTools.IsLargeThanVersion11() != 1)
            {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("confirmconnect"), OTManager.Get("hasconnected"), (a) =>
                {
                    UICenterMasterManager.Instance.CloseMessageBox();
                    OnOpenWifiSettingContainer();
                }, OTManager.Get("cancel"), (a) =>
                {
                    UICenterMasterManager.Instance.CloseMessageBox();
                });
            }
        }

        /// <summary>
        /// Restarts a failed scan without rebuilding the blurred background: hides the retry
        /// controls, clears both handshake flags and restarts the 10-second timer and the dot
        /// animation.
        /// </summary>
        void OnReScanClick(GameObject o)
        {
            buttonReScan.SetActive(false);
            buttonWifiClose.SetActive(false);
            labelScanState.text = "[6ae5ff]" + OTManager.Get("scanning") + "[-]";

            PlatformTools.StartWifiScan();
            isWifiInfoSend = false;
            isIDSend = false;
            // Coroutines are started by name so that StopCoroutine with the same string can cancel
            // them from OnCloseWifiContainer or ScanCD.
            StartCoroutine("ScanCD");
            StartCoroutine("WordAnimate");
        }

        /// <summary>
        /// Shows the scan panel over a blurred copy of the screen and starts a fresh scan; a
        /// "PiggyFound" message or the close button ends it.
        /// </summary>
        void OpenWifiContainer()
        {
            BlurTextureMaker.Instance.MakeBlurBG(GameUtility.FindDeepChild<UITexture>(wifiContainer, "maskBlur"));
            wifiContainer.SetActive(true);
            buttonReScan.SetActive(false);
            buttonWifiClose.SetActive(false);
            labelScanState.text = "[6ae5ff]" + OTManager.Get("scanning") + "[-]";
            PlatformTools.StartWifiScan();
            isWifiInfoSend = false;
            isIDSend = false;
            StartCoroutine("ScanCD");
            StartCoroutine("WordAnimate");
        }

        /// <summary>
        /// Closing the scan panel also stops its timer and animation, so a late ScanCD can't write
        /// into a hidden panel.
        /// </summary>
        void OnCloseWifiContainer(GameObject o = null)
        {
            wifiContainer.SetActive(false);
            StopCoroutine("WordAnimate");
            StopCoroutine("ScanCD");
        }

        /// <summary>
        /// Resets the Wi-Fi form for a new attempt: clears the fail and connecting labels, shows
        /// Complete, hides Reset and allows SettingComplete to run again.
        /// </summary>
        void OnOpenWifiSettingContainer()
        {
            BlurTextureMaker.Instance.MakeBlurBG(GameUtility.FindDeepChild<UITexture>(wifiSettingContainer, "maskBlur"));
            wifiSettingContainer.SetActive(true);
            isWifiSettingComplete = false;
            labelFail.text = "";
            labelConnecting.text = "";
            buttonComplete.SetActive(true);
            buttonReset.SetActive(false);
        }

        /// <summary>
        /// Cancels the whole handshake chain and both watchers by name; stopping a name that isn't
        /// running has no effect, so this is also called after success and on lost connection.
        /// </summary>
        void OnCloseWifiSettingContainer(GameObject o = null)
        {
            wifiSettingContainer.SetActive(false);

            StopCoroutine("SendWifiSSID");
            StopCoroutine("SendWifiPwd");
            StopCoroutine("SendServerIP");
            StopCoroutine("SendAccId");
            StopCoroutine("SendTime");
            StopCoroutine("MaxTimeout");
            StopCoroutine("CheckPiggyOnline");
            StopCoroutine("ConnectingWordAnimate");
            labelConnecting.text = "";
        }

        /// <summary>
        /// Starts one Wi-Fi setup attempt: the SSID sender begins the chain, MaxTimeout and
        /// CheckPiggyOnline start the 20-second watch and the connecting animation runs; each is
        /// stopped before being started so that only one copy of it is running.
        /// </summary>
        void SettingComplete(GameObject o = null)
        {
            if (!isWifiSettingComplete)
            {
                isWifiInfoSend = false;
                isIDSend = false;

                Debuger.Log("complete click");
                StopCoroutine("SendWifiSSID");
                StartCoroutine("SendWifiSSID");

                StopCoroutine("MaxTimeout");
                StartCoroutine("MaxTimeout");

                StopCoroutine("CheckPiggyOnline");
                StartCoroutine("CheckPiggyOnline");

                StopCoroutine("ConnectingWordAnimate");
                StartCoroutine("ConnectingWordAnimate");

                isWifiSettingComplete = true;
            }
        }

        IEnumerator SendWifiInfo()
        {
            while (true)
            {
                PlatformTools.SendMsg(inputWifiAcc.value + "|" + inputWifiPwd.value);
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Builds the SSID frame as the hex prefix "5501", one length field and the hex of the
        /// encoded bytes, then resends it every second until OnMessage stops it on "AskWifiSSID".
        /// </summary>
        IEnumerator SendWifiSSID()
        {
            Debuger.Log("send ssid start");
            string hexStr = "";

            hexStr += "5501";
            byte[] data;


            // iOS selects the Chinese encoding by code page number 936 and other platforms by the
            // name "GB2312"; the length field counts encoded bytes, not characters.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                 data = System.Text.Encoding.GetEncoding(936).GetBytes(inputWifiAcc.value);
            }
            else
            {
                 data = System.Text.Encoding.GetEncoding("GB2312").GetBytes(inputWifiAcc.value);
            }
            // The length is written as uppercase hex with at least two digits: an SSID that
            // encodes to 10 bytes gives "0A", so the frame starts "55010A".
            hexStr += string.Format("{0:X2}", data.Length);
            hexStr += Utils.byteToHexStr(data);
            while (true)
            {
                PlatformTools.SendMsg(hexStr);
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Same frame layout as SendWifiSSID with prefix "5502" and the password as payload; the
        /// chain starts it on "AskWifiSSID" and stops it on "AskWifiPwd".
        /// </summary>
        IEnumerator SendWifiPwd()
        {
            Debuger.Log("send pwd start");
            string hexStr = "";
            hexStr += "5502";

            byte[] data;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                 data = System.Text.Encoding.GetEncoding(936).GetBytes(inputWifiPwd.value);
            }
            else
            {
                 data = System.Text.Encoding.GetEncoding("GB2312").GetBytes(inputWifiPwd.value);
            }

            hexStr += string.Format("{0:X2}", data.Length);
            hexStr += Utils.byteToHexStr(data);

            while (true)
            {
                PlatformTools.SendMsg(hexStr);
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Sends a fixed server frame chosen by HttpManager.Instance.isDebug, resending every
        /// second until "AskServerIP" arrives.
        /// </summary>
        IEnumerator SendServerIP()
        {
            Debuger.Log("send serverip start");
            string hexStr = "";
            if (HttpManager.Instance.isDebug)
            {
                hexStr += "550306C0A800BC9216";//本地服务器地址
            }
           else
            {
                hexStr += "550306CB00710A9216";//发界面服务器地址
            }

            while (true)
            {
                PlatformTools.SendMsg(hexStr);
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Sends the account id from GameData.useInfo.accid with prefix "5504" and the same
        /// length-plus-hex layout, until "AskAccID" arrives.
        /// </summary>
        IEnumerator SendAccId()
        {
            Debuger.Log("send accid start");
            string hexStr = "";

            hexStr += "5504";
            byte[] data;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                 data = System.Text.Encoding.GetEncoding(936).GetBytes(GameData.useInfo.accid);
            }
            else
            {
                 data = System.Text.Encoding.GetEncoding("GB2312").GetBytes(GameData.useInfo.accid);
            }
            hexStr += string.Format("{0:X2}", data.Length);
            hexStr += Utils.byteToHexStr(data);
            while (true)
            {
                PlatformTools.SendMsg(hexStr);
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Sends the phone's local time as prefix "5505", length "03" and three hex bytes for hour,
        /// minute and second.
        /// </summary>
        IEnumerator SendTime()
        {
            Debuger.Log("send time start");
            string hexStr = "";
            hexStr += "5505";
            hexStr += string.Format("{0:X2}", 3);
            // Each part is two uppercase hex digits: at 14:05:09 the tail is "0E0509", giving the
            // frame "5505030E0509"; the time is read once, so every resend carries the same value.
            hexStr += string.Format("{0:X2}", System.DateTime.Now.Hour) + string.Format("{0:X2}", System.DateTime.Now.Minute) + string.Format("{0:X2}", System.DateTime.Now.Second);
            while (true)
            {
                PlatformTools.SendMsg(hexStr);
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Success watcher for one attempt: counts down 20 seconds by frame time and ends early
        /// once the full handshake is done and the device reports wifiState 1.
        /// </summary>
        IEnumerator CheckPiggyOnline()
        {
            float time = MAX_TIMEOUT;

            while (time > 0)
            {
                // Success needs both flags from the AskAccID reply and wifiState 1 together; a
                // toast is shown and closing the panel stops the other coroutines, including this
                // one's siblings.
                if (isWifiInfoSend && isIDSend && GameData.piggybankInfo.wifiState == 1)
                {
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("tips_wifi_succ"), 1.5f);
                    OnCloseWifiSettingContainer();
                    break;
                }

                time -= Time.deltaTime;

                yield return 0;
            }

            // Without the full handshake and the device on line, the attempt has failed even if
            // the device already reported online: the form unlocks and offers Reset instead of
            // Complete.
            if (!(isWifiInfoSend && isIDSend && GameData.piggybankInfo.wifiState == 1))
            {
                isWifiSettingComplete = false;
                labelFail.text = OTManager.Get("wificonnectionfialed");
                StopCoroutine("ConnectingWordAnimate");
                labelConnecting.text = "";
                buttonReset.SetActive(true);
                buttonComplete.SetActive(false);
            }
        }

        /// <summary>
        /// Clears both inputs and swaps Reset back for Complete; o is the clicked Reset button,
        /// which hides itself, and isWifiSettingComplete was already cleared by CheckPiggyOnline.
        /// </summary>
        void ResetWifi(GameObject o = null)
        {
            inputWifiAcc.value = "";
            inputWifiPwd.value = "";
            buttonComplete.SetActive(true);
            o.SetActive(false);
            labelFail.text = "";
        }

        /// <summary>
        /// Adds the typed tag to the front of the list stored under "tag" with separator '|'; an
        /// empty input only closes the panel, and the new tag is not compared with existing ones.
        /// </summary>
        void AddTag(GameObject o = null)
        {
            if (inputTag.value != "")
            {
                // Stored tags are read back from PlayerPrefsX as a string array split on '|'.
                var tagArray = PlayerPrefsX.GetStringArray("tag", '|');

                // At 9 or more stored tags the list is capped at 9 by dropping the tail: tags
                // T1..T9 plus X become X, T1..T8.
                if (tagArray.Length >= 9)
                {
                    string[] newTagArray = new string[9];
                    for (int i = 0; i < newTagArray.Length; i++)
                    {
                        if (i >= 1)
                        {
                            newTagArray[i] = tagArray[i - 1];
                        }
                        else
                        {
                            newTagArray[i] = inputTag.value;
                        }
                    }
                    PlayerPrefsX.SetStringArray("tag", '|', newTagArray);
                    // "UpdataTag" is sent after saving so listeners read the new order from
                    // storage.
                    Facade.Instance.SendMessageCommand("UpdataTag");
                }
                else
                {
                    // Below 9 tags the array grows by one: tags A, B, C plus X become X, A, B, C.
                    string[] newTagArray = new string[tagArray.Length + 1];
                    for (int i = 0; i < newTagArray.Length; i++)
                    {
                        if (i >= 1)
                        {
                            newTagArray[i] = tagArray[i - 1];
                        }
                        else
                        {
                            newTagArray[i] = inputTag.value;
                        }
                    }
                    PlayerPrefsX.SetStringArray("tag", '|', newTagArray);
                    Facade.Instance.SendMessageCommand("UpdataTag");
                }
            }
            CloseTagInput();
        }

        void CloseTagInput(GameObject o = null)
        {
            tagContainer.SetActive(false);
        }

        /// <summary>
        /// 展示窗口
        /// </summary>
        /// <param name="contextData"></param>
        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);
            HttpManager.Instance.Ask_User_Data(GameData.useInfo.accid);

            HttpManager.Instance.Ask_Msg_Status(GameData.useInfo.accid);

            // Subscription happens on every show and is removed in HideWindow and OnDisable, so a
            // hidden window receives none of these messages.
            RegisterMessage(this, msgList);
            UpdateWindowData();
            ShowUntreatedMessages();
        }

        /// <summary>
        /// 隐藏窗口
        /// </summary>
        public override void HideWindow(Action action = null)
        {
            // Unsubscribes before the base hide so that no message reaches the window while it is
            // being hidden.
            RemoveMessage(this, msgList);
            base.HideWindow(action);
        }

        /// <summary>
        /// Also unsubscribes when the GameObject is disabled without going through HideWindow.
        /// </summary>
        private void OnDisable()
        {
            RemoveMessage(this, msgList);
        }

        /// <summary>
        /// Redraws balance and bound id from GameData; the Wi-Fi state label is cleared here and
        /// not refilled by this method.
        /// </summary>
        void UpdateWindowData()
        {
            labelBalance.text = OTManager.Get("balance") + ":" + GameData.piggybankInfo.balance.ToString() + OTManager.Get("yuan");
            if (ConfigData.LANGUAGE != Language.ZH_CN)
            {
                // Outside Simplified Chinese the currency word is pluralised with "s" for balances
                // above 1: 1 keeps the singular, 2 or 1.5 get "s".
                labelBalance.text += GameData.piggybankInfo.balance > 1 ? "s" : "";
            }
            labelPiggyId.text = "";
            labelPiggyWifiState.text = "";
            // An empty piggybankId means no device is bound, and the localized "notbind" text is
            // shown instead.
            if (GameData.useInfo.piggybankId != "")
            {
                labelPiggyId.text = GameData.useInfo.piggybankId;
            }
            else
            {
                labelPiggyId.text = OTManager.Get("notbind");
            }
        }

        /// <summary>
        /// Restarts the list fill by name so that two quick updates can't interleave two fills into
        /// the grid.
        /// </summary>
        void ShowUntreatedMessages()
        {
            StopCoroutine("FillMessageItems");
            StartCoroutine("FillMessageItems");
        }

        /// <summary>
        /// Rebuilds the message list: clears the grid, then adds one item per message that should
        /// be visible now, or a single empty placeholder.
        /// </summary>
        private IEnumerator FillMessageItems()
        {
            // Waits for the end of frame before touching the grid, so work from the current frame
            // is done first.
            yield return new WaitForEndOfFrame();

            for (int i = 0; i < grid.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so the loop can index children
                // safely and the old items stay until the next wait.
                Destroy(grid.GetChild(i).gameObject);
            }

            // Waits once more so the destroyed items are gone before Reposition lays out the
            // table.
            yield return new WaitForEndOfFrame();
            grid.GetComponent<UITable>().Reposition();
            var messageList = GameData.piggybankInfo.messages;
            bool isEmptyMsg = false;

            // An empty message list gets the placeholder at once; a non-empty list gets it only
            // when no message passes the filters below.
            if (messageList.Count == 0)
            {
                NGUITools.AddChild(grid.gameObject, emptyItemTemplete);
            }
            else
            {
                // isEmptyMsg starts true and any added item sets it false; types with no branch
                // here, such as Donate, add nothing.
                isEmptyMsg = true;
                for (int i = 0; i < messageList.Count; i++)
                {
                    if (messageList[i].type == PiggybankMsgType.Pay)
                    {
                        isEmptyMsg = false;
                        UIMessagePayItem item = NGUITools.AddChild(grid.gameObject, payItemTemplete).GetComponent<UIMessagePayItem>();
                        item.InitItem(messageList[i]);
                    }
                    else if (messageList[i].type == PiggybankMsgType.Get)
                    {
                        isEmptyMsg = false;
                        UIMessageGetItem item = NGUITools.AddChild(grid.gameObject, getItemTemplete).GetComponent<UIMessageGetItem>();
                        item.InitItem(messageList[i]);
                    }
                    else if (messageList[i].type == PiggybankMsgType.Appoint)
                    {
                        // An appointment is shown only once due: appointed time minus server time
                        // must be 0 or below, so one due 30 seconds ago appears and one due in 30
                        // seconds does not.
                        TimeSpan timeSpan = Utils.GetTime(GameData.piggybankInfo.messages[i].appointedTime.ToString()) - Utils.GetTime(HttpManager.Instance.serverTime.ToString());
                        if (timeSpan.TotalSeconds <= 0)//到时间了
                        {
                            isEmptyMsg = false;
                            UIMessagePromiseItem item = NGUITools.AddChild(grid.gameObject, promiseItemTemplete).GetComponent<UIMessagePromiseItem>();
                            item.InitItem(messageList[i]);
                        }
                    }
                    else if (messageList[i].type == PiggybankMsgType.Gesturepass)
                    {
                        isEmptyMsg = false;
                        UIMessageGestureItem item = NGUITools.AddChild(grid.gameObject, gestureItemTemplete).GetComponent<UIMessageGestureItem>();
                        item.InitItem(messageList[i]);
                    }
                }
                // Example: a list holding only one future appointment adds no item, so the
                // placeholder is added.
                if (isEmptyMsg)
                {
                    NGUITools.AddChild(grid.gameObject, emptyItemTemplete);
                }
            }
            grid.GetComponent<UITable>().Reposition();
        }

        /// <summary>
        /// Opens the tag picker over a blurred background and fills the nine slots from stored
        /// tags, seeding storage with GameData.tags the first time.
        /// </summary>
        private IEnumerator FillTagItem()
        {
            BlurTextureMaker.Instance.MakeBlurBG(GameUtility.FindDeepChild<UITexture>(tagContainer, "maskBlur"));
            tagContainer.SetActive(true);
            yield return new WaitForEndOfFrame();

            var tagArray = PlayerPrefsX.GetStringArray("tag", '|');
            // An empty stored array means no tags were saved yet; the defaults are written and
            // read back so the rest uses the stored form.
            if (tagArray.Length == 0)
            {
                PlayerPrefsX.SetStringArray("tag", '|', GameData.tags);
                tagArray = PlayerPrefsX.GetStringArray("tag", '|');
            }

            int index = 0;
            // Slots are filled in array order and the slots beyond the tag count are hidden by the
            // loop after this one.
            for (index = 0; index < tagArray.Length; index++)
            {
                var go = tagList[index];
                go.SetActive(true);
                go.GetComponentInChildren<UILabel>().text = tagArray[index];
                // The click handler captures tagArray by reference, so a pick changes that same
                // array before saving it.
                UIEventListener.Get(go).onClick = o =>
                {
                    Debug.Log("TagClick");

                    var tagStr = GameUtility.FindDeepChild<UILabel>(o, "Label").text;
                    // The clicked slot's label text finds the tag's position, and IndexOf returns
                    // the first match if a text appears twice.
                    int swapIndex = tagArray.ToList().IndexOf(tagStr);
                    var a = tagArray[swapIndex];
                    // Shifts the tags before the picked one down by one and puts the picked tag
                    // first: A, B, C, D with C picked becomes A, A, B, D, then C, A, B, D.
                    Array.Copy(tagArray, 0, tagArray, 1, swapIndex);
                    tagArray[0] = a;
                    PlayerPrefsX.SetStringArray("tag", '|', tagArray);
                    Facade.Instance.SendMessageCommand("UpdataTag");
                    tagContainer.SetActive(false);
                };
            }
            for (; index < tagList.Count; index++)
            {
                tagList[index].SetActive(false);
            }
        }

        /// <summary>
        /// Handshake timeout: counts up to 20 seconds by frame time and stops early once the
        /// AskAccID reply has set both flags.
        /// </summary>
        IEnumerator MaxTimeout()
        {
            float time = 0f;
            while (time < MAX_TIMEOUT)
            {
                if (isWifiInfoSend && isIDSend)
                {
                    break;
                }
                time += Time.deltaTime;
                yield return 0;
            }
            // Only an unfinished handshake shows the timeout toast; on Android the Wi-Fi
            // connection is also dropped, on iOS only the toast shows and only when
            // IsLargeThanVersion11 doesn't return 1.
            if (!(isWifiInfoSend && isIDSend))
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("timeout"), 1.5f);
                    PlatformTools.DisconnectWifi();
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer
                    && PlatformTools.IsLargeThanVersion11() != 1)
                {
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("timeout"), 1.5f);
                }
            }
        }

        /// <summary>
        /// Handles the messages named in msgList: data refreshes, list layout, tag picker, scan
        /// results, confirmation toasts and each step of the device handshake.
        /// </summary>
        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "Data_Change":
                    HttpManager.Instance.Ask_User_Data(GameData.useInfo.accid);
                    break;
                case "PiggybankInfoUpdate":
                    UpdateWindowData();
                    break;
                case "UserInfoUpdate":
                    ShowUntreatedMessages();
                    UpdateWindowData();
                    break;
                case "MessageListReposition":
                    grid.GetComponent<UITable>().Reposition();
                    break;
                case "AddTag":
                    // "AddTag" opens the tag picker; FillTagItem runs as a coroutine because it
                    // waits one frame after showing the panel.
                    StartCoroutine("FillTagItem");
                    break;
                case "PiggyFound":
                    // Finding the device ends the scan and moves straight to the Wi-Fi form.
                    OnCloseWifiContainer();
                    OnOpenWifiSettingContainer();
                    break;
                case "LostPiggyConnect":
                    // A lost device connection ends every step: both panels close, which also
                    // stops all handshake coroutines and the watchers.
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("notconnect"), 1.5f);
                    StopCoroutine("SendWifiInfo");
                    StopCoroutine("SendAccId");
                    OnCloseWifiContainer();
                    OnCloseWifiSettingContainer();
                    break;
                case "MsgConfirmSucc":
                    // The body must be an object array holding the message type and an int result;
                    // result 1 shows the type's own success toast, 2 shows the reject toast, and
                    // any other value shows nothing.
                    object[] _datas = (object[])message.Body;
                    PiggybankMsgType type = (PiggybankMsgType)_datas[0];
                    int result = (int)_datas[1];
                    switch (type)
                    {
                        case PiggybankMsgType.Pay:
                            if (result == 1)
                            {
                                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("paymoneysucc"), 1f);
                            }
                            else if (result == 2)
                            {
                                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("rejectsucc"), 1f);
                            }
                            break;
                        case PiggybankMsgType.Get:
                            if (result == 1)
                            {
                                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("getmoneysucc"), 1f);
                            }
                            else if (result == 2)
                            {
                                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("rejectsucc"), 1f);
                            }
                            break;
                        case PiggybankMsgType.Appoint:
                            if (result == 1)
                            {
                                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("agreementsucc"), 1f);
                            }
                            else if (result == 2)
                            {
                                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("rejectsucc"), 1f);
                            }
                            break;
                        case PiggybankMsgType.Donate:
                            break;
                    }

                    break;
                // Each Ask* reply confirms the previous frame: the current sender stops and the
                // next starts, in the order SSID, password, server, account id, time.
                case "AskWifiSSID":
                    Debuger.Log("send ssid end");

                    StopCoroutine("SendWifiSSID");
                    StopCoroutine("SendWifiPwd");
                    StartCoroutine("SendWifiPwd");
                    break;
                case "AskWifiPwd":
                    Debuger.Log("send pwd end");
                    StopCoroutine("SendWifiPwd");
                    StopCoroutine("SendServerIP");
                    StartCoroutine("SendServerIP");
                    break;
                case "AskServerIP":
                    Debuger.Log("send serverid end ");
                    StopCoroutine("SendServerIP");
                    StopCoroutine("SendAccId");
                    StartCoroutine("SendAccId");
                    break;
                // The account id reply is where both handshake flags are set, which ends
                // MaxTimeout and lets CheckPiggyOnline finish once wifiState is 1.
                case "AskAccID":
                    Debuger.Log("send accid end");
                    isWifiInfoSend = true;
                    isIDSend = true;

                    StopCoroutine("SendAccId");
                    StopCoroutine("SendTime");
                    StartCoroutine("SendTime");
                    break;
                // The time reply ends the chain; the phone then leaves the device's Wi-Fi network.
                case "AskTime":
                    StopCoroutine("SendTime");
                    PlatformTools.DisconnectWifi();
                    break;
                // A failed UDP send aborts the attempt: the form closes, its coroutines stop and a
                // failure toast is shown.
                case "SendUdpFail":
                    OnCloseWifiSettingContainer();
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("tips_setwififail"), 1.5f);
                    break;
                case "RefreshMultiLocalize":
                    UpdateWindowData();
                    break;
            }
        }

        void ShowBoundContainer()
        {
        }
    }
}
