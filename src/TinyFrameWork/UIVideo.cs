/*
 * A video window with a back button and a sound toggle. The back button pops the navigation stack.
 * The toggle's change handler hides the toggle's "Background" sprite while the toggle is on and
 * shows it again when off.
 */
using UnityEngine;

namespace TinyFrameWork
{
    public class UIVideo : UIWindowBase
    {
        private GameObject btnSound;
        private GameObject btnBack;
        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Video;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnBack = GameUtility.FindDeepChild(gameObject, "OperationPan/btnBack").gameObject;
            UIEventListener.Get(btnBack).onClick = BackWindow;
            btnSound = GameUtility.FindDeepChild(gameObject, "OperationPan/btnSound").gameObject;
            // EventDelegate.Set replaces any handlers already on the toggle's onChange list, so
            // TalkChange becomes the only one.
            EventDelegate.Set(btnSound.GetComponent<UIToggle>().onChange, TalkChange);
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

        }

        #endregion
        #region 开启视频
        private void OpenVideo(GameObject o)
        {
        }
        #endregion
        #region 开启互动游戏视频
        private void OpenWatchDog(GameObject o)
        {
        }
        #endregion
        #region 对讲控制按钮
        public void TalkChange()
        {

            // UIToggle.current points to the toggle that fired the change, so this handler reads
            // it only during the callback.
            if (UIToggle.current.value)
            {
                // "Background" is searched anywhere beneath the toggle, and its sprite is disabled
                // while the toggle is on.
                GameUtility.FindDeepChild(UIToggle.current.gameObject, "Background").GetComponent<UISprite>().enabled = false;
            }
            else
            {
                GameUtility.FindDeepChild(UIToggle.current.gameObject, "Background").GetComponent<UISprite>().enabled = true;
            }
        }
        #endregion

        #region 回退
        void BackWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }
        #endregion
    }
}
