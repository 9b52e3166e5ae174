/*
 * Shows the piggybank deposit screen: a countdown to the deposit deadline, the accrued interest,
 * the default term and interest rate, a panel to change term and rate, and a history list.
 * ShowWindow registers for update messages, asks the server for fresh user data and draws at once
 * from the cached GameData values; each later update message redraws through UpdateWindow.
 * UpdateWindow computes the remaining time into the shared ts field and restarts the CountDown
 * coroutine, which keeps ticking that value. The history overlay is rebuilt from
 * GameData.piggybankInfo.storeList each time it opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIDeposit : UIWindowBase
    {

        private UILabel labelCountDownTime;
        private UILabel labelCurDeposit;
        private UILabel labelInterest;
        private UILabel labelDepositTime;
        private UILabel labelInterestRate;

        private GameObject buttonModify;
        private GameObject buttonHistory;
        private GameObject buttonBack;

        private GameObject objDetail;
        private GameObject objModify;
        private GameObject buttonConfirm;

        private UIInput inputRate;

        private string selectBox="";

        private GameObject historyContainer;

        private Transform itemTable;
        private GameObject storeRecordItemTemplete;
        private GameObject buttonClose;

        private UIToggle checkBox1;
        private UIToggle checkBox2;
        private UIToggle checkBox3;

        /// <summary>
        /// Registered in ShowWindow and removed again in OnDisable.
        /// </summary>
        private List<string> messageList = new List<string>
        {
            "PiggybankInfoUpdate",
            "UserInfoUpdate",
            "ModifyInteresetSucc",
        };

        /// <summary>
        /// Remaining time to the deadline, set by UpdateWindow and replaced each second by
        /// CountDown.
        /// </summary>
        private TimeSpan ts;

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Deposit;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            labelCountDownTime = GameUtility.FindDeepChild<UILabel>(gameObject, "Top/LabelTime");
            labelCurDeposit = GameUtility.FindDeepChild<UILabel>(gameObject, "Top/LabelDeposit");
            labelInterest = GameUtility.FindDeepChild<UILabel>(gameObject, "Top/LabelInterest");
            labelDepositTime = GameUtility.FindDeepChild<UILabel>(gameObject, "Mid/Detail/LabelDepositTime");
            labelInterestRate = GameUtility.FindDeepChild<UILabel>(gameObject, "Mid/Detail/LabelInterestRate");

            buttonModify = GameUtility.FindDeepChild(gameObject, "Mid/Detail/ButtonModify").gameObject;
            buttonHistory = GameUtility.FindDeepChild(gameObject, "Bottom/ButtonHistory").gameObject;
            buttonBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;

            objDetail = GameUtility.FindDeepChild(gameObject, "Mid/Detail").gameObject;
            objModify = GameUtility.FindDeepChild(gameObject, "Mid/Modify").gameObject;
            buttonConfirm = GameUtility.FindDeepChild(gameObject, "Mid/Modify/ButtonConfirm").gameObject;

            inputRate = GameUtility.FindDeepChild<UIInput>(gameObject, "Mid/Modify/InputRate");

            historyContainer = GameUtility.FindDeepChild(gameObject, "HistoryContainer").gameObject;
            itemTable = GameUtility.FindDeepChild(gameObject,"HistoryContainer/BG1/BG2/ScrollView/Table");
            buttonClose = GameUtility.FindDeepChild(gameObject, "HistoryContainer/ButtonClose").gameObject;
            checkBox1 = GameUtility.FindDeepChild<UIToggle>(gameObject,"Mid/Modify/TimeBox1");
            checkBox2 = GameUtility.FindDeepChild<UIToggle>(gameObject,"Mid/Modify/TimeBox2");
            checkBox3 = GameUtility.FindDeepChild<UIToggle>(gameObject,"Mid/Modify/TimeBox3");
            // The row template is loaded once here and cloned for every history entry in FillItem.
            storeRecordItemTemplete = Resources.Load("UIPrefab/StoreRecordItem") as GameObject;
            Debuger.Log("button" + buttonModify.name);
            UIEventListener.Get(buttonModify).onClick = OpenModifySubView;
            UIEventListener.Get(buttonHistory).onClick = OpenHistoryView;

            UIEventListener.Get(buttonBack).onClick = BackWindow;


            //modify view event
            UIEventListener.Get(buttonConfirm).onClick = ConfirmSetting;


            //History view event
            UIEventListener.Get(buttonClose).onClick = CloseHistory;
        }

        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            preWindowID = WindowID.WindowID_Main;
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);
            RegisterMessage(this, messageList);
            #region 请求最新存款信息
            // The request is not awaited: the window draws from cached data immediately, and
            // UpdateWindow runs again when an update message arrives.
            HttpManager.Instance.Ask_User_Data(GameData.useInfo.accid);
            #endregion
            // The history overlay starts closed on every showing.
            historyContainer.SetActive(false);
            UpdateWindow();
        }

        public void OnCheckBoxChange()
        {
            
        }

        private void OpenModifySubView(GameObject o)
        {
            // Swaps the detail panel for the modify panel; the detail panel comes back in
            // ModifyInteresetSucc.
            objDetail.SetActive(false);
            objModify.SetActive(true);
        }

        private void OpenHistoryView(GameObject o)
        {
            historyContainer.SetActive(true);
            // Started by name as a coroutine so it can wait a frame between clearing and refilling
            // the table.
            StartCoroutine("FillItem");
        }

        private IEnumerator FillItem()
        {
            // Destroy only takes effect at the end of the frame, so the coroutine waits before
            // repositioning; by then the old rows are gone and the table lays out empty.
            for (int i = 0; i < itemTable.childCount; i++)
            {
                Destroy(itemTable.GetChild(i).gameObject);
            }
            yield return new WaitForEndOfFrame();
            itemTable.GetComponent<UITable>().Reposition();
            List<DepositInfo> list = GameData.piggybankInfo.storeList;
            for (int i = 0; i < list.Count; i++)
            {
                // One row per stored deposit, in list order, each given its time, principal and
                // interest.
                NGUITools.AddChild(itemTable.gameObject, storeRecordItemTemplete).GetComponent<UIStoreRecordItem>().InitItem(list[i].time, list[i].principal, list[i].interest);
            }
            itemTable.GetComponent<UITable>().Reposition();
            yield return 0;
        }

        void ConfirmSetting(GameObject o)
        {
            // The term code sent is 1, 2 or 3 for the first, second or third box. These match the
            // week, half-month and month labels in UpdateWindow. If no box is checked, nothing is
            // sent. An empty or non-numeric rate sends 0.
            int rate;
            int.TryParse(inputRate.value, out rate);
            if(checkBox1.value == true)
            {
                #region 发送设置请求
                HttpManager.Instance.Modify_Default_Saving_Info(GameData.useInfo.accid, 1, rate, 1);
                #endregion
            }
            else if(checkBox2.value == true)
            {
                #region 发送设置请求
                HttpManager.Instance.Modify_Default_Saving_Info(GameData.useInfo.accid, 2, rate, 1);
                #endregion
            }
            else if(checkBox3.value == true)
            {
                #region 发送设置请求
                HttpManager.Instance.Modify_Default_Saving_Info(GameData.useInfo.accid, 3, rate, 1);
                #endregion
            }

        }

        private void UpdateWindow()
        {
            // Term codes 1 to 3 pick the matching term text and tick the matching box; any other
            // code leaves both the label and the boxes as they were.
            if (GameData.useInfo.defaultInterestType == 1)
            {
                labelDepositTime.text = "一星期";
                checkBox1.value = true;
            }
            else if(GameData.useInfo.defaultInterestType == 2)
            {
                labelDepositTime.text = "半个月";
                checkBox2.value = true;
            }
            else if (GameData.useInfo.defaultInterestType == 3)
            {
                labelDepositTime.text = "一个月";
                checkBox3.value = true;
            }

            labelInterestRate.text = GameData.useInfo.defaultInterestRate.ToString();
            labelInterest.text = GameData.piggybankInfo.interestValue.ToString();
            // Both timestamps pass through Utils.GetTime as strings. A deadline already past gives
            // a negative span, which is shown as is and never counted down because CountDown's
            // loop needs a positive value.
            ts = Utils.GetTime(GameData.piggybankInfo.deadline.ToString()) - Utils.GetTime(HttpManager.Instance.serverTime.ToString());
            // Days, then hours, minutes and seconds with no zero padding, e.g. 1 day 2 h 3 min 4 s
            // shows 1, 2, 3 and 4 in that order.
            labelCountDownTime.text = ts.Days.ToString() + "天:" + ts.Hours.ToString() + ":" + ts.Minutes.ToString() + ":" + ts.Seconds.ToString();
            // Stopping by name before restarting keeps a single countdown running when several
            // updates arrive.
            StopCoroutine("CountDown");
            StartCoroutine("CountDown");
        }

        IEnumerator CountDown()
        {
            // Counts down from the span's total seconds: each pass subtracts one and rebuilds ts,
            // letting TimeSpan split the seconds, e.g. 90061 becomes 1 day 1 h 1 min 1 s. The
            // first update lands at once, one second below the value UpdateWindow drew.
            double s = ts.TotalSeconds;
            while (s>0)
            {
                s--;
                // Convert.ToInt32 rounds any fractional seconds to the nearest integer, ties to
                // even.
                ts = new TimeSpan(0, 0, System.Convert.ToInt32(s));
                labelCountDownTime.text = ts.Days.ToString() + "天:" + ts.Hours.ToString() + ":" + ts.Minutes.ToString() + ":" + ts.Seconds.ToString();
                yield return new WaitForSeconds(1f);
            }
        }



        private void CloseHistory(GameObject o)
        {
            historyContainer.SetActive(false);
        }

        private void BackWindow(GameObject o)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                // Piggybank and user info updates both redraw the whole window from GameData.
                case "PiggybankInfoUpdate":
                    UpdateWindow();
                    break;
                case "UserInfoUpdate":
                    UpdateWindow();
                    break;
                // The new term and rate come back with the user data, which redraws the detail
                // view shown again here.
                case "ModifyInteresetSucc":
                    objDetail.SetActive(true);
                    objModify.SetActive(false);
                    HttpManager.Instance.Ask_User_Data(GameData.useInfo.accid);
                    break;

            }
        }
    }
}
