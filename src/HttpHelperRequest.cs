using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The front of the app's HTTP calls. Each request runs on an HttpHelperItem of its own GameObject,
/// which goes away once the item has called back.
/// </summary>
public static class HttpHelper
{
    /// <summary>
    /// Sends the fields of param (none when it is null) as a form to url with the method
    /// (MethodTypeInfo) and the headers given; callback gets the answer as responseType
    /// (ResponseTypeInfo) or the string "error".
    /// </summary>
    public static void Request(string url, string method, Dictionary<string, object> param, Action<object> callback, string responseType = "text", Dictionary<string, string> header = null)
    {
        WWWForm form = new WWWForm();
        if (param != null)
        {
            foreach (KeyValuePair<string, object> field in param)
            {
                form.AddField(field.Key, field.Value == null ? "" : field.Value.ToString());
            }
        }
        GameObject go = new GameObject("HttpHelperItem");
        HttpHelperItem item = go.AddComponent<HttpHelperItem>();
        item.method = method;
        item.Request(url, form, obj =>
        {
            try
            {
                if (callback != null)
                {
                    callback(obj);
                }
            }
            finally
            {
                UnityEngine.Object.Destroy(go);
            }
        }, responseType, header);
    }
}
