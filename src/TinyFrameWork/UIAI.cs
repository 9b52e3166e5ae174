/*
 * Runs a window that starts AI services on the device. It has six toggle buttons and a stop
 * button. Awake binds each button by name to onOpBtnClick with the button's index, and puts the
 * buttons in toggle group 6 so at most one stays checked. StopAI later finds the checked button
 * through that same group number. Messages are registered in ShowWindow and removed in OnDisable,
 * which also sends a STOP command, so leaving the window ends any running service.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TinyFrameWork
{
    public class UIAI : UIWindowBase
    {
        private GameObject billItemTemplete;

        private ContextGestureInput context;

        GameObject btnStop;
        GameObject btnBack;
        GameObject feedbackContainer;
        GameObject FC;
        UITable table;
        UIInput inputFeedback;
        GameObject buttonConfirm;
        UITexture maskBlur;
        UILabel labelUpdate;

        List<string> messageList = new List<string>();
        /// <summary>
        /// Service codes indexed by button index minus one. Button 0 is handled separately as
        /// question answering, so buttons 1 to 5 map onto these five entries.
        /// </summary>
        List<string> aiServiceCmdList = new List<string>() { "POEM", "STORY", "SONG", "JOKE", "CHINESE_STUDY" };

        protected override void SetWindowId()
        {
            this.ID = WindowID.WindowID_AI;
        }

        public override void InitWindowOnAwake()
        {

            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnStop = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/btnStop").gameObject;
            btnBack = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/btnBack").gameObject;


            // Buttons btn1 to btn6 each get an NGUI EventDelegate that calls onOpBtnClick by name
            // with the zero-based index, e.g. btn3 passes 2. NGUI resolves the method by its name,
            // so renaming the public method or changing its parameter breaks the binding.
            for (int i = 0; i < 6; i++)
            {
                GameObject btn = GameUtility.FindDeepChild(gameObject, "OperationPan/opBtns/btn" + (i + 1)).gameObject;
                EventDelegate ed = new EventDelegate();
                ed.target = this;
                ed.methodName = "onOpBtnClick";
                ed.parameters[0].value = i;
                // EventDelegate.Set replaces any delegates already on the button's onClick list
                // rather than adding to them.
                EventDelegate.Set(btn.GetComponent<UIButton>().onClick, ed);
                // The group number must match the one StopAI passes to UIToggle.GetActiveToggle.
                btn.GetComponent<UIToggle>().group = 6;
            }

            UIEventListener.Get(btnBack).onClick = BackWindow;

            UIEventListener.Get(btnStop).onClick = StopAI;
        }



        private void EnterSetGesturePwdView(GameObject o)
        {
            UICenterMasterManager.Instance.HideWindow(WindowID.WindowID_Setting);
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set);
        }

        void UnbindPiggy(GameObject o)
        {

            // Cancel only closes the box. Confirm closes it and asks the server to unbind the
            // current account; a later UnbindPiggySucc message pops this window in OnMessage.
            UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("unbind"), OTManager.Get("cancel"), (a) =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();
            }, OTManager.Get("confirm"), (a) =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();
                HttpManager.Instance.Ask_Unbind_Piggybank(GameData.useInfo.accid);

            });


        }

        void GotoUpdate(GameObject o)
        {

            // Reads the result stored by an earlier version check. Only iOS and Android open the
            // update URL, other platforms do nothing, and an up-to-date result is only logged.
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

        void ExitLogin(GameObject o)
        {
            // Yes/no prompt; confirming closes the box and shows the login window.
            UICenterMasterManager.Instance.ShowMessageBox("是否退出当前账号", "否", (a) =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();
            }, "是", (a) =>
            {

                UICenterMasterManager.Instance.CloseMessageBox();
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login);
            });

        }




        public void onOpBtnClick(int id)
        {
            Debuger.Log("onMusicPlay" + id);

            // Index 0 opens question answering, and indices 1 to 5 send aiServiceCmdList[id - 1],
            // e.g. id 3 sends "SONG". A negative id does nothing.
            if (id >= 1)
            {
                HttpManager.Instance.OpenAI(aiServiceCmdList[id - 1]);
            }
            else if (id == 0)
            {
                HttpManager.Instance.OpenQa();
            }

        }



        void StopAI(GameObject o)
        {

            // Returns the checked toggle in group 6, or null when none is checked, in which case
            // no STOP is sent.
            UIToggle toggle = UIToggle.GetActiveToggle(6);

            if (toggle)
            {

                // Unchecks with notification, so the toggle's listeners see the change before the
                // STOP command goes out.
                toggle.Set(false,true);
                HttpManager.Instance.AIControl("STOP");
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


        public override void ShowWindow(BaseWindowContextData contextData = null)
        {

            base.ShowWindow(contextData);
            // Registers for the names in messageList; OnDisable removes the same list.
            RegisterMessage(this, messageList);



        }

        void UpdateVersionState(string version)
        {

            // Shows the localized new-version label for a forced or gentle update and hides it
            // otherwise.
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



        public override void OnMessage(IMessage message)
        {

            switch (message.Name)
            {

                // Unbinding succeeded, so this window is popped off the navigation stack.
                case "UnbindPiggySucc":

                    BackWindow();

                    break;

                case "UpdateSystemNotification":

                    string version = (string)message.Body;

                    UpdateVersionState(version);


                    break;

            }





        }







        /// <summary>
        /// The optional parameter lets this serve as a click handler and also as a direct call from
        /// OnMessage.
        /// </summary>
        private void BackWindow(GameObject o = null)
        {

            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        void OnDisable()
        {
            RemoveMessage(this, messageList);

            // Disabling the window also stops any AI service started from it.
            HttpManager.Instance.AIControl("STOP");

        }



    }
}
