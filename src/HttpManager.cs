/*
 * Wraps the app's server calls in one persistent MonoBehaviour singleton. Each public method
 * builds a parameter dictionary, sends a POST through HttpHelper.Request and handles the reply in
 * a callback. Two request styles coexist. The account-ledger calls post module, action, gmt and an
 * MD5 token to the bare base address and count errcode 200 as success. The login and
 * device-gateway calls append a path and count statusCode 0 as success, and the gateway calls also
 * add signed headers built from GameData.machineCode, which Ask_Login fills from the returned
 * userId. Successful replies are written into static GameData fields and announced through
 * Facade.Instance.SendMessageCommand, most failures go to ErrcodeMsg, and a coroutine started in
 * Awake advances serverTime once a second between resyncs from Ask_User_Data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using TinyFrameWork;

public class HttpManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set by the first instance's Awake. Callers reach every request through
    /// it, so it stays null until that component has woken.
    /// </summary>
    public static HttpManager Instance;

    /// <summary>
    /// Chooses the base address through the url property: true picks testUrl and false picks
    /// onlineUrl. Each method reads url when it builds its request, so changing this at runtime
    /// affects only requests started afterwards.
    /// </summary>
    public bool isDebug = true;

    /// <summary>
    /// Base address used while isDebug is true. The request paths begin with a slash and are
    /// appended directly, so a trailing slash here would produce a double slash.
    /// </summary>
    private string testUrl = "http://pet-service.example";
    private string onlineUrl = "http://pet-service.example";
    /// <summary>
    /// Base address read only by CheckAppUpdate, so the isDebug switch has no effect on update
    /// checks.
    /// </summary>
    private string updateCheckUrl = "http://update-service.example";
    /// <summary>
    /// Channel identifier placed in every gateway header as channelNum. It is the first part of the
    /// signed text, and CheckAppUpdate also sends it as a body parameter.
    /// </summary>
    private const string CHANNEL_NUM = "CHANNEL_NUM_PLACEHOLDER";
    /// <summary>
    /// Passed as the second argument to SHA256.Encrypt whenever a gateway signature is computed. It
    /// is not placed in any header or body parameter itself.
    /// </summary>
    private const string SECRET_KEY = "SECRET_KEY_PLACEHOLDER";

    /// <summary>
    /// Local clock, seeded through Utils.ConvertDateTimeInt from the device time when the component
    /// is created. LocalTimeRun adds one to it each second, and Ask_User_Data replaces it with the
    /// server's servertime field.
    /// </summary>
    private int _serverTime = Utils.ConvertDateTimeInt(DateTime.Now);

    /// <summary>
    /// Read-only view of the local clock for other code; only this class writes the backing field.
    /// </summary>
    public int serverTime
    {
        get { return _serverTime; }
    }

    /// <summary>
    /// Resolved on every access, so each request takes its base address from isDebug at the moment
    /// the request is built.
    /// </summary>
    private string url
    {
        get { return isDebug ? testUrl : onlineUrl; }
    }

    /// <summary>
    /// Used both as the module parameter and as the first segment of the MD5 token in the ledger
    /// calls, so the two always agree.
    /// </summary>
    private string module = "appuser";

    /// <summary>
    /// A single WaitForSeconds instance reused on every pass of LocalTimeRun, so the loop does not
    /// allocate a new one each tick.
    /// </summary>
    WaitForSeconds timeInterval = new WaitForSeconds(1);

    /// <summary>
    /// Registers only the first instance as Instance, keeps its GameObject alive across scene loads
    /// and starts the clock. A later instance leaves Instance unchanged and starts no clock of its
    /// own.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            StartCoroutine(LocalTimeRun());
        }
    }

    /// <summary>
    /// Loops for the lifetime of the component, adding one to _serverTime and then waiting.
    /// WaitForSeconds uses scaled game time and resumes on a frame boundary, so the count follows
    /// game time rather than wall time until Ask_User_Data resets it.
    /// </summary>
    IEnumerator LocalTimeRun()
    {
        while (true)
        {
            // The increment comes before the first wait, so right after Awake the value is already
            // one ahead of its seed.
            _serverTime++;
            yield return timeInterval;
        }
    }

 

    /// <summary>
    /// Builds the ledger token by joining module, gmt, a fixed segment and action with colons, then
    /// hashing the result with Utils.GetMD5. Example: action "delete_goal" with gmt 1000 hashes
    /// "appuser:1000:", then the fixed segment, then ":delete_goal". Callers must pass the same gmt
    /// they put in the gmt parameter so that the token and the parameter describe the same second.
    /// </summary>
    private string _GetToken(string action, int gmt)
    {
        return Utils.GetMD5(module + ":" + gmt.ToString() + ":#VallaLor#:" + action);
    }

    /// <summary>
    /// Turns a failed status into user feedback by the first character of its decimal text. Codes
    /// starting with 1 show a generic server-error box with the code for 1.5 seconds, and codes
    /// starting with 2 show errmsg. 2011 instead opens a confirm/cancel dialog. Any other code,
    /// such as 500 or a negative code whose first character is "-", shows nothing. Example: 1042
    /// shows the code text and 2030 shows errmsg.
    /// </summary>
    private void ErrcodeMsg(int err, string errmsg = "服务器异常")
    {
        // The test looks at the leading digit, not at a numeric range, so 1 and 1999999 take the
        // same branch.
        if (err.ToString().Substring(0, 1) == "1")
        {
            UICenterMasterManager.Instance.ShowMessageBox("服务器错误，错误代码：" + err, 1.5f);
        }
        else if (err.ToString().Substring(0, 1) == "2")
        {
            // 2011 is the only code that gets the two-button dialog. Both buttons close the box,
            // and only confirm then opens WindowID_Login_NewAccount.
            if (err == 2011)
            {
                UICenterMasterManager.Instance.ShowMessageBox(errmsg, "确定", (GameObject go) =>
                {
                    UICenterMasterManager.Instance.CloseMessageBox(null);
                    UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Login_NewAccount, null);
                }, "取消", (GameObject go) =>
                {
                    UICenterMasterManager.Instance.CloseMessageBox(null);
                });
            }
            else
            {
                // Other codes starting with 2 show the caller's text. The ledger calls pass the
                // fixed default text, and the login and gateway calls pass the server's msg field.
                UICenterMasterManager.Instance.ShowMessageBox(errmsg, 1.5f);
            }
        }
    }

    //获取手机验证码
    public void Get_Phone_Code(string phone, int ctype)
    {
        // Ledger-style request. The action string selects the operation at the base address and
        // also feeds the token, so both must use this exact text. ctype is forwarded unchanged. An
        // errcode of 200 triggers nothing further, and any other code goes to ErrcodeMsg with the
        // default text.
        string action = "get_phone_code";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);
        // Read once and reused for both the gmt parameter and the token, so the two cannot
        // straddle a second boundary.
        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);
        param.Add("token", token);
        param.Add("phone", phone);
        param.Add("ctype", ctype);

        // HttpHelper.Request calls back with the response. A null response, an empty string or the
        // literal text "error" counts as no reply and is dropped without any message, and so does
        // a null parse result. Every HttpHelper callback in this class repeats this guard.
        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err != 200)
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //注册账号
    public void Ask_Register(string phone, string code)
    {
        // Login-style request: the path is appended to url, with no token and no signed headers,
        // and success is statusCode 0 rather than errcode 200. Success only sends RegisterSucc;
        // nothing from the reply is stored.
        string appendUrl = "/user/register";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("phoneNum", phone);
        param.Add("verificationCode", code);

        HttpHelper.Request(url+appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                string retJson = obj.ToString();
                Debuger.Log("register" + retJson);
                JSONNode json = JSONNode.Parse(retJson);

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                // The server's msg is read before branching so that a failure shows the server's
                // own text through ErrcodeMsg instead of the default.
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("register callback"+ (string)json);
                    Facade.Instance.SendMessageCommand("RegisterSucc");
                }
                else
                {
                    Debuger.Log(err);
                    ErrcodeMsg(err, err_msg);
                }
            }
        });
    }

    //登录账号
    public void Ask_Login1(string phone)
    {
        string appendUrl = "/user/login";
        // Sends the phone number as form data through HTTPRequest directly instead of HttpHelper,
        // with 5000 as the third constructor argument. The callback only logs the response text,
        // so no GameData field or message is updated.
        HTTPRequest request = new HTTPRequest(url+appendUrl, "POST", 5000, (response) =>
        {
            Debuger.Log("https" + response.GetResponseText());
        });
        request.AddPostData("phoneNum", phone);
        request.Start();
    }
    //登录账号
    public void Ask_Login(string phone)
    {
        // Logs in with the phone number alone. On statusCode 0 it stores the userId under content
        // in GameData.machineCode and sends LoginSucc. Other codes go to ErrcodeMsg with the
        // server's msg.
        string appendUrl = "/user/login";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("phoneNum", phone);

        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                string retJson = obj.ToString();
                Debuger.Log("userId" + retJson);
                JSONNode json = JSONNode.Parse(retJson);

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    // This assignment ties later gateway calls to the logged-in user. Every
                    // gateway header and signature reads GameData.machineCode, so those calls
                    // carry whatever value the last successful login stored here.
                    GameData.machineCode = Utils.ReadJsonString(json["content"], "userId");
                    Debuger.Log("userId" + GameData.machineCode);
                    Facade.Instance.SendMessageCommand("LoginSucc");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }
            }
        });
    }

    //登录账号
    public void Ask_Login(string phone, string verificationCode)
    {
        // Same flow as the phone-only overload, with the verification code also posted. Both
        // overloads write the same GameData field and send the same LoginSucc message, so
        // listeners cannot tell which one succeeded.
        string appendUrl = "/user/login";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("phoneNum", phone);
        param.Add("verificationCode", verificationCode);

        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                string retJson = obj.ToString();
                Debuger.Log("userId" + retJson);
                JSONNode json = JSONNode.Parse(retJson);

                if (json == null) return;
                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    GameData.machineCode = Utils.ReadJsonString(json["content"], "userId");
                    Debuger.Log("userId" + GameData.machineCode);
                    Facade.Instance.SendMessageCommand("LoginSucc");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }
            }
        });
    }

    /// <summary>
    /// 请求验证码
    /// </summary>
    /// <param name="phone"></param>
    public void RequestVerifyCode(string phone)
    {
        // Asks the server to send a code to the phone. Success only writes a log line and sends no
        // message, so callers should not wait for one; failures still reach ErrcodeMsg.
        string appendUrl = "/user/requestVerificationCode";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("phoneNum", phone);

        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                string retJson = obj.ToString();
                Debuger.Log("userId" + retJson);
                JSONNode json = JSONNode.Parse(retJson);

                if (json == null) return;
                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("get verify code succ" );
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }
            }
        });
    }
    #region 小象
    
   

    #region 小象网关

    //获取绑定机器码

    public void Get_Binding_Machine()
    {

        // Gateway pattern shared by the device methods below. The body may be empty or filled, and
        // the headers carry the channel, the user's machineCode, a timestamp, a signature and
        // apiVersion "1". The header dictionary goes to HttpHelper.Request as its last argument,
        // together with ResponseTypeInfo.TEXT, and the reply text is then parsed as JSON.
        string appendUrl = "/machine/getBindingMachine";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        // The int from ConvertDateTimeInt is multiplied by the long literal 1000L, so the product
        // is computed as a long. For example, 1,700,000,000 becomes 1700000000000, a value that
        // would overflow a 32-bit int. The same string is used in both the header and the signed
        // text, so the two match.
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        // The signed text is channel, machineCode and timestamp concatenated in that order with no
        // separators. If any of these header values changes without this line being recomputed,
        // the signature no longer describes the headers that are sent.
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";



        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                string retJson = obj.ToString();
                Debuger.Log("get machine code" + retJson);
                JSONNode json = JSONNode.Parse(retJson);

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("getBindMachine" + json.ToString());
                    // On success the bound device code is stored from content. On Android and
                    // iPhone it is then set as the only push tag through JPushBinding.SetTags,
                    // with a random first argument from MyRandom.Range(0, 100). Other platforms
                    // skip the tag step, but every platform still receives getBindingMachineSucc.
                    GameData.bindDogMachineCode = Utils.ReadJsonString(json["content"], "machineCode");
                    List<string> tagList = new List<string>();
                    tagList.Add(GameData.bindDogMachineCode);
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        JPush.JPushBinding.SetTags(MyRandom.Range(0, 100), tagList);
                    }

                    Facade.Instance.SendMessageCommand("getBindingMachineSucc");

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    public void UnbindMachine()
    {
        // Uses the same signed-header request as binding, with an empty body.
        string appendUrl = "/machine/unbindMachine";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        
            HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                string retJson = obj.ToString();
                Debuger.Log("get machine code" + retJson);
                JSONNode json = JSONNode.Parse(retJson);

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("UnbindMachine succ");
                    // The bound code is cleared before UnbindSucc is sent, so listeners already
                    // see the empty value. Push tags set during binding are not changed here.
                    GameData.bindDogMachineCode = "";
                    Facade.Instance.SendMessageCommand("UnbindSucc");

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    #endregion

    #region 娱乐
    //发送动作
    public void Sen_Dog_Cmd(string cmd)
    {
        // Posts cmd as the action parameter. Success only logs, and failure goes to ErrcodeMsg
        // with the server's text. PlayMusic, AudioControl, OpenQa, OpenAI, AIControl, ShowEmotion,
        // SetAccompanyType, both motion calls and SetVolume handle their replies the same way.
        string appendUrl = "/entertainment/action";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("action", cmd);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("send cmd succ");

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    /// <summary>
    /// 获取歌单
    /// </summary>
    public void Get_Song_List()
    {
        // Rebuilds GameData.songList from the content array, with one SongInfo per element in
        // server order.
        string appendUrl = "/entertainment/getTalentShowList";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("get song list succ");
                    JSONNode jsonList = json["content"];
                    // The old list is cleared only when content has at least one entry. An empty
                    // or null array keeps the previous songs, yet GetSongListSucc is sent in
                    // either case.
                    if (jsonList != null && jsonList.Count > 0)
                    {
                        GameData.songList.Clear();
                        for (int i = 0; i < jsonList.Count; i++)
                        {
                            SongInfo songInfo = new SongInfo();
                            songInfo.SetByJson(jsonList[i]);
                            GameData.songList.Add(songInfo);
                        }
                    }
                    Facade.Instance.SendMessageCommand("GetSongListSucc");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }


            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //获取图片
    public void GetPictureList(int pageNum, int pageSize)
    {
        // pageNum and pageSize go in the body. On success with a non-empty content array, each
        // element is parsed once into a PicInfo that is added both to GameData.picList and to a
        // per-page list.
        string appendUrl = "/live/getPictureList";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("pageNum", pageNum);
        param.Add("pageSize", pageSize);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                string retJson = obj.ToString();
                Debuger.Log(retJson);
                JSONNode json = JSONNode.Parse(retJson);

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("get picture list succ");
                    JSONNode jsonList = json["content"];
                    if (jsonList != null && jsonList.Count > 0)
                    {
                        // picList is cleared first, so it holds only the most recently fetched
                        // page, while picDic collects pages by number.
                        GameData.picList.Clear();
                        List<PicInfo> tempPicList = new List<PicInfo>();
                        for (int i = 0; i < jsonList.Count; i++)
                        {
                          
                            PicInfo picInfo = new PicInfo();
                            picInfo.SetByJson(jsonList[i]);
                            GameData.picList.Add(picInfo);
                            tempPicList.Add(picInfo);
                        }
                        // Paging data comes from the reply's page object. totalPages is kept
                        // globally, and the dictionary key is the page number the server reports,
                        // not the pageNum argument. A page fetched again replaces its earlier list
                        // instead of failing on a duplicate key.
                        GameData.totalPages = Utils.ReadJsonInt(json["page"], "totalPages");
                        var pageIndex = Utils.ReadJsonInt(json["page"], "pageNum");
                        if (GameData.picDic.ContainsKey(pageIndex))
                        {
                            GameData.picDic[pageIndex] = tempPicList;
                        }
                        else
                        {
                            GameData.picDic.Add(pageIndex, tempPicList);
                        }
                        // The message carries the requested pageNum, and the page's pictures are
                        // then handed to PlatformTools.SaveWatchDogPicture. An empty or null
                        // content array skips all of this, so no GetPictureListSucc is sent for
                        // that request.
                        Facade.Instance.SendMessageCommand("GetPictureListSucc",pageNum);
                        PlatformTools.SaveWatchDogPicture(tempPicList);
                    }
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }


            }
        }, ResponseTypeInfo.TEXT, header);
    }

    /// <summary>
    /// On Android, gets a Java-side object through the plugin class's static GetInstance and calls
    /// saveWatchDogPicture once per picture URL, in list order. On iPhone and every other platform
    /// it does nothing.
    /// </summary>
    private void  SaveWatchDogPicture( List<PicInfo> ls)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            var ajc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
            var ajo = ajc.CallStatic<AndroidJavaObject>("GetInstance", "InternalMsgManager");
            {
                foreach (PicInfo item in ls)
                { 
                       ajo.Call("saveWatchDogPicture", item.picUrl);
                }
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
    }

    //播放音乐
    public void PlayMusic(int showId)
    {
        // Sends showId as an int in the body; the reply updates no GameData field.
        string appendUrl = "/entertainment/talentShow";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("showId", showId);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("play song succ");

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //音频控制
    public void AudioControl(string cmd)
    {
        // The command travels as showControl and is appended to the success log. No GameData field
        // changes, so the caller has to keep any playback state itself.
        string appendUrl = "/entertainment/showControl";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("showControl", cmd);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("audio control succ" + cmd);

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //打开Qa问答
    public void OpenQa()
    {
        // The body is empty; only the signed headers, and so GameData.machineCode, tell the server
        // whose session this is.
        string appendUrl = "/entertainment/openQa";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("open Qa succ");

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }


            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //Ai服务
    public void OpenAI(string service)
    {
        // service is sent as aiService. As in the other gateway calls, the timestamp is computed
        // before the signature that embeds it.
        string appendUrl = "/entertainment/openAi";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("aiService", service);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now)*1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM+GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("open Ai succ");

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    public void AIControl(string cmd)
    {
        // cmd is sent as aiControl and appended to the success log; nothing is cached.
        string appendUrl = "/entertainment/aiControl";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("aiControl", cmd);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Ai Control succ" + cmd);

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }
    #endregion

    #region 守候
   
    //视频控制
    public void LiveControl(string cmd)
    {
        // Sends cmd as liveControl. On success it stores the cid, username and password from
        // content in GameData and passes them together to
        // InternalMsgManager.instance.SetVideoParam. LiveControlSucc with cmd is sent only after
        // that, so listeners can count on the video parameters already being set.
        string appendUrl = "/live/liveControl";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("liveControl", cmd);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";

        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Live Control succ" + cmd);

                    GameData.cid = Utils.ReadJsonString(json["content"],"cid");
                    GameData.username = Utils.ReadJsonString(json["content"], "username");
                    GameData.password = Utils.ReadJsonString(json["content"], "password");
                    InternalMsgManager.instance.SetVideoParam(GameData.cid, GameData.username, GameData.password);

                    Facade.Instance.SendMessageCommand("LiveControlSucc",cmd);

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    

    //得到守候时长
    public void GetWatchdogTime()
    {
        // Copies timeType, beginTime and endTime from content into GameData as strings, exactly as
        // received, then sends GetWatchTimeSucc. No parsing or range check happens here.
        string appendUrl = "/watchdog/getWatchdogTime";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {

                string retJson = obj.ToString();
                Debuger.Log(retJson);
                JSONNode json = JSONNode.Parse(retJson);

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    GameData.timeType = Utils.ReadJsonString(json["content"], "timeType");
                    GameData.watchBeginTime = Utils.ReadJsonString(json["content"], "beginTime"); 

                    GameData.watchEndTime = Utils.ReadJsonString(json["content"],"endTime");
                    Facade.Instance.SendMessageCommand("GetWatchTimeSucc");

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }


            }
        }, ResponseTypeInfo.TEXT, header);
    }
    //设置守候时长
    public void SetWatchdogTime(string timeType,string beginTime, string endTime)
    {
        // Posts the three schedule values as given. Success sends no message of its own and calls
        // SetWatchdogStatus(1) instead, so saving a schedule also switches watching on.
        string appendUrl = "/watchdog/setWatchdogTime";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("timeType", timeType);
        param.Add("beginTime", beginTime);
        param.Add("endTime", endTime);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("SeT watch time succ");
                    // SetWatchdogStatus(1) in turn calls GetWatchdogStatus, which updates
                    // GameData.watchStatus and sends GetWatchStatusSucc. A failure in either later
                    // request is shown through ErrcodeMsg even though the schedule itself was
                    // saved.
                    SetWatchdogStatus(1);

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //获得守候开关
    public void GetWatchdogStatus()
    {
        // Reads content.turnOn as an int into GameData.watchStatus and then sends
        // GetWatchStatusSucc. This is the only write to that field in this class.
        string appendUrl = "/watchdog/getWatchdogStatus";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("GeT watch status succ");
                    GameData.watchStatus = Utils.ReadJsonInt(json["content"], "turnOn");
                    Facade.Instance.SendMessageCommand("GetWatchStatusSucc");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //设置守候开关
    public void SetWatchdogStatus(int turnOn)
    {
        // turnOn is sent as an int. On success the status is read back with GetWatchdogStatus
        // rather than set locally from turnOn, so GameData follows the server's answer.
        string appendUrl = "/watchdog/setWatchdogStatus";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("turnOn", turnOn);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Set watch status succ");
                    GetWatchdogStatus();
                    // A non-empty msg in the reply's content is shown in a single-button box; an
                    // empty one shows nothing. The status refresh started just above is a separate
                    // request, so this box may appear before or after its result arrives.
                    string msg = Utils.ReadJsonString(json["content"],"msg");
                    if (!string.IsNullOrEmpty(msg))
                    {
                        UICenterMasterManager.Instance.ShowMessageBox(msg, "确定", (GameObject go) =>
                        {
                            UICenterMasterManager.Instance.CloseMessageBox(null);
                        });
                    }
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }
    #endregion

    #region 陪伴

    //获取机器人信息
    public void GetMachineBodyInfo()
    {
        // Fills the existing GameData.dogInfo object in place through SetByJson instead of
        // replacing it, so references held elsewhere see the new values. GetDogInfoSucc is sent
        // afterwards.
        string appendUrl = "/machine/getMachineBodyInfo";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Get machine body info succ");
                    GameData.dogInfo.SetByJson(json["content"]);
                    Facade.Instance.SendMessageCommand("GetDogInfoSucc");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }


    //喂食
    public void FeedFood(string food)
    {
        // Sends the food name. Success calls GetMachineBodyInfo, so the refreshed dog info and its
        // GetDogInfoSucc message reflect the feeding; this method sends no message itself.
        string appendUrl = "/feed/feed";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("food", food);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";

        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Feed food succ" );
                    GetMachineBodyInfo();
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //显示表情
    public void ShowEmotion(string emotion)
    {
        // Sends the emotion string and only logs on success.
        string appendUrl = "/accompany/showEmotion";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("emotion", emotion);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";

        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Show emotion succ");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //表情控制
    public void SetAccompanyType(string accompanyType)
    {
        // Sends the new type without updating GameData.accompanyType, so a caller that needs the
        // stored value reads it back through GetAccompanyType.
        string appendUrl = "/accompany/setAccompanyType";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("accompanyType", accompanyType);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Set accompany type succ");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //得到表情类型
    public void GetAccompanyType()
    {
        // Copies content.accompanyType into GameData.accompanyType as a string and sends
        // GetAccompanySucc.
        string appendUrl = "/accompany/getAccompanyType";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";

        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Get accompany succ" );
                    GameData.accompanyType = Utils.ReadJsonString(json["content"], "accompanyType");
                    Facade.Instance.SendMessageCommand("GetAccompanySucc");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //移动位置
    public void MotionControl(int angle)
    {
        // Convenience overload that sends an empty msg along with the angle.
        MotionControl(angle, "");
    }
    /// <summary>
    /// angle goes as an int and msg as given. Both keys are always present in the body, even when
    /// msg is empty.
    /// </summary>
    public void MotionControl(int angle, string msg)
    {
        string appendUrl = "/accompany/motionControl";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("angle", angle);
        param.Add("msg", msg);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";

        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("motion control succ");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }


    //电机控制
    public void HeadMotionControl(int dir)
    {
        // dir is posted under the key "direction", which is the name the server receives.
        string appendUrl = "/accompany/headMotionControl";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("direction", dir);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";

        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("head motion control succ");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    #endregion

    #region 设置

    //获取音量
    public void GetVolume()
    {
        // Stores content.volumeLevel as an int in GameData.sound, then sends GetSoundInfoSucc
        // before writing the log line.
        string appendUrl = "/setting/getVolume";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                string retJson = obj.ToString();
                JSONNode json = JSONNode.Parse(retJson);

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    GameData.sound = Utils.ReadJsonInt(json["content"], "volumeLevel");
                    Facade.Instance.SendMessageCommand("GetSoundInfoSucc");

                    Debuger.Log("get volumn succ");

                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }
                    


            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //设置音量
    public void SetVolume(int volumeLevel)
    {
        // Sends volumeLevel. GameData.sound is not touched, so it keeps the old level until a
        // later GetVolume.
        string appendUrl = "/setting/setVolume";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("volumeLevel", volumeLevel);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Set volumn level succ");
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }

            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //得到电量信息
    public void GetPowerInfo()
    {
        // Success marks the machine online and copies charge, level and percentage from content as
        // ints before sending GetPowerInfoSucc.
        string appendUrl = "/setting/getPowerInfo";
        Dictionary<string, object> param = new Dictionary<string, object>();
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;
                
                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    GameData.online = true;
                    GameData.powerCharge = Utils.ReadJsonInt(json["content"], "charge");
                    GameData.powerLevel = Utils.ReadJsonInt(json["content"], "level");
                    GameData.powerPercentage = Utils.ReadJsonInt(json["content"], "percentage");
                    Facade.Instance.SendMessageCommand("GetPowerInfoSucc");

                    Debuger.Log("Get power succ");

                }
                else
                {

                    // 2022 and 2023 are handled as an offline machine rather than shown as errors.
                    // online is cleared, the three power values are set to zero and the same
                    // GetPowerInfoSucc is sent, so the UI refreshes from these values. Every other
                    // failure in this method is silent, because ErrcodeMsg is never called here.
                    if (err == 2022 ||err ==2023 )
                    {
                        GameData.online = false;
                        GameData.powerCharge = 0;
                        GameData.powerLevel = 0;
                        GameData.powerPercentage = 0;
                        Facade.Instance.SendMessageCommand("GetPowerInfoSucc");
                    }

                }
            }
        }, ResponseTypeInfo.TEXT, header);
    }

    //提交反馈
    public void SubmitFeedback(string feedback,string contact)
    {
        string appendUrl = "/setting/submitFeedback";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("feedback", feedback);
        param.Add("contact", contact);
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(url + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "statusCode");
                string err_msg = Utils.ReadJsonString(json, "msg");
                if (err == 0)
                {
                    Debuger.Log("Submit feedback succ");
                    UICenterMasterManager.Instance.ShowMessageBox("提交成功", 1.5f);
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }
    //检查更新
    public void CheckAppUpdate()
    {
        // Unlike the other gateway calls, this one posts to updateCheckUrl. Its body repeats the
        // channel and adds Config.versionCode, a fixed type and the device id from
        // PlatformTools.GetDeviceID, while the signed headers still use GameData.machineCode.
        string appendUrl = "/version/checkUpdate2";
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("versionCode", Config.versionCode);
        param.Add("channelNum", CHANNEL_NUM);
        param.Add("type", "FZ3_app");
        param.Add("machineCode", PlatformTools.GetDeviceID());
        Dictionary<string, string> header = new Dictionary<string, string>();
        header["channelNum"] = CHANNEL_NUM;
        header["machineCode"] = GameData.machineCode;
        var timestamp = (Utils.ConvertDateTimeInt(DateTime.Now) * 1000L).ToString();
        header["timestamp"] = timestamp;
        header["signature"] = SHA256.Encrypt(CHANNEL_NUM + GameData.machineCode + timestamp, SECRET_KEY);
        header["apiVersion"] = "1";
        HttpHelper.Request(updateCheckUrl + appendUrl, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                string retJson = obj.ToString();
                JSONNode data = JSONNode.Parse(retJson);

                if (data == null) return;

                int err = Utils.ReadJsonInt(data, "statusCode");
                string err_msg = Utils.ReadJsonString(data, "msg");
                if (err == 0)
                {
                    Debuger.Log("CheckAppUpdate succ");
                    string appVersion = Utils.ReadJsonString(data["content"], "versionName");
                    bool needUpgrade = Utils.ReadJsonBoolean(data["content"], "needToUpdate");
                    bool forceUpgrade = Utils.ReadJsonBoolean(data["content"], "forceUpdate");

                    // GameData.isSaveVersion is set when CheckIsNeedUpdateVersion returns 3 for
                    // the server's versionName and cleared for any other result. This happens
                    // before the upgrade prompts and whether or not they appear.
                    if (GameData.CheckIsNeedUpdateVersion(appVersion) == 3)
                    {
                        GameData.isSaveVersion = true;
                    }
                    else
                    {

                        GameData.isSaveVersion = false;

                    }

                    // With needToUpdate false nothing is shown. Otherwise forceUpdate picks the
                    // dialog: an optional update gets confirm and cancel buttons and shows the
                    // version in its text, and a forced update gets only a confirm button.
                    if (needUpgrade)
                    {
                        if (!forceUpgrade)
                        {
                            UICenterMasterManager.Instance.ShowMessageBox("有新的版本是否更新，V" + appVersion, "确定", (GameObject go) =>
                             {
                                 UICenterMasterManager.Instance.CloseMessageBox(null);
                                 // The download details are read from content only when confirm is
                                 // pressed, using the reply captured by the lambda. They travel to
                                 // WindowID_Download as the contextData of a ShowWindowData.
                                 ContextDownload contextDownload = new ContextDownload();
                                 contextDownload.downloadUrl = Utils.ReadJsonString(data["content"], "downloadUrl");
                                 contextDownload.size = Utils.ReadJsonString(data["content"], "size"); 
                                 contextDownload.md5 = Utils.ReadJsonString(data["content"], "md5");
                                 contextDownload.updateContent = Utils.ReadJsonString(data["content"], "updateContent");
                                 ShowWindowData showData = new ShowWindowData();
                                 showData.contextData = contextDownload;

                                 UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Download, showData);
                             }, "取消", (GameObject go) =>
                               {
                                   UICenterMasterManager.Instance.CloseMessageBox(null);
                               });
                         

                            return;

                        }
                        else
                        {
                            // The forced dialog registers no cancel callback, so its one button
                            // leads only to the download window.
                            UICenterMasterManager.Instance.ShowMessageBox("有新的版本是否更新", "确定", (GameObject go) =>
                            {
                                UICenterMasterManager.Instance.CloseMessageBox(null);
                                ContextDownload contextDownload = new ContextDownload();
                                contextDownload.downloadUrl = Utils.ReadJsonString(data["content"], "downloadUrl");
                                contextDownload.size = Utils.ReadJsonString(data["content"], "size");
                                contextDownload.md5 = Utils.ReadJsonString(data["content"], "md5");
                                contextDownload.updateContent = Utils.ReadJsonString(data["content"], "updateContent");
                                ShowWindowData showData = new ShowWindowData();
                                showData.contextData = contextDownload;
                                UICenterMasterManager.Instance.ShowWindow(WindowID.WindowID_Download, showData);
                            });

                            return;
                        }
                    }
                }
                else
                {
                    ErrcodeMsg(err, err_msg);
                }



            }
        }, ResponseTypeInfo.TEXT, header);
    }

    #endregion
    #endregion 小象



    /// <summary>
    /// 找回密码
    /// </summary>
    /// <param name="phone"></param>
    /// <param name="pass"></param>
    /// <param name="code"></param>
    public void Findback_Pass(string phone, string pass, string code)
    {
        // Ledger-style request that runs the new password through AES.Encrypt before it enters the
        // body, while phone and code are sent as given. Success sends FindbackPwdSucc.
        string action = "findback_pass";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("phone", phone);
        param.Add("pass", AES.Encrypt(pass));
        param.Add("code", code);
        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    Facade.Instance.SendMessageCommand("FindbackPwdSucc");
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //获取账户信息
    public void Ask_User_Data(string accid)
    {

        // This call checks no status code: any parsable reply resets the local clock from
        // servertime and replaces GameData.useInfo and GameData.piggybankInfo with new objects
        // built from userinfo and piggybankinfo.
        string action = "ask_user_data";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                // Overwriting _serverTime restarts LocalTimeRun's count from the server value, and
                // the coroutine keeps adding to it from there.
                _serverTime = Utils.ReadJsonInt(json, "servertime");

                UserInfo usInfo = new UserInfo();
                usInfo.SetByJson(json["userinfo"]);
                GameData.useInfo = usInfo;

                PiggybankInfo pbinfo = new PiggybankInfo();
                pbinfo.SetByJson(json["piggybankinfo"]);
                GameData.piggybankInfo = pbinfo;

                // Both objects are replaced before either message is sent, so handlers of
                // PiggybankInfoUpdate already see the new user info as well.
                Facade.Instance.SendMessageCommand("PiggybankInfoUpdate");
                Facade.Instance.SendMessageCommand("UserInfoUpdate");
            }
        });
    }

    //解绑猪钱儿
    public void Ask_Unbind_Piggybank(string accid)
    {
        // Success sends only UnbindPiggySucc. The cached piggybank info stays as it was until the
        // next Ask_User_Data.
        string action = "ask_unbind_piggybank";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    Facade.Instance.SendMessageCommand("UnbindPiggySucc");
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //设置手势密码
    public void Set_Gesture_Password(string accid, string gesturePass)
    {
        // Sends the new gesture pattern as given.
        string action = "set_gesture_password";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        param.Add("gesturePass", gesturePass);


        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    // On errcode 200 the cached GameData.useInfo.gesturePass is updated before
                    // SetGesturePasswordSucc, which keeps the local copy current without a
                    // refetch. GameData.useInfo must already be set when the reply arrives.
                    GameData.useInfo.gesturePass = gesturePass;
                    Facade.Instance.SendMessageCommand("SetGesturePasswordSucc");
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //设置功能信条收益显示
    public void Set_Pay_Msg_Money_Tag(string accid, string msgId, string tag)
    {
        // Success is silent; only failures produce a message, through ErrcodeMsg.
        string action = "set_pay_msg_money_tag";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        param.Add("msgId", msgId);
        param.Add("tag", tag);
        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err != 200)
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //创建定期儿
    public void Create_Appoint_Msg(string accid, int leftTime, int value, string content)
    {
        // The text content is posted under the key msg, and leftTime and value go as ints. Success
        // sends CreatPromiseSucc.
        string action = "create_appoint_msg";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        param.Add("leftTime", leftTime);
        param.Add("value", value);
        param.Add("msg", content);

        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    Facade.Instance.SendMessageCommand("CreatPromiseSucc");
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //微信付款  提取  定期  额外奖励领取确认
    public void Confirm_Msg_By_Type(string accid, string msgId, PiggybankMsgType type, int value, int confirmCode, string tag = "")
    {
        // Maps the message type to an action name, which then drives both the action parameter and
        // the token.
        string action = "";
        if (type == PiggybankMsgType.Pay)
        {
            action = "confirm_pay_money_msg";
        }
        else if (type == PiggybankMsgType.Get)
        {
            action = "confirm_draw_money_msg";
        }
        else if (type == PiggybankMsgType.Appoint)
        {
            action = "confirm_appoint_msg";
        }
        else if (type == PiggybankMsgType.Donate)
        {
            action = "confirm_donate_msg";
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        param.Add("msgId", msgId);

        param.Add("value", value);

        param.Add("confirmCode", confirmCode);
        param.Add("tag", tag);


        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    // Listeners receive an object array holding type and then confirmCode. The
                    // user data is then refreshed with the accid cached in GameData.useInfo, not
                    // with the accid argument.
                    Facade.Instance.SendMessageCommand("MsgConfirmSucc", new object[] { type, confirmCode });
                    Ask_User_Data(GameData.useInfo.accid);
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });

    }

    //创建目标
    public void Create_Goal(string accid, int goalValue, string content)
    {
        // goalValue and content are posted; success sends CreatGoalSucc and nothing is cached.
        string action = "create_goal";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        param.Add("goalValue", goalValue);
        param.Add("content", content);

        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    Facade.Instance.SendMessageCommand("CreatGoalSucc");
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //删除目标
    public void Delete_Goal(string accid)
    {
        // The request carries only accid besides the token fields; success sends DeleteGoalSucc.
        string action = "delete_goal";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);

        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    Facade.Instance.SendMessageCommand("DeleteGoalSucc");
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //通过时间获取账单
    public void Get_Income_Bills_By_Time(string accid, int startTime, int endTime = 0)
    {
        // endTime defaults to 0 and is sent as 0 when omitted. On success the bills array is
        // parsed in order into a new list that replaces GameData.incomeBillList.
        string action = "get_income_bills_by_time";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        param.Add("startTime", startTime);
        param.Add("endTime", endTime);

        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    List<BillInfo> incomeBill = new List<BillInfo>();
                    JSONNode jsonList = json["bills"];
                    // When the bills node is null, the cached list is kept and
                    // GetIncomeBillListSucc is not sent. An empty array yields an empty list, and
                    // the message is still sent.
                    if (jsonList != null)
                    {
                        for (int i = 0; i < jsonList.Count; i++)
                        {
                            BillInfo billInfo = new BillInfo();
                            billInfo.SetByJson(jsonList[i]);
                            incomeBill.Add(billInfo);
                        }
                        GameData.incomeBillList = incomeBill;

                        Facade.Instance.SendMessageCommand("GetIncomeBillListSucc");
                    }
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    /// <summary>
    /// Same flow for expenses, writing GameData.expendBillList and sending GetExpendBillListSucc.
    /// The new list is filled before it is assigned, so listeners never see it half built.
    /// </summary>
    public void Get_Expend_Bills_By_Time(string accid, int startTime, int endTime = 0)
    {
        string action = "get_expend_bills_by_time";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        param.Add("startTime", startTime);
        param.Add("endTime", endTime);

        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    List<BillInfo> expendBill = new List<BillInfo>();
                    JSONNode jsonList = json["bills"];
                    if (jsonList != null)
                    {
                        for (int i = 0; i < jsonList.Count; i++)
                        {
                            BillInfo billInfo = new BillInfo();
                            billInfo.SetByJson(jsonList[i]);
                            expendBill.Add(billInfo);
                        }
                        GameData.expendBillList = expendBill;
                        Facade.Instance.SendMessageCommand("GetExpendBillListSucc");
                    }
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //修改默认情况下的利息设置
    public void Modify_Default_Saving_Info(string accid, int interestType, int interestRate, int isOpen = 1)
    {
        // interestType, interestRate and isOpen are sent as ints, with isOpen defaulting to 1.
        // Success sends ModifyInteresetSucc.
        string action = "modify_default_saving_info";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        param.Add("interestType", interestType);
        param.Add("interestRate", interestRate);
        param.Add("isOpen", isOpen);

        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    Facade.Instance.SendMessageCommand("ModifyInteresetSucc");
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //修改绑卡额度
    public void Modify_Limit_Value(string accid, int limitValue)
    {
        // limitValue is sent as an int; success sends ModifyLimitValueSucc.
        string action = "modify_limit_value";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);
        param.Add("limitValue", limitValue);

        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int err = Utils.ReadJsonInt(json, "errcode");
                if (err == 200)
                {
                    Facade.Instance.SendMessageCommand("ModifyLimitValueSucc");
                }
                else
                {
                    ErrcodeMsg(err, "服务器异常");
                }
            }
        });
    }

    //询问信条信息是否更新
    public void Ask_Msg_Status(string accid)
    {
        // Checks no errcode: a status of 1 sends Data_Change, and any other value does nothing,
        // with no message box either way.
        string action = "ask_msg_status";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("accid", accid);

        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;

                int status = Utils.ReadJsonInt(json, "status");

                if (status == 1)
                {
                    Facade.Instance.SendMessageCommand("Data_Change");
                }

            }
        });
    }


    //数据统计
    public void Ask_Insert_Piggybank_To_db(string piggybankId)
    {
        // Reports a piggybankId. The reply is parsed but nothing is read from it, so callers see
        // success and failure the same way.
        string action = "ask_insert_piggybank_to_db";

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("module", module);
        param.Add("action", action);

        int gmt = Utils.ConvertDateTimeInt(DateTime.Now);
        param.Add("gmt", gmt);

        string token = _GetToken(action, gmt);

        param.Add("token", token);
        param.Add("piggybankId", piggybankId);

        HttpHelper.Request(url, MethodTypeInfo.POST, param, obj =>
        {
            if (obj != null && obj.ToString() != "" && obj.ToString() != "error")
            {
                JSONNode json = JSONNode.Parse(obj.ToString());

                if (json == null) return;
            }
        });

    }

}
