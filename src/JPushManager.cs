/*
 * Starts JPush on Android and iOS with this object's name and logs what arrives through the
 * callbacks. Debug mode is switched on during init. Opening a notification shows the watch-dog
 * window, but only when a machine code is already stored in GameData. The callbacks in the final
 * region only log their results.
 */
using UnityEngine;

public class JPushManager :MonoBehaviour {


    void Start()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            JPush.JPushBinding.SetDebug(true);
            JPush.JPushBinding.Init(gameObject.name);
        }
    }

    void Update()
    {
        
    }

    void OnReceiveMessage(string jsonStr)
    {
        Debuger.Log("recv----message-----" + jsonStr);
    }
    void OnReceiveNotification(string jsonStr)
    {
        Debug.Log("recv---notification---" + jsonStr);
    }
    void OnOpenNotification(string jsonStr)
    {
        Debug.Log("recv---openNotification---" + jsonStr);

        // With no machine code the notification opens nothing.
        if (!string.IsNullOrEmpty(GameData.machineCode))
        {
            TinyFrameWork.UICenterMasterManager.Instance.ShowWindow(TinyFrameWork.WindowID.WindowID_WatchDog);
        }
    }

    #region Unsupported
    void OnJPushTagOperateResult(string result)
    {
        Debug.Log("JPush tag operate result: " + result);
    }
    void OnJPushAliasOperateResult(string result)
    {
        Debug.Log("JPush alias operate result: " + result);
    }
    void OnGetRegistrationId(string result)
    {
        Debug.Log("JPush on get registration Id: " + result);
    }
    void OnMobileNumberOperatorResult(string result)
    {
        Debug.Log("JPush On Mobile Number Operator Result: " + result);
    }
    #endregion
}
