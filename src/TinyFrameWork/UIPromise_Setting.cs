/*
 * Form for creating an appointment from content, a number of days and an amount. SetPromise checks
 * that no field is empty, converts days to seconds and sends the request. The CreatPromiseSucc
 * reply shows a confirmation whose button opens the detail window. ResetWindow empties all three
 * inputs.
 */
using UnityEngine;
using TinyFrameWork;
using System.Collections.Generic;
namespace TinyFrameWork
{
	public class UIPromise_Setting : UIWindowBase
	{
		GameObject buttonConfirm;
		GameObject buttonBack;
		UIInput inputContent;
		UIInput inputTime;
		UIInput inputMoney;


		List<string> msgList = new List<string>{ "CreatPromiseSucc"};

		protected override void SetWindowId()
		{
			ID = WindowID.WindowID_Promise_Setting;
		}

		public override void InitWindowOnAwake ()
		{	
			InitWindowCoreData ();

			base.InitWindowOnAwake ();

			inputContent = GameUtility.FindDeepChild<UIInput> (this.gameObject, "ContentBg");
			inputTime = GameUtility.FindDeepChild<UIInput> (this.gameObject, "TimeBg");
			inputMoney = GameUtility.FindDeepChild<UIInput> (this.gameObject, "MoneyBg");
			buttonConfirm = GameUtility.FindDeepChild (this.gameObject, "ButtonConfirm").gameObject;
			buttonBack = GameUtility.FindDeepChild (this.gameObject, "ButtonBack").gameObject;
			UIEventListener.Get (buttonConfirm).onClick = SetPromise;
			UIEventListener.Get (buttonBack).onClick = BackWindow;

		}

		public override void ResetWindow()
		{
			inputContent.value = "";
			inputMoney.value = "";
			inputTime.value = "";
		}

		protected override void InitWindowCoreData ()
		{
			base.InitWindowCoreData ();

			// Names the main window as the one before this one in navigation.
			preWindowID = WindowID.WindowID_Main;

			windowData.windowType = UIWindowType.Normal ;
			windowData.showMode = UIWindowShowMode.HideOtherWindow ;
			windowData.navigationMode = UIWindowNavigationMode.NormalNavigation ;
			windowData.colliderMode = UIWindowColliderMode.Normal;
		}

		public  override void ShowWindow(BaseWindowContextData contextData = null)
		{
			base.ShowWindow (contextData);


			RegisterMessage(this, msgList);
		}

		public override void OnMessage (IMessage message)
		{
			switch (message.Name) {
			case "CreatPromiseSucc":
				UICenterMasterManager.Instance.ShowMessageBox (OTManager.Get("tips_setagreementsucc"), OTManager.Get("confirm"), (g) => { UICenterMasterManager.Instance.CloseMessageBox(); UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Promise_Detail);});
				break;
			}
		}

		void SetPromise(GameObject o)
		{

			// Each empty field shows its own 1.5-second tip and returns before any request is
			// sent.
			if (inputContent.value == "") {
				UICenterMasterManager.Instance.ShowMessageBox (OTManager.Get("tips_agreement_contentblank"), 1.5f);
				return;
			}
			if (inputTime.value == "") {
				UICenterMasterManager.Instance.ShowMessageBox (OTManager.Get("tips_agreement_timeblank"), 1.5f);
				return;
			}
			if (inputMoney.value == "") {
				UICenterMasterManager.Instance.ShowMessageBox (OTManager.Get("tips_agreement_moneyblank"), 1.5f);
				return;
			}

			string accid = GameData.useInfo.accid;
			// Both fields must parse as integers, or int.Parse throws. Days become seconds: 3
			// gives 3 × 86400 = 259200.
			int seconds = int.Parse (inputTime.value)*(24*60*60);
			int amount = int.Parse (inputMoney.value);
			string appointedMsg = inputContent.value;
			HttpManager.Instance.Create_Appoint_Msg (accid, seconds, amount, appointedMsg);
		
		}


		void BackWindow(GameObject o)
		{	

			UICenterMasterManager.Instance.ClearBackSequence ();

			UICenterMasterManager.Instance.PopNavigationWindow ();
		}
        void OnDisable()
        {
            // Undoes the registration made in ShowWindow.
            RemoveMessage(this, msgList);
        }
	}
}
