/*
 * Sends one HTTP request through a coroutine and passes the result to a callback as an object.
 * Request stores the URL, form, headers and response type, clears isDone and starts StartRequest.
 * The request is sent only when the public method field, set by the caller, equals the POST
 * constant. On success the callback receives a byte array or a string, and on failure or timeout
 * it receives the string "error".
 */
using UnityEngine.Networking;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class MethodTypeInfo{
    public static readonly string GET = "get";
    public static readonly string POST = "post";
}
public class ResponseTypeInfo{
    public static readonly string TEXT = "text";
    public static readonly string BYTE = "byte";
}
/// <summary>
/// 和客户端服务器交流,脚本挂载到新的游戏物体上
/// </summary>
public class HttpHelperItem : MonoBehaviour
{
    //----核心参数----
    private Action<object> callback;//回调
    private string responseType;//返回类型
    private string url;//请求地址
    private WWWForm formData;//请求参数
    private byte[] postData;//请求参数
    public string method;//方法 post // get
    /// <summary>
    /// Request clears this flag and StartRequest sets it at the end; TimeOutCheck reads it to
    /// decide whether to report a timeout.
    /// </summary>
    public bool isDone=false;
    private Dictionary<string, string> header;//headers
    public void Request(string url, WWWForm formData, Action<object> callback, string responseType, Dictionary<string, string> header = null)
    {
        this.callback = callback;
        this.responseType = responseType;
        this.url = url;
        this.formData = formData;
        this.header = header;
        isDone=false;
        StartCoroutine("StartRequest");
    }
    IEnumerator TimeOutCheck(){
        // Counts down two seconds of game time, one frame per step, and only after that checks
        // isDone.
        float time=2;
        while(time>0){
            time-=Time.deltaTime;
            yield return 0;
        }
        if(!isDone){//还没完成,超时
            this.StopAllCoroutines();
            callback("error");
            Debug.Log("HttpTimeOut");
        }
    }
    IEnumerator StartRequest(){
        if(method==MethodTypeInfo.POST){
            UnityWebRequest request=UnityWebRequest.Post(url,formData);
            // This header is set before the caller's headers, so a Content-Type entry in header
            // overrides it.
            request.SetRequestHeader("Content-Type","application/x-www-form-urlencoded");
            if(header != null)
            {
                foreach(KeyValuePair<string, string> item in header)
                {
                    request.SetRequestHeader(item.Key, item.Value);
                }
            }
            yield return request.Send();
            if (request.isDone && string.IsNullOrEmpty(request.error)) {
                // On success, a responseType matching neither constant results in no callback at
                // all.
                if (responseType == ResponseTypeInfo.BYTE) {
                    if (callback != null) {
                        callback.Invoke(request.downloadHandler.data);
                    }
                }else if(responseType == ResponseTypeInfo.TEXT) {
                    if(callback!=null){
                        callback(request.downloadHandler.text);
                    }
                }
            }else {
                Debuger.LogError(request.error);
                if(callback!=null) {
                    callback("error");
                }                
            }
            Debuger.Log(request.error);
            Debuger.Log(request.responseCode);
            Debuger.Log(request.downloadHandler.text);
            request.Dispose();//销毁
            StopCoroutine("StartRequest");
            isDone=true;
        }
    }
}
