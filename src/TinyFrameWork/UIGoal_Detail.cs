/*
 * Shows the user's savings goal and its progress, and lets the user cancel it or acknowledge a
 * reached goal. On each show it asks the server for fresh user data and fills the view only when
 * UserInfoUpdate arrives. When no goal exists, UpdateData sends the user to the goal setting
 * window instead. Both the cancel button and the complete panel's OK button delete the goal on the
 * server, and DeleteGoalSucc then opens the setting window with a reset request. The main and
 * complete panels show the same content, target and balance, all read from GameData.piggybankInfo.
 */
namespace TinyFrameWork
{
    using System.Collections.Generic;
    using UnityEngine;

    public class UIGoal_Detail : UIWindowBase
    {
        UILabel labelContent, labelGoalMoney,labelMoney;
        GameObject buttonCancel;
        GameObject buttonBack;

        /// <summary>
        /// Panel shown only for a goal with status 1; it has its own copies of the three labels and
        /// of the blur texture.
        /// </summary>
        GameObject compelteContainer;
        UILabel labelContentComplete, labelGoalMoneyComplete, labelMoneyCompelte;
        GameObject buttonComplete;

        UITexture maskBlur;
        List<string> messageList = new List<string>()
        {
            ConstDefineGM2.DeleteGoalSucc,
            ConstDefineGM2.UserInfoUpdate
        };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Goal_Detail;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            labelContent = GameUtility.FindDeepChild<UILabel>(this.gameObject, "ContentBg/Label");
            labelGoalMoney = GameUtility.FindDeepChild<UILabel>(this.gameObject, "GoalMoneyBg/Label");
            labelMoney = GameUtility.FindDeepChild<UILabel>(this.gameObject, "MoneyBg/Label");
            buttonCancel = GameUtility.FindDeepChild(this.gameObject, "ButtonCancel").gameObject;
            buttonBack = GameUtility.FindDeepChild(this.gameObject, "ButtonBack").gameObject;

            compelteContainer = GameUtility.FindDeepChild(this.gameObject, "CompleteContainer").gameObject;

            labelContentComplete = GameUtility.FindDeepChild<UILabel>(compelteContainer, "LabelDesc");
            labelGoalMoneyComplete = GameUtility.FindDeepChild<UILabel>(compelteContainer, "LabelGoalMoney");
            labelMoneyCompelte = GameUtility.FindDeepChild<UILabel>(compelteContainer, "LabelMoney");

            buttonComplete = GameUtility.FindDeepChild(compelteContainer, "ButtonOK").gameObject;

            // Looked up under the complete panel rather than the window root, so the blur is drawn
            // behind that panel.
            maskBlur = GameUtility.FindDeepChild<UITexture>(compelteContainer, "maskBlur");

            UIEventListener.Get(buttonCancel).onClick = GoalCancel;
            UIEventListener.Get(buttonComplete).onClick = GoalComplete;
            UIEventListener.Get(buttonBack).onClick = BackWindow;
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

            // The view is filled when the fresh user data arrives (UserInfoUpdate): the cached data
            // does not hold a goal set a moment ago.
            HttpManager.Instance.Ask_User_Data(GameData.useInfo.accid);
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case ConstDefineGM2.UserInfoUpdate:
                    UpdateData();
                    break;
                case ConstDefineGM2.DeleteGoalSucc:
                    ShowWindowData showData = new ShowWindowData();

                    // The request carries forceResetWindow; UIGoal_Setting's ResetWindow empties
                    // both of its inputs.
                    showData.forceResetWindow = true;
                    // UpdateData only ever activates this panel and never hides it, so without
                    // this the panel would still be visible the next time this window shows a new
                    // goal.
                    compelteContainer.SetActive(false);

                    UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Goal_Setting, showData);
                    break;
            }
        }

        private void GoalCancel(GameObject o)
        {
            // Sends the delete straight away, with no confirmation box and whatever the goal's
            // status.
            HttpManager.Instance.Delete_Goal(GameData.useInfo.accid);
        }

        private void GoalComplete(GameObject o)
        {
            GoalInfo info = GameData.piggybankInfo.goalInfo;
            // The delete is only sent while the cached goal has status 1; otherwise the tap does
            // nothing.
            if (info != null && info.status == 1)
            {
                HttpManager.Instance.Delete_Goal(GameData.useInfo.accid);
            }
        }

        private void UpdateData()
        {
            // "No goal" means either a null goalInfo or goalValue 0 together with status 0. For
            // example, goalValue 0 with status 1 still shows the detail view. The early return
            // skips all label filling.
            if (GameData.piggybankInfo.goalInfo == null || (GameData.piggybankInfo.goalInfo.goalValue == 0 && GameData.piggybankInfo.goalInfo.status == 0))
            {
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Goal_Setting);
                return;
            }

            labelContent.text = GameData.piggybankInfo.goalInfo.content;
            labelContentComplete.text = GameData.piggybankInfo.goalInfo.content;
            labelGoalMoney.text = GameData.piggybankInfo.goalInfo.goalValue.ToString();
            labelGoalMoneyComplete.text = GameData.piggybankInfo.goalInfo.goalValue.ToString();

            if (GameData.piggybankInfo != null)
            {
                // The balance is shown in its default string form through concatenation.
                labelMoney.text = "" + GameData.piggybankInfo.balance;
                labelMoneyCompelte.text = "" + GameData.piggybankInfo.balance;

                // Status 1 swaps the cancel button for the complete panel and renders a blurred
                // backdrop into maskBlur; any other status shows the cancel button. Example:
                // goalValue 500, status 0 fills the labels and shows cancel, while status 1 opens
                // the complete panel over a blurred background.
                if (GameData.piggybankInfo.goalInfo != null && GameData.piggybankInfo.goalInfo.status == 1)
                {
                    buttonCancel.SetActive(false);
                    compelteContainer.SetActive(true);

                    BlurTextureMaker.Instance.MakeBlurBG(maskBlur);
                }
                else
                {
                    buttonCancel.SetActive(true);
                }
            }
        }
        private void OnDisable()
        {
            RemoveMessage(this, messageList);
        }

        /// <summary>
        /// Unlike the gesture windows, this clears the stored back sequence first and only then
        /// pops.
        /// </summary>
        private void BackWindow(GameObject o)
        {
            UICenterMasterManager.Instance.ClearBackSequence();
            UICenterMasterManager.Instance.PopNavigationWindow();
        }
    }
}
