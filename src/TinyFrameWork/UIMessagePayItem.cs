/*
 * Row for a payment request whose amount can be changed before approval. InitItem shows the date,
 * centres three digit wheels on the requested amount and fills three tag toggles from saved tags.
 * AgreeReq reads the amount back from the names of the centred wheel children and takes the active
 * tag, then either opens the gesture-password window or confirms directly; RefuseReq asks in a
 * message box first. While enabled, "UpdataTag" reloads the tags and "RefreshMultiLocalize" reruns
 * InitItem.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

namespace TinyFrameWork
{
    public class UIMessagePayItem : UIMessageBaseItem, IView
    {

        private UILabel labelDate;
        private UILabel labelValue;

        private GameObject buttonAgree;
        private GameObject buttonRefuse;

        private GameObject linkReadd;

        private UICenterOnChild unitsCOC;
        private UICenterOnChild tensCOC;
        private UICenterOnChild handredsCOC;

        /// <summary>
        /// TAG_COUNT is a const, so its value is fixed before this initializer runs, even though it
        /// is declared below.
        /// </summary>
        private UIToggle[] tagToggles = new UIToggle[TAG_COUNT];

        private const int TAG_COUNT = 3;
        List<string> messageList = new List<string>() { "UpdataTag", "RefreshMultiLocalize" };

        void Awake()
        {


            labelDate = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelDate");

            buttonAgree = GameUtility.FindDeepChild(this.gameObject, "ButtonAgree").gameObject;
            buttonRefuse = GameUtility.FindDeepChild(this.gameObject, "ButtonRefuse").gameObject;

            linkReadd = GameUtility.FindDeepChild(this.gameObject, "TagTable/Readd").gameObject;

            unitsCOC = GameUtility.FindDeepChild<UICenterOnChild>(this.gameObject, "MoneySV/unitsSV/wrap");
            tensCOC = GameUtility.FindDeepChild<UICenterOnChild>(this.gameObject, "MoneySV/tensSV/wrap");
            handredsCOC = GameUtility.FindDeepChild<UICenterOnChild>(this.gameObject, "MoneySV/handredsSV/wrap");

            // Each row's tags are a radio group of their own, so a pick on one row leaves the others.
            for (int i = 0; i < TAG_COUNT; i++)
            {
                tagToggles[i] = GameUtility.FindDeepChild<UIToggle>(this.gameObject, "TagTable/tag" + (i + 1));
                tagToggles[i].group = GetInstanceID();
            }

            UIEventListener.Get(buttonAgree).onClick = AgreeReq;
            UIEventListener.Get(buttonRefuse).onClick = RefuseReq;

            UIEventListener.Get(linkReadd).onClick = OpenTagContainer;
        }

        void OnEnable()
        {

            FController.Instance.RegisterViewCommand(this, messageList.ToArray());
        }

        /// <summary>
        /// Replays InitItem with the stored record at the end of the first frame, which centres the
        /// wheels and fills the tags once more.
        /// </summary>
        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            if (_msgData != null)
            {
                InitItem(_msgData);
            }

        }
        void AgreeReq(GameObject o)
        {
            int value = 0;
            // The centred children's names are joined in hundreds-tens-units order, so children
            // named 1, 0 and 5 give "105", which parses to 105. A name that is not a digit makes
            // int.Parse throw.
            value = int.Parse(handredsCOC.centeredObject.name + tensCOC.centeredObject.name + unitsCOC.centeredObject.name);

            string tag = "";
            // Reads this row's toggle group. If nothing is active, the tag is empty.
            if (UIToggle.GetActiveToggle(tagToggles[0].group) == null)
            {
                tag = "";
            }
            else {
                // Takes the text of the first UILabel under the active toggle, which UpdateItem
                // set to a saved tag.
                tag = UIToggle.GetActiveToggle(tagToggles[0].group).transform.GetComponentInChildren<UILabel>().text;
            }

            // With a gesture password set, approval goes through the gesture input window, which
            // carries the id, the type, the picked amount and the tag.
            if (GameData.useInfo.gesturePass != "") {
                ShowWindowData windowData = new ShowWindowData();
                ContextGestureInput context = new ContextGestureInput();
                context.msgId = _msgData.msgId;
                context.msgType = _msgData.type;
                context.msgValue = value;
                context.tagString = tag;
                windowData.contextData = context;
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Input, windowData);
                // Returning here skips the direct confirmation below.
                return;
            }

            // Confirms with code 1, the amount read from the wheels rather than the requested one,
            // and the tag.
            HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, _msgData.msgId, _msgData.type, value, 1, tag);
        }

        void RefuseReq(GameObject o)
        {
            // Only the confirm callback sends the refusal, with code 2, the requested value and an
            // empty tag; cancel just closes the box.
            UICenterMasterManager.Instance.ShowMessageBox("确定拒绝小孩本次的收钱请求？", "取消", a => {
                UICenterMasterManager.Instance.CloseMessageBox();
            }, "确定", a =>{
                UICenterMasterManager.Instance.CloseMessageBox();
                HttpManager.Instance.Confirm_Msg_By_Type(GameData.useInfo.accid, _msgData.msgId, _msgData.type, _msgData.value, 2, "");
               
            });
        }

        void EnterSetGesturePwdView(GameObject o)
        {
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set, null);
        }

        void OpenTagContainer(GameObject o)
        {
            // This row only reacts later, when an "UpdataTag" message arrives.
            Facade.Instance.SendMessageCommand("AddTag", null);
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




            int amount = inf.value;
            // Splits the amount into decimal digits, so 235 gives units 5, tens 3 and hundreds 2.
            // Each digit is used as a child index, so the wheels' children must be in digit order,
            // and 1000 or more asks for a hundreds child at index 10 or higher.
            int units = amount % 10;
            int tens = amount % 100 / 10;
            int handreds = amount / 100;

            unitsCOC.CenterOn(unitsCOC.transform.GetChild(units));
            tensCOC.CenterOn(tensCOC.transform.GetChild(tens));
            handredsCOC.CenterOn(handredsCOC.transform.GetChild(handreds));


            // Also resets the tag choice to the first toggle.
            UpdateItem();

        }

        public void UpdateItem()
        {
            string[] tagStrs = new string[TAG_COUNT];
            string[] localTags = PlayerPrefsX.GetStringArray("tag", '|');


            // An empty saved array seeds PlayerPrefs from GameData.tags and reads it back, so both
            // paths use the same parse.
            if (localTags.Length == 0)
            {
                PlayerPrefsX.SetStringArray("tag", '|', GameData.tags);
                localTags = PlayerPrefsX.GetStringArray("tag", '|');

            }

            // Takes the first three saved tags; with fewer than three entries, Array.Copy throws.
            System.Array.Copy(localTags, 0, tagStrs, 0, TAG_COUNT);


            for (int i = 0; i < TAG_COUNT; i++)
            {
                GameUtility.FindDeepChild<UILabel>(this.gameObject, "TagTable/tag" + (i + 1) + "/Label").text = tagStrs[i];
                GameUtility.FindDeepChild<UILabel>(this.gameObject, "TagTable/tag" + (i + 1) + "/Highlight").text = tagStrs[i];
            }

            // Selects the first tag, so after each refresh AgreeReq finds an active toggle.
            tagToggles[0].value = true;
        }

        public void OnMessage(IMessage message)
        {

            switch (message.Name)
            {
                case "UpdataTag":

                    UpdateItem();
                    break;

                case "RefreshMultiLocalize":

                    if (_msgData != null)
                    {

                        InitItem(_msgData);
                    }

                    break;

            }



        }

        void OnDisable()
        {

            FController.Instance.RemoveViewCommand(this, messageList.ToArray());
        }
    }
}
