/*
 * Shows the current appointment message from GameData.piggybankInfo and lets the user mark it
 * complete or not complete. ShowWindow registers for UserInfoUpdate and MsgConfirmSucc and then
 * requests user data. UserInfoUpdate fills the labels and restarts a one-second countdown
 * coroutine that shares the ts field. The complete and uncomplete buttons confirm the first
 * Appoint message through a prompt. A MsgConfirmSucc reply for an appointment reopens the setting
 * window with a short result message.
 */
using System;
using UnityEngine;
using TinyFrameWork;
using System.Collections;
using System.Collections.Generic;
namespace TinyFrameWork
{
	public class UIPromise_Detail : UIWindowBase
	{

		UILabel labelContent;
		UILabel labelTime;
		UILabel labelMoney;
		GameObject buttonComplete;
		GameObject buttonUncomplete;
		GameObject buttonBack;
		List<string> messageList = new List<string>{ "UserInfoUpdate" , "MsgConfirmSucc"};
		/// <summary>
		/// Remaining time. UpdateData writes it and CountDown then counts it down.
		/// </summary>
		TimeSpan ts;
		DateTime overTime;
		protected override void SetWindowId()
		{
			ID = WindowID.WindowID_Promise_Detail;
		}

		public override void InitWindowOnAwake ()
		{	
			InitWindowCoreData ();

			base.InitWindowOnAwake ();
			labelContent = GameUtility.FindDeepChild<UILabel> (this.gameObject, "ContentBg/Label");
			labelTime = GameUtility.FindDeepChild<UILabel> (this.gameObject, "TimeBg/Label");
			labelMoney = GameUtility.FindDeepChild<UILabel> (this.gameObject, "MoneyBg/Label");

			buttonComplete = GameUtility.FindDeepChild (this.gameObject, "ButtonComplete").gameObject
			;
			buttonUncomplete = GameUtility.FindDeepChild (this.gameObject, "ButtonUnComplete").gameObject;
			buttonBack = GameUtility.FindDeepChild (this.gameObject, "ButtonBack").gameObject;
			UIEventListener.Get (buttonComplete).onClick = PromiseComplete;
			UIEventListener.Get (buttonUncomplete).onClick = PromiseUncomplete;
			UIEventListener.Get (buttonBack).onClick = BackWindow;
		}



		protected override void InitWindowCoreData ()
		{
			base.InitWindowCoreData ();

			windowData.windowType = UIWindowType.Normal ;
			windowData.showMode = UIWindowShowMode.HideOtherWindow ;
			windowData.navigationMode = UIWindowNavigationMode.NormalNavigation ;
			windowData.colliderMode = UIWindowColliderMode.Normal;
		}

		public  override void ShowWindow(BaseWindowContextData contextData = null)
		{
			base.ShowWindow (contextData);

			RegisterMessage(this, messageList);
			HttpManager.Instance.Ask_User_Data (GameData.useInfo.accid);
		}

		public override void OnMessage (IMessage message)
		{
			switch (message.Name) {
			case "UserInfoUpdate":
				UpdateData ();
				break;
			case "MsgConfirmSucc":
				// Body is an object array where [0] is the message type and [1] the result code.
				// Result 1 shows the success text, 2 shows the failure text, and any other code
				// does nothing.
				object[] objs = (object[])message.Body;
				PiggybankMsgType type = (PiggybankMsgType)objs [0];
				int resultType = (int)objs [1];
				if (type == PiggybankMsgType.Appoint) {
					if (resultType == 1) {
						
						ShowWindowData data = new ShowWindowData ();
						// Asks for the setting window to be reset as it is shown.
						data.forceResetWindow = true;
						UICenterMasterManager.Instance.ShowWindow (WindowID.WindowID_Promise_Setting,data);
						UICenterMasterManager.Instance.ShowMessageBox (OTManager.Get("agreementsucc"), 1.0f);
					} else if (resultType == 2) {

						ShowWindowData data = new ShowWindowData ();
						data.forceResetWindow = true;
						UICenterMasterManager.Instance.ShowWindow (WindowID.WindowID_Promise_Setting,data);
						UICenterMasterManager.Instance.ShowMessageBox (OTManager.Get("agreementfail"), 1.0f);
					}
				}
				break;
			}
		}

