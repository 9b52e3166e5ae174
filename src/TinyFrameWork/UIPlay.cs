/*
 * Drives the play screen: six operation buttons each send one emotion name, and the cbPet and
 * cbFamily toggles pick the accompany mode. ShowWindow registers for GetAccompanySucc and then
 * asks the server for the current mode. The reply reaches OnMessage, and UpdateAccompany sets the
 * toggles to match. Toggle changes go through AccompanyChange, which records the chosen mode in
 * petTogValue and familyTogValue and sends the new mode unless showingServerMode is set. OnDisable
 * removes the message registration made on each show.
 */
using UnityEngine;
using TinyFrameWork;
using System.Collections.Generic;
namespace TinyFrameWork
{
	public class UIPlay : UIWindowBase
	{

		private ContextGestureInput context;

		private GameObject btnFun;
		private GameObject btnRemote;
		private GameObject btnFeed;
		private GameObject btnPlay;
		private GameObject btnSetting;
		private GameObject btnBack;

		private GameObject feedbackContainer;
		private GameObject FC;

		private UITable table;
		private UIInput inputFeedback;
		private GameObject buttonConfirm;

		private UITexture maskBlur;

		private UILabel labelUpdate;

		public UIToggle[] togs;

		bool petTogValue = false;
		bool familyTogValue = false;
		// Set while UpdateAccompany shows the server's mode, which must not be sent back.
		bool showingServerMode = false;



		/// <summary>
		/// Message names this window receives while shown. ShowWindow registers this same list and
		/// OnDisable removes it, so both calls must use this one instance.
		/// </summary>
		List<string> messageList = new List<string> {
			"GetAccompanySucc"
		};

		/// <summary>
		/// Indexed by the operation button number minus one, so its six entries must line up with
		/// btn1 to btn6. For example, btn3 has index 2 and sends HOWL.
		/// </summary>
		List<string> emotionList = new List<string>{ "HAPPY", "COQUETTISH", "HOWL", "ALERT", "CUTE", "GRIEVANCE" };
		protected override void SetWindowId()
		{
			ID = WindowID.WindowID_Play;
		}

