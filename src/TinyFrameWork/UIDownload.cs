/*
 * Runs a modal download popup. ShowWindow takes a ContextDownload, shows its update text, plays
 * the scale-in tween and starts an asynchronous package download into the persistent data path,
 * with progress shown on a progress bar. IsLock is set while a tween plays and cleared in the
 * tween's finish callback. HideWindow plays the same tween in reverse and deactivates the object
 * only when it ends. The three optional buttons stay hidden after ResetWindow until a caller sets
 * a label and click handler for each.
 */
using UnityEngine;
using System;

namespace TinyFrameWork
{
    public class UIDownload : UIWindowBase, IWindowAnimation
    {
        private UILabel lbMsg;

        private UILabel lbCenter;
        private UILabel lbRight;
        private UILabel lbLeft;

        private GameObject btnLeft;
        private GameObject btnRight;
        private GameObject btnCenter;
        private GameObject btnClose;

        private GameObject objAnimation;

        private TweenScale twScale;
        private UITexture maskBlur;

        private UIProgressBar proDownload;

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Download;
        }

        public override void InitWindowOnAwake()
        {
            InitWindowCoreData();

            base.InitWindowOnAwake();

            lbMsg = GameUtility.FindDeepChild<UILabel>(gameObject, "Message");

            btnCenter = GameUtility.FindDeepChild(gameObject, "Btns/CenterBtn").gameObject;
            btnRight = GameUtility.FindDeepChild(gameObject, "Btns/RightBtn").gameObject;
            btnLeft = GameUtility.FindDeepChild(gameObject, "Btns/LeftBtn").gameObject;
            btnClose = GameUtility.FindDeepChild(gameObject, "Btns/Close").gameObject;

            objAnimation = GameUtility.FindDeepChild(gameObject, "Center").gameObject;

            lbCenter = GameUtility.FindDeepChild<UILabel>(gameObject, "Btns/CenterBtn/Label");
            lbLeft = GameUtility.FindDeepChild<UILabel>(gameObject, "Btns/LeftBtn/Label");
            lbRight = GameUtility.FindDeepChild<UILabel>(gameObject, "Btns/RightBtn/Label");

            maskBlur = GameUtility.FindDeepChild<UITexture>(gameObject, "maskBlur");

            proDownload= GameUtility.FindDeepChild<UIProgressBar>(gameObject,"Center/pro");

            // 关闭下载框
            UIEventListener.Get(btnClose).onClick = delegate (GameObject go)
            {
                UICenterMasterManager.Instance.HideWindow(WindowID.WindowID_Download);
            };
        }

        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            windowData.windowType = UIWindowType.PopUp;
            windowData.showMode = UIWindowShowMode.DoNothing;
            windowData.navigationMode = UIWindowNavigationMode.IgnoreNavigation;
            windowData.colliderMode = UIWindowColliderMode.WithBg;
        }

        public override void ResetWindow()
        {
            base.ResetWindow();
            NGUITools.SetActive(btnCenter, false);
            NGUITools.SetActive(btnLeft, false);
            NGUITools.SetActive(btnRight, false);
        }

        public void SetMsg(string msg)
        {
            lbMsg.text = msg;
        }

        public void SetCenterBtnCallBack(string msg, UIEventListener.VoidDelegate callBack)
        {
            lbCenter.text = msg;
            NGUITools.SetActive(btnCenter, true);
            // Plain assignment replaces any earlier click handler, so calling again rebinds the
            // button.
            UIEventListener.Get(btnCenter).onClick = callBack;
        }

        public void SetLeftBtnCallBack(string msg, UIEventListener.VoidDelegate callBack)
        {
            lbLeft.text = msg;
            NGUITools.SetActive(btnLeft, true);
            UIEventListener.Get(btnLeft).onClick = callBack;
        }

        public void SetRightBtnCallBack(string msg, UIEventListener.VoidDelegate callBack)
        {
            lbRight.text = msg;
            NGUITools.SetActive(btnRight, true);
            UIEventListener.Get(btnRight).onClick = callBack;
        }

        public override void ShowWindow(BaseWindowContextData contextData)
        {
            NGUITools.SetActive(gameObject, true);

            IsLock = true;
            EnterAnimation(delegate ()
            {
                IsLock = false;
            });

            // contextData must be a ContextDownload; null or any other type leaves context null
            // and the next line throws.
            ContextDownload context = contextData as ContextDownload;

            lbMsg.text = context.updateContent;
            
            // The progress callback is set on the shared manager before the download starts, so
            // the first report already reaches this window.
            VersionUpdateManager.Instance.progressCallback = DownloadCallback;
            VersionUpdateManager.Instance.DownloadApkAsync(context.downloadUrl, context.md5, Application.persistentDataPath, "fungo.apk");
        }

        private void DownloadCallback(long curr, long length, float rate, VersionUpdateManager.DownloadState state)
        {
            Debuger.Log("DonwloadCallback"+curr + "-" +length +"--" + rate);
            // Progress is curr divided by length as floats, e.g. 512 of 2048 bytes gives 0.25; a
            // length of 0 yields NaN or infinity.
            proDownload.value = (float)curr/(float)length;
        }

        public override void HideWindow(Action onComplete)
        {
            IsLock = true;
            // The object is deactivated and onComplete invoked only after the reverse tween
            // finishes.
            QuitAnimation(delegate ()
            {
                IsLock = false;
                NGUITools.SetActive(gameObject, false);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }

        public void EnterAnimation(EventDelegate.Callback onComplete)
        {
            // The tween is looked up on first use and then reused by both directions.
            if (twScale == null)
            {
                twScale = objAnimation.GetComponent<TweenScale>();
            }

            twScale.PlayForward();
            // EventDelegate.Set replaces the finish callbacks, so a hide started before the show
            // tween ends keeps only the hide's callback.
            EventDelegate.Set(twScale.onFinished, onComplete);
        }

        public void QuitAnimation(EventDelegate.Callback onComplete)
        {
            if (twScale == null)
            {
                twScale = objAnimation.GetComponent<TweenScale>();
            }
            twScale.PlayReverse();
            EventDelegate.Set(twScale.onFinished, onComplete);
        }

        public void ResetAnimation()
        {
            // Does nothing until one of the animations has fetched the tween.
            if (twScale != null)
            {
                twScale.ResetToBeginning();
            }
        }
    }
}
