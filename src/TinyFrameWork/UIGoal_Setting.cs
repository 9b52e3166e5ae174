/*
 * Form for creating a savings goal from a description and a target amount. SetGoal checks that
 * neither field is empty, parses the amount and sends the create request. CreatGoalSucc then shows
 * a confirmation box, whose button closes it and opens the goal detail window. ResetWindow clears
 * both fields. The window subscribes to its one message on show and drops it when disabled.
 */
namespace TinyFrameWork
{
    using System.Collections.Generic;
    using UnityEngine;

    public class UIGoal_Setting : UIWindowBase
    {
        GameObject buttonConfirm;
        GameObject buttonBack;

        UIInput inputContent;
        UIInput inputMoney;

        List<string> msgList = new List<string>()
        {
            ConstDefineGM2.CreatGoalSucc
        };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Goal_Setting;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            inputContent = GameUtility.FindDeepChild<UIInput>(this.gameObject, "ContentBg");
            inputMoney = GameUtility.FindDeepChild<UIInput>(this.gameObject, "MoneyBg");
            buttonConfirm = GameUtility.FindDeepChild(this.gameObject, "ButtonConfirm").gameObject;
            buttonBack = GameUtility.FindDeepChild(this.gameObject, "ButtonBack").gameObject;

            UIEventListener.Get(buttonConfirm).onClick = SetGoal;
            UIEventListener.Get(buttonBack).onClick = BackWindow;
        }

        /// <summary>
        /// Empties both inputs. UIGoal_Detail asks for a reset when it opens this window after a
        /// goal has been deleted.
        /// </summary>
        public override void ResetWindow()
        {
            inputMoney.value = "";
            inputContent.value = "";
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

            RegisterMessage(this, msgList);
        }

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case ConstDefineGM2.CreatGoalSucc:

                    // This box stays until its confirm button is pressed, unlike the timed tips
                    // used for blank fields. Closing it comes before opening the detail window.
                    UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("tips_goal_setsucc"), OTManager.Get("confirm")
                        , delegate (GameObject a)
                        {
                            UICenterMasterManager.Instance.CloseMessageBox();
                            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Goal_Detail);
                        });

                    break;
            }
        }

        void SetGoal(GameObject o)
        {
            // Content is checked first, so when both fields are empty only the content tip shows.
            // Whitespace-only text counts as filled.
            if (inputContent.value == "")
            {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("tips_goal_contentblank"), 1.5f);
                return;
            }
            else if (inputMoney.value == "")
            {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("tips_goal_moneyblank"), 1.5f);
                return;
            }

            string accid = GameData.useInfo.accid;
            // int.Parse needs a whole number within int range. Other text, such as "12.5" or
            // letters, throws a FormatException, and a value that is too large throws an
            // OverflowException.
            int goalValue = int.Parse(inputMoney.value);
            string content = inputContent.value;

            // The form stays open until CreatGoalSucc arrives.
            HttpManager.Instance.Create_Goal(accid, goalValue, content);
        }

        private void BackWindow(GameObject o)
        {
            // Clears the back sequence before popping, the same as UIGoal_Detail.
            UICenterMasterManager.Instance.ClearBackSequence();
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        private void OnDisable()
        {
            RemoveMessage(this, msgList);
        }
    }
}
