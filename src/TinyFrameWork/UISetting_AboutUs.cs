/*
 * Shows the app's about page as a full-screen window that hides other windows, displays the app
 * version and opens the user agreement or privacy policy windows from two buttons. Awake finds the
 * controls under OperationPan once and wires their clicks. The back button pops the navigation
 * stack to return.
 */
using UnityEngine;

namespace TinyFrameWork
{


    public class UISetting_AboutUs : UIWindowBase
    {
        private GameObject btnBack;
        private GameObject btnUserGreement;
        private GameObject btnPrivacyPolicy;
        private UILabel lblVersion;

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Setting_AboutUs;
        }

        public override void InitWindowOnAwake()
        {
            // Core data is filled in before the base awake logic runs, so windowData already
            // carries these modes by then.
            InitWindowCoreData();
            base.InitWindowOnAwake();

            btnBack = GameUtility.FindDeepChild(this.gameObject,"OperationPan/btnBack").gameObject;
            btnUserGreement = GameUtility.FindDeepChild(this.gameObject,"OperationPan/btnUserGreement").gameObject;
            btnPrivacyPolicy = GameUtility.FindDeepChild(this.gameObject,"OperationPan/btnPrivacyPolicy").gameObject;
            lblVersion = GameUtility.FindDeepChild<UILabel>(this.gameObject,"OperationPan/ScrollView/LabelVersion");
            // Application.version is Unity's player version string: with version 1.3.0 the label
            // reads the fixed prefix followed by V1.3.0.
            lblVersion.text = $"版本号：V{Application.version}";

            // Each handler takes the clicked GameObject to match the listener's click delegate.
            // The default null also lets it be called with no argument.
            UIEventListener.Get(btnBack).onClick = BackWindow;
            UIEventListener.Get(btnUserGreement).onClick = UserGreementWindow;
            UIEventListener.Get(btnPrivacyPolicy).onClick = PrivacyPolicyWindow;

            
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


        private void BackWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.PopNavigationWindow(); 
        }

        private void UserGreementWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting_UserGreement);
        }

        private void PrivacyPolicyWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Setting_PrivacyPolicy);
        }


    }
}
