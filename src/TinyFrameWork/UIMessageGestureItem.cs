/*
 * Fills a message row about a gesture reset. InitItem stores the message, writes a localized
 * weekday-and-date stamp, and puts the formatted creation time into the localized "resetgesture"
 * text.
 */
using UnityEngine;
using System.Globalization;

namespace TinyFrameWork
{
    public class UIMessageGestureItem : UIMessageBaseItem
    {

        private UILabel labelDate;
        private UILabel labelDesc;

        void Awake()
        {
            // The labels are found once by name anywhere under this row, so InitItem must run
            // after Awake.
            labelDate = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelDate");
            labelDesc = GameUtility.FindDeepChild<UILabel>(this.gameObject, "LabelDesc");

        }
        public override void InitItem(MessageInfo inf)
        {

            base.InitItem(inf);
             if (ConfigData.LANGUAGE == Language.ZH_CN)
              {
                 // "ddd" gives the culture's short weekday name and MM-dd follows with no
                 // separator, so a Monday on 3 May gives Mon05-03 in English; the Chinese branch
                 // puts 周 in front.
                 labelDate.text = "周" + Utils.GetTime(inf.createTime.ToString()).ToString("dddMM-dd", new CultureInfo("zh-cn"));
              }
              else
              {
                 labelDate.text = Utils.GetTime(inf.createTime.ToString()).ToString("dddMM-dd", new CultureInfo("en-us"));
             }
            // The highlighted stamp is the message's createTime, formatted yyyy/MM/dd/HH. NGUI's
            // [ffcc00]…[-] colours it.
            System.DateTime time = Utils.GetTime(inf.createTime.ToString());
            labelDesc.text = OTManager.Get("resetgesture", "[ffcc00]" + string.Format("{0:yyyy}{1}{2:MM}{3}{4:dd}{5}{6:HH}{7}", time, "/", time, "/", time, "/", time, "") + "[-]");

        }

        public void UpdateItem()
        {

        }
    }
}
