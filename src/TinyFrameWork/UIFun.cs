/*
 * Runs a fun-features menu. Three numbered buttons send fixed dog commands to the server, and the
 * middle buttons open the show window, the AI window or a coming-soon notice. Button wiring
 * happens once in InitWindowOnAwake, while message registration is tied to ShowWindow and removed
 * in OnDisable. Two messages are handled: an unbind success pops this window off the navigation
 * stack, and a system notification carrying a version string shows or hides the update label.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIFun : UIWindowBase
    {
        private GameObject billItemTemplete;

        private ContextGestureInput context;

        GameObject btnFun;
        GameObject btnRemote;
        GameObject btnFeed;
        GameObject btnPlay;

        GameObject btnSetting;
        GameObject btnBack;
        GameObject btnShow;
        GameObject btnAI;

        GameObject btnCode;
        GameObject feedbackContainer;
        GameObject FC;
        UITable table;
        UIInput inputFeedback;
        GameObject buttonConfirm;
        UITexture maskBlur;
        UILabel labelUpdate;
        
        /// <summary>
        /// The names OnMessage handles; registered on show and removed on disable.
        /// </summary>
        List<string> messageList = new List<string>() { "UnbindPiggySucc", "UpdateSystemNotification" };
        /// <summary>
        /// Commands indexed by button index: btn1 sends CMD_DARLING, btn2 CMD_TRUMP and btn3
        /// CMD_RAND_TRICK.
        /// </summary>
        List<string> cmdList = new List<string>() { CmdConst.CMD_DARLING, CmdConst.CMD_TRUMP, CmdConst.CMD_RAND_TRICK };



        protected override void SetWindowId()
        {
            this.ID = WindowID.WindowID_Fun;
        }

        public override void InitWindowOnAwake()
        {

            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnBack = GameUtility.FindDeepChild(gameObject, "OperationPan/btnBack").gameObject;

            btnShow = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/btnShow").gameObject;
            btnCode = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/btnCode").gameObject;
            btnAI = GameUtility.FindDeepChild(gameObject, "OperationPan/MidButton/btnAI").gameObject;
            // Looked up here so UpdateVersionState has a label to show or hide.
            labelUpdate = GameUtility.FindDeepChild<UILabel>(gameObject, "OperationPan/labelUpdate");


           
            // Buttons btn1 to btn3 call onOpBtnClick by name with their zero-based index. The loop
            // count must not exceed cmdList's three entries, because the index goes straight into
            // that list.
            for (int i = 0; i < 3; i++)
            {
                GameObject btn = GameUtility.FindDeepChild(gameObject, "OperationPan/opBtns/btn" + (i + 1)).gameObject;
                EventDelegate ed = new EventDelegate();
                ed.target = this;
                ed.methodName = "onOpBtnClick";
                ed.parameters[0].value = i;
                // Set replaces any delegates already on the button's onClick list.
                EventDelegate.Set(btn.GetComponent<UIButton>().onClick, ed);
            }

            UIEventListener.Get(btnBack).onClick = BackWindow;

            // The middle buttons open other windows or a notice and send nothing to the server.
            UIEventListener.Get(btnShow).onClick = OpenShow;
            UIEventListener.Get(btnAI).onClick = OpenAI;
            UIEventListener.Get(btnCode).onClick = OpenCode;

           





         
        }



        private void EnterSetGesturePwdView(GameObject o)
        {
            UICenterMasterManager.Instance.HideWindow(WindowID.WindowID_Setting);
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set);
        }

        void UnbindPiggy(GameObject o)
        {

            // Cancel only closes the box. Confirm closes it and requests an unbind for the current
            // account, whose success arrives here as UnbindPiggySucc.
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

            // Only iOS and Android open the update URL; other platforms do nothing, and an
            // up-to-date result is only logged.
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
            // Confirming closes the box and shows the login window.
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
            Debuger.Log("onOpBtnClick" + id);
            // id indexes cmdList directly, so only 0 to 2 are valid; e.g. id 1 sends CMD_TRUMP.
            HttpManager.Instance.Sen_Dog_Cmd(cmdList[id]);

        }

        private void OpenFun(GameObject o)
        {

            // Shows this window's own id.
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Fun);
        }
        private void OpenCode(GameObject o)
        {
            // Shows a notice that closes after 1.5 seconds; nothing else happens.
            UICenterMasterManager.Instance.ShowMessageBox("敬请期待", 1.5f);
        }

        private void OpenAI(GameObject o)
        {

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_AI);
        }
        private void OpenShow(GameObject o)
        {

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Show);

        }
        private void OpenSetting(GameObject o)
        {

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting);
        }






        protected override void InitWindowCoreData()
        {
            // Normal window type that hides other windows on show, with normal navigation and
            // collider modes.
            base.InitWindowCoreData();
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }


        public override void ShowWindow(BaseWindowContextData contextData = null)
        {

            base.ShowWindow(contextData);
            RegisterMessage(this, messageList);



        }

        void UpdateVersionState(string version)
        {

            // CheckIsNeedUpdateVersion runs twice on the same version. A forced or gentle result
            // shows the localized new-version text; any other result hides the label.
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

                // Follows a confirmed UnbindPiggy request; the window pops itself.
                case "UnbindPiggySucc":

                    BackWindow();

                    break;

                case "UpdateSystemNotification":

                    string version = (string)message.Body;

                    // The body is expected to be a version string.
                    UpdateVersionState(version);


                    break;

            }





        }







        private void BackWindow(GameObject o = null)
        {

            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        /// <summary>
        /// Pairs with RegisterMessage in ShowWindow, so the window stops receiving these messages
        /// once disabled.
        /// </summary>
        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }



    }
}
