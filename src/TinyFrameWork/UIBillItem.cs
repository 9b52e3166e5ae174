/*
 * Fills one row of a piggybank bill list. Awake caches the row's labels and its alternate
 * background, Init shows that background on odd rows before the base list setup, and InitItem
 * writes the date, a one-character type label, the tag and a signed amount. OnBtnClick opens the
 * rank detail window.
 */
using UnityEngine;
using TinyFrameWork;
using System.Globalization;

namespace TinyFrameWork
{
    public class UIBillItem : UIListItem
    {
        /// <summary>
        /// Indexed by the bill type's integer value minus one, so type values must run from 1 to 6;
        /// a value of 0 or above 6 falls outside the array and throws.
        /// </summary>
        private string[] TYPE_ARRAY = { "收", "取", "约", "捐", "利" ,"拒"};
        private UILabel labelTime;
        private UILabel labelType;
        private UILabel labelTag;
        private UILabel labelMoney;

        private GameObject di;

        void Awake()
        {
            labelTime = GameUtility.FindDeepChild<UILabel>(gameObject,"LabelTime");
            labelType = GameUtility.FindDeepChild<UILabel>(gameObject,"TypeDi/Label");
            labelTag = GameUtility.FindDeepChild<UILabel>(gameObject, "LabelTag");
            labelMoney = GameUtility.FindDeepChild<UILabel>(gameObject, "LabelMoney");
            di = GameUtility.FindDeepChild(gameObject, "Di").gameObject;
        }

        public override GameObject Init(int index)
        {

            // Rows alternate: index 0 hides the background, index 1 shows it, index 2 hides it
            // again.
            if(index % 2== 0)
            {
                di.SetActive(false);
            }
            else
            {
                di.SetActive(true);
            }
            return base.Init(index);
        }
        
        public void InitItem(int time, PiggybankBillType type, int value, string tag)
        {
             if (ConfigData.LANGUAGE == Language.ZH_CN)
                 {
                      // The integer time is passed to Utils.GetTime as a string and shown as
                      // weekday then month-day; only the Chinese culture adds a fixed prefix
                      // before the weekday.
                      labelTime.text = "周" + Utils.GetTime(time.ToString()).ToString("dddMM-dd", new CultureInfo("zh-cn"));
                 }
                 else
                 {
                      labelTime.text = Utils.GetTime(time.ToString()).ToString("dddMM-dd", new CultureInfo("en-us"));
                  }

            labelType.text = TYPE_ARRAY[((int)type) - 1];

            labelTag.text = tag;
            // Get and Donate show a minus sign and every other type shows plus, e.g. value 50 of
            // type Get shows "-50".
            if (type == PiggybankBillType.Get || type == PiggybankBillType.Donate)
            {
                labelMoney.text = "-" + value;
            }
            else
            {
                labelMoney.text = "+" + value;
            }
        }
        public void OnBtnClick(GameObject obj)
        {
            UIRankManager.GetInstance().ShowWindow(WindowID.WindowID_Rank_Detail, null);
            Debuger.Log("<color=green>[##UIRank##]</color> UIRank Item clicked to show the Rank_Detail window.");
        }
    }
}
