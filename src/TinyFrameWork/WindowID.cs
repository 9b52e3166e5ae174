using System.Collections.Generic;

namespace TinyFrameWork
{
    /// <summary>
    /// Every window the manager can show. A window WindowID_X is the prefab UIPrefab/UIX; the
    /// guard screen WindowID_WatchDog is UIWatchDogNew. MainMenu and Rank_Detail have no window.
    /// </summary>
    public enum WindowID
    {
        WindowID_Invaild = 0,
        WindowID_MainMenu,
        WindowID_Rank_Detail,
        WindowID_Login_First,
        WindowID_Login_Start,
        WindowID_Login,
        WindowID_Login_Default,
        WindowID_Login_Other,
        WindowID_Login_NewAccount,
        WindowID_Login_GetBackPassword,
        WindowID_Login_ModifyPassword,
        WindowID_Login_Verify,
        WindowID_Home,
        WindowID_Bind,
        WindowID_QRCode,
        WindowID_Setting,
        WindowID_Setting_AboutUs,
        WindowID_Setting_Dev,
        WindowID_Setting_Feedback,
        WindowID_Setting_PrivacyPolicy,
        WindowID_Setting_Problem,
        WindowID_Setting_Service,
        WindowID_Setting_UserGreement,
        WindowID_Download,
        WindowID_Fun,
        WindowID_Show,
        WindowID_AI,
        WindowID_Play,
        WindowID_Feed,
        WindowID_Remote,
        WindowID_Video,
        WindowID_WatchDog,
        WindowID_TimePicker,
        WindowID_Main,
        WindowID_Bill,
        WindowID_Deposit,
        WindowID_Goal_Setting,
        WindowID_Goal_Detail,
        WindowID_Promise_Setting,
        WindowID_Promise_Detail,
        WindowID_PromiseMessageBox,
        WindowID_GesturePwd_Set,
        WindowID_GesturePwd_Confirm,
        WindowID_GesturePwd_Input,
    }

    /// <summary>Normal windows replace one another; a popup shows over them.</summary>
    public enum UIWindowType
    {
        Normal,
        PopUp,
    }

    /// <summary>What showing the window does to the windows already shown.</summary>
    public enum UIWindowShowMode
    {
        DoNothing,
        HideOtherWindow,
    }

    /// <summary>Whether the window goes on the back sequence.</summary>
    public enum UIWindowNavigationMode
    {
        IgnoreNavigation,
        NormalNavigation,
    }

    /// <summary>What blocks touches behind the window.</summary>
    public enum UIWindowColliderMode
    {
        None,
        Normal,
        WithBg,
    }

    /// <summary>How a window is shown, set in its InitWindowCoreData.</summary>
    public class UIWindowData
    {
        public UIWindowType windowType = UIWindowType.Normal;
        public UIWindowShowMode showMode = UIWindowShowMode.HideOtherWindow;
        public UIWindowNavigationMode navigationMode = UIWindowNavigationMode.IgnoreNavigation;
        public UIWindowColliderMode colliderMode = UIWindowColliderMode.Normal;
    }

    /// <summary>Receives the messages of the bus that it registered for.</summary>
    public interface IView
    {
        void OnMessage(IMessage message);
    }

    /// <summary>A window that scales in and out.</summary>
    public interface IWindowAnimation
    {
        void EnterAnimation(EventDelegate.Callback onComplete);
        void QuitAnimation(EventDelegate.Callback onComplete);
        void ResetAnimation();
    }
}
