using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One HTTP request with form fields, answered as an HTTPResponse on the main loop. It runs on a
/// GameObject of its own, which goes away once the callback has run.
/// </summary>
public class HTTPRequest
{
    readonly string url;
    readonly string method;
    readonly int timeout;
    readonly Action<HTTPResponse> callback;
    readonly WWWForm form = new WWWForm();

    /// <summary>timeout is in milliseconds; callback gets the response, with Error set when the request failed.</summary>
    public HTTPRequest(string url, string method, int timeout, Action<HTTPResponse> callback)
    {
        this.url = url;
        this.method = method;
        this.timeout = timeout;
        this.callback = callback;
    }

    public void AddPostData(string key, string value)
    {
        form.AddField(key, value);
    }

    /// <summary>Sends the request.</summary>
    public void Start()
    {
        GameObject go = new GameObject("HTTPRequest");
        Runner runner = go.AddComponent<Runner>();
        runner.StartCoroutine(Send(go));
    }

    IEnumerator Send(GameObject go)
    {
        UnityWebRequest request = string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase)
            ? UnityWebRequest.Get(url)
            : UnityWebRequest.Post(url, form);
        request.SendWebRequest();
        float deadline = Time.time + timeout / 1000f;
        while (!request.isDone && Time.time < deadline)
        {
            yield return null;
        }
        HTTPResponse response;
        if (!request.isDone)
        {
            request.Abort();
            response = new HTTPResponse();
            response.Error = "Request timeout";
        }
        else
        {
            response = new HTTPResponse(request.downloadHandler.data);
            response.StatusCode = (int)request.responseCode;
            response.Error = request.error;
        }
        request.Dispose();
        try
        {
            if (callback != null)
            {
                callback(response);
            }
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
        }
    }

    /// <summary>The object a request runs its coroutine on.</summary>
    class Runner : MonoBehaviour
    {
    }
}
