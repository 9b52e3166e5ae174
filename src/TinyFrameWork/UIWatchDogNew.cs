/*
 * Implements the watch schedule and picture browser window. The schedule has two modes: "PERIOD",
 * with a full start and end date-time, and "EVERY_DAY", with a daily start and end hour and
 * minute. Clicking a time field opens the time picker window with a TimeType, and the picker
 * answers with a "TimePickEvent" message that fills the matching fields. The switch button either
 * sends the schedule to HttpManager or turns watching off. Picture pages live in an NGUI
 * wrap-content scroll view: pages are requested by number, and each "GetPictureListSucc" reply
 * renders the page item with the same name through PictureItem. The remote button asks for live
 * video, which opens once "LiveControlSucc" confirms PLAY.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
namespace TinyFrameWork
{
    public class UIWatchDogNew : UIWindowBase
    {
        private GameObject btnSwitch;
        private GameObject btnBack;
        private GameObject btnRemote;
        private UICenterOnChild picCOC;
        private UIWrapContent picWrap;
        public GameObject dayTemplete;
        private GameObject lblWatching;
        private GameObject previewPan;


        /// <summary>
        /// Clicking either container switches the schedule mode; the "select" child of each marks
        /// which mode is active.
        /// </summary>
        private GameObject periodCon, periodSelect;
        private GameObject everyCon, everySelect;

        /// <summary>
        /// The f_ inputs hold the period start and the b_ inputs the period end, under periodCon.
        /// The u_ and d_ inputs hold the daily start and end, under everyCon. This grouping follows
        /// the pickers their clicks open and the fields that TimePickEvent fills.
        /// </summary>
        private UIInput f_y;
        private UIInput f_M;
        private UIInput f_d;
        private UIInput f_h;
        private UIInput f_m;
        private UIInput b_y;
        private UIInput b_M;
        private UIInput b_d;
        private UIInput b_h;
        private UIInput b_m;
        private UIInput u_h;
        private UIInput u_m;
        private UIInput d_h;
        private UIInput d_m;
        /// <summary>
        /// Zero-based page index; the server's page numbers are one-based, so requests pass
        /// currentPage + 1.
        /// </summary>
        private int currentPage = 0;

        /// <summary>
        /// Stops repeated PLAY confirmations from opening the video again while it is already open;
        /// reset on each show.
        /// </summary>
        private bool isVideoOpen = false;

        /// <summary>
        /// Either "PERIOD" or "EVERY_DAY"; this exact string is sent as the type in
        /// SetWatchdogTime.
        /// </summary>
        private string currentTimeType = "PERIOD";
        List<string> messageList = new List<string>
        {
            "GetWatchTimeSucc",
            "GetWatchStatusSucc",
            "GetPictureListSucc",
            "PicPreview",
            "TimePickEvent",
            "LiveControlSucc",
          
        };
        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_WatchDog;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnBack = GameUtility.FindDeepChild(gameObject, "OperationPan/ButtonBack").gameObject;
            btnSwitch = GameUtility.FindDeepChild(gameObject, "OperationPan/ButtonSwitch").gameObject;
            btnRemote = GameUtility.FindDeepChild(gameObject, "OperationPan/ButtonRemote").gameObject;
            btnBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;
            picCOC = GameUtility.FindDeepChild<UICenterOnChild>(gameObject, "OperationPan/PicContainer/ScrollView/Grid");
            picWrap = GameUtility.FindDeepChild<UIWrapContent>(gameObject, "OperationPan/PicContainer/ScrollView/Grid");
            lblWatching = GameUtility.FindDeepChild(gameObject, "lblWatching").gameObject;
            previewPan = GameUtility.FindDeepChild(gameObject, "OperationPan/previewPan").gameObject;

            periodCon = GameUtility.FindDeepChild(gameObject, "OperationPan/PeriodContainer/").gameObject;
            everyCon = GameUtility.FindDeepChild(gameObject, "OperationPan/EveryContainer/").gameObject;
            periodSelect = GameUtility.FindDeepChild(periodCon, "select").gameObject;
            everySelect = GameUtility.FindDeepChild(everyCon, "select").gameObject;

            f_y = GameUtility.FindDeepChild<UIInput>(periodCon, "f_y");
            f_M = GameUtility.FindDeepChild<UIInput>(periodCon, "f_M");
            f_d = GameUtility.FindDeepChild<UIInput>(periodCon, "f_d");
            f_h = GameUtility.FindDeepChild<UIInput>(periodCon, "f_h");
            f_m = GameUtility.FindDeepChild<UIInput>(periodCon, "f_m");
            b_y = GameUtility.FindDeepChild<UIInput>(periodCon, "b_y");
            b_M = GameUtility.FindDeepChild<UIInput>(periodCon, "b_M");
            b_d = GameUtility.FindDeepChild<UIInput>(periodCon, "b_d");
            b_h = GameUtility.FindDeepChild<UIInput>(periodCon, "b_h");
            b_m = GameUtility.FindDeepChild<UIInput>(periodCon, "b_m");
            u_h = GameUtility.FindDeepChild<UIInput>(everyCon, "u_h");
            u_m = GameUtility.FindDeepChild<UIInput>(everyCon, "u_m");
            d_h = GameUtility.FindDeepChild<UIInput>(everyCon, "d_h");
            d_m = GameUtility.FindDeepChild<UIInput>(everyCon, "d_m");

            // The centering and wrapping components sit on the same Grid. Whenever the wrap
            // content repositions an item, UpdatePicItem renames it and requests that page.
            picCOC.onCenter = PicOnCenter;
            picWrap.onInitializeItem += UpdatePicItem;

            UIEventListener.Get(f_y.gameObject).onClick = ShowPeriodTimePick;
            UIEventListener.Get(f_M.gameObject).onClick = ShowPeriodTimePick;
            UIEventListener.Get(f_d.gameObject).onClick = ShowPeriodTimePick;
            UIEventListener.Get(f_h.gameObject).onClick = ShowPeriodTimePick;
            UIEventListener.Get(f_m.gameObject).onClick = ShowPeriodTimePick;
            UIEventListener.Get(b_y.gameObject).onClick = ShowPeriodEndTimePick;
            UIEventListener.Get(b_M.gameObject).onClick = ShowPeriodEndTimePick;
            UIEventListener.Get(b_d.gameObject).onClick = ShowPeriodEndTimePick;
            UIEventListener.Get(b_h.gameObject).onClick = ShowPeriodEndTimePick;
            UIEventListener.Get(b_m.gameObject).onClick = ShowPeriodEndTimePick;
            UIEventListener.Get(u_h.gameObject).onClick = ShowEveryTimePick;
            UIEventListener.Get(u_m.gameObject).onClick = ShowEveryTimePick;
            UIEventListener.Get(d_h.gameObject).onClick = ShowEveryEndTimePick;
            UIEventListener.Get(d_m.gameObject).onClick = ShowEveryEndTimePick;
            UIEventListener.Get(btnRemote).onClick = OpenVideo;


            // With target and methodName set, NGUI resolves onPickClick's two parameters, which
            // are then filled with the one-based slot number and the child object. The method name
            // string must stay in step with onPickClick.
            for (int i = 0; i < GameData.PIC_PAGE_SIZE; i++)
            {
                var picture = GameUtility.FindDeepChild(gameObject, "OperationPan/picGrid").GetChild(i).gameObject;
                EventDelegate pickDelegate = new EventDelegate();
                pickDelegate.target = this;
                pickDelegate.methodName = "onPickClick";
                pickDelegate.parameters[0].value = i + 1;
                pickDelegate.parameters[1].value = picture;
                EventDelegate.Set(picture.GetComponent<UIButton>().onClick, pickDelegate);
            }

            UIEventListener.Get(btnSwitch).onClick = SwitchWatchDog;
            UIEventListener.Get(btnBack).onClick = BackWindow;
            UIEventListener.Get(periodCon).onClick = SwitchTimeType;
            UIEventListener.Get(everyCon).onClick = SwitchTimeType;

        }
        /// <summary>
        /// Only sends the PLAY command; the video itself is opened when the "LiveControlSucc" reply
        /// arrives.
        /// </summary>
        public void OpenVideo(GameObject btn)
        {
            HttpManager.Instance.LiveControl("PLAY");
        }

        public void PicOnCenter(GameObject centerObj)
        {
            if (centerObj == null)
            {
                return;
            }
            Debuger.Log("pic on center" + centerObj.name);

        }

        /// <summary>
        /// All four picker openers differ only in the TimeType they pass. The picker echoes that
        /// type back in TimePickEvent, which is how OnMessage knows which field group to fill.
        /// </summary>
        public void ShowPeriodTimePick(GameObject btn)
        {
            Debuger.Log("periaod click" + btn.name);
            ShowWindowData data = new ShowWindowData();
            ContextTimePicker ctp = new ContextTimePicker();
            ctp.timeType = (int)TimeType.StartTime;
            data.contextData = ctp;

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_TimePicker, data);
        }
        public void ShowPeriodEndTimePick(GameObject btn)
        {
            Debuger.Log("periaod click" + btn.name);
            ShowWindowData data = new ShowWindowData();
            ContextTimePicker ctp = new ContextTimePicker();
            ctp.timeType = (int)TimeType.EndTime;
            data.contextData = ctp;

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_TimePicker, data);
        }
        public void ShowEveryTimePick(GameObject btn)
        {
            Debuger.Log("every click" + btn.name);
            ShowWindowData data = new ShowWindowData();
            ContextTimePicker ctp = new ContextTimePicker();
            ctp.timeType = (int)TimeType.BeginTime;
            data.contextData = ctp;

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_TimePicker, data);
        }
        public void ShowEveryEndTimePick(GameObject btn)
        {
            Debuger.Log("every click" + btn.name);
            ShowWindowData data = new ShowWindowData();
            ContextTimePicker ctp = new ContextTimePicker();
            ctp.timeType = (int)TimeType.StopTime;
            data.contextData = ctp;

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_TimePicker, data);
        }




        /// <summary>
        /// realIndex can be negative when the list scrolls past its start, so it is folded into
        /// 0..totalPages-1. With totalPages 5: realIndex 7 gives 2, realIndex -1 gives 4 + 0 = 4,
        /// and realIndex -3 gives 4 + (-2) = 2, because C# % keeps the sign of the dividend. The
        /// item is renamed to its page index so UpdatePicture can find it, and that page is then
        /// requested. Nothing happens when totalPages is 0.
        /// </summary>
        public void UpdatePicItem(GameObject go, int index, int realIndex)
        {
            Debug.LogFormat("go.name =={0},index =={1},realdIndex={2}", go.name, index, realIndex);
            if (GameData.totalPages != 0)
            {
                Debuger.Log(" " + realIndex % GameData.totalPages);
            }
            if (go == null)
            {
                return;
            }


            if (GameData.totalPages > 0)
            {
                if (realIndex < 0)
                {
                    currentPage = GameData.totalPages - 1 + ((realIndex + 1) % GameData.totalPages);
                }
                else
                {
                    currentPage = realIndex % GameData.totalPages;
                }

                go.name = currentPage.ToString();

                HttpManager.Instance.GetPictureList(currentPage + 1, GameData.PIC_PAGE_SIZE);
            }
        }
        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();

            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;

        }


        /// <summary>
        /// Messages are registered before any request is sent, so replies are not missed. Defaults
        /// and the picture list are set up first. Pages 1–3 are requested straight away, and the
        /// saved schedule and status are fetched last; their replies overwrite the defaults.
        /// </summary>
        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);

            RegisterMessage(this, messageList);

            InitPicList();
            InitWatchTime();
            currentPage = 0;
            isVideoOpen = false;


            HttpManager.Instance.GetPictureList(currentPage + 1, GameData.PIC_PAGE_SIZE);
            HttpManager.Instance.GetPictureList(currentPage + 2, GameData.PIC_PAGE_SIZE);
            HttpManager.Instance.GetPictureList(currentPage + 3, GameData.PIC_PAGE_SIZE);

            // Centers the scroll view on its first child half a second after the window is shown.
            StartCoroutine(GameUtility.DelayToInvokeDo(() => { picCOC.CenterOn(picCOC.transform.GetChild(0)); }, 0.5f));

            HttpManager.Instance.GetWatchdogTime();
            HttpManager.Instance.GetWatchdogStatus();
            previewPan.SetActive(false);
        }

        /// <summary>
        /// Resets to PERIOD mode and fills every field with the current local time. UpdateWatchTime
        /// replaces these values if the server returns a saved schedule.
        /// </summary>
        void InitWatchTime()
        {
            ChangeTimeType();
            b_y.value = System.DateTime.Now.Year.ToString();
            f_y.value = System.DateTime.Now.Year.ToString();
            b_M.value = System.DateTime.Now.Month.ToString();
            f_M.value = System.DateTime.Now.Month.ToString();
            b_d.value = System.DateTime.Now.Day.ToString();
            f_d.value = System.DateTime.Now.Day.ToString();
            b_h.value = System.DateTime.Now.Hour.ToString();
            f_h.value = System.DateTime.Now.Hour.ToString();
            b_m.value = System.DateTime.Now.Minute.ToString();
            f_m.value = System.DateTime.Now.Minute.ToString();
            u_h.value = System.DateTime.Now.Hour.ToString();
            u_m.value = System.DateTime.Now.Minute.ToString();
            d_h.value = System.DateTime.Now.Hour.ToString();
            d_m.value = System.DateTime.Now.Minute.ToString();
        }

        /// <summary>
        /// Decided by the clicked object's name: only an object named exactly "EveryContainer"
        /// selects daily mode, and anything else selects period.
        /// </summary>
        void SwitchTimeType(GameObject o)
        {
            if (o.name == "EveryContainer")
            {
                ChangeTimeType(1);
            }
            else
            {
                ChangeTimeType(0);
            }
        }

        /// <summary>
        /// 0, the default, selects period mode; any other value selects daily mode. The select
        /// markers and currentTimeType are always changed together.
        /// </summary>
        void ChangeTimeType(int type = 0)
        {
            if (type == 0)
            {
                periodSelect.SetActive(true);
                everySelect.SetActive(false);
                currentTimeType = "PERIOD";
            }
            else
            {
                periodSelect.SetActive(false);
                everySelect.SetActive(true);
                currentTimeType = "EVERY_DAY";
            }

        }
        /// <summary>
        /// Makes the number of active children equal GameData.totalPages. Existing children past
        /// that count are hidden, and missing ones are cloned from child 0. For example, with 3
        /// children and 5 pages, children 0–2 are shown and two clones are added for indices 3 and
        /// 4. Every active item is named by its index, which UpdatePicture relies on. Cloning needs
        /// child 0 to exist.
        /// </summary>
        void InitPicList()
        {

            int childCount = picCOC.transform.childCount;
            int totalPage = GameData.totalPages;
            int max = Mathf.Max(childCount, totalPage);
            for (int i = 0; i < max; i++)
            {
                GameObject tempGO = null;
                if (i < childCount)
                {
                    tempGO = picCOC.transform.GetChild(i).gameObject;
                    if (i >= totalPage)
                    {
                        tempGO.SetActive(false);
                        continue;
                    }
                }
                else
                {
                    if (i >= totalPage)
                    {
                        break;
                    }
                    else
                    {
                        tempGO = GameObject.Instantiate(picCOC.transform.GetChild(0).gameObject);
                        Debuger.Log("element+" + tempGO.name + "i" + i);
                        tempGO.transform.parent = picCOC.transform;
                        tempGO.transform.localScale = Vector3.one;
                        // Clones are placed itemSize apart along negative x, at the slot their
                        // index would occupy.
                        tempGO.transform.localPosition = new Vector3(0 - picCOC.transform.GetComponent<UIWrapContent>().itemSize * i, 0, 0);

                    }
                }
                tempGO.SetActive(true);
                tempGO.name = "" + i;

            }
        }

        void SwitchWatchDog(GameObject o)
        {
            // Status 0 means watching is off, so the switch sends the schedule, which turns it on
            // once accepted; any other status turns it off.
            if (GameData.watchStatus == 0)
            {
                Debuger.Log("xxxxxxxxxxcurrent timeType" + currentTimeType);

                if (currentTimeType == "PERIOD")
                {
                    // Joining the fields and reparsing normalises them to "yyyy-MM-dd HH:mm"; for
                    // example, month "3" and minute "7" become "03" and "07". DateTime.Parse
                    // throws if the fields do not form a valid date and time.
                    string fromTime = f_y.value + "-" + f_M.value + "-" + f_d.value + " " + f_h.value + ":" + f_m.value;
                    Debuger.Log("xxxxxxxxxx" + fromTime);
                    fromTime = DateTime.Parse(fromTime).ToString("yyyy-MM-dd HH:mm");
                    Debuger.Log("xxxxxxxxxx" + fromTime);

                    string endTime = b_y.value + "-" + b_M.value + "-" + b_d.value + " " + b_h.value + ":" + b_m.value;
                    endTime = DateTime.Parse(endTime).ToString("yyyy-MM-dd HH:mm");
                    HttpManager.Instance.SetWatchdogTime(currentTimeType, fromTime, endTime);

                }
                else
                {
                    // Daily mode needs only hour and minute; today's date is used just so DateTime
                    // can format "HH:mm". int.Parse throws on non-numeric text, and the DateTime
                    // constructor throws on an hour above 23 or a minute above 59.
                    string upTime = u_h.value + ":" + u_m.value;
                    string downTime = d_h.value + ":" + d_m.value;
                    DateTime tempUpTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(u_h.value), int.Parse(u_m.value), 0);
                    DateTime tempDownTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, int.Parse(d_h.value), int.Parse(d_m.value), 0);
                    upTime = tempUpTime.ToString("HH:mm");
                    downTime = tempDownTime.ToString("HH:mm");
                    HttpManager.Instance.SetWatchdogTime(currentTimeType, upTime, downTime);
                }
            }
            else
            {
                Debuger.Log("Close WatchDog");

                // Any non-zero status is treated as on, and the switch sends status 0.
                HttpManager.Instance.SetWatchdogStatus(0);
            }
        }
        void OpenWatchDog(GameObject o)
        {

        }

        /// <summary>
        /// Target of the delegates built in InitWindowOnAwake, receiving the one-based slot number
        /// and the clicked object; it only logs them.
        /// </summary>
        public void onPickClick(int id, GameObject pic)
        {
            Debuger.Log("onPickClick" + id + pic.name);
        }
        void UpdateHour()
        {
        }

        /// <summary>
        /// Runs on "GetWatchTimeSucc". Any timeType other than "EVERY_DAY" is shown as period mode.
        /// Fields are overwritten only when both the begin and end strings are non-empty; otherwise
        /// the defaults from InitWatchTime stay.
        /// </summary>
        void UpdateWatchTime()
        {
            if (GameData.timeType == "EVERY_DAY")
            {
                ChangeTimeType(1);
                if (!System.String.IsNullOrEmpty(GameData.watchBeginTime) && !System.String.IsNullOrEmpty(GameData.watchEndTime))
                {
                    var start = System.DateTime.Parse(GameData.watchBeginTime);
                    var end = System.DateTime.Parse(GameData.watchEndTime);
                    u_h.value = start.Hour.ToString();
                    u_m.value = start.Minute.ToString();
                    d_h.value = end.Hour.ToString();
                    d_m.value = end.Minute.ToString();
                }
            }
            else
            {
                ChangeTimeType(0);
                if (!System.String.IsNullOrEmpty(GameData.watchBeginTime) && !System.String.IsNullOrEmpty(GameData.watchEndTime))
                {
                    var start = System.DateTime.Parse(GameData.watchBeginTime);
                    var end = System.DateTime.Parse(GameData.watchEndTime);
                    f_y.value = start.Year.ToString();
                    f_M.value = start.Month.ToString();
                    f_d.value = start.Day.ToString();
                    f_h.value = start.Hour.ToString();
                    f_m.value = start.Minute.ToString();
                    b_y.value = end.Year.ToString();
                    b_M.value = end.Month.ToString();
                    b_d.value = end.Day.ToString();
                    b_h.value = end.Hour.ToString();
                    b_m.value = end.Minute.ToString();
                }

            }


        }
        /// <summary>
        /// Status 1 shows the watching label and one switch sprite; every other status hides the
        /// label and shows the other sprite.
        /// </summary>
        void UpdateBtnStatus()
        {
            if (GameData.watchStatus == 1)
            {
                btnSwitch.GetComponentInChildren<UISprite>().spriteName = "3-2-guanbi@2x";
                lblWatching.SetActive(true);
            }
            else
            {
                btnSwitch.GetComponentInChildren<UISprite>().spriteName = "3-2-kaiqi@2x";
                lblWatching.SetActive(false);
            }
        }

        /// <summary>
        /// pageNum is one-based, while items are named by their zero-based index, so page 3 is
        /// looked up as child "2". If no child has that name, the Grid object itself is checked for
        /// a PictureItem.
        /// </summary>
        void UpdatePicture(int pageNum)
        {
            Debuger.Log("UpdatePicture" + pageNum);

            GameObject pic = picCOC.gameObject;
            if (pic.transform.Find((pageNum - 1).ToString()) != null)
                pic = (pic.transform.Find((pageNum - 1).ToString()).gameObject);
            if (pic != null)
            {


                var tempPic = pic.GetComponent<PictureItem>();
                if (tempPic != null)
                {
                    tempPic.Init(pageNum);
                    tempPic.UpdateItem();

                }

            }

        }

        /// <summary>
        /// The object passed in is reparented into the preview panel, stretched with UIFillScreen,
        /// and scaled from zero to full size over 0.5 s. Clicking it destroys that object and hides
        /// the panel.
        /// </summary>
        void ShowPicPreView(GameObject pic)
        {
            previewPan.SetActive(true);
            previewPan.transform.localScale = Vector3.zero;
            pic.transform.parent = previewPan.transform;
            pic.AddComponent<UIFillScreen>();

            pic.transform.localPosition = Vector3.zero;
            TweenScale.Begin(previewPan.gameObject, 0.5f, Vector3.one);

            UIEventListener.Get(pic).onClick = delegate (GameObject picture) {
                GameObject.Destroy(picture);
                previewPan.SetActive(false);
            };

        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "GetWatchTimeSucc":
                    {
                        UpdateHour();
                        UpdateWatchTime();
                        break;
                    }
                case "GetWatchStatusSucc":
                    {
                        UpdateBtnStatus();
                        break;
                    }
                case "GetPictureListSucc":
                    {
                        // The body is the one-based page number. InitPicList runs first so the
                        // item named for that page exists before UpdatePicture looks it up.
                        int pageNum = (int)message.Body;
                        InitPicList();
                        UpdatePicture(pageNum);
                        break;
                    }
                case "PicPreview":
                    {
                        GameObject pic = (GameObject)message.Body;
                        ShowPicPreView(pic);
                        break;
                    }

                case "TimePickEvent":
                    {
                        // The body is an object array of type, year, month, day, hour and minute;
                        // the two daily types use only indices 4 and 5.
                        object[] info = (object[])(message.Body);

                        int type = int.Parse(info[0].ToString());
                        if (type == (int)TimeType.StartTime)
                        {
                            f_y.value = info[1].ToString();
                            f_M.value = info[2].ToString();
                            f_d.value = info[3].ToString();
                            f_h.value = info[4].ToString();
                            f_m.value = info[5].ToString();
                        }
                        else if (type == (int)TimeType.EndTime)
                        {
                            b_y.value = info[1].ToString();
                            b_M.value = info[2].ToString();
                            b_d.value = info[3].ToString();
                            b_h.value = info[4].ToString();
                            b_m.value = info[5].ToString();
                        }
                        else if (type == (int)TimeType.BeginTime)
                        {
                            u_h.value = info[4].ToString();
                            u_m.value = info[5].ToString();
                        }
                        else if (type == (int)TimeType.StopTime)
                        {
                            d_h.value = info[4].ToString();
                            d_m.value = info[5].ToString();
                        }
                        break;
                    }
                case "LiveControlSucc":
                    {

                        // The body is the confirmed command. The first PLAY opens the video
                        // through InternalMsgManager and requests the accompany type; further
                        // PLAYs are ignored while isVideoOpen is true, and any other command
                        // clears the flag.
                        string result = (string)message.Body;
                        Debuger.Log("current status is" + isVideoOpen.ToString());
                        if (result == "PLAY")
                        {
                            if (!isVideoOpen)
                            {
                                InternalMsgManager.instance.OpenVideo(1);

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
        /// Unsubscribes so replies that arrive after the window is hidden are not handled.
        /// </summary>
        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }
    }
}
