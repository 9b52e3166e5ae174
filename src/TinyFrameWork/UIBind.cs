/*
 * Collects a wifi name and password and turns them into a QR code. ShowWindow fills the popup list
 * from the platform's scanned networks, or from the account history kept in PlayerPrefsX when the
 * scan stays empty, and preselects the remembered last choice. OnPopupListChange copies each
 * choice into the input field. OnConfirmClick checks both fields, appends the account to the
 * capped history, stores it as the last choice and opens the QR code window with the joined text.
 * RegisterSucc is registered in ShowWindow and removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIBind : UIWindowBase
    {
        private UIInput inputWifiAcc;
        private UIPopupListEx popAcc;

        private UIInput inputVerify;
        private UIInput inputPassword;
        private UIInput inputConfirmPassword;

        private GameObject buttonOK;
        private GameObject buttonCancel;
        private GameObject buttonBack;
        private GameObject buttonVerify;
        private UILabel labelVerify;

        private GameObject buttonShowPwd;
        private bool isShowPwd = false;

        /// <summary>
        /// Account history read from the "wifiAcc" preference; null until InitPopAcc's fallback or
        /// the first confirm loads it.
        /// </summary>
        private string[] wifiAccArr;
        /// <summary>
        /// Holds one entry, the last chosen account, stored under "wifiLastSelectArr".
        /// </summary>
        private string[] wifiLastSelectArr;

        private List<string> msgList = new List<string>
        {
            "RegisterSucc",
        };

        protected override void SetWindowId()
        {
            ID = WindowID.WindowID_Bind;
        }

        public override void InitWindowOnAwake()
        {
            // Core data such as preWindowID and the show mode is set before the base awake runs.
            InitWindowCoreData();
            base.InitWindowOnAwake();
            
            inputWifiAcc = GameUtility.FindDeepChild<UIInput>(gameObject, "InputWifiAccEx");
            // The input and the popup list are taken from the same object, and OnPopupListChange
            // copies each new choice into the input.
            popAcc= GameUtility.FindDeepChild<UIPopupListEx>(gameObject, "InputWifiAccEx");
            EventDelegate.Set(popAcc.onChange, OnPopupListChange);

            inputVerify = GameUtility.FindDeepChild<UIInput>(gameObject, "InputVerification");
            inputPassword = GameUtility.FindDeepChild<UIInput>(gameObject, "InputPwd");
            inputConfirmPassword = GameUtility.FindDeepChild<UIInput>(gameObject, "InputConfirmPassword");

            buttonOK = GameUtility.FindDeepChild(gameObject, "ButtonOK").gameObject;
            buttonCancel = GameUtility.FindDeepChild(gameObject, "ButtonCancel").gameObject;
            buttonBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;
            buttonShowPwd = GameUtility.FindDeepChild(gameObject, "ButtonShowPwd").gameObject;

            UIEventListener.Get(buttonOK).onClick = OnConfirmClick;
            UIEventListener.Get(buttonBack).onClick = OnCancelClick;
            UIEventListener.Get(buttonShowPwd).onClick = ShowPwdClick;
        }

        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            preWindowID = WindowID.WindowID_Login;
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }

        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);
            
            InitPopAcc();
            
            IsLock = true;
            isShowPwd = false;
            // Each showing resets the flag and the icon to the hidden-password state.
            buttonShowPwd.GetComponent<UISprite>().spriteName = "0-4-bi@2x";
            RegisterMessage(this, msgList);
        }

        private void InitPopAcc()
        {
            // Polls the platform for the scanned network list, retrying up to ten times 100 ms
            // apart on the calling thread and stopping at the first non-empty string, so about one
            // second can pass before the stored history is used instead.
            string tempWifiStr=PlatformTools.GetWifiStr();
            for (int i=0;i<10;i++)
            {
                Debuger.Log("UIBind.getWifiStr=" + tempWifiStr + ", i=" + i);
                if (tempWifiStr.Length > 0) break;
                Thread.Sleep(100);
                tempWifiStr = PlatformTools.GetWifiStr();
            }


            // Networks arrive joined by "####". Regex.Split does not return null, so this branch
            // is taken exactly when the scan string is non-empty.
            string[] wifiAcc = Regex.Split(tempWifiStr, "####", RegexOptions.IgnoreCase);
            if (wifiAcc != null && tempWifiStr.Length > 0)
            {
                popAcc.Clear();
                // The set only serves the check on the remembered choice below; duplicate names
                // from the scan still enter the list.
                HashSet<string> tempHashSet = new HashSet<string>();
                for (int i = 0; i < wifiAcc.Length; i++)
                {
                    string acc = wifiAcc[i];
                    if (acc.Length > 0)
                    {
                        tempHashSet.Add(acc);
                        popAcc.items.Add(acc);
                    }

                    // Checked after each part, including skipped empty parts.
                    if (popAcc.items.ToArray().Length >= 15) break;//最多保存15个密码,保证与记忆一致
                }

                // If every part was empty, e.g. a scan string of just "####", the method returns
                // with a cleared list and does not fall back to the stored history.
                if (popAcc.items.ToArray().Length == 0) return;
                //##记忆功能
                wifiLastSelectArr = PlayerPrefsX.GetStringArray("wifiLastSelectArr");
                string wifiLastSelect = null;
                if (wifiLastSelectArr.Length > 0)
                {
                    wifiLastSelect = wifiLastSelectArr[0];
                }


                // Only the first remembered entry is used, and only when the current scan contains
                // it; otherwise the first scanned name is picked. The pick is saved right away as
                // the new remembered choice.
                if (wifiLastSelect != null && tempHashSet.Contains(wifiLastSelect))
                {
                    popAcc.value = wifiLastSelect;
                }
                else
                {
                    popAcc.value = popAcc.items[0];
                }
                wifiLastSelectArr = new string[] { popAcc.value };
                PlayerPrefsX.SetStringArray("wifiLastSelectArr", wifiLastSelectArr);
                //##记忆功能
            }
            else
            {
                // Fallback when the scan stays empty: the stored history is loaded, deduplicated
                // with each name kept at its first position, and the last name of that list is
                // selected. An empty history leaves the popup unchanged.
                wifiAccArr = PlayerPrefsX.GetStringArray("wifiAcc");
                if (wifiAccArr.Length > 0)
                {
                    popAcc.Clear();
                    HashSet<string> tempHashSet = new HashSet<string>();
                    for (int i = 0; i < wifiAccArr.Length; i++)
                    {
                        string acc = wifiAccArr[i];
                        if (!tempHashSet.Contains(acc))
                        {
                            tempHashSet.Add(acc);
                            popAcc.items.Add(acc);
                        }
                    }
                    popAcc.value = popAcc.items[popAcc.items.ToArray().Length - 1];
                }
            }
        }

        /// <summary>
        /// Toggles between plain and masked password entry and swaps the icon; UpdateLabel redraws
        /// the text already typed with the new input type.
        /// </summary>
        private void ShowPwdClick(GameObject o)
        {
            if(isShowPwd == false)
            {
                isShowPwd = true;
                inputPassword.inputType = UIInput.InputType.Standard;
                buttonShowPwd.GetComponent<UISprite>().spriteName = "0-4-kai@2x";
            }
            else
            {
                isShowPwd = false;
                inputPassword.inputType = UIInput.InputType.Password;
                buttonShowPwd.GetComponent<UISprite>().spriteName = "0-4-bi@2x";
            }
            inputPassword.UpdateLabel();
        }

        private void OnConfirmClick(GameObject o)
        {

            // Both fields must be non-empty; the confirm password field is not read here.
            if (inputWifiAcc.value == "" || inputPassword.value == "")
            {
                UICenterMasterManager.Instance.ShowMessageBox("wifi账号和密码不能为空", 1.5f);
                return;
            }

            //##记忆功能
            if (wifiAccArr == null)
            {
                wifiAccArr = PlayerPrefsX.GetStringArray("wifiAcc");
            }

            // The history works as a queue capped at 15: below 15 the account is appended, at 15
            // the oldest is dropped first, e.g. A to O plus P gives B to P. A repeated account is
            // stored again.
            if (wifiAccArr.Length < 15)
            {
                Queue<string> queue = new Queue<string>(wifiAccArr);
                queue.Enqueue(inputWifiAcc.value);
                PlayerPrefsX.SetStringArray("wifiAcc", queue.ToArray());
            }
            else
            {
                Queue<string> queue = new Queue<string>(wifiAccArr);
                queue.Dequeue();
                queue.Enqueue(inputWifiAcc.value);
                PlayerPrefsX.SetStringArray("wifiAcc", queue.ToArray());
            }
            // Reloaded so the cached copy matches what was just saved.
            wifiAccArr = PlayerPrefsX.GetStringArray("wifiAcc");
            wifiLastSelectArr = new string[] { inputWifiAcc.value };
            PlayerPrefsX.SetStringArray("wifiLastSelectArr", wifiLastSelectArr);
            //##记忆功能

            ShowWindowData data = new ShowWindowData();
            ContextQRCode context = new ContextQRCode();
            // CR and LF characters are removed from both values before they are joined into the
            // ssid, pwd and userId fields of the QR text; the history above keeps the account as
            // typed.
            string strWifiAcc = inputWifiAcc.value.Replace("\n","").Replace("\r","");
            string strPwd = inputPassword.value.Replace("\n", "").Replace("\r", "");
            context.qrStr = "ssid="+ strWifiAcc +"&pwd=" + strPwd +"&userId=" + GameData.machineCode;
            data.contextData = context;
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_QRCode, data);
        }

        /// <summary>
        /// Requires an 11-character value in the account field, requests a code for it, then stops
        /// any running Countdown before starting a new one so one lock period runs at a time.
        /// </summary>
        private void OnVerifyClick(GameObject o)
        {
            if (inputWifiAcc.value == "")
            {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("phonenumpwdblank", new string[] { }), 1.5f);
                return;
            }
            if(inputWifiAcc.value.Length != 11)// check the phone format
            {
                UICenterMasterManager.Instance.ShowMessageBox(OTManager.Get("wrongphonenum", new string[] { }), 1.5f);
                return;
            }

            HttpManager.Instance.Get_Phone_Code(inputWifiAcc.value, 1);
            StopCoroutine("Countdown");
            StartCoroutine("Countdown");
        }

        public void OnPopupListChange()
        {
            Debuger.Log("UIBind.OnPopupListChange, popAcc.value=" + popAcc.value);
            //##把新的选项刷新到输入框
            inputWifiAcc.value = popAcc.value;
        }

        /// <summary>
        /// Locks the verify button for six one-second waits: the button shows disabled, its
        /// collider stops clicks and the label outline turns grey, then all three are restored.
        /// </summary>
        IEnumerator Countdown()
        {
            float time = 6f;
            buttonVerify.transform.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
            buttonVerify.transform.GetComponent<BoxCollider>().enabled = false;
            Color color;
            ColorUtility.TryParseHtmlString("#666666", out color);
            labelVerify.effectColor = color;
            while (time>0)
            {
                time--;
                yield return new WaitForSeconds(1f);
            }
            buttonVerify.transform.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
            buttonVerify.transform.GetComponent<BoxCollider>().enabled = true;
            ColorUtility.TryParseHtmlString("#4c3205", out color);
            labelVerify.effectColor = color;
        }
        
        /// <summary>
        /// Stops the platform's wifi scan before leaving, then pops back through navigation.
        /// </summary>
        private void OnCancelClick(GameObject o)
        {
            PlatformTools.StopWifiScan();
            UICenterMasterManager.Instance.PopNavigationWindow();
        }


        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                // A successful registration shows a message box and opens the main window.
                case "RegisterSucc":
                    UICenterMasterManager.Instance.ShowMessageBox("注册成功", 1.5f);
                    UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Main, null);
                    break;
            }
        }

        void OnDisable()
        {
            RemoveMessage(this, msgList);
        }
    }
}
