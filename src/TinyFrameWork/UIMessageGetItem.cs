/*
 * Row for a message asking the user to accept or decline an amount. InitItem shows the date and
 * the amount with its currency word, and the two buttons send a confirmation for the stored
 * message with code 1 or 2. While enabled, the row is registered with FController for
 * "RefreshMultiLocalize", and OnMessage replays InitItem with the stored data so the labels follow
 * a language change.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

namespace TinyFrameWork
{
    public class UIMessageGetItem : UIMessageBaseItem, IView
    {

        private UILabel labelDate;
        private UILabel labelValue;

        private GameObject buttonAgree;
        private GameObject buttonRefuse;
        /// <summary>
        /// Message names handled by OnMessage. The same list is registered in OnEnable and removed in
        /// OnDisable.
        /// </summary>
        List<string> messageList = new List<string>() { "RefreshMultiLocalize" };

        void Awake()
        {


            labelDate = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelDate");
            labelValue = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelValue");

            buttonAgree = GameUtility.FindDeepChild(this.gameObject, "ButtonAgree").gameObject;
            buttonRefuse = GameUtility.FindDeepChild(this.gameObject, "ButtonRefuse").gameObject;

            UIEventListener.Get(buttonAgree).onClick = AgreeReq;
            UIEventListener.Get(buttonRefuse).onClick = RefuseReq;

        }

        void OnEnable()
        {

            FController.Instance.RegisterViewCommand(this, messageList.ToArray());
        }



        void AgreeReq(GameObject o)
        {

            // Sends the stored id, type and value with 1 for agree, while RefuseReq sends the same
            // fields with 2. Both read _msgData, so InitItem must have run first.
            HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, _msgData.msgId, _msgData.type, _msgData.value, 1, "");
        }

        void RefuseReq(GameObject o)
        {

            HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, _msgData.msgId, _msgData.type, _msgData.value, 2, "");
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
            // The amount comes first, then the localized currency word. Outside Chinese a plural s
            // is added for values above 1, so 1 keeps the bare word and 5 gets an s.
            labelValue.text = inf.value + OTManager.Get("yuan");
            if (ConfigData.LANGUAGE != Language.ZH_CN)
            {
                labelValue.text += inf.value > 1 ? "s" : "";
            }
        }

        public void UpdateItem()
        {

        }
        public void RefreshLabel()
        {

        }
        void OnDisable()
        {

            FController.Instance.RemoveViewCommand(this, messageList.ToArray());
        }

        public void OnMessage(IMessage message)
        {

            switch (message.Name)
            {

                case "RefreshMultiLocalize":

                    if (_msgData != null)
                    {

                        // Running InitItem again rewrites both labels in the current language.
                        InitItem(_msgData);
                    }

                    break;
            }

        }


    }
}
