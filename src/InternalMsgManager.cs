/*
 * Receives string messages from the native Android side, parses them into flags, Facade commands
 * and HttpManager motion calls, and exposes a few calls back into the Android plugin. Awake keeps
 * one persistent instance and, on Android only, creates the plugin objects jc and jo that
 * OpenVideo, SetVideoParam and GetAngle use. GetInternalMsg dispatches on the message prefix, and
 * isGryoStop is shared between its gyro branch and OpenVideo. Update turns Escape into a quit
 * prompt.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using TinyFrameWork;
using ZXing;

public class InternalMsgManager : MonoBehaviour
{
    public enum BleStatus
    {
        CBCentralManagerStateUnkown,
        CBCentralManagerStateResetting,
        CBCentralManagerStateUnsupported,
        CBCentralManagerStateUnauthorized,
        CBCentralManagerStatePoweredOff,
        CBCentralManagerStatePoweredOn,
    }
    public enum BleConnectState
    {
        NONE ,
        CONNECTED ,
        DISCONNECTED ,
    }


    string _account = "";
    string _nickname = "";
    string _figureurl = "";

    public static InternalMsgManager instance;
    
    [HideInInspector]
    public BleStatus bleCurrentStatus = BleStatus.CBCentralManagerStatePoweredOff;

    [HideInInspector]
    public BleConnectState ble_connect_state = BleConnectState.DISCONNECTED;

    private AndroidJavaClass jc;
    private AndroidJavaObject jo;

    public UILabel msg;

    [HideInInspector]
    public bool IsFoodEatFinish = false;

	void Awake ()
	{
		// isFirstTime is static, so only the first instance is kept across scene loads and becomes
		// instance. Later copies are destroyed before the Android setup below.
		if (!isFirstTime)
		{
			isFirstTime = true;
			DontDestroyOnLoad(gameObject);
			
			instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}

        // jo is created only here and only on Android, so OpenVideo and SetVideoParam check the
        // platform again before calling it.
        if (Application.platform == RuntimePlatform.Android)
        {
		jc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
		jo = jc.CallStatic<AndroidJavaObject>("GetInstance", new object[]{this.gameObject.name});
		jo.Call("initViewSDK");
        }
    }

    string tempMess = "";
	void GetBleStatus(string status)
    {
    }

    public void DoBleCmdRec(string message)
    {
        // Reads the second pair of hex characters, so the message must have at least four
        // characters or Substring throws.
        string cmdStr = message.Substring(2, 2);
    }

    int ret = 1;
    bool choose = true;

    public void OpenVideo(int type)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Clearing isGryoStop lets the next still-device gyro message send a stop command
            // again.
            isGryoStop = false;
            jo.Call("OpenVideo", type);
        }
    }

    public bool otaBreak = false;

    public int mLastBreakPos = 0;

    public bool waitForConfirm = false;

    public bool isLastPkg = false;    
    
    public bool otaSendSucc = false;

    public bool bleInitSucc = false;

    public void CheckSlaveConnect()
    {
    }

    float callbackTime = 0;
    bool isWaitingForBack = false;

    public bool isDizuoReady = false;

    public void DoBleCmdSend(string message)
    {
    }

    public void QuitGame()
    {
        // A confirm or cancel message box; only the confirm callback quits, and both close the box
        // first.
        UICenterMasterManager.Instance.ShowMessageBox("是否退出应用", "确定", (GameObject go) => {
            UICenterMasterManager.Instance.CloseMessageBox(null);
            Application.Quit();
        },"取消", (GameObject go) => {
            UICenterMasterManager.Instance.CloseMessageBox(null);
        });

    }
    
    public string GetAngle()
	{
        
		// jc is only assigned in Awake on Android.
		return jc.CallStatic<string>("GetAngle");
	}

    [HideInInspector]
    public bool isPiggyConnect = false;

    public void CloseVideo()
    {
        HttpManager.Instance.LiveControl("STOP");
    }

    public void ClosePet()
    {
        HttpManager.Instance.SetAccompanyType("NONE");
    }

    public void OpenPet()
    {
        HttpManager.Instance.SetAccompanyType("PET");
    }

    public void SetVideoParam(string cid, string user, string pass)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
        jo.Call("SetVideoParam", cid, user, pass);
        }
    }

	bool isGryoStop = false;

	/// <summary>
	/// Each branch matches the prefix and then takes the substring after it, since the Substring
	/// offsets equal the prefix lengths: getId is 5, getmsg 6, angle 5, headcontrol 11 and
	/// sendUdpError 12.
	/// </summary>
	public void GetInternalMsg(string msg)
	{
        Debuger.Log("receive android msg is: " + msg);


        if (msg=="connectPiggy")
        {
            isPiggyConnect = true;
            Facade.Instance.SendMessageCommand("PiggyFound", null);
        }
        else if(msg == "wifiDisconnect")
        {
            // Sends LostPiggyConnect only on the change from connected, so repeated disconnect
            // messages raise one command.
            if (isPiggyConnect)
            {
                isPiggyConnect = false;
                Facade.Instance.SendMessageCommand("LostPiggyConnect", null);
            }
        }
        else if(msg.StartsWith("getId"))
        {
            // Takes exactly the 8 characters after getId, so the message must be at least 13
            // characters long.
            string id = msg.Substring(5, 8);
            GameData.PiggyID = id;
            Facade.Instance.SendMessageCommand("GetPiggyId", id);
        }
        else if (msg == "wifiInfoDone")
        {
            Facade.Instance.SendMessageCommand("WifiInfoDone", null);
            Debuger.Log("wifi info send success");
        }
        else if(msg == "accIdDone")
        {
            Facade.Instance.SendMessageCommand("AccIdDone", null);
            Debuger.Log("acc id send success");
        }
        else if(msg.StartsWith("sendUdpError"))
        {
            string netids = msg.Substring(12);
            Facade.Instance.SendMessageCommand("SendUdpFail", netids);
        }
        else if(msg.StartsWith("getmsg"))
        {
            string tHex = msg.Substring(6);
            // The payload is hex, two characters per byte: its second byte selects the request and
            // its fourth byte must be 00 for the request to be raised. Other codes are ignored.
            string cmdStr = tHex.Substring(2, 2);
            switch (cmdStr)
            {
                case "81":
                    if (tHex.Substring(6, 2) == "00")//wifi ssid
                        Facade.Instance.SendMessageCommand("AskWifiSSID", null);
                    break;
                case "82":
                    if (tHex.Substring(6, 2) == "00")//wifi pwd
                        Facade.Instance.SendMessageCommand("AskWifiPwd", null);
                    break;
                case "83":
                    if (tHex.Substring(6, 2) == "00")//服务器ip
                        Facade.Instance.SendMessageCommand("AskServerIP", null);
                    break;
                case "84":
                    if (tHex.Substring(6, 2) == "00")//acc id
                        Facade.Instance.SendMessageCommand("AskAccID", null);
                    break;
                case "85":
                    if (tHex.Substring(6, 2) == "00")//time
                        Facade.Instance.SendMessageCommand("AskTime", null);
                    break;
            }
        }
		else if (msg.StartsWith("angle"))
		{
			Debuger.Log("unity.GetInternalMsg android angle="+msg.Substring(5));

            // Parses as float and truncates toward zero, so "angle45.7" gives 45.
            int angle = (int)float.Parse(msg.Substring(5));

            if (angle != -1)
			{
				// Rotates by 90 degrees and wraps into 0 to 359: 45 becomes 135, and 300 becomes
				// 390 and then 30. The value -1 skips this and is passed through unchanged.
				angle = angle + 90;

				if (angle >= 360) {
					angle = angle % 360;
                }
				
				HttpManager.Instance.MotionControl(angle,msg);
            }
            else if(angle == -1)
            {
                HttpManager.Instance.MotionControl(angle, msg);
            }
            
        }
		else if (msg.StartsWith("headcontrol"))
		{
            int angle = int.Parse( msg.Substring(11));
            
            HttpManager.Instance.HeadMotionControl(angle);
		}
		else if (msg.StartsWith("gryocontrol"))
		{
			// Tilt counts only when the x or y acceleration exceeds 0.167 in magnitude; otherwise
			// the device is treated as still.
			if(Mathf.Abs(Input.acceleration.x)>0.167 || Mathf.Abs(Input.acceleration.y)>0.167)
			{
				isGryoStop = false;
				
				// Example: x = 0.5 and y = 0.5 give Atan2 of 45 degrees, minus 90 is -45, and
				// adding 360 gives 315.
				int angle = Mathf.CeilToInt(Mathf.Atan2(Input.acceleration.x, Input.acceleration.y) * Mathf.Rad2Deg);
				
				angle = angle -90;

                if (angle < 0)
                {
                    angle = 360 + angle;
                }
				
				if (angle >= 360)
					angle = angle % 360;
				
					Debuger.Log("unity.GetInternalMsg gryocontrol angle="+angle);
					HttpManager.Instance.MotionControl(angle,msg+"###start-"+isGryoStop+"");

            }
			else
			{
				// isGryoStop makes the -1 stop command go out once per still period rather than on
				// every message.
				if(!isGryoStop)
				{
					Debuger.Log("unity.GetInternalMsg angle is -1");
					isGryoStop = true;
				
					HttpManager.Instance.MotionControl(-1,msg+"###stop-"+isGryoStop+"");
				}
			}
		}
	}


	float timer = 0;
	/// <summary>
	/// Must be called every frame to advance; while choose is false it adds frame time and sets
	/// choose back to true once more than interval seconds have passed.
	/// </summary>
	public void Timer(float interval)
	{
		if(!choose)
		{
			timer+=Time.deltaTime;
			if(timer>interval)
			{
				choose = true;
				timer=0;
			}
		}
	}

    static bool isFirstTime = false;

    void Update()
    {
        // On Android the back button arrives as Escape.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            QuitGame();
        }
    }
}
