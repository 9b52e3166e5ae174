// Stand-in for the app's Java plugin on the phone (com.vallalor.dogclient.MyPluginClass and the
// sample class com.vallalor.dogclient.My_Plugin): the phone's Wi-Fi scan and list (the networks
// of the setting WIFI_SSIDS), the video SDK (prints what it would open, with what), pet mode, the
// device id, and saving the watch-dog pictures under Application.persistentDataPath.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace com.vallalor.dogclient
{
    /// <summary>The plugin: one instance, reached through GetInstance.</summary>
    [JavaStandIn]
    internal sealed class MyPluginClass
    {
        static MyPluginClass instance;

        /// <summary>Fetches the pictures; its default proxy honours the http_proxy setting.</summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>The app's object that the plugin would call back with UnitySendMessage.</summary>
        string unityObject;
        bool scanning;
        string cid;
        string user;
        string password;

        /// <summary>The plugin, told which of the app's objects takes its callbacks.</summary>
        public static MyPluginClass GetInstance(string unityObjectName)
        {
            if (instance == null)
            {
                instance = new MyPluginClass();
            }
            instance.unityObject = unityObjectName;
            return instance;
        }

        /// <summary>The direction the phone's joystick points, in degrees; "-1" (none) as nobody holds it here.</summary>
        public static string GetAngle()
        {
            return "-1";
        }

        public void initViewSDK()
        {
            Console.WriteLine("[Video SDK] initialised (callbacks to " + unityObject + ")");
        }

        public void startWifiScan()
        {
            scanning = true;
            Console.WriteLine("[Wi-Fi] scan started");
        }

        public void stopWifiScan()
        {
            if (scanning)
            {
                Console.WriteLine("[Wi-Fi] scan stopped");
            }
            scanning = false;
        }

        /// <summary>
        /// The networks in range, joined by "####": those of the setting WIFI_SSIDS (comma-separated;
        /// none when unset). As Android's last scan results, they are there whether or not a scan runs.
        /// </summary>
        public string getWifiStr()
        {
            string setting = Environment.GetEnvironmentVariable("WIFI_SSIDS") ?? "";
            return string.Join("####", setting.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0));
        }

        /// <summary>The video SDK's camera and login for the live video.</summary>
        public void SetVideoParam(string cid, string user, string password)
        {
            this.cid = cid;
            this.user = user;
            this.password = password;
            Console.WriteLine("[Video SDK] camera " + cid + ", user " + user + ", password " + password);
        }

        /// <summary>Would open the SDK's live-video screen; prints what it would open, with what.</summary>
        public void OpenVideo(int type)
        {
            if (string.IsNullOrEmpty(cid))
            {
                Console.WriteLine("[Video SDK] would open live video (type " + type + "), but no camera is set");
                return;
            }
            Console.WriteLine("[Video SDK] would open live video (type " + type + ") of camera " + cid
                + " as user " + user + " with password " + password);
        }

        public void OpenPet()
        {
            Console.WriteLine("[Video SDK] pet mode on");
        }

        public void ClosePet()
        {
            Console.WriteLine("[Video SDK] pet mode off");
        }

        /// <summary>The phone's Android id.</summary>
        public string GetDeviceID()
        {
            return "5f1c3a9e7b2d4086";
        }

        /// <summary>
        /// Saves the picture at that address to the phone: it is fetched in the background and stored
        /// under persistentDataPath/WatchDogPictures, named after the address.
        /// </summary>
        public void saveWatchDogPicture(string url)
        {
            string folder = Path.Combine(Application.persistentDataPath, "WatchDogPictures");
            UnityWebRequest.RunInBackground("saveWatchDogPicture " + url, async () =>
            {
                using (HttpResponseMessage resp = await http.GetAsync(url))
                {
                    if (!resp.IsSuccessStatusCode)
                    {
                        Console.WriteLine("[Gallery] could not fetch " + url + ": " + (int)resp.StatusCode);
                        return;
                    }
                    byte[] data = await resp.Content.ReadAsByteArrayAsync();
                    Directory.CreateDirectory(folder);
                    string file = Path.Combine(folder, FileName(url, resp.Content.Headers.ContentType?.MediaType));
                    File.WriteAllBytes(file, data);
                    Console.WriteLine("[Gallery] saved " + url + " as " + file);
                }
            });
        }

        /// <summary>
        /// The address's last part when it is a file name with an extension; otherwise a name made
        /// from the whole address, with an extension from the picture's type.
        /// </summary>
        static string FileName(string url, string mediaType)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Query.Length == 0)
            {
                string last = Path.GetFileName(uri.AbsolutePath);
                if (Path.HasExtension(last) && last.IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
                {
                    return last;
                }
            }
            string hash = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url ?? ""))).Substring(0, 16).ToLowerInvariant();
            string ext = mediaType == "image/png" ? ".png" : mediaType == "image/gif" ? ".gif" : ".jpg";
            return "picture-" + hash + ext;
        }
    }

    /// <summary>The plugin's sample class: a greeting from the Java side.</summary>
    [JavaStandIn]
    internal static class My_Plugin
    {
        public static string getMessage()
        {
            return "Hello from the phone's Java side";
        }
    }
}
