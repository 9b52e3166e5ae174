/*
 * Runs a watch-dog screen: a day wheel and an hour wheel show a watch time, a button switches
 * watching on or off, and a horizontally wrapping strip shows pictures fetched one page at a time.
 * InitWindowOnAwake finds the widgets, builds the wheel items and wires the callbacks. ShowWindow
 * registers for messages and sends HTTP requests for the time, the status and the first three
 * picture pages. Replies arrive as named messages that OnMessage routes to the wheel, button,
 * picture and preview updates, which read shared values from GameData. OnDisable removes the
 * registration that ShowWindow adds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIWatchDog : UIWindowBase
    {
        private GameObject btnSwitch;
        private GameObject btnBack;
        
        
        //View
        private UICenterOnChild dayCOC;
        private UICenterOnChild hourCOC;
        private UICenterOnChild picCOC;
        private UIWrapContent picWrap;
        public GameObject dayTemplete;

        private GameObject lblWatching;


        private GameObject previewPan;

        //Preview
        private UIInput f_y;
        private UIInput f_M;
        private UIInput f_d;
        private UIInput f_h;
        private UIInput f_m;

        private UIInput b_y;
        private UIInput b_M;
        private UIInput b_d;
        private UIInput b_h;
        private UIInput b_m;

        private UIInput d_M;
        private UIInput d_d;
        private UIInput d_h;
        private UIInput d_m;


        /// <summary>
        /// Zero-based index of the picture page last bound by the wrap strip; ShowWindow resets it
        /// to 0 and also uses it as the child index for centering both wheels.
        /// </summary>
        private int currentPage = 0;

        /// <summary>
        /// Message names registered in ShowWindow and removed in OnDisable; each must match a case
        /// in OnMessage, or its reply is never routed.
        /// </summary>
        private List<string> messageList = new List<string>()
        {
           "GetWatchTimeSucc",
           "GetWatchStatusSucc",
           "GetPictureListSucc",
           "PicPreview"
        };

        protected override void SetWindowId ()
        {
            ID = WindowID.WindowID_WatchDog;
        }

        #region override function
        public override void InitWindowOnAwake()
        {
            // Core window data is filled in before the base awake runs, so the base sees the type,
            // show mode, navigation mode and collider mode set below.
            InitWindowCoreData();
            base.InitWindowOnAwake();


            #region find component
            btnBack = GameUtility.FindDeepChild(gameObject, "OperationPan/ButtonBack").gameObject;
            btnSwitch = GameUtility.FindDeepChild(gameObject, "OperationPan/ButtonSwitch").gameObject;

            btnBack = GameUtility.FindDeepChild(gameObject, "ButtonBack").gameObject;

            dayCOC = GameUtility.FindDeepChild<UICenterOnChild>(gameObject, "OperationPan/DayContainer/ScrollView/Wrap");
            hourCOC = GameUtility.FindDeepChild<UICenterOnChild>(gameObject, "OperationPan/HourContainer/ScrollView/Wrap");
            picCOC = GameUtility.FindDeepChild<UICenterOnChild>(gameObject, "OperationPan/PicContainer/ScrollView/Grid");
            picWrap = GameUtility.FindDeepChild<UIWrapContent>(gameObject, "OperationPan/PicContainer/ScrollView/Grid");

            lblWatching = GameUtility.FindDeepChild(gameObject, "lblWatching").gameObject;
            previewPan = GameUtility.FindDeepChild(gameObject, "OperationPan/previewPan").gameObject;
            #endregion

            #region evengt
            // The wrap callback fires whenever an item scrolls into place, which is how picture
            // pages past the first three get requested.
            picCOC.onCenter = PicOnCenter;
            picWrap.onInitializeItem += UpdatePicItem;

            // Each thumbnail under picGrid gets a click delegate bound by method name, so
            // onPickClick must stay public with this name and its (int, GameObject) parameter
            // order. Parameter 0 is the 1-based slot, so slot 0 reports id 1.
            for (int i = 0; i < GameData.PIC_PAGE_SIZE; i++)
            {
                GameObject picture = GameUtility.FindDeepChild(gameObject, "OperationPan/picGrid").GetChild(i).gameObject;
                EventDelegate pickDelegate = new EventDelegate();
                pickDelegate.target = this;
                pickDelegate.methodName = "onPickClick";
                pickDelegate.parameters[0].value = i + 1;
                pickDelegate.parameters[1].value = picture;
                EventDelegate.Set(picture.GetComponent<UIButton>().onClick, pickDelegate);
            }
            #endregion

            #region init dayContainer and HourContainer
            int count = dayCOC.transform.childCount;

            // Builds 31 day items named and labelled 0 to 30. Existing children are reused, and
            // any missing ones are cloned from child 0 and stacked downward by itemSize.
            // SwitchWatchDog later parses these names with int.Parse, so they must stay plain
            // numbers.
            for (int i = 0; i < 31; i++)
            {
                GameObject element = null;
                if (i < count)
                {
                    element = dayCOC.transform.GetChild(i).gameObject;
                }
                else
                {
                    element = UnityEngine.Object.Instantiate(dayCOC.transform.GetChild(0).gameObject);
                    element.transform.parent = dayCOC.transform;
                    element.transform.localScale = Vector3.one;
                    element.transform.localPosition = new Vector3(0, 0 - dayCOC.transform.GetComponent<UIWrapContent>().itemSize * i, 0);
                }
                element.name = i + "";
                element.GetComponentInChildren<UILabel>().text = i + "";
            }

            // The hour wheel's own child count decides between reusing and cloning hour items.
            count = hourCOC.transform.childCount;
            // Same build for 24 hour items, 0 to 23; for example, with 10 children present, items
            // 10 to 23 are clones placed at -itemSize*i.
            for (int i = 0; i < 24; i++)
            {
                GameObject element = null;
                if (i < count)
                {
                    element = hourCOC.transform.GetChild(i).gameObject;
                }
                else
                {
                    element = UnityEngine.Object.Instantiate(hourCOC.transform.GetChild(0).gameObject);
                    element.transform.parent = hourCOC.transform;
                    element.transform.localScale = Vector3.one;
                    element.transform.localPosition = new Vector3(0, 0 - hourCOC.transform.GetComponent<UIWrapContent>().itemSize * i, 0);
                }
                element.name = i + "";
                element.GetComponentInChildren<UILabel>().text = i + "";
            }
            #endregion

            //Init Button
            UIEventListener.Get(btnSwitch).onClick = SwitchWatchDog;
            UIEventListener.Get(btnBack).onClick = BackWindow;

        }

        /// <summary>
        /// Only logs the centered picture's name; a null center is ignored.
        /// </summary>
        public void PicOnCenter(GameObject centerObj)
        {
            if (centerObj == null)
                return;

            Debuger.Log("pic on center" +centerObj.name);
        }

        /// <summary>
        /// Called by UIWrapContent with a realIndex that goes negative when scrolling backwards, so
        /// it is folded into 0..totalPages-1 before use.
        /// </summary>
        public void UpdatePicItem(GameObject go, int index, int realIndex)
        {
            Debug.LogFormat("go.name =={0},index =={1},realdIndex={2}", go.name, index, realIndex);
            if(GameData.totalPages != 0)
            {
                Debuger.Log(" "+ realIndex % GameData.totalPages);
            }
            
            if (go == null)
                return;

            if (GameData.totalPages >0 )
            {
                if (realIndex < 0)
                {
                    // C# remainder keeps the dividend's sign. With totalPages 5: realIndex -1
                    // gives 4 + 0 = 4, -2 gives 4 + (-1) = 3, and -6 gives 4 + 0 = 4 again.
                    currentPage = (GameData.totalPages - 1) + ((realIndex + 1) % GameData.totalPages);
                }
                else
                    currentPage = realIndex % GameData.totalPages;
                
                // Naming the item after its zero-based page lets UpdatePicture find it as child
                // pageNum-1 once the 1-based page request below returns.
                go.name =currentPage +"";
                HttpManager.Instance.GetPictureList(currentPage + 1, GameData.PIC_PAGE_SIZE);
           }
        }

        protected override void InitWindowCoreData()
        {
            base.InitWindowCoreData();
            windowData.windowType = UIWindowType.Normal;
            windowData.showMode = UIWindowShowMode.HideOtherWindow;
            windowData.navigationMode = UIWindowNavigationMode.NormalNavigation;
            windowData.colliderMode = UIWindowColliderMode.Normal;
        }


        public override void ShowWindow(BaseWindowContextData contextData = null)
        {
            base.ShowWindow(contextData);
            // Registration happens on every show and is paired with RemoveMessage in OnDisable.
            RegisterMessage(this, messageList);

            InitPicList();
            currentPage = 0;
            // Both wheels start centered on their first item, day 0 and hour 0, until
            // GetWatchTimeSucc moves them.
            dayCOC.CenterOn(dayCOC.transform.GetChild(currentPage));
            hourCOC.CenterOn(hourCOC.transform.GetChild(currentPage));


            // Pages 1 to 3 are requested up front; later pages come from UpdatePicItem as the
            // strip scrolls.
            HttpManager.Instance.GetPictureList(currentPage+1, GameData.PIC_PAGE_SIZE);
            HttpManager.Instance.GetPictureList(currentPage+2, GameData.PIC_PAGE_SIZE);
            HttpManager.Instance.GetPictureList(currentPage+3, GameData.PIC_PAGE_SIZE);

            HttpManager.Instance.GetWatchdogTime();
            HttpManager.Instance.GetWatchdogStatus();

            previewPan.SetActive(false);
        }

        private void InitPicList()
        {
            int count = picCOC.transform.childCount;
            int totalPage = GameData.totalPages;
            int maxCount = Mathf.Max(count, totalPage);
            for (int i = 0; i < maxCount; i++)
            {
                GameObject element = null;
                if (i < count)
                {
                    element = picCOC.transform.GetChild(i).gameObject;

                    if (i >= totalPage)
                    {
                        element.SetActive(false);
                        continue;
                    }
                }
                else
                {
                    if (i < totalPage)
                    {
                        element = UnityEngine.Object.Instantiate(picCOC.transform.GetChild(0).gameObject);
                        Debuger.Log("element+" + element.name + "i" + i);
                        element.transform.parent = picCOC.transform;
                        element.transform.localScale = Vector3.one;
                        element.transform.localPosition = new Vector3(0 - picCOC.transform.GetComponent<UIWrapContent>().itemSize * i, 0, 0);
                    }
                }
                element.SetActive(true);
                element.name = i + "";
            }
        }

        /// <summary>
        /// Sends the opposite of GameData.watchStatus: 0 asks for 1, any other value asks for 0.
        /// GameData.watchStatus is not changed here, and the button look changes only when
        /// UpdateBtnStatus runs on GetWatchStatusSucc.
        /// </summary>
        private void SwitchWatchDog(GameObject o)
        {
			int day = int.Parse (dayCOC.centeredObject.name);
			int hour = int.Parse (hourCOC.centeredObject.name);

            if (GameData.watchStatus == 0)
            {
				HttpManager.Instance.SetWatchdogStatus(1);
            }
			else{
				Debuger.Log ("Close WatchDog");
				HttpManager.Instance.SetWatchdogStatus (0);
			}
			Debuger.Log("choose"+dayCOC.centeredObject.name+hourCOC.centeredObject.name);
        }

        private void OpenWatchDog(GameObject o)
        {

        }

        public void onPickClick(int id,GameObject pic)
        {
            Debuger.Log("onPickClick"+ id+pic.name);
        }

        #endregion
        /// <summary>
        /// watchTime is split into days and hours; for example, 50 gives day 2 and hour 2. The
        /// wheels hold items 0 to 30 and 0 to 23 from InitWindowOnAwake, and the index is used
        /// directly as the child to center.
        /// </summary>
        private void UpdateHour()
        {
            int hour = GameData.watchTime % 24;
            int day = GameData.watchTime / 24;

			dayCOC.CenterOn(dayCOC.transform.GetChild(day));
			hourCOC.CenterOn(hourCOC.transform.GetChild(hour));
        }

        /// <summary>
        /// Status 1 swaps the switch button's sprite and shows the watching label; any other value
        /// sets the other sprite and hides the label.
        /// </summary>
        private void UpdateBtnStatus()
        {
            if (GameData.watchStatus == 1)
            {
                btnSwitch.GetComponentInChildren<UISprite>().spriteName = "3-2-guanbi@2x";
                lblWatching.SetActive(true);
            }
            else
            {
                btnSwitch.GetComponentInChildren<UISprite>().spriteName = "3-2-kaiqi@2x";
                lblWatching.SetActive(false);
            }

        }

        /// <summary>
        /// pageNum is 1-based and strip items are named by their zero-based page, so page 3 looks
        /// for child "2". If no such child exists, the lookup falls back to the grid object itself,
        /// and nothing happens unless that object has a PictureItem.
        /// </summary>
        private void UpdatePicture(int pageNum)
        {
            Debuger.Log("UpdatePicture" + pageNum);
            GameObject picture = picCOC.gameObject;
            if (picture.transform.Find((pageNum - 1).ToString()) != null)
            {
                picture = picture.transform.Find((pageNum - 1).ToString()).gameObject;
            }
            if (picture!= null)
            {
                PictureItem pic = picture.GetComponent<PictureItem>();
                if (pic != null)
                {
                    pic.Init(pageNum);
                    pic.UpdateItem();
                }
                    
            }
        }

        private void ShowPicPreView(GameObject pic)
        {
            previewPan.SetActive(true);
            // The panel starts at zero scale and TweenScale grows it to full size over half a
            // second.
            previewPan.transform.localScale = Vector3.zero;
            // The picture is PictureItem's copy of the tapped thumbnail, so it is moved under the
            // panel and destroyed on a click while the grid keeps its own.
            pic.transform.parent = previewPan.transform;
            pic.AddComponent<UIFillScreen>();
            pic.transform.localPosition = Vector3.zero;
            TweenScale.Begin(previewPan.gameObject,0.5f,Vector3.one);
            // Clicking the enlarged picture destroys it and hides the panel, which is then ready
            // for the next PicPreview message.
            UIEventListener.Get(pic).onClick = (GameObject picture) => {
                UnityEngine.Object.Destroy(picture);
                previewPan.SetActive(false);
            };
        }

        #region on message
        public override void OnMessage(IMessage message)
        {
            switch (message.Name)
            {
                case "GetWatchTimeSucc":
                    UpdateHour();
                    break;
                case "GetWatchStatusSucc":
                    UpdateBtnStatus();
                    break;
                case "GetPictureListSucc":
                    // Each message carries its own body type: an int page number for picture lists
                    // and a GameObject for previews, and the casts assume those types.
                    int picNum = (int)(message.Body);
                    UpdatePicture(picNum);
                    break;
                case "PicPreview":
                    GameObject pic = (GameObject)(message.Body);
                    ShowPicPreView(pic);
                    break;
                default:
                    break;
            }
        }
        #endregion


        /// <summary>
        /// Leaves through the navigation stack so the previous window is restored.
        /// </summary>
        private void BackWindow(GameObject o = null)
        {
            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        private void OnDisable()
        {
            // Unity calls this when the window object is deactivated, so replies that arrive while
            // the window is hidden are not handled.
            RemoveMessage(this, messageList);
        }


    }
}
