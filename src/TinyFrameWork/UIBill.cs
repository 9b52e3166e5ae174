/*
 * Runs a bill screen that shows the account balance, the minimum-withdrawal limit and an interest
 * estimate, and lists one month of income and expense bills chosen from two month pickers.
 * InitWindowOnAwake finds the widgets and wires the handlers, and ShowWindow registers for the
 * names in messageList, fills the pickers and sends the first bill requests. Replies come back
 * through OnMessage: bill messages restart the FillItem coroutine, which rebuilds both tables from
 * GameData, and user-info messages redraw the labels. Two overlay panels edit the limit and the
 * default interest settings, and OnDisable drops the message registration and the picker flag that
 * ShowWindow set.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace TinyFrameWork
{
    /// <summary>
    /// Maps the codes 0 and 1 to the handle names "Add" and "Remove".
    /// </summary>
    public class EventSystemDefine
    {
        public static Dictionary<int, string> dicHandleType = new Dictionary<int, string>
        {
            { 0, "Add" },
            { 1, "Remove" },
        };
    }

    public class UIBill : UIWindowBase
    {
        private UILabel labelBalance;
        private UILabel labelLimitValue;
        private GameObject buttonResetLimit;
        private UILabel labelInterest;
        private UILabel labelTime;
        private GameObject buttonResetTime;

        private GameObject limitSettingContainer;
        private UIInput inputLimitValue;
        private GameObject buttonLimitOK;
        private GameObject buttonLimitClose;

        private GameObject interestSettingContainer;
        private UIInput inputInterestRate;
        private UIPopupListEx popupListPeriod;
        private UIToggle interestOption;
        private GameObject buttonInterestOK;
        private GameObject buttonIntersetClose;


        private Transform incomeTable;
        private Transform expendTable;


        private GameObject billItemTemplete;

        private UIPopupListEx incomePopupList;
        private UIPopupListEx expendPopupList;

        private GameObject buttonIncomDetail;
        private GameObject buttonExpendDetail;

        private UILabel labelIncomeTotal;
        private UILabel labelExpendTotal;

        private GameObject buttonBack;

        private UITweener[] incomTweens;
        private UITweener[] expendTweens;

        /// <summary>
        /// Message names this window listens for: registered in ShowWindow, removed in OnDisable,
        /// and matched by name in OnMessage, so all three must stay in step.
        /// </summary>
        private List<string> messageList = new List<string>
        {
            "GetExpendBillListSucc",
            "GetIncomeBillListSucc",
            "ModifyLimitValueSucc",
            "ModifyInteresetSucc",
            "UserInfoUpdate",
        };

        /// <summary>
        /// Gates the month pickers' change handlers. It is false until InitPopupList has filled and
        /// set both pickers, so any change events raised while they are being filled send no
        /// request. OnDisable clears it again.
        /// </summary>
        private bool isPopupListInit;

        protected override void SetWindowId()
        {
            this.ID = WindowID.WindowID_Bill;
        }
        /// <summary>
        /// Window settings are filled in before the base awake logic runs. The child paths used
        /// below must match the prefab hierarchy.
        /// </summary>
        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            // Template for each bill row. FillItem clones it once per bill into the income or
            // expense table.
            this.billItemTemplete = Resources.Load("UIPrefab/BillItem") as GameObject;

            this.labelBalance = GameUtility.FindDeepChild<UILabel>(this.gameObject, "OperationPan/LabelBalance");
            this.labelLimitValue = GameUtility.FindDeepChild<UILabel>(this.gameObject, "OperationPan/LabelLimitValue");
            this.buttonResetLimit = GameUtility.FindDeepChild(this.gameObject, "OperationPan/ButtonResetLimit").gameObject;
            this.limitSettingContainer = GameUtility.FindDeepChild(this.gameObject, "LimitSetting").gameObject;
            this.inputLimitValue = GameUtility.FindDeepChild<UIInput>(this.limitSettingContainer, "InputValue");
            this.buttonLimitOK = GameUtility.FindDeepChild(this.limitSettingContainer, "ButtonOK").gameObject;
            this.buttonLimitClose = GameUtility.FindDeepChild(this.limitSettingContainer, "ButtonClose").gameObject;

            this.labelInterest = GameUtility.FindDeepChild<UILabel>(this.gameObject, "OperationPan/LabelInterest");
            this.labelTime = GameUtility.FindDeepChild<UILabel>(this.gameObject, "OperationPan/LabelTime");
            this.buttonResetTime = GameUtility.FindDeepChild(this.gameObject, "OperationPan/ButtonResetTime").gameObject;
            this.interestSettingContainer = GameUtility.FindDeepChild(this.gameObject, "InterestSetting").gameObject;
            this.inputInterestRate = GameUtility.FindDeepChild<UIInput>(interestSettingContainer, "InputRate");
            this.popupListPeriod = GameUtility.FindDeepChild<UIPopupListEx>(this.interestSettingContainer, "PopupListPeriod");
            this.interestOption = GameUtility.FindDeepChild<UIToggle>(this.interestSettingContainer, "CheckboxInterest");
            this.buttonInterestOK = GameUtility.FindDeepChild(this.interestSettingContainer, "ButtonOK").gameObject;
            this.buttonIntersetClose = GameUtility.FindDeepChild(this.interestSettingContainer, "ButtonClose").gameObject;




            this.incomeTable = GameUtility.FindDeepChild(this.gameObject, "OperationPan/Table/Income/Tween/ScrollView/Table");
            this.expendTable = GameUtility.FindDeepChild(this.gameObject, "OperationPan/Table/Expend/Tween/ScrollView/Table");



            this.incomePopupList = GameUtility.FindDeepChild<UIPopupListEx>(this.gameObject, "OperationPan/Table/Income/PopupList");
            this.expendPopupList = GameUtility.FindDeepChild<UIPopupListEx>(this.gameObject, "OperationPan/Table/Expend/PopupList");


            this.buttonIncomDetail = GameUtility.FindDeepChild(this.gameObject, "OperationPan/Table/Income/LabelDetail").gameObject;
            this.buttonExpendDetail = GameUtility.FindDeepChild(this.gameObject, "OperationPan/Table/Expend/LabelDetail").gameObject;

            this.labelIncomeTotal = GameUtility.FindDeepChild<UILabel>(this.gameObject, "OperationPan/Table/Income/LabelTotal");
            this.labelExpendTotal = GameUtility.FindDeepChild<UILabel>(this.gameObject, "OperationPan/Table/Expend/LabelTotal");

            this.buttonBack = GameUtility.FindDeepChild(this.gameObject, "OperationPan/ButtonBack").gameObject;

            // Table's parent is ScrollView and its parent is Tween, so this collects every tweener
            // under each side's Tween node.
            this.incomTweens = this.incomeTable.parent.parent.GetComponentsInChildren<UITweener>();
            this.expendTweens = this.expendTable.parent.parent.GetComponentsInChildren<UITweener>();



            UIEventListener.Get(this.buttonIncomDetail).onClick = this.CheckIncomeBill;
            UIEventListener.Get(this.buttonExpendDetail).onClick = this.CheckExpendBIll;

            UIEventListener.Get(this.buttonBack).onClick = this.BackWindow;
            UIEventListener.Get(this.buttonResetLimit).onClick = this.ResetLimitValue;
            UIEventListener.Get(this.buttonResetTime).onClick = this.ResetInteresetTime;


            UIEventListener.Get(this.buttonLimitOK).onClick = this.ConfirmLimitValue;
            UIEventListener.Get(this.buttonLimitClose).onClick = this.CloseLimitSetting;

            UIEventListener.Get(this.buttonInterestOK).onClick = this.ConfirmInterest;
            UIEventListener.Get(this.buttonIntersetClose).onClick = this.CloseInterestSetting;
            // EventDelegate.Set replaces any delegates already on onChange, so each picker and the
            // toggle has exactly one handler.
            EventDelegate.Set(this.incomePopupList.onChange, this.OnIncomePopupListChange);
            EventDelegate.Set(this.expendPopupList.onChange, this.OnExpendPopupListChange);
            EventDelegate.Set(this.interestOption.onChange, this.OnIsOpenInterestChange);
            // The order week, halfmonth, month matters: ResetInteresetTime reads items[type - 1],
            // so types 1 to 3 map to these three entries in this order.
            this.popupListPeriod.items.Clear();
            this.popupListPeriod.items.Add(OTManager.Get("week"));
            this.popupListPeriod.items.Add(OTManager.Get("halfmonth"));
            this.popupListPeriod.items.Add(OTManager.Get("month"));
        }

        /// <summary>
        /// Switches to the income list: hides its detail button, shows the expense one, and swaps
        /// which table is active. CheckExpendBIll is the mirror image.
        /// </summary>
        private void CheckIncomeBill(GameObject o)
        {
            this.buttonIncomDetail.SetActive(false);
            this.buttonExpendDetail.SetActive(true);
            this.expendTable.gameObject.SetActive(false);
            this.incomeTable.gameObject.SetActive(true);
        }
        private void CheckExpendBIll(GameObject o)
        {
            this.buttonIncomDetail.SetActive(true);
            this.buttonExpendDetail.SetActive(false);
            this.expendTable.gameObject.SetActive(true);
            this.incomeTable.gameObject.SetActive(false);
        }
        /// <summary>
        /// Builds a blurred backdrop into the panel's maskBlur texture before the limit panel is
        /// shown.
        /// </summary>
        private void ResetLimitValue(GameObject o)
        {
            BlurTextureMaker.Instance.MakeBlurBG(GameUtility.FindDeepChild<UITexture>(this.limitSettingContainer, "maskBlur"));
            this.limitSettingContainer.SetActive(true);
        }
        private void ResetInteresetTime(GameObject o)
        {
            BlurTextureMaker.Instance.MakeBlurBG(GameUtility.FindDeepChild<UITexture>(this.interestSettingContainer, "maskBlur"));

            this.interestSettingContainer.SetActive(true);

            // Pre-fills the panel only when both a rate and a period type are stored. The type
            // must be 1 to 3, because it indexes the three-entry period list.
            if (GameData.useInfo.defaultInterestRate != 0 && GameData.useInfo.defaultInterestType != 0)
            {
                this.inputInterestRate.value = GameData.useInfo.defaultInterestRate.ToString();
                this.popupListPeriod.value = this.popupListPeriod.items[GameData.useInfo.defaultInterestType - 1];
            }
        }
        private void ConfirmLimitValue(GameObject o)
        {
            // An empty, non-numeric or zero amount only shows the tip and sends nothing.
            int limit;
            if (!int.TryParse(this.inputLimitValue.value, out limit) || limit == 0)
            {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("tips_minimumwithdraw"), 1.5f);
                return;
            }
            // The panel stays open here. Success comes back as ModifyLimitValueSucc, which
            // OnMessage turns into a tip and a fresh user-data request.
            HttpManager.Instance.Modify_Limit_Value(GameData.useInfo.accid, limit);
        }
        private void CloseLimitSetting(GameObject o)
        {
            this.limitSettingContainer.SetActive(false);
        }
        private void ConfirmInterest(GameObject o)
        {
            // Turns the shown period text back into its type by comparing it with the same
            // localized strings used to fill the list: week is 1, halfmonth is 2, month is 3. Any
            // other text keeps the default of 1.
            int interestType = 1;
            if (this.popupListPeriod.value == OTManager.Get("week"))
            {
                interestType = 1;
            }
            else if (this.popupListPeriod.value == OTManager.Get("halfmonth"))
            {
                interestType = 2;
            }
            else if (this.popupListPeriod.value == OTManager.Get("month"))
            {
                interestType = 3;
            }

            // An empty or non-numeric rate (the field is greyed out while the interest is off)
            // sends 0. A checked toggle sends 0 and an unchecked one sends 1.
            int rate;
            int.TryParse(this.inputInterestRate.value, out rate);
            HttpManager.Instance.Modify_Default_Saving_Info(GameData.useInfo.accid, interestType, rate, this.interestOption.value == true ? 0 : 1);

        }
        private void CloseInterestSetting(GameObject o)
        {
            this.interestSettingContainer.SetActive(false);
        }

        /// <summary>
        /// The income and expense handlers are the same apart from which side they re-request, and
        /// both do nothing until isPopupListInit is set.
        /// </summary>
        public void OnIncomePopupListChange()
        {
            Debug.Log(this.incomePopupList.value);
            if (this.isPopupListInit)
            {
                this.RequestIncomeData();
            }
        }
        public void OnExpendPopupListChange()
        {
            if (this.isPopupListInit)
            {
                this.RequestExpendData();
            }
        }
        public void OnIsOpenInterestChange()
        {
            // Checked disables both inputs: the period picker's button state and collider, and the
            // rate field, its collider and its label (drawn grey). Unchecked restores them, with
            // the label back in the input's active text color.
            if (this.interestOption.value == true)
            {
                this.popupListPeriod.transform.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                this.popupListPeriod.transform.GetComponent<BoxCollider>().enabled = false;
                this.inputInterestRate.enabled = false;
                this.inputInterestRate.transform.GetComponentInChildren<UILabel>().color = Color.gray;
                this.inputInterestRate.transform.GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                this.popupListPeriod.transform.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
                this.popupListPeriod.transform.GetComponent<BoxCollider>().enabled = true;
                this.inputInterestRate.enabled = true;
                this.inputInterestRate.transform.GetComponentInChildren<UILabel>().color = this.inputInterestRate.activeTextColor;
                this.inputInterestRate.transform.GetComponent<BoxCollider>().enabled = true;
            }
        }

        /// <summary>
        /// On going back, the window returns to the main window. It is shown as a normal window
        /// that hides the others.
        /// </summary>
        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            this.preWindowID = WindowID.WindowID_Main;
            this.windowData.windowType = UIWindowType.Normal;
            this.windowData.showMode = UIWindowShowMode.HideOtherWindow;
            this.windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            this.windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);

            // Asks for fresh user data and registers for replies on every show. The registration
            // is undone in OnDisable, so each show and disable pair matches.
            HttpManager.Instance.Ask_User_Data(GameData.useInfo.accid);
            this.RegisterMessage(this, messageList);
            this.buttonIncomDetail.SetActive(false);
            this.buttonExpendDetail.SetActive(true);

            this.limitSettingContainer.SetActive(false);
            this.interestSettingContainer.SetActive(false);

            // Placeholders for the totals until FillItem has summed the fetched bills.
            this.labelIncomeTotal.text = "+0.00";
            this.labelExpendTotal.text = "-0.00";

            this.InitPopupList();

        }

        /// <summary>
        /// Fills both pickers with the same 12 entries, the current month first and each following
        /// entry one month earlier, down to eleven months back. The "yyyy/MM" text is what the
        /// request methods split on '/' to get the year and month back.
        /// </summary>
        private void InitPopupList()
        {
            DateTime nowDate = DateTime.Now;

            this.incomePopupList.items.Clear();
            this.expendPopupList.items.Clear();

            for (int i = 0; i < 12; i++)
            {
                this.incomePopupList.items.Add(DateTime.Now.AddMonths(-i).ToString("yyyy/MM"));
                this.expendPopupList.items.Add(DateTime.Now.AddMonths(-i).ToString("yyyy/MM"));
            }

            Debug.Log(this.expendPopupList.items[0]);
            this.incomePopupList.value = this.incomePopupList.items[0];
            this.expendPopupList.value = this.expendPopupList.items[0];
            Debug.Log(this.expendPopupList.items[0]);
            Debug.Log(this.expendPopupList.value);

            // Set only after both values are assigned, so the two requests below are the ones sent
            // for the initial months.
            this.isPopupListInit = true;

            this.RequestIncomeData();
            this.RequestExpendData();
        }

        /// <summary>
        /// Re-lays out both tables, for example after rows have been added or removed.
        /// </summary>
        public void RefreshTable()
        {
            this.expendTable.GetComponent<UITable>().Reposition();
            this.incomeTable.GetComponent<UITable>().Reposition();
        }

        /// <summary>
        /// Builds the range for the picked month. Day 15 is used so that adding a month never has
        /// to clamp. The first day is the 15th moved back 14 days, which is the 1st. The last day
        /// is the 15th of the next month minus 15 days, which is the final day of the picked month,
        /// whether it has 28, 30 or 31 days.
        /// </summary>
        private void RequestIncomeData()
        {

            int year = int.Parse(this.incomePopupList.value.Split('/')[0]);
            int month = int.Parse(this.incomePopupList.value.Split('/')[1]);

            int selectedDay = 15;

            DateTime selectedTime = new DateTime(year, month, selectedDay);

            // 本月第一天
            DateTime MonthFirstDay = selectedTime.AddDays(-selectedDay + 1);
            // 本月最后一天
            DateTime MonthLastDay = selectedTime.AddMonths(1).AddDays(-selectedTime.AddMonths(1).Day);

            // Both bounds go through Utils.ConvertDateTimeInt before being sent with the account
            // id.
            HttpManager.Instance.Get_Income_Bills_By_Time(GameData.useInfo.accid, Utils.ConvertDateTimeInt(MonthFirstDay), Utils.ConvertDateTimeInt(MonthLastDay));

        }
        /// <summary>
        /// Same month range as RequestIncomeData, built from the expense picker and sent to the
        /// expense bill request.
        /// </summary>
        private void RequestExpendData()
        {
            Debug.Log(this.expendPopupList.value);
            int year = int.Parse(this.expendPopupList.value.Split('/')[0]);
            int month = int.Parse(this.expendPopupList.value.Split('/')[1]);

            int selectedDay = 15;

            DateTime selectedTime = new DateTime(year, month, selectedDay);

            // 本月第一天
            DateTime MonthFirstDay = selectedTime.AddDays(-selectedDay + 1);
            // 本月最后一天
            DateTime MonthLastDay = selectedTime.AddMonths(1).AddDays(-selectedTime.AddMonths(1).Day);



            HttpManager.Instance.Get_Expend_Bills_By_Time(GameData.useInfo.accid, Utils.ConvertDateTimeInt(MonthFirstDay), Utils.ConvertDateTimeInt(MonthLastDay));
        }
        /// <summary>
        /// Restarts the fill by name, so a rebuild still in progress is stopped before a new one
        /// starts. Either bill reply rebuilds both tables from whatever is currently in GameData.
        /// </summary>
        private void UpdateData()
        {
            StopCoroutine("FillItem");
            StartCoroutine("FillItem");
        }
        private void UpdateUserData()
        {
            // "[fff600]" starts a colored run in NGUI rich text and "[-]" ends it, so only the
            // amount is drawn in that color.
            this.labelBalance.text = OTManager.Get("balance") + ":[fff600] " + GameData.piggybankInfo.balance + " [-]" + OTManager.Get("yuan");
            // Outside Chinese, a plural "s" is added to the currency word when the amount is above
            // 1.
            if (ConfigData.LANGUAGE != Language.ZH_CN)
            {
                this.labelBalance.text += (GameData.piggybankInfo.balance > 1 ? "s" : "");
            }
            this.labelLimitValue.text = OTManager.Get("minimunwithdraw") + ":" + (GameData.useInfo.limitValue);

            // The estimate is the balance times the stored rate over 100. For example, a balance
            // of 200 at rate 5 shows 10, and the plural check below uses the same expression.
            this.labelInterest.text = OTManager.Get("interestestimate") + ":[fff600] " + (GameData.piggybankInfo.balance * GameData.useInfo.defaultInterestRate / 100) + " [-]" + OTManager.Get("yuan");
            if (ConfigData.LANGUAGE != Language.ZH_CN)
            {
                this.labelInterest.text += (GameData.piggybankInfo.balance * GameData.useInfo.defaultInterestRate / 100 > 1 ? "s" : "");
            }
            // The next payout date from GetFormatTime is joined directly with a fixed 20:00 time.
            this.labelTime.text = OTManager.Get("time") + GetFormatTime(GameData.useInfo.defaultInterestType) + "20:00";
        }

        /// <summary>
        /// Returns the next payout date as yyyy/MM/dd for period types 1 to 3. Any other type gives
        /// an empty string.
        /// </summary>
        private string GetFormatTime(int type)
        {
            if (type == 1)
            {
                // 周
                int weekday = (int)DateTime.Now.DayOfWeek;
                // DayOfWeek counts Sunday as 0, so 7 minus the day gives the days left until
                // Sunday. For example, Wednesday (3) adds 4 days. On Sunday it stays 0, so today's
                // date is shown.
                if (weekday != 0)
                {
                    weekday = 7 - weekday;
                }

                TimeSpan ts = new TimeSpan(weekday, 0, 0, 0);

                return string.Format("{0:yyyy/MM/dd}", DateTime.Now.Add(ts));
            }
            else if (type == 2)
            {
                // Type 2 is the 16th of next month: on the 10th, this month's 10th minus 10 days
                // plus 16 gives the 16th, then a month on. The day is moved before the month, so
                // AddMonths never clamps a 29th to 31st.
                return string.Format("{0:yyyy/MM/dd}", DateTime.Now.AddDays(-DateTime.Now.Day + 16).AddMonths(1));
            }
            else if (type == 3)
            {
                // Type 3 is the 1st of next month: moving back to this month's 1st first keeps
                // AddMonths from clamping.
                return string.Format("{0:yyyy/MM/dd}", DateTime.Now.AddDays(-DateTime.Now.Day + 1).AddMonths(1));
            }
            return "";
        }


        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                // Both bill replies lead to the same full rebuild of both tables.
                case "GetIncomeBillListSucc":
                case "GetExpendBillListSucc":
                    this.UpdateData();
                    break;
                case "UserInfoUpdate":
                    this.UpdateUserData();
                    break;
                // After a successful change, user data is requested again so the balance, limit
                // and interest labels can be redrawn, and a short success tip is shown.
                case "ModifyLimitValueSucc":
                    HttpManager.Instance.Ask_User_Data(GameData.useInfo.accid);
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("changesucc"), 1.5f);
                    break;
                case "ModifyInteresetSucc":
                    HttpManager.Instance.Ask_User_Data(GameData.useInfo.accid);
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("changesucc"), 1.5f);
                    break;
            }
        }

        /// <summary>
        /// Returns the Monday that starts the given date's week, at midnight. The offset turns
        /// Sunday (0) into 6 days back and any other day d into d minus 1 days back. For example,
        /// Wednesday (3) goes back 2 days.
        /// </summary>
        public DateTime GetWeekFirstDayMon(DateTime datetime)
        {
            //星期一为第一天
            int weeknow = Convert.ToInt32(datetime.DayOfWeek);

            //因为是以星期一为第一天，所以要判断weeknow等于0时，要向前推6天。
            weeknow = weeknow == 0 ? 6 : (weeknow - 1);
            int daydiff = (-1) * weeknow;

            //本周第一天
            string FirstDay = datetime.AddDays(daydiff).ToString("yyyy-MM-dd");
            return Convert.ToDateTime(FirstDay);
        }

        /// <summary>
        /// Clears both tables, waits for the end of the frame, re-lays them out, writes the two
        /// totals, adds one row per bill, then waits again and re-lays out both tables once more.
        /// </summary>
        IEnumerator FillItem()
        {
            // Destroy is deferred in Unity until the end of the frame, so childCount does not
            // shrink while this loop runs and every child is reached.
            for (int i = 0; i < this.incomeTable.childCount; i++)
            {
                Destroy(this.incomeTable.GetChild(i).gameObject);

            }
            for (int i = 0; i < this.expendTable.childCount; i++)
            {
                Destroy(this.expendTable.GetChild(i).gameObject);

            }

            // Waiting lets the destroyed rows actually go away before the tables are laid out.
            yield return new WaitForEndOfFrame();
            this.incomeTable.GetComponent<UITable>().Reposition();
            this.expendTable.GetComponent<UITable>().Reposition();

            List<BillInfo> incomeBillList = GameData.incomeBillList;
            List<BillInfo> expendBillList = GameData.expendBillList;

            // The totals are plain integer sums of the bill values. For example, values 30 and 20
            // show "+50" for income, or "-50" for expenses.
            int total = 0;
            for (int i = 0; i < incomeBillList.Count; i++)
            {
                total += incomeBillList[i].value;
            }
            this.labelIncomeTotal.text = "+" + total;

            total = 0;
            for (int i = 0; i < expendBillList.Count; i++)
            {
                total += expendBillList[i].value;
            }
            this.labelExpendTotal.text = "-" + total;

            for (int i = 0; i < incomeBillList.Count; i++)
            {
                UIBillItem uiBillItem = NGUITools.AddChild(this.incomeTable.gameObject, this.billItemTemplete).GetComponent<UIBillItem>();

                int createTime = incomeBillList[i].createTime;
                PiggybankBillType type = incomeBillList[i].type;
                int value = incomeBillList[i].value;
                string tag = incomeBillList[i].tag;


                // Each row gets the bill's time, type, value and tag, then its position in its
                // list through Init.
                uiBillItem.InitItem(createTime, type, value, tag);
                uiBillItem.Init(i);
            }

            for (int i = 0; i < expendBillList.Count; i++)
            {
                UIBillItem uiBillItem = NGUITools.AddChild(this.expendTable.gameObject, this.billItemTemplete).GetComponent<UIBillItem>();

                int createTime = expendBillList[i].createTime;
                PiggybankBillType type = expendBillList[i].type;
                int value = expendBillList[i].value;
                string tag = expendBillList[i].tag;

                uiBillItem.InitItem(createTime, type, value, tag);
                uiBillItem.Init(i);
            }

            // Rows added this frame are laid out only after the frame ends, so the tables can then
            // place them.
            yield return new WaitForEndOfFrame();
            this.incomeTable.GetComponent<UITable>().Reposition();
            this.expendTable.GetComponent<UITable>().Reposition();

            yield return 0;
        }

        /// <summary>
        /// Shows the main window first, then destroys this one.
        /// </summary>
        private void BackWindow(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Main, null);
            this.DestroyWindow();
        }

        /// <summary>
        /// Undoes what ShowWindow set up: clears the picker flag so the next InitPopupList does not
        /// request early, and unregisters the messages registered there.
        /// </summary>
        private void OnDisable()
        {
            this.isPopupListInit = false;
            this.RemoveMessage(this, messageList);
        }
    }
}
