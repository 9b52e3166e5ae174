using System;
using System.Collections.Generic;
using System.Linq;
using EngineHost;
using TinyFrameWork;
using UnityEngine;
using Xunit;

/// <summary>Every window the manager can show loads and sets itself up; the ids with no window are refused.</summary>
public class WindowLoadTests
{
    /// <summary>The window object of an id, as the manager names it (WindowID_X is UIX; the guard screen is UIWatchDogNew).</summary>
    static string WindowName(WindowID id)
    {
        return id == WindowID.WindowID_WatchDog ? "UIWatchDogNew" : "UI" + id.ToString().Substring("WindowID_".Length);
    }

    /// <summary>The data a window's callers always show it with, for the windows that read it.</summary>
    static ShowWindowData DataFor(WindowID id)
    {
        switch (id)
        {
            case WindowID.WindowID_Download:
                return new ShowWindowData
                {
                    contextData = new ContextDownload { downloadUrl = "http://update-service.example/app.apk", md5 = "", size = "1", updateContent = "新版本" },
                };
            case WindowID.WindowID_TimePicker:
                return new ShowWindowData { contextData = new ContextTimePicker { timeType = (int)TimeType.StartTime } };
            default:
                return null;
        }
    }

    /// <summary>The names of the windows shown now (the active objects under the UI root).</summary>
    static List<string> ShownWindows()
    {
        List<string> names = new List<string>();
        foreach (Transform child in GameObject.Find("UIRoot").transform)
        {
            if (child.gameObject.activeSelf)
            {
                names.Add(child.name);
            }
        }
        return names;
    }

    [Fact]
    public void EveryWindowLoadsAndTheIdsWithoutOneAreRefused()
    {
        Type[] windowClasses = typeof(UIWindowBase).Assembly.GetTypes()
            .Where(t => typeof(UIWindowBase).IsAssignableFrom(t) && t != typeof(UIWindowBase))
            .ToArray();
        List<WindowID> withWindow = Enum.GetValues(typeof(WindowID)).Cast<WindowID>()
            .Where(id => windowClasses.Any(t => t.Name == WindowName(id)))
            .ToList();
        List<WindowID> without = Enum.GetValues(typeof(WindowID)).Cast<WindowID>()
            .Where(id => id != WindowID.WindowID_Invaild && !withWindow.Contains(id))
            .ToList();
        Assert.Equal(new[] { WindowID.WindowID_MainMenu, WindowID.WindowID_Rank_Detail }, without);

        foreach (WindowID id in withWindow)
        {
            App.Start();
            // The windows past sign-in are reached with a user signed in (one the server never knew).
            GameData.machineCode = "99999999";
            GameData.useInfo = new UserInfo { accid = "99999999" };
            UICenterMasterManager.Instance.ShowWindow(id, DataFor(id));
            for (int i = 0; i < 5; i++)
            {
                Player.Frame();
            }
            // Loaded: its object is under the UI root (Goal_Detail with no goal passes on to Goal_Setting).
            Assert.True(GameObject.Find("UIRoot").transform.Find(WindowName(id)) != null, id + " did not load");
            Assert.True(UnityEngine.Debug.Exceptions.Count == 0, id + ": " + string.Join("\n", UnityEngine.Debug.Exceptions));
        }

        foreach (WindowID id in without)
        {
            App.Start();
            List<string> logged = new List<string>();
            Action<string, LogType> listen = (text, type) => logged.Add(text);
            UnityEngine.Debug.logged += listen;
            try
            {
                List<string> before = ShownWindows();
                UICenterMasterManager.Instance.ShowWindow(id);
                Player.Frame();
                Assert.Contains(logged, line => line.Contains(id.ToString()));
                Assert.Equal(before, ShownWindows());
                App.NoErrors();
            }
            finally
            {
                UnityEngine.Debug.logged -= listen;
            }
        }
    }
}
