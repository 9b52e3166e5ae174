namespace TinyFrameWork
{
    /// <summary>
    /// The manager of the ranking windows. It shows them through the window manager, which
    /// refuses, with a log line, an id that has no window.
    /// </summary>
    public class UIRankManager
    {
        static UIRankManager instance;

        public static UIRankManager GetInstance()
        {
            if (instance == null)
            {
                instance = new UIRankManager();
            }
            return instance;
        }

        public void ShowWindow(WindowID id, ShowWindowData showData = null)
        {
            UICenterMasterManager.Instance.ShowWindow(id, showData);
        }
    }
}
