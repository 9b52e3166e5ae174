/*
 * Runs a pet-care screen where food items are dragged onto a dog sprite. ShowWindow rebuilds the
 * food grid through the FillItem coroutine, requests the dog's stats and shows the DOG_FOOD
 * description as a default. Pressing a food item broadcasts its name, and drops arrive as DragFood
 * messages. Both come back through OnMessage, which either updates the info panel or runs
 * FeedLogic. FeedLogic sends the feed request and switches the dog's sprite animation to eating,
 * and IdlePlay later returns it to idle. A GetDogInfoSucc message refreshes the four stat labels
 * and bars from GameData.dogInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TinyFrameWork
{
    public class UIFeed : UIWindowBase
    {
        private GameObject foodItemTemplete;
        private Transform foodGridTrs;

        private ContextGestureInput context;

        GameObject btnFun;
        GameObject btnRemote;
        GameObject btnFeed;
        GameObject btnPlay;

        GameObject btnSetting;
        GameObject btnBack;
        GameObject feedbackContainer;
        GameObject FC;
        UITable table;
        UIInput inputFeedback;
        GameObject buttonConfirm;
        UITexture maskBlur;
        UILabel labelUpdate;


        UILabel labelDesc;
        UISprite foodIcon;

        UISprite lblEating;


        //属性

        UIProgressBar proVigor;
        UILabel lblVigor;

        UILabel jlzScore;

        UIProgressBar proHealth;
        UILabel lblHealth;
        UILabel jkzScore;

        UIProgressBar proMood;
        UILabel lblMood;

        UILabel xqzScore;

        UIProgressBar proGrowing;
        UILabel lblGrowing;

        UILabel czzScore;



        public UISpriteAnimation dogAnim;
        public UISprite dog;

        /// <summary>
        /// Only these names are registered in ShowWindow and removed in OnDisable.
        /// </summary>
        List<string> messageList = new List<string>() { "UpdateFoddDesc", "DragFood", "GetDogInfoSucc" };

        /// <summary>
        /// Keyed by the command names UIFoodItem gives its objects. UpdateFoddDesc indexes this map
        /// and FoodSpNameDic directly, so a name missing from either throws KeyNotFoundException.
        /// </summary>
        Dictionary<string, string> foodDescDic = new Dictionary<string, string>()
            {
               { "BUN","一种里面裹着馅料的面食，包子既松软又不失劲道，风味独特，营养美味。"},
               { "EGG","鸡蛋营养价值高，可以让狗狗更强壮，毛发更亮，还能改善狗狗肠胃消化问题。"},
               { "CHILI","辣椒很辣，会刺激狗狗的肠胃，增加肝脏的负担，还会麻痹狗狗的嗅觉。"},
               { "DOG_FOOD","是狗狗的主要食物，它营养均衡，能满足狗狗的健康需要，是狗狗活力的来源。"},
               { "BONE","每一只狗狗都爱啃骨头，骨头可以吃，可以玩，还能达到磨牙和清洁牙齿的作用"},
               { "CHICKEN","鸡腿肉质细嫩，不管是煮熟还是烧烤，对狗狗都是很健康的食物"},
               { "WATER","冰冰凉，透心凉"},
               { "FACE","用湿毛巾给狗狗洗脸，给狗狗清洗眼睛、鼻子，嘴巴，保护狗狗"},
               { "BATH","让狗狗保持干净清爽,避免微生物和寄生虫的侵袭,保持皮肤和毛发的清洁卫生,有利于狗狗的健康"},
               { "BRUSH_TEETH","吃嘛嘛香，身体棒棒"},

            };

        /// <summary>
        /// Sprite name per command. The first seven entries match UIFoodItem.FoodName in the same
        /// order.
        /// </summary>
        Dictionary<string, string> FoodSpNameDic = new Dictionary<string, string>()
        {
             { "BUN","4-0-baozi@2x"},
             { "EGG","4-0-jidan@2x"},
             { "CHILI","4-0-lajiao@2x"},
             { "DOG_FOOD","4-0-gouliang@2x"},
             { "BONE","4-0-gutou@2x"},
             { "CHICKEN","4-0-jirou@2x"},
             { "WATER","4-0-water@2x"},
             { "FACE","4-0-xilian@2x"},
             { "BATH","4-0-xizao@2x"},
             { "BRUSH_TEETH","4-0-brushteeth@2x"},
        };


        List<string> foodDescList = new List<string>() {

            "一种里面裹着馅料的面食，包子既松软又不失劲道，风味独特，营养美味。",
            "鸡蛋营养价值高，可以让狗狗更强壮，毛发更亮，还能改善狗狗肠胃消化问题。",
            "辣椒很辣，会刺激狗狗的肠胃，增加肝脏的负担，还会麻痹狗狗的嗅觉。",
            "是狗狗的主要食物，它营养均衡，能满足狗狗的健康需要，是狗狗活力的来源。",

            "每一只狗狗都爱啃骨头，骨头可以吃，可以玩，还能达到磨牙和清洁牙齿的作用",
            "鸡腿肉质细嫩，不管是煮熟还是烧烤，对狗狗都是很健康的食物",
            "用湿毛巾给狗狗洗脸，给狗狗清洗眼睛、鼻子，嘴巴，保护狗狗",
            "让狗狗保持干净清爽,避免微生物和寄生虫的侵袭,保持皮肤和毛发的清洁卫生,有利于狗狗的健康",

        };



        protected override void SetWindowId()
        {
            this.ID = WindowID.WindowID_Feed;
        }

        public override void InitWindowOnAwake()
        {

            InitWindowCoreData();
            base.InitWindowOnAwake();
            // The prefab loaded from Resources is the template FillItem clones into the grid.
            foodItemTemplete = UnityEngine.Resources.Load<GameObject>("UIPrefab/FoodItem");

            foodGridTrs = GameUtility.FindDeepChild(gameObject, "OperationPan/foodScrollView/grid");
            btnBack = GameUtility.FindDeepChild(gameObject, "OperationPan/btnBack").gameObject;

            foodIcon = GameUtility.FindDeepChild(gameObject, "OperationPan/foodInfo/icon").GetComponent<UISprite>();
            labelDesc = GameUtility.FindDeepChild(gameObject, "OperationPan/foodInfo/labelDesc").GetComponent<UILabel>();

            // Score labels and progress bars for the four stats, filled by UpdateScore and
            // UpdateDogInfo.
            jlzScore = GameUtility.FindDeepChild(gameObject, "OperationPan/vigor/jlzScore").GetComponent<UILabel>();
            jkzScore = GameUtility.FindDeepChild(gameObject, "OperationPan/health/jkzScore").GetComponent<UILabel>();
            xqzScore = GameUtility.FindDeepChild(gameObject, "OperationPan/mood/xqzScore").GetComponent<UILabel>();
            czzScore = GameUtility.FindDeepChild(gameObject, "OperationPan/growing/czzScore").GetComponent<UILabel>();

            proVigor = GameUtility.FindDeepChild(gameObject, "OperationPan/vigor/pro").GetComponent<UIProgressBar>();
            proHealth = GameUtility.FindDeepChild(gameObject, "OperationPan/health/pro").GetComponent<UIProgressBar>();
            proMood = GameUtility.FindDeepChild(gameObject, "OperationPan/mood/pro").GetComponent<UIProgressBar>();
            proGrowing = GameUtility.FindDeepChild(gameObject, "OperationPan/growing/pro").GetComponent<UIProgressBar>();


            lblEating = GameUtility.FindDeepChild(gameObject, "OperationPan/lblEating").GetComponent<UISprite>();
            dog = GameUtility.FindDeepChild(gameObject, "OperationPan/dog").GetComponent<UISprite>();
            // dogAnim drives the dog's sprite frames; FeedLogic and IdlePlay switch its namePrefix
            // between eat_ and idle_.
            dogAnim = dog.GetComponent<UISpriteAnimation>();
            // Clones made from the template in FillItem carry this DragFoodItem component.
            foodItemTemplete.AddComponent<DragFoodItem>();



            UIEventListener.Get(btnBack).onClick = BackWindow;

            // Fills the labels from whatever GameData.dogInfo holds before fresh stats arrive.
            UpdateScore();
        }



        /// <summary>
        /// Swaps the settings window for the gesture-password setup window.
        /// </summary>
        private void EnterSetGesturePwdView(GameObject o)
        {
            UICenterMasterManager.Instance.HideWindow(WindowID.WindowID_Setting);
            UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_GesturePwd_Set);
        }

        /// <summary>
        /// Only iOS and Android open the update URL; if no update is needed, the result is only
        /// logged.
        /// </summary>
        void GotoUpdate(GameObject o)
        {

            if (GameData.versionUpdateResult == CheckVersionResult.NeedUpdateForce || GameData.versionUpdateResult == CheckVersionResult.NeedUpdateGentle)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Application.OpenURL(Config.updateUrl);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    Application.OpenURL(Config.updateUrl);
                }

            }
            else
            {

                Debuger.Log("已经是最新版本");
            }

        }

        /// <summary>
        /// Confirming closes the box and shows the login window.
        /// </summary>
        void ExitLogin(GameObject o)
        {
            UICenterMasterManager.Instance.ShowMessageBox("是否退出当前账号", "否", (a) =>
            {
                UICenterMasterManager.Instance.CloseMessageBox();
            }, "是", (a) =>
            {

                UICenterMasterManager.Instance.CloseMessageBox();
                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login);
            });

        }




        /// <summary>
        /// Only logs the index.
        /// </summary>
        public void onOpBtnClick(int id)
        {
            Debuger.Log("onOpBtnClick" + id);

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
            RegisterMessage(this, messageList);
            // Lays out the grid with its current children before the coroutine clears and refills
            // it.
            foodGridTrs.GetComponent<UIGrid>().Reposition();
            // Started by its name string, so the same string can stop it.
            StartCoroutine("FillItem");

            // The returned stats are shown when a GetDogInfoSucc message reaches OnMessage.
            HttpManager.Instance.GetMachineBodyInfo();
            // The eating label starts hidden each time the window opens.
            lblEating.gameObject.SetActive(false);

            // DOG_FOOD stays shown until the user presses another item.
            UpdateFoddDesc("DOG_FOOD");


        }

        IEnumerator FillItem()
        {
            // Unity defers Destroy to the end of the frame, so the old children still count until
            // the wait below passes. Repositioning before then would still lay them out.
            for (int j = 0; j < foodGridTrs.childCount; j++)
            {
                GameObject.Destroy(foodGridTrs.GetChild(j).gameObject);
            }
            yield return new WaitForEndOfFrame();
            foodGridTrs.GetComponent<UIGrid>().Reposition();

            Debuger.Log("cureFood" + ConfigData.instance.cureFoodConfig.Count);
            // Creates seven items, matching the seven entries in UIFoodItem.CmdName. A higher
            // count would make Init index past that array.
            for (int i = 0; i < 7; i++)
            {
                // NGUITools.AddChild clones the template under the grid. The clone needs a
                // UIFoodItem, or GetComponent returns null and the Init call fails.
                GameObject foodObj = NGUITools.AddChild(foodGridTrs.gameObject, foodItemTemplete);
                // Init renames the object right after this line, so index 0 ends as "BUN" rather
                // than "item1". That final name is what PressCall sends.
                foodObj.name = "item" + (i + 1);
                foodObj.GetComponent<UIFoodItem>().Init(i);
            }

            // Waits another frame so the new items are in place before the grid lays them out.
            yield return new WaitForEndOfFrame();
            foodGridTrs.GetComponent<UIGrid>().Reposition(); ;



            yield return 0;
        }

        void UpdateFoddDesc(string foodName)
        {

            // Both lookups use the same key, e.g. "EGG" shows its description and the sprite
            // "4-0-jidan@2x".
            labelDesc.text = foodDescDic[foodName];
            foodIcon.spriteName = FoodSpNameDic[foodName];



        }

        void UpdateVersionState(string version)
        {

            if (GameData.CheckIsNeedUpdateVersion(version) == CheckVersionResult.NeedUpdateForce || GameData.CheckIsNeedUpdateVersion(version) == CheckVersionResult.NeedUpdateGentle)
            {

                labelUpdate.gameObject.SetActive(true);
                labelUpdate.text = OTManager.Get("newversion");


            }
            else
            {


                labelUpdate.gameObject.SetActive(false);

            }




        }


        /// <summary>
        /// dropName is the name of the object the food landed on; any name other than "dog" is
        /// ignored.
        /// </summary>
        void FeedLogic(string dropName, string foodName)
        {

            Debuger.Log("FeedLogic" + dropName + "--" + foodName);

            if (dropName.Equals("dog"))
            {

                // While the non-looping eat animation is still playing, the drop is refused with a
                // one-second notice and nothing is sent to the server. FACE, BATH and BRUSH_TEETH
                // get the cleaning notice; every other name gets the eating notice.
                if (dogAnim.isPlaying && dogAnim.namePrefix == "eat_")
                {

                    string message = "";

                    if (foodName == "FACE" || foodName == "BATH" || foodName == "BRUSH_TEETH")
                    {
                        message = "狗狗正在清洁，等一下吧！";
                    }
                    else
                    {
                        message = "狗狗正在进食，等一下吧！";
                    }

                     UICenterMasterManager.Instance.ShowMessageBox(message, 1.0f);
                     return;

                }

                Debuger.Log("吃东西了" + foodName);

                // Sends the feed request, then plays the eat_ frames from the first frame at 2 per
                // second without looping.
                HttpManager.Instance.FeedFood(foodName);
                dogAnim.namePrefix = "eat_";
                dogAnim.framesPerSecond = 2;
                dogAnim.loop = false;
                dogAnim.ResetToBeginning();
                // Stopping first cancels an idle switch still pending from an earlier feed, so the
                // 1.5-second delay always counts from the latest feed.
                StopCoroutine("IdlePlay");
                StartCoroutine("IdlePlay");
            }




        }

        IEnumerator IdlePlay()
        {
            // After 1.5 seconds the prefix becomes idle_ and loops, so the eating check in
            // FeedLogic no longer matches.
            yield return new WaitForSeconds(1.5f);
            dogAnim.namePrefix = "idle_";
            dogAnim.framesPerSecond = 2;
            dogAnim.loop = true;
            dogAnim.ResetToBeginning();

        }



        void UpdateDogInfo()
        {

            UpdateScore();
            // Each stat is divided by 60 as a float to set its bar, e.g. health 45 gives 0.75 and
            // 60 fills the bar. The cast avoids integer division, which would give 0 for any stat
            // below 60.
            proVigor.value = (float)GameData.dogInfo.vigor / 60;
            proHealth.value = (float)GameData.dogInfo.health / 60;
            proMood.value = (float)GameData.dogInfo.mood / 60;
            proGrowing.value = (float)GameData.dogInfo.growing / 60;

            // Zero or negative health shows a one-button notice whose button only closes it.
            if (GameData.dogInfo.health <= 0)
            {
                UICenterMasterManager.Instance.ShowMessageBox("小狗已经饿得走不动路了", "我知道了", (a) =>
                {
                    UICenterMasterManager.Instance.CloseMessageBox();
                });

            }


        }



        void UpdateScore()
        {
            // Appending an empty string turns each integer stat into label text.
            jlzScore.text = GameData.dogInfo.vigor + "";
            jkzScore.text = GameData.dogInfo.health + "";
            xqzScore.text = GameData.dogInfo.mood + "";
            czzScore.text = GameData.dogInfo.growing + "";

        }



        public override void OnMessage(IMessage message)
        {

            switch (message.Name)
            {

                case "UnbindPiggySucc":

                    BackWindow();

                    break;

                case "UpdateSystemNotification":

                    string version = (string)message.Body;

                    UpdateVersionState(version);


                    break;
                // The body is the command name sent by UIFoodItem.PressCall.
                case "UpdateFoddDesc":

                    Debuger.Log(message.Body);
                    UpdateFoddDesc((string)message.Body);

                    break;

                case "DragFood":

                    Debuger.Log("DragFood");
                    // The DragFood body is an object array with the food name at index 0 and the
                    // drop target's name at index 1. FeedLogic takes them in the reverse order.
                    object[] array = (object[])message.Body;
                    string foodName = (string)array[0];
                    string dropName = (string)array[1];

                    FeedLogic(dropName, foodName);


                    break;


                case "GetDogInfoSucc":

                    // Redraws the labels and bars from GameData.dogInfo and checks for zero
                    // health.
                    UpdateDogInfo();
                    break;



            }





        }





        /// <summary>
        /// The optional parameter lets OnMessage call this directly as well as through the click
        /// listener.
        /// </summary>
        private void BackWindow(GameObject o = null)
        {

            UICenterMasterManager.Instance.PopNavigationWindow();
        }

        /// <summary>
        /// Only unregisters messages; no stop command is sent here.
        /// </summary>
        void OnDisable()
        {
            RemoveMessage(this, messageList);
        }



    }


    /// <summary>
    /// One food entry in the grid. Init gives it a command name and an icon by index, and pressing
    /// it broadcasts that name as UpdateFoddDesc, which UIFeed uses to show the item's description.
    /// </summary>
    public class UIFoodItem : UIListItem
    {

        UILabel labelTime;
        UILabel labelType;
        UILabel labelTag;
        UILabel labelMoney;

        UISprite icon;

        GameObject di;

        private void Awake()
        {
            // The sprite on this object serves as the icon that Init changes.
            this.icon = (base.GetComponent<UISprite>());
            UIEventListener.Get(this.gameObject).onPress = PressCall;
        }

        private void PressCall(GameObject o, bool isPressed)
        {

            // Only the press-down edge sends the message; the release is ignored.
            if (isPressed)
            {
                Debuger.Log("this press" + this.gameObject.name);
                Facade.Instance.SendMessageCommand("UpdateFoddDesc", this.gameObject.name);

            }


        }

        public override GameObject Init(int index)
        {

            // Setting name renames the whole GameObject, e.g. index 6 becomes "WATER" with sprite
            // "4-0-water@2x". The index must be 0 to 6.
            this.name = CmdName[index];
            this.icon.spriteName = this.FoodName[index];


            return base.Init(index);

        }

        string[] TYPE_ARRAY = new string[] { "收", "取", "约", "捐", "利", "拒" };
        /// <summary>
        /// FoodName and CmdName are parallel arrays: entry i of one belongs with entry i of the
        /// other.
        /// </summary>
        string[] FoodName = new string[] { "4-0-baozi@2x", "4-0-jidan@2x", "4-0-lajiao@2x", "4-0-gouliang@2x", "4-0-gutou@2x", "4-0-jirou@2x", "4-0-water@2x" };
        string[] CmdName = new string[] { "BUN", "EGG", "CHILI", "DOG_FOOD", "BONE", "CHICKEN", "WATER" };

        public void OnBtnClick(GameObject obj)
        {

            // Opens the rank detail window through UIRankManager.
            UIRankManager.GetInstance().ShowWindow(WindowID.WindowID_Rank_Detail);

            Debuger.Log("<color=green>[##UIRank##]</color> UIRank Item clicked to show the Rank_Detail window.");
        }
    }
}
