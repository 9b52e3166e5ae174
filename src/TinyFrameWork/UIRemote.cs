/*
 * A remote window with buttons for live video, the watchdog window and going back. The video
 * button sends a "PLAY" live-control request. The "LiveControlSucc" reply then decides whether
 * video channel 0 is opened and records that in isVideoOpen. ChangeScreenCh sets the screen
 * orientation from that flag after every reply. The flag is reset each time the window is shown,
 * and messages are registered on show and removed on disable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIRemote : UIWindowBase
    {
        private GameObject btnVideo;
        private GameObject btnWatchDog;
        private GameObject btnBack;
        bool isVideoOpen;

        private List<string> messageList = new List<string> { "LiveControlSucc" };
        bool isVideoWindowOpen;
        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Remote;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnVideo = GameUtility.FindDeepChild(gameObject, "ButtonVideo").gameObject;
            btnWatchDog = GameUtility.FindDeepChild(gameObject, "ButtonWatchDog").gameObject;
            btnBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;
            UIEventListener.Get(btnVideo).onClick = OpenVideo;
            UIEventListener.Get(btnWatchDog).onClick = OpenWatchDog;
            UIEventListener.Get(btnBack).onClick = BackWindow;
        }

        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }
        #region 收到消息
        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);
            RegisterMessage(this, messageList);
            // Each show starts from a closed video state, so the next "PLAY" reply opens video
            // again.
            isVideoOpen = false;
        }

        #endregion
        #region 开启视频
        private void OpenVideo(GameObject o)
        {
            // The video is not opened here. It opens only when the "LiveControlSucc" reply arrives
            // in OnMessage.
            HttpManager.Instance.LiveControl("PLAY");
        }
        #endregion
        #region 开启互动游戏视频
        private void OpenWatchDog(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_WatchDog);
        }
        #endregion
        #region 回退
        void BackWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }
        #endregion

        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                //以下为直播消息返回=================================
                case "LiveControlSucc":
                    var body = (string)message.Body;
                    Debuger.Log("current status is" + isVideoOpen);
                    // A "PLAY" reply opens channel 0 only when the flag is false, so a repeated
                    // "PLAY" does not open it twice. Any other body marks the video as closed.
                    if (body == "PLAY")
                    {
                        if (!isVideoOpen)
                        {
                            InternalMsgManager.instance.OpenVideo(0);
                            isVideoOpen = true;
                        }
                    }
                    else
                    {
                        isVideoOpen = false;
                    }
                    // Orientation is reapplied after every reply, including a repeated "PLAY".
                    ChangeScreenCh();
                    break;
            }
        }

        public void ChangeScreenCh()
        {
            if (!isVideoOpen)
            {
                // With video closed, the screen is first forced to landscape left, then
                // auto-rotation is allowed only between the two landscape directions.
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                Screen.orientation = ScreenOrientation.AutoRotation;
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;
            }
            else
            {
                // With video open, the screen is locked to portrait.
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }

        /// <summary>
        /// Timer sets choose back to true once it has been false for more than 2 seconds.
        /// </summary>
        private bool choose = true;

        private float timer;
        public void Timer()
        {
            if (!choose)
            {
                // Time is added only while choose is false, so Timer must be called every frame to
                // measure real time. At 60 fps choose turns true after about 121 calls, and timer
                // restarts from zero.
                timer += Time.deltaTime;
                if (timer > 2f)
                {
                    choose = true;
                    timer = 0;
                }
            }
        }

        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }
    }
}
