/*
 * Shows one message at a time: each Show method calls Open, which resets the box to the new text
 * with every button hidden, then turns on only the buttons that form needs. A toast has no buttons
 * and starts a coroutine that deactivates the box after the delay. Opening again stops any pending
 * toast close, so it cannot shut the newer message.
 */
using System.Collections;
using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// The generic message box of ShowMessageBox: a Message label and Left, Right and Center
    /// buttons under Btns. A toast has no button and closes itself after the seconds given. It
    /// shows over the windows and leaves them as they are.
    /// </summary>
    public class UIMessageBox : MonoBehaviour
    {
        UILabel lbMsg;
        GameObject btnLeft;
        GameObject btnRight;
        GameObject btnCenter;

        void Awake()
        {
            lbMsg = GameUtility.FindDeepChild<UILabel>(gameObject, "Message");
            btnLeft = GameUtility.FindDeepChild(gameObject, "Btns/LeftBtn").gameObject;
            btnRight = GameUtility.FindDeepChild(gameObject, "Btns/RightBtn").gameObject;
            btnCenter = GameUtility.FindDeepChild(gameObject, "Btns/CenterBtn").gameObject;
        }

        void Open(string msg)
        {
            // This comes first because activating runs Awake on the first show, which fills the
            // fields used below, and a coroutine cannot start on an inactive object.
            gameObject.SetActive(true);
            StopAllCoroutines();
            lbMsg.text = msg;
            btnLeft.SetActive(false);
            btnRight.SetActive(false);
            btnCenter.SetActive(false);
            Debuger.Log("MessageBox: " + msg);
        }

        void SetButton(GameObject btn, string text, UIEventListener.VoidDelegate callBack)
        {
            btn.SetActive(true);
            GameUtility.FindDeepChild<UILabel>(btn, "Label").text = text;
            // Assigning replaces any earlier listener, so a callback from a previous form never
            // fires. Nothing here closes the box on a click.
            UIEventListener.Get(btn).onClick = callBack;
        }

        public void ShowToast(string msg, float delayClose)
        {
            Open(msg);
            StartCoroutine(CloseLater(delayClose));
        }

        public void ShowCenter(string msg, string centerStr, UIEventListener.VoidDelegate callBack)
        {
            Open(msg);
            SetButton(btnCenter, centerStr, callBack);
        }

        public void ShowTwo(string msg, string leftStr, UIEventListener.VoidDelegate leftCallBack, string rightStr, UIEventListener.VoidDelegate rightCallBack)
        {
            Open(msg);
            SetButton(btnLeft, leftStr, leftCallBack);
            SetButton(btnRight, rightStr, rightCallBack);
        }

        IEnumerator CloseLater(float seconds)
        {
            // With 2 seconds, the box closes two seconds later unless Open runs first; Close
            // deactivating the object also stops this coroutine.
            yield return new WaitForSeconds(seconds);
            Close();
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
