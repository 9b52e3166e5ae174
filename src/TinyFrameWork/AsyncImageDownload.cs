using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace TinyFrameWork
{
    /// <summary>
    /// Shows pictures from the server in textures. Each picture is downloaded once and kept under
    /// persistentDataPath/ImageCache, named by the MD5 of its address; later shows read the file.
    /// </summary>
    public class AsyncImageDownload : MonoBehaviour
    {
        static AsyncImageDownload instance;

        /// <summary>The address each texture was last asked to show, so a late answer for an older one is dropped.</summary>
        readonly Dictionary<UITexture, string> wanted = new Dictionary<UITexture, string>();

        public static AsyncImageDownload Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("AsyncImageDownload");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<AsyncImageDownload>();
                }
                return instance;
            }
        }

        static string CacheFolder
        {
            get
            {
                string dir = Path.Combine(Application.persistentDataPath, "ImageCache");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        static string CachePath(string url)
        {
            return Path.Combine(CacheFolder, Utils.GetMD5(url));
        }

        /// <summary>Shows the picture at url on tex; an empty url clears tex.</summary>
        public void SetAsyncImage(string url, UITexture tex)
        {
            if (tex == null)
            {
                return;
            }
            wanted[tex] = url;
            if (string.IsNullOrEmpty(url))
            {
                tex.mainTexture = null;
                return;
            }
            string file = CachePath(url);
            if (File.Exists(file))
            {
                Show(tex, url, File.ReadAllBytes(file));
                return;
            }
            StartCoroutine(Download(url, tex, file));
        }

        IEnumerator Download(string url, UITexture tex, string file)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            yield return request.SendWebRequest();
            if (!string.IsNullOrEmpty(request.error))
            {
                Debuger.Log("AsyncImageDownload: " + url + " failed: " + request.error);
                request.Dispose();
                yield break;
            }
            byte[] bytes = request.downloadHandler.data;
            request.Dispose();
            File.WriteAllBytes(file, bytes);
            Show(tex, url, bytes);
        }

        /// <summary>Puts the picture on tex if tex still wants this address and still exists.</summary>
        void Show(UITexture tex, string url, byte[] bytes)
        {
            string current;
            if (tex == null || !wanted.TryGetValue(tex, out current) || current != url)
            {
                return;
            }
            Texture2D texture = new Texture2D(2, 2);
            if (!texture.LoadImage(bytes))
            {
                Debuger.Log("AsyncImageDownload: " + url + " is no picture");
                return;
            }
            texture.name = url;
            tex.mainTexture = texture;
        }
    }
}
