using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;

namespace TinyFrameWork
{
    /// <summary>
    /// Downloads the app's new package: it reports the progress on the main loop each frame,
    /// checks the MD5 the update check gave, and keeps the package in the folder given.
    /// </summary>
    public class VersionUpdateManager : MonoBehaviour
    {
        /// <summary>Where a download stands.</summary>
        public enum DownloadState
        {
            Downloading,
            /// <summary>Downloaded, the MD5 matches and the file is written.</summary>
            Completed,
            /// <summary>The request failed.</summary>
            Failed,
            /// <summary>Downloaded, but the bytes do not have the MD5 asked for; nothing is written.</summary>
            Md5Mismatch,
        }

        /// <summary>curr and length are bytes (length 0 when the download failed); rate is the share done, 0 to 1.</summary>
        public delegate void ProgressCallback(long curr, long length, float rate, DownloadState state);

        static VersionUpdateManager instance;

        /// <summary>Told of every step of the download; one listener, replaced by the next.</summary>
        public ProgressCallback progressCallback;

        public static VersionUpdateManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("VersionUpdateManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<VersionUpdateManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Downloads url into saveDir/fileName, checking the bytes against md5 (hex, any case; an
        /// empty md5 is not checked). A download already running is dropped for the new one.
        /// </summary>
        public void DownloadApkAsync(string url, string md5, string saveDir, string fileName)
        {
            StopAllCoroutines();
            StartCoroutine(Download(url, md5, saveDir, fileName));
        }

        void Report(long curr, long length, DownloadState state)
        {
            float rate = length > 0 ? (float)curr / length : 0f;
            if (progressCallback != null)
            {
                progressCallback(curr, length, rate, state);
            }
        }

        IEnumerator Download(string url, string md5, string saveDir, string fileName)
        {
            Debuger.Log("VersionUpdateManager: downloading " + url);
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.SendWebRequest();
            while (!request.isDone)
            {
                // The length is known once bytes arrive: what has come over the share it is.
                long done = (long)request.downloadedBytes;
                float progress = request.downloadProgress;
                if (done > 0 && progress > 0)
                {
                    Report(done, (long)Math.Round(done / progress), DownloadState.Downloading);
                }
                yield return null;
            }
            if (!string.IsNullOrEmpty(request.error))
            {
                Debuger.Log("VersionUpdateManager: " + url + " failed: " + request.error);
                long got = (long)request.downloadedBytes;
                request.Dispose();
                Report(got, 0, DownloadState.Failed);
                yield break;
            }
            byte[] bytes = request.downloadHandler.data;
            request.Dispose();
            long length = bytes.Length;
            string actual = Md5Of(bytes);
            if (!string.IsNullOrEmpty(md5) && !string.Equals(actual, md5.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                Debuger.Log("VersionUpdateManager: MD5 " + actual + " is not " + md5);
                Report(length, length, DownloadState.Md5Mismatch);
                yield break;
            }
            Directory.CreateDirectory(saveDir);
            string path = Path.Combine(saveDir, fileName);
            File.WriteAllBytes(path, bytes);
            Debuger.Log("VersionUpdateManager: saved " + length + " bytes to " + path);
            Report(length, length, DownloadState.Completed);
        }

        static string Md5Of(byte[] bytes)
        {
            using (MD5 md5 = MD5.Create())
            {
                return Utils.byteToHexStr(md5.ComputeHash(bytes)).ToLowerInvariant();
            }
        }
    }
}