		public override void InitWindowOnAwake ()
		{	
			InitWindowCoreData ();

			base.InitWindowOnAwake ();

			btnBack = GameUtility.FindDeepChild(gameObject, "OperationPan/btnBack").gameObject;
			// Each delegate is bound by method name with its first parameter preset to the current
			// i, so a click calls onOpBtnClick with that button's own index.
			for (int i = 0; i < 6; i++) {
				GameObject btn = GameUtility.FindDeepChild (gameObject, "OperationPan/opBtns/btn" + (i + 1)).gameObject;
				EventDelegate clickDelegate = new EventDelegate ();
				clickDelegate.target = this;
				clickDelegate.methodName = "onOpBtnClick";
				clickDelegate.parameters [0].value = i;
				EventDelegate.Set (btn.GetComponent<UIButton> ().onClick, clickDelegate);
			}
			UIEventListener.Get (btnBack).onClick = BackWindow;
			// Index 0 is cbPet and index 1 is cbFamily, and UpdateAccompany relies on this order.
			// Both toggles share AccompanyChange, which tells them apart through UIToggle.current.
			togs = new UIToggle[] { GameUtility.FindDeepChild<UIToggle>(gameObject, "OperationPan/cbPet"), GameUtility.FindDeepChild<UIToggle>(gameObject, "OperationPan/cbFamily") };
			EventDelegate.Set(togs[0].onChange, AccompanyChange);
			EventDelegate.Set(togs[1].onChange, AccompanyChange);
		}
		void EnterSetGesturePwdView(GameObject o)
		{
			//关闭设置窗口
			UICenterMasterManager.Instance.HideWindow(WindowID.WindowID_Setting);
			//进入设置手势密码
			UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set);
		}
		void UnbindPiggy(GameObject o)
		{
			//解除绑定
			UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("unbind"),OTManager.Get("cancel"),(g)=>{
				UICenterMasterManager.Instance.CloseMessageBox();
			},OTManager.Get("confirm"),(g)=>{
				UICenterMasterManager.Instance.CloseMessageBox();
				HttpManager.Instance.Ask_Unbind_Piggybank(GameData.useInfo.accid);
			});
		}
		void GotoUpdate(GameObject o)
		{
			if (GameData.versionUpdateResult == CheckVersionResult.NeedUpdateForce || GameData.versionUpdateResult == CheckVersionResult.NeedUpdateGentle) {
				if (Application.platform == RuntimePlatform.Android) {
					Application.OpenURL (Config.updateUrl);
				} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
					Application.OpenURL (Config.updateUrl);
				}
			} else {
				Debuger.Log ("已经是最新版本");
			}
		}

		void ExitLogin(GameObject o)
		{
			UICenterMasterManager.Instance.ShowMessageBox ("是否退出当前账号", "否", (g) => {
				UICenterMasterManager.Instance.CloseMessageBox ();
			}, "是", (g) => {
				UICenterMasterManager.Instance.CloseMessageBox ();
				UICenterMasterManager.Instance.ShowWindow (WindowID.WindowID_Login);
			});
		}


		public void onOpBtnClick(int id)
		{
			Debuger.Log ("onOpBtnClick" + id);
			// id comes from the preset delegate parameter and must be 0 to 5 to index emotionList.
			HttpManager.Instance.ShowEmotion (emotionList [id]);
		}

        void OpenFun(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Fun);
        }
        /// <summary>
        /// Change handler for cbFamily and cbPet, read through UIToggle.current. Checking a toggle
        /// hides its Background sprite and sends FAMILY or PET. Unchecking shows the sprite again
        /// and sends NONE. Nothing is sent while UpdateAccompany shows the server's mode.
        /// </summary>
        public void AccompanyChange()
        {
            Debuger.Log(UIToggle.current.value + UIToggle.current.name);
            // A checked toggle records its own mode and clears the other flag, so at most one of
            // the two flags is true after this branch.
            if (UIToggle.current.value == true)
            {
                if (UIToggle.current.name == "cbFamily")
                {
                    familyTogValue = true;
                    petTogValue = false;
                    GameUtility.FindDeepChild(UIToggle.current.gameObject,"Background").GetComponent<UISprite>().enabled = false;
                    if (!showingServerMode) HttpManager.Instance.SetAccompanyType("FAMILY");
                }
                else if (UIToggle.current.name == "cbPet")
                {
                    familyTogValue = false;
                    petTogValue = true;
                    GameUtility.FindDeepChild(UIToggle.current.gameObject, "Background").GetComponent<UISprite>().enabled = false;
                    if (!showingServerMode) HttpManager.Instance.SetAccompanyType("PET");
                }
            }
            else
            {
                // Runs only if either flag is set. With both false, for example after an earlier
                // uncheck, the change is ignored and NONE is not sent again.
                if (petTogValue || familyTogValue)
                {
                    petTogValue = false;
                    familyTogValue = false;
                    GameUtility.FindDeepChild(UIToggle.current.gameObject, "Background").GetComponent<UISprite>().enabled = true;
                    if (!showingServerMode) HttpManager.Instance.SetAccompanyType("NONE");
                }
            }
            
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


			// Registered before the request below so the GetAccompanySucc reply reaches OnMessage.
			RegisterMessage(this, messageList);

			HttpManager.Instance.GetAccompanyType ();
		}

        /// <summary>
        /// Shows GameData.accompanyType on the toggles: FAMILY checks cbFamily, PET checks cbPet,
        /// and any other value clears both. A value assignment that changes a toggle runs
        /// AccompanyChange synchronously, so the flag set around these assignments keeps the
        /// server's own mode from being sent back.
        /// </summary>
        void UpdateAccompany()
        {
            showingServerMode = true;

            if (GameData.accompanyType == "FAMILY")
            {
                togs[1].value = true;
                togs[0].value = false;
            }
            else if (GameData.accompanyType == "PET")
            {
                togs[1].value = false;
                togs[0].value = true;
            }
            else
            {
                togs[1].value = false;
                togs[0].value = false;
            }
            showingServerMode = false;
        }

		public override void OnMessage (IMessage message)
		{
			// Dispatches by message name. Names not handled here are ignored.
			switch (message.Name) {
			case "UnbindPiggySucc":
				BackWindow ();
				break;
			case "GetAccompanySucc":
				UpdateAccompany ();
				break;
			}
		}
		/// <summary>
		/// o defaults to null so the method works both as a click handler and as a direct call from
		/// OnMessage.
		/// </summary>
		void BackWindow(GameObject o = null)
		{
			UICenterMasterManager.Instance.PopNavigationWindow ();
		}

        void OnDisable()
        {
            // Pairs with RegisterMessage in ShowWindow so the window stops receiving replies once
            // disabled.
            RemoveMessage(this, messageList);
        }
	}
}
