/*
 * Control screen for playing songs. Ten toggle buttons under OperationPan/opBtns are labelled from
 * GameData.songList, and each one asks the server to play its song. Showing the window requests
 * the song list, and GetSongListSucc relabels the buttons. The stop button and disabling the
 * window both send a STOP audio command. The buttons share toggle group 5, which StopShow uses to
 * find and clear the selected one. The class also has handlers for opening other windows,
 * unbinding, logging out and updating the app, and OnMessage has cases for unbind success and
 * version notifications as well as the song list.
 */
namespace TinyFrameWork
{
    using System.Collections.Generic;
    using UnityEngine;

    public class UIShow : UIWindowBase
    {
        private GameObject billItemTemplete = null;

        private ContextGestureInput context = null;

        private GameObject btnStop, btnBack, btnRemote, btnFeed, btnPlay, btnSetting,feedbackContainer;

        private GameObject FC;

        private UITable table;
        private UIInput inputFeedback;
        private GameObject buttonConfirm;

        private UITexture maskBlur;

        private UILabel labelUpdate;

        List<string> messageList = new List<string>()
        {
            ConstDefineGM2.GetSongListSucc
        };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Show;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            btnStop = GameUtility.FindDeepChild(this.gameObject, "OperationPan/MidButton/btnStop").gameObject;
            btnBack = GameUtility.FindDeepChild(this.gameObject, "OperationPan/MidButton/btnBack").gameObject;

            // Exactly ten children are bound by index, so opBtns needs at least ten; child i plays
            // song i.
            for(int i=0;i< 10; i++)
            {
                var btn = GameUtility.FindDeepChild(this.gameObject, "OperationPan/opBtns").GetChild(i).gameObject;
                // NGUI invokes onOpBtnClick by its name through this delegate, so renaming that
                // method unbinds every button. parameters[0] carries the button's index.
                EventDelegate evD = new EventDelegate();
                evD.target = this;
                evD.methodName = "onOpBtnClick";
                evD.parameters[0].value = i;
                EventDelegate.Set(btn.GetComponent<UIButton>().onClick, evD);
                // One shared NGUI toggle group makes the ten buttons mutually exclusive, so at
                // most one is on at a time.
                btn.GetComponent<UIToggle>().group = 5;
                
            }
            UIEventListener.Get(btnBack).onClick = BackWindow;
            UIEventListener.Get(btnStop).onClick = StopShow;
        }

        /// <summary>
        /// Hides the settings window before opening the gesture set window without any context, so
        /// that chain ends on the main window.
        /// </summary>
        private void EnterSetGesturePwdView(GameObject o)
        {
            UICenterMasterManager.Instance.HideWindow(WindowID.WindowID_Setting);
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set);
        }

        private void UnbindPiggy(GameObject o)
        {
            UIEventListener.VoidDelegate cancleHandle = delegate (GameObject a) {
                UICenterMasterManager.Instance.CloseMessageBox();
            };

            // Confirm closes the box and then asks the server to unbind. OnMessage answers
            // UnbindPiggySucc with BackWindow.
            UIEventListener.VoidDelegate confirmHandle = delegate (GameObject a) {
                UICenterMasterManager.Instance.CloseMessageBox();
                HttpManager.Instance.Ask_Unbind_Piggybank(GameData.useInfo.accid);
            };

            UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("unbind"), OTManager.Get("cancel"), cancleHandle, OTManager.Get("confirm"), confirmHandle);
        }

        private void GotoUpdate(GameObject o)
        {
            // Only the two need-update results open Config.updateUrl, and only on Android or
            // iPhone. Other platforms do nothing, and an up-to-date app just logs.
            if(GameData.versionUpdateResult == CheckVersionResult.NeedUpdateForce || GameData.versionUpdateResult == CheckVersionResult.NeedUpdateGentle)
            {
                if(Application.platform == RuntimePlatform.Android)
                {
                    Application.OpenURL(Config.updateUrl);
                }else if(Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Application.OpenURL(Config.updateUrl);
                }
                
            }
            else
            {
                Debuger.Log("已经是最新版本");
            }
        }

        private void ExitLogin(GameObject o)
        {
            UIEventListener.VoidDelegate cancleHandle = delegate (GameObject a) {
                UICenterMasterManager.Instance.CloseMessageBox();
            };

            // Confirm closes the box and opens the login window; nothing else is changed here.
            UIEventListener.VoidDelegate confirmHandle = delegate (GameObject a) {
                UICenterMasterManager.Instance.CloseMessageBox();
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login);
            };

            UICenterMasterManager.Instance.ShowMessageBox("是否退出当前账号", "否", cancleHandle, "是", confirmHandle);
        }

        public void onOpBtnClick(int id)
        {
            Debuger.Log("onMusicPlay" + id);
            // An index past the list is ignored. For example, with five songs, buttons 5 to 9 send
            // no play request.
            if (id < GameData.songList.Count)
                HttpManager.Instance.PlayMusic(GameData.songList[id].showId);
        }

        private void OpenFun(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Fun);
        }

        private void OpenRemote(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Remote);
        }
        private void OpenFeed(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Feed);
        }
        private void OpenPlay(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Play);
        }
        private void OpenSetting(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting);
        }

        private void StopShow(GameObject o)
        {
            // Nothing is sent when no toggle in the group is on, so pressing stop twice sends STOP
            // only once.
            if(UIToggle.GetActiveToggle(5)!= null)
            {
                UIToggle.GetActiveToggle(5).Set(false);
                HttpManager.Instance.AudioControl("STOP");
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

            RegisterMessage(this, messageList);

            // The labels keep their current text until GetSongListSucc arrives.
            HttpManager.Instance.Get_Song_List();
        }

        private void UpdateVersionState(string version)
        {
            // Shows the new-version label for a forced or gentle update and hides it otherwise.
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
                case ConstDefineGM2.UnbindPiggySucc:
                    BackWindow();
                    break;
                case ConstDefineGM2.UpdateSystemNotification:
                    // The body is cast directly, so a body that is not a string throws
                    // InvalidCastException.
                    string version = (string)message.Body;
                    UpdateVersionState(version);
                    break;
                case ConstDefineGM2.GetSongListSucc:
                    UpdateSongList();
                    break;
            }
        }

        private void UpdateSongList()
        {
            for (int i = 0; i < 10; i++)
            {
                var bt = GameUtility.FindDeepChild(this.gameObject, "OperationPan/opBtns").GetChild(i).gameObject;
                var labelMusic = bt.GetComponentInChildren<UILabel>();
                // With five songs, buttons 0 to 4 get song names and buttons 5 to 9 get the fixed
                // placeholder text.
                if (GameData.songList.Count > i)
                {
                    labelMusic.text = GameData.songList[i].name;
                }else
                {
                    labelMusic.text = "敬请期待";
                }
            }
        }

        /// <summary>
        /// The optional sender lets OnMessage call this without a GameObject.
        /// </summary>
        private void BackWindow(GameObject o=null)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        private void OnDisable()
        {
            RemoveMessage(this, messageList);
            // Leaving the screen sends STOP whether or not a toggle is on, unlike StopShow.
            HttpManager.Instance.AudioControl("STOP");
        }
    }
}
