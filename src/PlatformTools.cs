/*
 * Static bridge from Unity to native Android code through the JNI proxy classes AndroidJavaClass
 * and AndroidJavaObject. Most methods get a plugin singleton by calling the Java static
 * GetInstance with the argument "InternalMsgManager" and then invoke one named Java method on it.
 * SendMsg and DisconnectWifi call their methods on Unity's current activity instead. On any
 * platform other than Android, iPhone included, nothing happens and the string-returning methods
 * give back "". No state is kept between calls, because each call builds fresh Java proxies. Only
 * the three Wi-Fi methods catch exceptions; the others let JNI failures reach the caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PlatformTools
{
   
    /// <summary>
    /// Asks the Android plugin to begin a Wi-Fi scan. This method returns nothing, so any result
    /// has to be read later, for example through GetWifiStr.
    /// </summary>
    public static void StartWifiScan()
    {
        // Any exception, including Java exceptions raised through JNI, is logged and swallowed, so
        // callers never see a failure.
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
                // The object returned by the Java static GetInstance is the instance that receives
                // the call below, and the whole call fails if GetInstance is absent.
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance", "InternalMsgManager");
                
                jo.Call("startWifiScan");
                
                Debuger.Log("PlatformTools.StartWifiScan");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {

            }
        }
        catch (Exception ex)
        {
            Debuger.LogError("PlatformTools.StartWifiScan error! ex=" + ex);
        }
      
    }
    /// <summary>
    /// Counterpart of StartWifiScan with the same lookup and error handling, invoking stopWifiScan
    /// on the same plugin instance.
    /// </summary>
    public static void StopWifiScan()
    {
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance", "InternalMsgManager");
                
                jo.Call("stopWifiScan");
                
                Debuger.Log("PlatformTools.StopWifiScan");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {

            }

        }
        catch (Exception ex)
        {
            Debuger.LogError("PlatformTools.StopWifiScan error! ex=" + ex);
        }


    }
    public static string GetWifiStr()
    {
        // The value is set before the try, so on a non-Android platform or after a caught failure
        // the caller gets "" and cannot tell the two cases apart.
        string ret = "";
        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
                AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance", "InternalMsgManager");
                
                ret=jo.Call<string>("getWifiStr");
                
                Debuger.Log("PlatformTools.getWifiStr=" + ret);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {

            }
        }
        catch (Exception ex)
        {
            Debuger.LogError("PlatformTools.GetWifiStr error! ex=" + ex);
        }
        return ret;

    }
    /// <summary>
    /// There is no try here, so a missing SendMsg(String) method on the activity throws straight to
    /// the caller.
    /// </summary>
    public static void SendMsg(string msg)
    {
        if (Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("SendMsg", msg);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {

            }
    }
  

    public static void DisconnectWifi()
        {
            if (Application.platform == RuntimePlatform.Android)
            {

                // The log is written before the Java lookup, so it appears even when the call
                // below throws.
                Debuger.Log("disconnect call");
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

                jo.Call("DisconnectWifi");
            }
        
      

    }


  

    public static int IsLargeThanVersion11()
      {
        if (Application.platform == RuntimePlatform.Android)
        {
           
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
           
        }
        return 0;

    }

    public static void OpenVideo(int type)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance", "InternalMsgManager");
            // The int is passed as a Java int, so the Java OpenVideo must take a single int
            // parameter.
            jo.Call("OpenVideo",type);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            
        }

    }

    public static void SetVideoParam(string cid,string user,string pass)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance", "InternalMsgManager");
            // The three strings are passed by position, so their order must match the Java
            // method's parameter order.
            jo.Call("SetVideoParam", cid, user, pass);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }

    }

    public static void UpdateAccompany()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance", "InternalMsgManager");
            // The comparison is exact and case-sensitive, so any other value, including null or
            // "pet", closes the pet.
            if (GameData.accompanyType == "PET")
            {
                jo.Call("OpenPet");
            }
            else
            {
                jo.Call("ClosePet");
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }

    }

    /// <summary>
    /// Returns "" when not on Android, and any JNI failure throws because nothing catches it.
    /// </summary>
    public static string GetDeviceID()
    {
        string deviceid = "";
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance", "InternalMsgManager");
            deviceid=jo.Call<string>("GetDeviceID");
            Debuger.Log("receive android deviceid is" + deviceid);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
           
        }
        return deviceid;


    }

    public static void SaveWatchDogPicture(List<PicInfo> ls)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
              AndroidJavaClass jc = new AndroidJavaClass("com.vallalor.dogclient.MyPluginClass");
            AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("GetInstance", "InternalMsgManager");
            // The plugin receives one JNI call per item. An empty list makes no calls, and a null
            // list throws on Android.
            foreach(var item in ls)
               jo.Call("saveWatchDogPicture", item.picUrl);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            
        }


    }
  
}
