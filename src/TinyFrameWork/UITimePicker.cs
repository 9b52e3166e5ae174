/*
 * Implements a pop-up date and time picker built from five NGUI centre-on-child wheels for year,
 * month, day, hour and minute. Awake fills each wheel with rows named by their value, reusing
 * existing children and cloning child 0 for the rest. The day wheel is rebuilt whenever the
 * centred year or month changes. ShowWindow reads the time type from its context, shows or hides
 * the date columns and centres every wheel on the current time after a delay. OK reads the centred
 * rows' names, sends them with the time type as a TimePickEvent message command and closes the
 * window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public class UITimePicker : UIWindowBase
    {
        private GameObject buttonOK;


        /// <summary>
        /// Each wheel sits on the Wrap object of its column. Wrap's grandparent is the column
        /// container that ShowWindow switches on or off.
        /// </summary>
        private UICenterOnChild yearCOC;
        private UICenterOnChild monthCOC;
        private UICenterOnChild dayCOC;
        private UICenterOnChild hourCOC;
        private UICenterOnChild minCOC;



        private UIGrid mGrid;
        private bool isShowPwd;

        private string[] wifiAccArr;
        /// <summary>
        /// Holds the timeType from the last show's context. It decides which columns are visible
        /// and leads the confirm payload.
        /// </summary>
        private int curTimeType;

        /// <summary>
        /// ShowWindow registers this list and OnDisable removes it.
        /// </summary>
        private List<string> msgList = new List<string>() { "RegisterSucc" };
        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_TimePicker;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            buttonOK = GameUtility.FindDeepChild(this.gameObject, "ButtonOK").gameObject;

            mGrid = GameUtility.FindDeepChild<UIGrid>(gameObject, "Grid");

            yearCOC = GameUtility.FindDeepChild<UICenterOnChild>(mGrid.transform.gameObject, "YearContainer/ScrollView/Wrap");
            monthCOC = GameUtility.FindDeepChild<UICenterOnChild>(mGrid.transform.gameObject, "MonthContainer/ScrollView/Wrap");
            dayCOC = GameUtility.FindDeepChild<UICenterOnChild>(mGrid.transform.gameObject, "DayContainer/ScrollView/Wrap");
            hourCOC = GameUtility.FindDeepChild<UICenterOnChild>(mGrid.transform.gameObject, "HourContainer/ScrollView/Wrap");
            minCOC = GameUtility.FindDeepChild<UICenterOnChild>(mGrid.transform.gameObject, "MinContainer/ScrollView/Wrap");
            


            UIEventListener.Get(buttonOK).onClick = OnConfirmClick;

            // Only year and month changes rebuild the day wheel. The other handlers just log.
            yearCOC.onCenter += YearOnCenter;
            monthCOC.onCenter += MonthOnCenter;
            dayCOC.onCenter += DayOnCenter;
            hourCOC.onCenter += HourOnCenter;
            minCOC.onCenter += MinOnCenter;

            // The counts are taken before any cloning, so in each loop rows below the count reuse
            // existing children and the rest are cloned.
            var yearChildCount = yearCOC.transform.childCount;
            var monthChildCount = monthCOC.transform.childCount;
            var dayChildCount = dayCOC.transform.childCount;
            var hourChildCount = hourCOC.transform.childCount;
            var minChildCount = minCOC.transform.childCount;

            //年份
            for (int i = 0; i < 10; i++)
            {
                // Builds ten year rows for 2020 through 2029. A clone copies child 0, is parented
                // to the wheel and placed itemSize*i below the first row: with itemSize 60, row 4
                // sits at y = -240.
                GameObject element = null;
                if (i < yearChildCount)
                {
                    element = yearCOC.transform.GetChild(i).gameObject;


                }
                else
                {
                    element = UnityEngine.Object.Instantiate(yearCOC.transform.GetChild(0).gameObject);
                    // Assigning transform.parent keeps the world transform, so scale and local
                    // position are reset right after.
                    element.transform.parent = yearCOC.transform;
                    element.transform.localScale = Vector3.one;
                    element.transform.localPosition = new Vector3(0, 0 - yearCOC.transform.GetComponent<UIWrapContent>().itemSize * i, 0);

                }
                // Each row's name is its value. The centred row's name is later parsed or sent as
                // the selection, so names must stay plain numbers.
                element.name = $"{2020 + i}";
                element.GetComponentInChildren<UILabel>().text = $"{element.name}";
                
            }


            //月份
            for (int i = 0; i < 12; i++)
            {
                GameObject element = null;
                if (i < monthChildCount)
                {
                    element = monthCOC.transform.GetChild(i).gameObject;


                }
                else
                {
                    element = UnityEngine.Object.Instantiate(monthCOC.transform.GetChild(0).gameObject);
                    element.transform.parent = monthCOC.transform;
                    element.transform.localScale = Vector3.one;
                    element.transform.localPosition = new Vector3(0, 0 - monthCOC.transform.GetComponent<UIWrapContent>().itemSize * i, 0);

                }
                // Months run 1 to 12, so a month's row index is the month minus one, as InitStatus
                // expects.
                element.name = $"{1 + i}";
                element.GetComponentInChildren<UILabel>().text = $"{element.name}";
            }


            //天
            updateDay();

            //时
            for (int i = 0; i < 24; i++)
            {
                // Hours run 0 to 23, so the row index equals the hour.
                GameObject element = null;
                if (i < hourChildCount)
                {
                    element = hourCOC.transform.GetChild(i).gameObject;


                }
                else
                {
                    element = UnityEngine.Object.Instantiate(hourCOC.transform.GetChild(0).gameObject);
                    element.transform.parent = hourCOC.transform;
                    element.transform.localScale = Vector3.one;
                    element.transform.localPosition = new Vector3(0, 0 - hourCOC.transform.GetComponent<UIWrapContent>().itemSize * i, 0);

                }
                element.name = $"{ i}";
                element.GetComponentInChildren<UILabel>().text = $"{element.name}";
            }


            //分钟
            for (int i = 0; i < 60; i++)
            {
                // Minutes run 0 to 59, so the row index equals the minute.
                GameObject element = null;
                if (i < minChildCount)
                {
                    element = minCOC.transform.GetChild(i).gameObject;


                }
                else
                {
                    element = UnityEngine.Object.Instantiate(minCOC.transform.GetChild(0).gameObject);
                    element.transform.parent = minCOC.transform;
                    element.transform.localScale = Vector3.one;
                    element.transform.localPosition = new Vector3(0, 0 - minCOC.transform.GetComponent<UIWrapContent>().itemSize * i, 0);

                }
                element.name = $"{i}";
                element.GetComponentInChildren<UILabel>().text = $"{element.name}";
            }

        }

        /// <summary>
        /// Makes this a pop-up that leaves other windows as they are and stays off the navigation
        /// stack, so OK closes it with CloseWindow(ID) instead of popping.
        /// </summary>
        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            preWindowID = WindowID.WindowID_TimePicker;
            windowData.windowType = UIWindowType.PopUp;
            windowData.showMode = UIWindowShowMode.DoNothing;
            windowData.navigationMode = UIWindowNavigationMode.IgnoreNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void ShowWindow(BaseWindowContextData contextData = null)
        {

            base.ShowWindow(contextData);

            // The context must be a ContextTimePicker. For null or any other type the as-cast
            // yields null, and reading timeType throws.
            var context = contextData as ContextTimePicker;
            curTimeType = context.timeType;
            // Start and end times show all five columns, while begin and stop times hide year,
            // month and day, leaving hour and minute. Any other type keeps the visibility from the
            // previous show.
            if (curTimeType == (int)TimeType.StartTime || curTimeType == (int)TimeType.EndTime)
            {
                yearCOC.transform.parent.parent.gameObject.SetActive(true);
                monthCOC.transform.parent.parent.gameObject.SetActive(true);
                dayCOC.transform.parent.parent.gameObject.SetActive(true);
            }
            else if (curTimeType == (int)TimeType.BeginTime || curTimeType == (int)TimeType.StopTime)
            {
                yearCOC.transform.parent.parent.gameObject.SetActive(false);
                monthCOC.transform.parent.parent.gameObject.SetActive(false);
                dayCOC.transform.parent.parent.gameObject.SetActive(false);
            }

            // Asks the grid to reposition its columns after the toggling above.
            mGrid.repositionNow = true;
            InitStatus();
            RegisterMessage(this, msgList);
        }

        public void InitStatus()
        {
            Debuger.Log("delay call0 ++++++++++++++++");
            // Centring runs 0.5 s after show, on the current time. Years start at 2020, so 2026 is
            // year row 6; 7 March 14:05 selects month row 2, day row 6, hour row 14 and minute
            // row 5.
            StartCoroutine(GameUtility.DelayToInvokeDo(() =>
            {

                Debuger.Log("delay call ++++++++++++++++");
                // Only ten year rows exist, so this finds a row only while the current year is
                // 2020 to 2029. Today's day row exists because awake built the current month's
                // days.
                yearCOC.CenterOn(yearCOC.transform.GetChild(DateTime.Now.Year - 2020));
                monthCOC.CenterOn(monthCOC.transform.GetChild(DateTime.Now.Month - 1));
                dayCOC.CenterOn(dayCOC.transform.GetChild(DateTime.Now.Day - 1));
                hourCOC.CenterOn(hourCOC.transform.GetChild(DateTime.Now.Hour));
                minCOC.CenterOn(minCOC.transform.GetChild(DateTime.Now.Minute));


            }, 0.5f));
        }

        /// <summary>
        /// Rebuilds the day wheel for the selected year and month. These come from the centred
        /// rows' names, falling back to the current year or month when a wheel has none, as at
        /// awake. Rows are never destroyed: extras are hidden and missing ones cloned, so the child
        /// count only grows. Example: with 31 rows, February 2023 (28 days) hides rows 28 to 30,
        /// and moving to March shows them again.
        /// </summary>
        void updateDay()
        {
            var dayChildCount = dayCOC.transform.childCount;
            var curYear = yearCOC.centeredObject ? int.Parse(yearCOC.centeredObject.name) : DateTime.Now.Year;
            var curMonth = monthCOC.centeredObject ? int.Parse(monthCOC.centeredObject.name) : DateTime.Now.Month;
            var daysInMonth = DateTime.DaysInMonth(curYear, curMonth);
            Debuger.Log($"updateDay {curMonth}-{daysInMonth}");
            // Looping to the larger count visits every existing row to show or hide it, and also
            // reaches any row that must be created.
            var maxCount = Mathf.Max(dayChildCount, daysInMonth);
            Debuger.Log($"update Day cnt is{maxCount}");
            for (int i = 0; i < maxCount; i++)
            {
                GameObject element = null;
                if (i < dayChildCount)
                {
                    element = dayCOC.transform.GetChild(i).gameObject;
                    if (i >= daysInMonth)
                    {
                        element.SetActive(false);
                        // A centred day the month lacks gives way to the month's last day.
                        if (dayCOC.centeredObject == element)
                        {
                            dayCOC.CenterOn(dayCOC.transform.GetChild(daysInMonth - 1));
                        }
                        continue;
                    }

                }
                else
                {
                    // This branch runs only when daysInMonth exceeds the existing count, so i is
                    // always below daysInMonth here and element is never left null.
                    if (i < daysInMonth)
                    {
                        element = UnityEngine.Object.Instantiate(dayCOC.transform.GetChild(0).gameObject);
                        Debuger.Log($"element+{element.name}i{i}");
                        element.transform.parent = dayCOC.transform;
                        element.transform.localScale = Vector3.one;
                        element.transform.localPosition = new Vector3(0, 0 - dayCOC.transform.GetComponent<UIWrapContent>().itemSize * i, 0);
                    }
                }



                element.SetActive(true);
                // Row i shows day i + 1, so day d is row d - 1 in InitStatus.
                element.name = $"{i + 1}";
                element.GetComponentInChildren<UILabel>().text = $"{element.name}";
            }
        }

        /// <summary>
        /// Collects the centred rows' names as strings. Year, month and day fall back to
        /// DateTime.Now when their wheel has no centred row, but hour and minute have no fallback
        /// and need one. The payload is type, year, month, day, hour, minute, unpadded, e.g.
        /// curTimeType, "2026", "3", "7", "14", "5". The window then closes itself.
        /// </summary>
        private void OnConfirmClick(GameObject o)
        {

            var curYear = yearCOC.centeredObject ? yearCOC.centeredObject.name : DateTime.Now.Year.ToString();
            var curMonth = monthCOC.centeredObject ? monthCOC.centeredObject.name : DateTime.Now.Month.ToString();
            var curDay = dayCOC.centeredObject ? dayCOC.centeredObject.name : DateTime.Now.Day.ToString();
            var curHour = hourCOC.centeredObject.name;
            var curMin = minCOC.centeredObject.name;
            Facade.Instance.SendMessageCommand("TimePickEvent", new object[] { curTimeType, curYear, curMonth, curDay, curHour, curMin });
            UICenterMasterManager.Instance.CloseWindow(ID);
        }

        /// <summary>
        /// A null centre object is ignored. February's length depends on the year, so a year change
        /// also rebuilds the days.
        /// </summary>
        public void YearOnCenter(GameObject centerObj)
        {
            if (centerObj == null)
            {
                return;
            }
            Debuger.Log("year on center" + centerObj.name);
            updateDay();
        }

        /// <summary>
        /// A month change rebuilds the days to the new month's length, and a null centre is
        /// ignored.
        /// </summary>
        public void MonthOnCenter(GameObject centerObj)
        {
            if (centerObj == null)
            {
                return;
            }
            Debuger.Log("month on center" + centerObj.name);
            updateDay();
        }

        /// <summary>
        /// The day, hour and minute handlers only log. Their selection is read from centeredObject
        /// when OK is clicked.
        /// </summary>
        public void DayOnCenter(GameObject centerObj)
        {
            if (centerObj == null)
            {
                return;
            }
            Debuger.Log("day on center" + centerObj.name);
        }

        public void HourOnCenter(GameObject centerObj)
        {
            if (centerObj == null)
            {
                return;
            }
            Debuger.Log("hour on center" + centerObj.name);
        }

        public void MinOnCenter(GameObject centerObj)
        {
            if (centerObj == null)
            {
                return;
            }
            Debuger.Log("min on center" + centerObj.name);
        }

        /// <summary>
        /// Undoes the registration made in each ShowWindow.
        /// </summary>
        private void OnDisable()
        {
            RemoveMessage(this, msgList);
        }
    }
}
