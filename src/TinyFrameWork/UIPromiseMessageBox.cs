/*
 * Pop-up message box with a message label, up to three action buttons and a close button, animated
 * by a TweenScale on its Center child. ResetWindow hides the left, center and right buttons. Each
 * Set...BtnCallBack call sets a label, shows that button and replaces its click handler, so only
 * the configured buttons appear. ShowWindow blurs the background and plays the tween forward,
 * while HideWindow plays it backward. IsLock stays true while either tween runs.
 */
using System;
using UnityEngine;
using TinyFrameWork;
namespace TinyFrameWork
{
	public class UIPromiseMessageBox : UIWindowBase, IWindowAnimation
	{
		UILabel lbMsg;
		UILabel lbCenter;
		UILabel lbRight;
		UILabel lbLeft;
		GameObject btnLeft;
		GameObject btnRight;
		GameObject btnCenter;
		GameObject btnClose;

		GameObject objAnimation;
		TweenScale twScale;



		UITexture maskBlur;

		protected override void SetWindowId()
		{
			ID = WindowID.WindowID_PromiseMessageBox;
		}
		public override void InitWindowOnAwake ()
		{	
			InitWindowCoreData ();

			base.InitWindowOnAwake ();

			lbMsg = GameUtility.FindDeepChild<UILabel> (this.gameObject, "Message");
			btnCenter = GameUtility.FindDeepChild (this.gameObject, "Btns/CenterBtn").gameObject;
			btnRight = GameUtility.FindDeepChild (this.gameObject, "Btns/RightBtn").gameObject;
			btnLeft = GameUtility.FindDeepChild (this.gameObject, "Btns/LeftBtn").gameObject;
			btnClose = GameUtility.FindDeepChild (this.gameObject, "Btns/Close").gameObject;
			objAnimation = GameUtility.FindDeepChild (this.gameObject, "Center").gameObject;


			lbCenter = GameUtility.FindDeepChild<UILabel> (this.gameObject, "Btns/CenterBtn/Label");
			lbLeft = GameUtility.FindDeepChild<UILabel> (this.gameObject, "Btns/LeftBtn/Label");
			lbRight = GameUtility.FindDeepChild<UILabel> (this.gameObject, "Btns/RightBtn/Label");

			maskBlur = GameUtility.FindDeepChild<UITexture>(this.gameObject, "maskBlur");

			// The close button always just closes the box, whatever action buttons were
			// configured.
			UIEventListener.Get (btnClose).onClick = (g) => {
				UICenterMasterManager.Instance.CloseMessageBox();
			};
		}
		protected override void InitWindowCoreData ()
		{
			base.InitWindowCoreData ();

			windowData.windowType = UIWindowType.PopUp ;
			windowData.showMode = UIWindowShowMode.DoNothing ;

			windowData.colliderMode = UIWindowColliderMode.Normal;

		}
		public override void ResetWindow()
		{
			base.ResetWindow ();
			NGUITools.SetActive (btnCenter, false);
			NGUITools.SetActive (btnLeft, false);
			NGUITools.SetActive (btnRight, false);
		}


		public void SetMsg(string msg)
		{
			lbMsg.text = msg;
		}
		/// <summary>
		/// Assigning onClick replaces any handler left from an earlier use of the box.
		/// </summary>
		public void SetCenterBtnCallBack(string msg,  UIEventListener.VoidDelegate callBack)
		{
			lbCenter.text = msg;
			NGUITools.SetActive (btnCenter, true);
			UIEventListener.Get (btnCenter).onClick = callBack;
		}
		public void SetLeftBtnCallBack(string msg, UIEventListener.VoidDelegate callBack)
		{
			lbLeft.text = msg;
			NGUITools.SetActive (btnLeft, true);
			UIEventListener.Get (btnLeft).onClick = callBack;
		}
		public void SetRightBtnCallBack(string msg, UIEventListener.VoidDelegate callBack)
		{
			lbRight.text = msg;
			NGUITools.SetActive (btnRight, true);
			UIEventListener.Get (btnRight).onClick = callBack;
		}
		/// <summary>
		/// Does not call the base ShowWindow. Instead it blurs maskBlur, activates the window and
		/// keeps it locked until the enter tween finishes.
		/// </summary>
		public override void ShowWindow (BaseWindowContextData contextData)
		{
			BlurTextureMaker.Instance.MakeBlurBG(maskBlur);
			NGUITools.SetActive (this.gameObject, true);
			IsLock = true;
			EnterAnimation (() => {
				IsLock = false;
			});
		}
		/// <summary>
		/// The window is deactivated and onComplete is called only after the reverse tween ends.
		/// onComplete may be null.
		/// </summary>
		public override void HideWindow (System.Action onComplete)
		{
			IsLock = true;
			QuitAnimation (() => {
				IsLock = false;
				NGUITools.SetActive (this.gameObject, false);
				if (onComplete != null) {
					onComplete ();
				}
			});
		}


		/// <summary>
		/// The TweenScale is looked up once and cached. EventDelegate.Set replaces the tween's
		/// finished callbacks, so when the tween finishes only the callback from the latest enter
		/// or quit call runs.
		/// </summary>
		public void EnterAnimation (EventDelegate.Callback onComplete)
		{
			if (twScale == null) {
				twScale = objAnimation.GetComponent<TweenScale> ();
			}
			twScale.PlayForward ();
			EventDelegate.Set (twScale.onFinished, onComplete);
		}

		public void QuitAnimation (EventDelegate.Callback onComplete)
		{
			if (twScale == null) {
				twScale = objAnimation.GetComponent<TweenScale> ();
			}
			twScale.PlayReverse ();
			EventDelegate.Set (twScale.onFinished, onComplete);
		}

		/// <summary>
		/// Does nothing before the first enter or quit call, because the tween is not cached yet.
		/// </summary>
		public void ResetAnimation ()
		{
			if (twScale != null) {
				twScale.ResetToBeginning ();
			}
		}
	}
}
