/*
 * Shows a static user agreement page, opened from the about page. It is a normal full-screen
 * window that hides other windows, and its back button pops the navigation stack.
 */
using UnityEngine;

namespace TinyFrameWork
{


    public class UISetting_UserGreement : UIWindowBase
    {
        private GameObject btnBack;

        

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Setting_UserGreement;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();
            base.InitWindowOnAwake();

            // The back button is looked up once at awake under OperationPan/btnBack and wired to
            // BackWindow.
            btnBack = GameUtility.FindDeepChild(this.gameObject,"OperationPan/btnBack").gameObject;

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

        public override void ShowWindow(BaseWindowContextData contextData = null)
        {

            base.ShowWindow(contextData);
            
        }


        /// <summary>
        /// The parameter matches the click delegate and is not read.
        /// </summary>
        private void BackWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.PopNavigationWindow(); 
        }


    }
}
