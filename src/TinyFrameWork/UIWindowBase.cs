using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// Base of every window. The manager calls SetWindowId and InitWindowOnAwake once after it
    /// loads the window, then ShowWindow; hiding deactivates the window, whose OnDisable drops its
    /// messages.
    /// </summary>
    public class UIWindowBase : MonoBehaviour, IView
    {
        public WindowID ID = WindowID.WindowID_Invaild;
        /// <summary>Where Back leads when the back sequence holds nothing before this window.</summary>
        public WindowID preWindowID = WindowID.WindowID_Invaild;
        public UIWindowData windowData = new UIWindowData();

        /// <summary>Set while the window animates; a flag only.</summary>
        public bool IsLock { get; set; }

        protected virtual void SetWindowId()
        {
        }

        /// <summary>Called once by the manager: the id, then the window's own set-up.</summary>
        internal void Init()
        {
            SetWindowId();
            InitWindowOnAwake();
        }

        public virtual void InitWindowOnAwake()
        {
        }

        protected virtual void InitWindowCoreData()
        {
            windowData = new UIWindowData();
        }

        public virtual void ShowWindow(BaseWindowContextData contextData = null)
        {
            gameObject.SetActive(true);
        }

        public virtual void HideWindow(Action action = null)
        {
            gameObject.SetActive(false);
            if (action != null)
            {
                action();
            }
        }

        public virtual void ResetWindow()
        {
        }

        /// <summary>Destroys the window; the manager forgets it, so the next show loads it anew.</summary>
        public void DestroyWindow()
        {
            UICenterMasterManager.Instance.ForgetWindow(this);
            Destroy(gameObject);
        }

        public void RegisterMessage(IView view, List<string> messages)
        {
            FController.Instance.RegisterViewCommand(view, messages.ToArray());
        }

        public void RemoveMessage(IView view, List<string> messages)
        {
            FController.Instance.RemoveViewCommand(view, messages.ToArray());
        }

        public virtual void OnMessage(IMessage message)
        {
        }
    }
}
