using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// The window manager, on the UI root of the scene. It loads window WindowID_X from the
    /// prefab UIPrefab/UIX once, shows and hides windows by their show modes, keeps the back
    /// sequence, and owns the generic message box.
    /// </summary>
    public class UICenterMasterManager : MonoBehaviour
    {
        public static UICenterMasterManager Instance { get; private set; }

        /// <summary>A step of the back sequence: the window and the data it was shown with.</summary>
        class BackStep
        {
            public WindowID id;
            public BaseWindowContextData contextData;
        }

        readonly Dictionary<WindowID, UIWindowBase> allWindows = new Dictionary<WindowID, UIWindowBase>();
        readonly List<BackStep> backSequence = new List<BackStep>();
        UIMessageBox messageBox;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        static string PrefabName(WindowID id)
        {
            return id == WindowID.WindowID_WatchDog ? "UIWatchDogNew" : "UI" + id.ToString().Substring("WindowID_".Length);
        }

        /// <summary>The window of that id, loaded and set up on first use; null when it has no window.</summary>
        UIWindowBase GetWindow(WindowID id)
        {
            UIWindowBase window;
            if (allWindows.TryGetValue(id, out window) && window != null)
            {
                return window;
            }
            GameObject prefab = Resources.Load("UIPrefab/" + PrefabName(id)) as GameObject;
            // An id whose prefab carries no window script has no window.
            if (prefab == null || prefab.GetComponents<UIWindowBase>().Length == 0)
            {
                Debug.LogError("No window for " + id);
                return null;
            }
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            window = go.GetComponent<UIWindowBase>();
            window.Init();
            allWindows[id] = window;
            return window;
        }

        bool IsShown(UIWindowBase window)
        {
            return window != null && window.gameObject.activeSelf;
        }

        public void ShowWindow(WindowID id, ShowWindowData showData = null)
        {
            UIWindowBase window = GetWindow(id);
            if (window == null)
            {
                return;
            }
            BaseWindowContextData contextData = showData == null ? null : showData.contextData;
            if (showData != null && showData.forceClearBackSeqData)
            {
                backSequence.Clear();
            }
            bool navigate = window.windowData.navigationMode == UIWindowNavigationMode.NormalNavigation
                && (showData == null || (showData.executeNavLogic && !showData.ignoreAddNavData));
            if (navigate)
            {
                int at = backSequence.FindIndex(s => s.id == id);
                if (at >= 0)
                {
                    backSequence.RemoveRange(at, backSequence.Count - at);
                }
                backSequence.Add(new BackStep { id = id, contextData = contextData });
            }
            if (window.windowData.showMode == UIWindowShowMode.HideOtherWindow)
            {
                foreach (UIWindowBase other in new List<UIWindowBase>(allWindows.Values))
                {
                    if (other != window && IsShown(other))
                    {
                        other.HideWindow(null);
                    }
                }
            }
            if (showData != null && showData.forceResetWindow)
            {
                window.ResetWindow();
            }
            window.ShowWindow(contextData);
            // A window shown later lies on top, so it takes the taps of its area first.
            window.transform.SetAsLastSibling();
        }

        /// <summary>Hides the window if it is shown; nothing when it is not.</summary>
        public void HideWindow(WindowID id, Action onComplete = null)
        {
            UIWindowBase window;
            if (allWindows.TryGetValue(id, out window) && IsShown(window))
            {
                window.HideWindow(onComplete);
            }
        }

        /// <summary>Closes a popup without touching the back sequence.</summary>
        public void CloseWindow(WindowID id)
        {
            HideWindow(id);
        }

        /// <summary>Back: shows the window before the current one in the back sequence, else the current one's preWindowID.</summary>
        public bool PopNavigationWindow()
        {
            if (backSequence.Count == 0)
            {
                return false;
            }
            BackStep current = backSequence[backSequence.Count - 1];
            UIWindowBase currentWindow;
            allWindows.TryGetValue(current.id, out currentWindow);
            if (backSequence.Count >= 2)
            {
                backSequence.RemoveAt(backSequence.Count - 1);
                BackStep previous = backSequence[backSequence.Count - 1];
                HideWindow(current.id);
                ShowWindow(previous.id, new ShowWindowData { contextData = previous.contextData, ignoreAddNavData = true });
                return true;
            }
            if (currentWindow != null && currentWindow.preWindowID != WindowID.WindowID_Invaild && GetWindow(currentWindow.preWindowID) != null)
            {
                backSequence.Clear();
                HideWindow(current.id);
                ShowWindow(currentWindow.preWindowID);
                return true;
            }
            return false;
        }

        public void ClearBackSequence()
        {
            backSequence.Clear();
        }

        /// <summary>Drops a destroyed window from the caches and the back sequence.</summary>
        internal void ForgetWindow(UIWindowBase window)
        {
            allWindows.Remove(window.ID);
            backSequence.RemoveAll(s => s.id == window.ID);
        }

        // ---- message boxes ----

        UIMessageBox MessageBox()
        {
            if (messageBox == null)
            {
                GameObject go = NGUITools.AddChild(gameObject, Resources.Load("UIPrefab/UIMessageBox") as GameObject);
                messageBox = go.GetComponent<UIMessageBox>();
            }
            messageBox.transform.SetAsLastSibling();
            return messageBox;
        }

        /// <summary>A toast that closes itself after the seconds given.</summary>
        public void ShowMessageBox(string msg, float delayClose)
        {
            MessageBox().ShowToast(msg, delayClose);
        }

        /// <summary>A box with one button.</summary>
        public void ShowMessageBox(string msg, string centerStr, UIEventListener.VoidDelegate callBack)
        {
            MessageBox().ShowCenter(msg, centerStr, callBack);
        }

        /// <summary>A box with two buttons; the callbacks close the box themselves.</summary>
        public void ShowMessageBox(string msg, string leftStr, UIEventListener.VoidDelegate leftCallBack, string rightStr, UIEventListener.VoidDelegate rightCallBack)
        {
            MessageBox().ShowTwo(msg, leftStr, leftCallBack, rightStr, rightCallBack);
        }

        /// <summary>The promise box (UIPromiseMessageBox) with its message and one button.</summary>
        public void ShowPromiseMessageBox(string msg, string centerStr, UIEventListener.VoidDelegate callBack)
        {
            ShowWindow(WindowID.WindowID_PromiseMessageBox, new ShowWindowData { forceResetWindow = true });
            UIPromiseMessageBox box = allWindows[WindowID.WindowID_PromiseMessageBox] as UIPromiseMessageBox;
            box.SetMsg(msg);
            box.SetCenterBtnCallBack(centerStr, callBack);
        }

        /// <summary>Closes the message box and the promise box, whichever is open, then runs onClosed.</summary>
        public void CloseMessageBox(Action onClosed = null)
        {
            if (messageBox != null && messageBox.gameObject.activeSelf)
            {
                messageBox.Close();
            }
            HideWindow(WindowID.WindowID_PromiseMessageBox);
            if (onClosed != null)
            {
                onClosed();
            }
        }
    }
}
