/*
 * Static, app-wide store of session state shared by the rest of the program: the logged-in user,
 * phone number, money box, goals, bills, messages, songs, pictures and device status. Only the
 * phone number is persisted: its setter writes it to PlayerPrefs, and initLocalData reads it back,
 * so initLocalData should run at startup before phoneNum is read. Setting machineCode replaces
 * useInfo with a fresh UserInfo. CheckIsNeedUpdateVersion compares a version string against
 * Config.version and caches the outcome in versionUpdateResult.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameData {
 
    public const int PIC_PAGE_SIZE = 9;
    public static UserInfo useInfo;
    public static string phoneNum {
        get {
            return _phoneNum;
        }
        set {
            // The setter writes through to PlayerPrefs under the same key initLocalData reads, so
            // the value survives a restart.
            _phoneNum = value;
            PlayerPrefs.SetString("phoneNum", _phoneNum);
        }
    }
    public static PiggybankInfo piggybankInfo = new PiggybankInfo();
    public static string PiggyID = "";

    public static string[] tags = { "做饭", "洗碗", "扫地" };
    public static GoalInfo goalInfo = new GoalInfo ();
    public static List<MessageInfo> messageList = new List<MessageInfo>();
    public static List<BillInfo> incomeBillList = new List<BillInfo> ();
    public static List<BillInfo> expendBillList = new List<BillInfo> ();

    public static bool isSaveVersion = false;
    /// <summary>
    /// Holds the last result of CheckIsNeedUpdateVersion, with the same codes; it stays 0 until
    /// that method runs.
    /// </summary>
    public static int versionUpdateResult = 0;

    /// <summary>
    /// Compares newVersion against Config.version and caches the result: 1 if major or minor is
    /// newer, 2 if only patch is newer, 3 if older, 0 if equal. With Config.version 1.2.3, "1.3"
    /// gives 1 and "1.2.5" gives 2.
    /// </summary>
    public static int CheckIsNeedUpdateVersion(string newVersion)
    {
        // ParseVersionInfo pads both lists to at least three entries, so indexes 0 to 2 are always
        // valid; "1.3" becomes [1,3,0].
        List<int> curver = ParseVersionInfo(Config.version);
        List<int> newver = ParseVersionInfo(newVersion);
        if ((newver[0] > curver[0]) || (newver[0] == curver[0] && newver[1] > curver[1]))
        {
            versionUpdateResult = CheckVersionResult.NeedUpdateForce;
            return CheckVersionResult.NeedUpdateForce;
        }
        else if ((newver[0] == curver[0] && newver[1] == curver[1]) && (newver[2] > curver[2]))
        {
            versionUpdateResult = CheckVersionResult.NeedUpdateGentle;
            return CheckVersionResult.NeedUpdateGentle;
        }
        else if (newver[0] < curver[0] || (newver[0] == curver[0] && newver[1] < curver[1]) || ((newver[0] == curver[0] && newver[1] == curver[1]) && newver[2] < curver[2]))
        {
            versionUpdateResult = 3;
            return 3;
        }
        else
        {
            versionUpdateResult = 0;

            return 0;
        }
        
    }
    public static DogInfo dogInfo = new DogInfo();

    private static System.Collections.Generic.List<int> ParseVersionInfo(string ver)
    {
        Debuger.Log("ver is"+ver);
        System.Collections.Generic.List<int> newver = new System.Collections.Generic.List<int>();
        // A part that is not an integer, such as "1.x", makes int.Parse throw, and so does a null
        // ver at Split.
        string[] vers = ver.Split('.');
        for (int i = 0; i < vers.Length; i++)
        {
            newver.Add(int.Parse(vers[i]));
        }
        // Missing minor or patch parts count as zero, so "2" parses as [2,0,0].
        while (newver.Count < 3)
        {
            newver.Add(0);
        }
        return newver;
    }
    
    public static int pageTotalElements = 0;//总项目数 
    public static int totalPages = 0;//总页数 

    private static string _phoneNum = "";
    private static string _machineCode = "";
    public static void initLocalData()
    {
        // Assigns the backing field directly, so restoring the value does not write it back to
        // PlayerPrefs.
        _phoneNum = PlayerPrefs.GetString("phoneNum");
    }
    /// <summary>
    /// The user id the login returns; it is also the money-box account id, so each login starts
    /// useInfo with it until Ask_User_Data fills the rest.
    /// </summary>
    public static string machineCode
    {
        get { return _machineCode; }
        // Every assignment discards the previous useInfo, even when the value is unchanged, so any
        // fields already filled are lost.
        set { _machineCode = value; useInfo = new UserInfo(); useInfo.accid = value; }
    }

    public static string bindDogMachineCode = "";
	public static string cid="";
	
	public static string username="";
	public static string password="";
	
    public static List<SongInfo> songList = new List<SongInfo>();     //歌曲列表
    public static List<PicInfo> picList = new List<PicInfo>();  //照片列表
	
	 public static Dictionary<int, List<PicInfo>> picDic = new Dictionary<int, List<PicInfo>>();    //照片列表

	
	public static int watchTime=0;
    public static string timeType = "";
    public static string watchBeginTime = "";
    public static string watchEndTime = "";
    public static int watchStatus=0;
    public static int sound=1;
    public static int powerLevel=0;
    public static int powerCharge=0;
    public static int powerPercentage=0;
    public static string accompanyType="NONE";
    public static bool online=false;

}
