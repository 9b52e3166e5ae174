// Stand-in for Unity's Application, Screen, Input and PlayerPrefs. The platform is Android, the
// app's main platform; data lives under the setting APP_DATA_DIR (else a folder beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public static class Application
    {
        /// <summary>Set by the player when the app asks to end.</summary>
        internal static Action quitHandler;

        public static RuntimePlatform platform
        {
            // Always Android in this stub, whatever machine runs it; Unity reports the platform
            // actually running.
            get { return RuntimePlatform.Android; }
        }

        public static string version = "1.0.0";
        public static string productName = "App";
        public static bool isPlaying = true;

        static string Root
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("APP_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(AppContext.BaseDirectory, "AppData");
                }
                return dir;
            }
        }

        /// <summary>The app's own writable folder (APP_DATA_DIR, else AppData beside the program).</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Root;
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The game's data folder: Data under the same root.</summary>
        public static string dataPath
        {
            get
            {
                string dir = Path.Combine(Root, "Data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitHandler?.Invoke();
        }

        /// <summary>The phone would open the address in its browser; here it is printed.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
        }
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        Landscape = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
    }

    /// <summary>A phone screen of 720 x 1280 pixels; orientation changes are kept and printed.</summary>
    public static class Screen
    {
        static ScreenOrientation current = ScreenOrientation.Portrait;

        /// <summary>
        /// Plain settable fields fixed at 720 x 1280 here; in Unity width and height are read-only
        /// and follow the real screen.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
        public static bool autorotateToLandscapeLeft;
        public static bool autorotateToLandscapeRight;
        public static bool autorotateToPortrait = true;
        public static bool autorotateToPortraitUpsideDown;

        public static ScreenOrientation orientation
        {
            get { return current; }
            set
            {
                current = value;
                Console.WriteLine("[Screen] orientation " + value);
            }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Home = 278,
        Menu = 319,
    }

    /// <summary>Keys and the tilt, as the player feeds them.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The phone's tilt in g; the player's "tilt" command sets it.</summary>
        public static Vector3 acceleration { get; set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        /// <summary>
        /// The same test as GetKeyDown in this stub: a key counts as held only in the one frame
        /// NextFrame moves it into, while Unity's GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            // Always false in this stub; Unity reports true in the frame a key is released.
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Always false in this stub, so no mouse press ever reaches the code; Unity reports
            // true in the frame a button goes down.
            return false;
        }

        /// <summary>Moves the keys typed since the last frame into this frame.</summary>
        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pending);
            pending.Clear();
        }
    }

    /// <summary>Saved settings, kept in PlayerPrefs.json under the app's data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string File
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string file = File;
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = System.IO.File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(file))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        /// <summary>Reads the file again, as a fresh start of the program does.</summary>
        internal static void Reload()
        {
            values = null;
        }

        static void Set(string key, object value)
        {
            // Every Set, DeleteKey and DeleteAll rewrites the whole file at once in this stub;
            // Unity keeps changes in memory until Save is called or the app quits.
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
    }
}
