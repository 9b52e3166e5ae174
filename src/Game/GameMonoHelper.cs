namespace Game
{
    /// <summary>The app's helper for checks that the screens start, such as the version check.</summary>
    public class GameMonoHelper
    {
        static GameMonoHelper instance;

        public static GameMonoHelper GetInstance()
        {
            if (instance == null)
            {
                instance = new GameMonoHelper();
            }
            return instance;
        }

        /// <summary>Asks the update server whether a newer version exists; its answer offers the update in a box.</summary>
        public void CheckVersionUpdate()
        {
            HttpManager.Instance.CheckAppUpdate();
        }
    }
}