		void PromiseComplete(GameObject o)
		{
			MessageInfo msg = GetPromisMessage ();
			if (msg != null) {
			

				// The amount text is wrapped in NGUI color markup. Outside Chinese, an s is added
				// when the value is above 1, so a value of 5 reads 5 followed by the yuan text and
				// s, while 1 stays without it.
				string amountText = "[6ae5ff]"+msg.value+OTManager.Get("yuan");
				if (ConfigData.LANGUAGE != Language.ZH_CN) {
					amountText += (msg.value > 1 )?"s":"";
				}
				amountText += "[-]";
				
				UICenterMasterManager.Instance.ShowPromiseMessageBox (OTManager.Get("tips_agreement_complete" , "[6ae5ff]" + msg.appointedMsg + "[-]" , 	amountText  
				),"",
					(g) => {
						UICenterMasterManager.Instance.CloseMessageBox();
						// Result code 1 confirms the appointment as complete. msg is the one
						// captured when the button was clicked, not looked up again.
						HttpManager.Instance.Confirm_Msg_By_Type (GameData.useInfo.accid, msg.msgId,PiggybankMsgType.Appoint,msg.value,1,"");
					}
                    );
			}
		}

		void PromiseUncomplete(GameObject o)
		{
			MessageInfo msg = GetPromisMessage ();
			if (msg != null) {
				UICenterMasterManager.Instance.ShowPromiseMessageBox (OTManager.Get("tips_agreement_fail") ,"",
					(g) => {	
					UICenterMasterManager.Instance.CloseMessageBox();
						// Same confirmation as PromiseComplete, but with result code 2.
						HttpManager.Instance.Confirm_Msg_By_Type (GameData.useInfo.accid,msg.msgId,PiggybankMsgType.Appoint,msg.value,2,"");
					}
                    );
			}
		}

		void UpdateData()
		{
			
			// Every Appoint message overwrites the labels, so the last one in the list is the one
			// shown.
			foreach (MessageInfo info in GameData.piggybankInfo.messages) {
				if (info.type == PiggybankMsgType.Appoint) {
					labelContent.text = info.appointedMsg;
					labelMoney.text = info.value.ToString ();
					// Remaining time is the appointment time minus the server time. For example, 1
					// day 2 hours 3 minutes 4 seconds left shows 1, the day text, then :2:3:4 with
					// no zero padding.
					ts = Utils.GetTime (info.appointedTime.ToString ()) - Utils.GetTime (HttpManager.Instance.serverTime.ToString ());
					labelTime.text = ts.Days.ToString () + OTManager.Get ("day") + ":" + ts.Hours.ToString () + ":" + ts.Minutes.ToString () + ":"
					+ ts.Seconds.ToString ();
					if (ts.TotalSeconds <= 0) {
						labelTime.text = OTManager.Get ("timesup");
					}
				}
					
			}

			// Stopping by name before starting keeps only one countdown running when updates
			// repeat. The string form of StartCoroutine is what lets StopCoroutine find it by
			// name.
			StopCoroutine ("CountDown");
			StartCoroutine ("CountDown");
		}

		/// <summary>
		/// Takes one second off before each display, so 90 seconds left first shows 0, the day
		/// text, :0:1:29, then waits a second. The rebuilt TimeSpan still yields days because
		/// TimeSpan normalizes large second counts. When the time is already zero or less, the loop
		/// is skipped and the times-up text is shown.
		/// </summary>
		IEnumerator CountDown()
		{
			double seconds = ts.TotalSeconds;
			while (seconds > 0) {
				seconds = seconds -1;
				ts = new System.TimeSpan(0,0,System.Convert.ToInt32(seconds));

				labelTime.text = ts.Days.ToString () + OTManager.Get ("day") + ":" + ts.Hours.ToString () + ":" + ts.Minutes.ToString () + ":"
				+ ts.Seconds.ToString ();
				yield return new WaitForSeconds (1.0f);
			}
			if (ts.TotalSeconds <= 0) {
				labelTime.text = OTManager.Get ("timesup");
			}
		}

		/// <summary>
		/// Returns the first Appoint message, or null when there is none. In the null case both
		/// buttons do nothing.
		/// </summary>
		MessageInfo GetPromisMessage()
		{
			foreach (MessageInfo info in GameData.piggybankInfo.messages) {
				if (info.type == PiggybankMsgType.Appoint) {
					return info;
				}
			}
			return null;
		}

		void BackWindow(GameObject o)
		{
			UICenterMasterManager.Instance.PopNavigationWindow ();
		}
        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }
	}
}
