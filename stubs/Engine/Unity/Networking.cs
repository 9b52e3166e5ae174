// Stand-in for UnityEngine.Networking.UnityWebRequest, DownloadHandler and WWWForm, handing on
// to HttpClient. Its default proxy honours the http_proxy setting, which is how every run points
// the app's host names at the server stand-in on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Form fields for a POST, sent url-encoded.</summary>
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public byte[] data
        {
            get
            {
                string body = string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
                return Encoding.UTF8.GetBytes(body);
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public byte[] data
        {
            get { return bytes; }
        }
    }

    public class UploadHandler
    {
    }

    /// <summary>An HTTP request, run on HttpClient; a coroutine that yields Send() waits for it.</summary>
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request shares this client and its 30-second limit, and the public timeout field
        /// is never read. In Unity a timeout of 0 means no limit, and a set value applies to that
        /// request alone.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static int inFlight;

        readonly string method;
        readonly byte[] body;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        Task task;
        long received;
        long expected = -1;

        public string url;
        /// <summary>
        /// A download handler is made for every request here, even one built with the two-argument
        /// constructor. In Unity that constructor leaves downloadHandler null until one is
        /// assigned.
        /// </summary>
        public DownloadHandler downloadHandler = new DownloadHandler();
        public UploadHandler uploadHandler;
        public int timeout;

        /// <summary>Requests that have been sent and not yet answered.</summary>
        public static int InFlight
        {
            get { return Volatile.Read(ref inFlight); }
        }

        /// <summary>
        /// Runs other network work of the phone's stand-ins (its Java side, the money box) in the
        /// background, counted with the requests in flight, so that a frame run by the tests waits
        /// for it as for a web request. A failure is printed.
        /// </summary>
        internal static void RunInBackground(string what, Func<Task> work)
        {
            Interlocked.Increment(ref inFlight);
            Task.Run(async () =>
            {
                try
                {
                    await work();
                }
                catch (Exception e)
                {
                    Console.WriteLine("[" + what + "] failed: " + (e is TaskCanceledException ? "timeout" : e.Message));
                }
                finally
                {
                    Interlocked.Decrement(ref inFlight);
                }
            });
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        UnityWebRequest(string url, string method, byte[] body) : this(url, method)
        {
            this.body = body;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest(uri, "POST", formData == null ? new byte[0] : formData.data);
            r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return r;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", null);
        }

        public void SetRequestHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public bool isNetworkError
        {
            get { return isDone && responseCode == 0 && error != null; }
        }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public ulong downloadedBytes
        {
            get { return (ulong)Interlocked.Read(ref received); }
        }

        public float downloadProgress
        {
            get
            {
                if (isDone)
                {
                    return 1;
                }
                long total = Interlocked.Read(ref expected);
                return total > 0 ? (float)Interlocked.Read(ref received) / total : 0;
            }
        }

        public AsyncOperation SendWebRequest()
        {
            // A second call returns a fresh operation on the same request without sending it
            // again. Unity throws InvalidOperationException when a request that has already been
            // sent is sent again.
            if (task == null)
            {
                Interlocked.Increment(ref inFlight);
                task = Task.Run(Run);
            }
            return new AsyncOperation { doneCheck = () => isDone, progressCheck = () => downloadProgress };
        }

        public AsyncOperation Send()
        {
            return SendWebRequest();
        }

        async Task Run()
        {
            try
            {
                HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (body != null)
                {
                    msg.Content = new ByteArrayContent(body);
                }
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (msg.Content != null)
                        {
                            msg.Content.Headers.Remove("Content-Type");
                            msg.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                        }
                    }
                    else
                    {
                        msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using (HttpResponseMessage resp = await client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead))
                {
                    responseCode = (long)resp.StatusCode;
                    Interlocked.Exchange(ref expected, resp.Content.Headers.ContentLength ?? -1);
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = await resp.Content.ReadAsStreamAsync())
                    {
                        byte[] buf = new byte[16384];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0)
                        {
                            ms.Write(buf, 0, n);
                            Interlocked.Add(ref received, n);
                        }
                    }
                    downloadHandler.bytes = ms.ToArray();
                    if (responseCode >= 400)
                    {
                        error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
                Console.WriteLine("[UnityWebRequest] " + method + " " + url + ": " + e.Message);
            }
            finally
            {
                isDone = true;
                Interlocked.Decrement(ref inFlight);
            }
        }

        /// <summary>
        /// Empty here, so the request runs to its end and keeps its result. Unity's Abort stops the
        /// request at once and leaves it done with an error.
        /// </summary>
        public void Abort()
        {
        }

        /// <summary>
        /// Frees nothing, and the request stays usable afterwards. Unity's Dispose releases the
        /// request's native resources, and the request must not be used after that.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
