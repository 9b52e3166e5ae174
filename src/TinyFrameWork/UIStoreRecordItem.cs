/*
 * Fills one row of the deposit history table that UIDeposit.FillItem builds. Awake caches the
 * time, principal and interest labels, and InitItem writes a weekday and month-day date plus the
 * two amounts as plain integers. OnBtnClick opens the rank detail window and logs the click.
 */
using UnityEngine;
using TinyFrameWork;

namespace TinyFrameWork
{
    public class UIStoreRecordItem : MonoBehaviour
    {
        private string[] TYPE_ARRAY = { "收", "取", "约", "捐", "利" };
        private UILabel labelTime;
        private UILabel labelPrincipal;
        private UILabel labelInterest;

        void Awake()
        {
            labelTime = GameUtility.FindDeepChild<UILabel>(gameObject,"LabelTime");
            labelPrincipal = GameUtility.FindDeepChild<UILabel>(gameObject,"LabelPrincipal");
            labelInterest = GameUtility.FindDeepChild<UILabel>(gameObject, "LabelInterest");
        }

        public void InitItem(int time, int principal, int interest)
        {

            // "ddd" gives the short weekday name in the chosen culture, "周四" in Chinese.
            if (ConfigData.LANGUAGE == Language.ZH_CN)
            {
                // The integer time is passed to Utils.GetTime as a string; both cultures use the
                // same weekday and month-day pattern.
                labelTime.text = Utils.GetTime(time.ToString()).ToString("dddMM-dd", new System.Globalization.CultureInfo("zh-cn"));
            }
            else
            {
                labelTime.text = Utils.GetTime(time.ToString()).ToString("dddMM-dd", new System.Globalization.CultureInfo("en-us"));
            }
           
            labelPrincipal.text = principal.ToString();
            labelInterest.text = interest.ToString();
        }
        public void OnBtnClick(GameObject obj)
        {
            UIRankManager.GetInstance().ShowWindow(WindowID.WindowID_Rank_Detail, null);
            Debuger.Log("<color=green>[##UIRank##]</color> UIRank Item clicked to show the Rank_Detail window.");
        }
    }
}
