/*
 * Row for a promise message. InitItem shows the date and a highlighted amount inside the localized
 * "giveagreement" text, and the two buttons confirm the stored message with 1 or 2. Tapping the
 * promise label opens either the promise detail window or the promise setting window. While
 * enabled, the row listens for "RefreshMultiLocalize" and replays InitItem when it arrives.
 */
using UnityEngine;
using System.Globalization;
using System.Collections.Generic;

namespace TinyFrameWork
{
    public class UIMessagePromiseItem : UIMessageBaseItem, IView
    {

        private UILabel labelDate;
        private UILabel labelPromise;

        private GameObject buttonAgree;
        private GameObject buttonRefuse;
        private UILabel labelValue;
        List<string> messageList = new List<string>() { "RefreshMultiLocalize" };

        void Awake()
        {

            labelDate = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelDate");
            labelPromise = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelPromise");

            labelValue = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelValue");

            buttonAgree = GameUtility.FindDeepChild(this.gameObject, "ButtonAgree").gameObject;
            buttonRefuse = GameUtility.FindDeepChild(this.gameObject, "ButtonRefuse").gameObject;

            UIEventListener.Get(buttonAgree).onClick = AgreeReq;
            UIEventListener.Get(buttonRefuse).onClick = RefuseReq;

            // The promise label acts as the tap target for CheckPromise.
            UIEventListener.Get(labelPromise.gameObject).onClick = CheckPromise;


        }
        void OnEnable()
        {
            // Registered on every enable and removed on every disable, so a re-enabled row still
            // gets the language refresh.
            FController.Instance.RegisterViewCommand(this, messageList.ToArray());
        }
        void OnDisable()
        {

            FController.Instance.RemoveViewCommand(this, messageList.ToArray());
        }
        void AgreeReq(GameObject o)
        {

            // Agree and refuse differ only in the code, 1 or 2. Nothing is edited here, so the
            // stored value and an empty tag are sent.
            HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, _msgData.msgId, _msgData.type, _msgData.value, 1, "");
        }

        void RefuseReq(GameObject o)
        {

            HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, _msgData.msgId, _msgData.type, _msgData.value, 2, "");
        }

        void CheckPromise(GameObject o) {


            // Scans GameData.piggybankInfo's messages, and the first one of type Appoint opens the
            // detail window and returns. If there is none, the setting window opens with
            // forceResetWindow set.
            foreach (MessageInfo msg in GameData.piggybankInfo.messages)
            {
                if (msg.type == PiggybankMsgType.Appoint)
                {
                    UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Promise_Detail, null);
                    return;
                }
            }
            ShowWindowData windowData = new ShowWindowData();
            windowData.forceResetWindow = true;

            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Promise_Setting, windowData);

        }

        void EnterSetGesturePwdView(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set, null);
        }


        public override void InitItem(MessageInfo inf)
        {
            base.InitItem(inf);



            if (ConfigData.LANGUAGE == Language.ZH_CN)
            {
                labelDate.text = "周" + Utils.GetTime(inf.createTime.ToString()).ToString("dddMM-dd", new CultureInfo("zh-cn"));
            }
            else
            {
                labelDate.text = Utils.GetTime(inf.createTime.ToString()).ToString("dddMM-dd", new CultureInfo("en-us"));
            }

            // The [-] ends the [ffcc00] colour added below before any plural s, so for 3 in
            // English the text is [ffcc00], 3, the currency word, [-], then s, which leaves the s
            // uncoloured.
            string value = inf.value + OTManager.Get("yuan") + "[-]";
            if (ConfigData.LANGUAGE != Language.ZH_CN)
            {
                value += inf.value > 1 ? "s" : "";
            }
            labelValue.text = OTManager.Get("giveagreement", "[ffcc00]" + value);
        }

        public void UpdateItem()
        {

        }

        public void OnMessage(IMessage message)
        {

            switch (message.Name)
            {

                case "RefreshMultiLocalize":

                    if (_msgData != null)
                    {

                        // Builds the value text again in the new language from the stored record.
                        InitItem(_msgData);
                    }

                    break;
            }



        }
    }
}
