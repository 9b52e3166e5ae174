// Stand-in for the host's player (the part of Unity that runs a scene on the phone): a frame loop
// at about 30 frames a second that reads typed commands from standard input, one a line, each
// run between two frames. The same calls are public for the tests, which run frames without
// sleeping.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

namespace EngineHost
{
    /// <summary>Takes the player's "type" command (NGUI's UIInput).</summary>
    public interface IPlayerTypeTarget
    {
        void PlayerType(string text);
    }

    /// <summary>Takes the player's "pick" command (a popup list); false when it has no such item.</summary>
    public interface IPlayerPickTarget
    {
        bool PlayerPick(string item);
    }

    /// <summary>Takes the player's "drag" command (NGUI's UIDragDropItem).</summary>
    public interface IPlayerDragItem
    {
        void PlayerDrop(GameObject surface);
    }

    /// <summary>Takes the player's "center" command (NGUI's UICenterOnChild, on the parent of the items).</summary>
    public interface IPlayerCenterTarget
    {
        void PlayerCenter(Transform child);
    }

    public static class Player
    {
        /// <summary>Seconds each frame moves the clock on.</summary>
        public const float FrameStep = 1f / 30f;

        static readonly ConcurrentQueue<(string obj, string method, string arg)> native = new ConcurrentQueue<(string, string, string)>();
        static bool realtime;

        /// <summary>Set once the app has asked to end (Application.Quit) or "quit" was typed.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Where command results go; the console by default.</summary>
        public static TextWriter Out = Console.Out;

        /// <summary>The runtime has the code pages Unity's runtime had (GB2312 / 936 among them).</summary>
        static Player()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>Starts a fresh scene: no objects, the clock at zero, saved settings read again.</summary>
        public static void Reset()
        {
            Scene.Clear();
            Resources.Clear();
            Input.pending.Clear();
            Input.down.Clear();
            Input.acceleration = Vector3.zero;
            while (native.TryDequeue(out _))
            {
            }
            Time.time = 0;
            Time.deltaTime = FrameStep;
            Time.frameCount = 0;
            PlayerPrefs.Reload();
            Debug.Exceptions.Clear();
            QuitRequested = false;
            Application.quitHandler = () => QuitRequested = true;
        }

        /// <summary>Queues a call from the phone's native side (UnitySendMessage), delivered on the next frame.</summary>
        public static void SendNative(string objectName, string method, string arg)
        {
            native.Enqueue((objectName, method, arg));
        }

        /// <summary>Runs one frame. Without the real-time loop it first lets the web requests in flight finish.</summary>
        public static void Frame()
        {
            if (!realtime)
            {
                Stopwatch sw = Stopwatch.StartNew();
                while (UnityWebRequest.InFlight > 0 && sw.Elapsed.TotalSeconds < 30)
                {
                    Thread.Sleep(1);
                }
            }
            Time.frameCount++;
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            Input.NextFrame();
            while (native.TryDequeue(out var call))
            {
                Deliver(call.obj, call.method, call.arg);
            }
            Scene.RunStarts();
            Scene.RunPhase("Update");
            Coroutines.Resume(false);
            Scene.RunPhase("LateUpdate");
            Coroutines.Resume(true);
            Scene.ProcessDestroys();
        }

        /// <summary>Runs frames for that many seconds of the player's clock.</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameStep - 1e-4));
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        static bool Deliver(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
            {
                Out.WriteLine("native: no object named " + objectName);
                return false;
            }
            go.SendMessage(method, arg, SendMessageOptions.RequireReceiver);
            return true;
        }

        // ---- finding what the commands name ----

        static bool PathEndsWith(GameObject go, string path)
        {
            string full = Scene.PathOf(go);
            return full == path || full.EndsWith("/" + path, StringComparison.Ordinal);
        }

        /// <summary>The newest active object whose path ends with this path, or null.</summary>
        public static GameObject Find(string path)
        {
            path = path.Trim('/');
            GameObject best = null;
            foreach (GameObject go in Scene.AllObjects())
            {
                if (go.activeInHierarchy && PathEndsWith(go, path) && (best == null || go.instanceId > best.instanceId))
                {
                    best = go;
                }
            }
            return best;
        }

        static T Target<T>(GameObject go) where T : class
        {
            foreach (Component c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return null;
        }

        // ---- the commands ----

        /// <summary>A finger's tap: press, release and click, as NGUI sends them. False when nothing is there.</summary>
        public static bool Tap(string path)
        {
            GameObject go = Find(path);
            if (go == null)
            {
                Out.WriteLine("tap: nothing at " + path);
                return false;
            }
            Collider col = Target<Collider>(go);
            if (col != null && !col.enabled)
            {
                Out.WriteLine("tap: " + path + " takes no touch now");
                return false;
            }
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>
        /// A finger drawn across objects: a press on the first, a drag over each next one and the
        /// release, as NGUI's camera sends them. False when one of them is not there.
        /// </summary>
        public static bool Swipe(params string[] paths)
        {
            GameObject[] objects = paths.Select(Find).ToArray();
            int missing = Array.IndexOf(objects, null);
            if (objects.Length == 0 || missing >= 0)
            {
                Out.WriteLine("swipe: nothing at " + (missing >= 0 ? paths[missing] : "(no path)"));
                return false;
            }
            objects[0].SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            foreach (GameObject go in objects.Skip(1))
            {
                go.SendMessage("OnDragOver", objects[0], SendMessageOptions.DontRequireReceiver);
            }
            objects[0].SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        public static bool Type(string path, string text)
        {
            GameObject go = Find(path);
            IPlayerTypeTarget input = go == null ? null : Target<IPlayerTypeTarget>(go);
            if (input == null)
            {
                Out.WriteLine("type: no input at " + path);
                return false;
            }
            input.PlayerType(text);
            return true;
        }

        public static bool Drag(string path, string onto)
        {
            GameObject go = Find(path);
            IPlayerDragItem item = go == null ? null : Target<IPlayerDragItem>(go);
            GameObject surface = Find(onto);
            if (item == null || surface == null)
            {
                Out.WriteLine(item == null ? "drag: nothing to drag at " + path : "drag: nothing at " + onto);
                return false;
            }
            item.PlayerDrop(surface);
            return true;
        }

        public static bool Center(string path)
        {
            GameObject go = Find(path);
            if (go != null)
            {
                for (Transform child = go.transform; !ReferenceEquals(child.parent, null); child = child.parent)
                {
                    IPlayerCenterTarget wheel = Target<IPlayerCenterTarget>(child.parent.gameObject);
                    if (wheel != null)
                    {
                        wheel.PlayerCenter(child);
                        return true;
                    }
                }
            }
            Out.WriteLine("center: no wheel or list around " + path);
            return false;
        }

        public static bool Pick(string path, string item)
        {
            GameObject go = Find(path);
            IPlayerPickTarget list = go == null ? null : Target<IPlayerPickTarget>(go);
            if (list == null)
            {
                Out.WriteLine("pick: no popup list at " + path);
                return false;
            }
            if (!list.PlayerPick(item))
            {
                Out.WriteLine("pick: the list at " + path + " has no item " + item);
                return false;
            }
            return true;
        }

        /// <summary>A hardware key, down for the next frame ("Escape" is Android's Back).</summary>
        public static bool Key(string name)
        {
            if (!Enum.TryParse(name, true, out KeyCode key))
            {
                Out.WriteLine("key: no key " + name);
                return false;
            }
            Input.pending.Add(key);
            return true;
        }

        /// <summary>The phone's native side calling a method of the named object (UnitySendMessage).</summary>
        public static bool Native(string objectName, string method, string arg)
        {
            return Deliver(objectName, method, arg ?? "");
        }

        /// <summary>Tilts the phone (Input.acceleration, in g).</summary>
        public static void Tilt(float x, float y, float z)
        {
            Input.acceleration = new Vector3(x, y, z);
        }

        /// <summary>The screen: each active object that shows something, with its path.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in Scene.AllObjects().Where(g => ReferenceEquals(g.transform.parent, null)))
            {
                root.Walk(false, g =>
                {
                    List<string> parts = new List<string>();
                    foreach (Component c in g.components)
                    {
                        string d = c.destroyed ? null : c.Describe();
                        if (!string.IsNullOrEmpty(d))
                        {
                            parts.Add(d);
                        }
                    }
                    if (parts.Count > 0)
                    {
                        sb.AppendLine(Scene.PathOf(g) + "  " + string.Join("  ", parts));
                    }
                });
            }
            return sb.ToString();
        }

        /// <summary>Runs one typed command line; false for "quit".</summary>
        public static bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            string[] words = line.Split(new[] { ' ' }, 2);
            string cmd = words[0];
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string[] args = rest.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string first = args.Length > 0 ? args[0] : "";
            string second = args.Length > 1 ? args[1] : "";
            switch (cmd)
            {
                case "tap":
                    Tap(rest);
                    break;
                case "type":
                    Type(first, second);
                    break;
                case "swipe":
                    Swipe(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    break;
                case "drag":
                    Drag(first, second.Trim());
                    break;
                case "center":
                    Center(rest);
                    break;
                case "pick":
                    Pick(first, second);
                    break;
                case "key":
                    Key(rest);
                    break;
                case "native":
                    {
                        string[] n = rest.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                        if (n.Length < 2)
                        {
                            Out.WriteLine("native: OBJECT METHOD [ARG]");
                            break;
                        }
                        Native(n[0], n[1], n.Length > 2 ? n[2] : "");
                        break;
                    }
                case "tilt":
                    {
                        float[] v = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)
                            .Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                        Tilt(v.Length > 0 ? v[0] : 0, v.Length > 1 ? v[1] : 0, v.Length > 2 ? v[2] : 0);
                        break;
                    }
                case "wait":
                    // Handled by the loop, which runs the frames.
                    break;
                case "show":
                    Out.Write(Show());
                    break;
                case "quit":
                    QuitRequested = true;
                    return false;
                default:
                    Out.WriteLine("unknown command: " + cmd + " (tap, swipe, type, drag, center, pick, key, native, tilt, wait, show, quit)");
                    break;
            }
            return true;
        }

        /// <summary>The player itself: frames at about 30 a second, a typed command between two frames.</summary>
        public static void Run(TextReader input)
        {
            realtime = true;
            Application.quitHandler = () => QuitRequested = true;
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string l;
                while ((l = input.ReadLine()) != null)
                {
                    lines.Add(l);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double next = 0;
            // The first command waits for the start's first frames, in which the first window shows.
            float waitUntil = 0.5f;
            while (!QuitRequested)
            {
                if (Time.time >= waitUntil && lines.TryTake(out string line))
                {
                    Out.WriteLine("> " + line);
                    string[] w = line.Trim().Split(' ', 2);
                    if (w[0] == "wait")
                    {
                        float.TryParse(w.Length > 1 ? w[1] : "1", NumberStyles.Float, CultureInfo.InvariantCulture, out float s);
                        waitUntil = Time.time + s;
                    }
                    else if (!RunSafely(line))
                    {
                        break;
                    }
                }
                else if (lines.IsCompleted && Time.time >= waitUntil)
                {
                    break;
                }
                Frame();
                next += FrameStep * 1000;
                double sleep = next - clock.Elapsed.TotalMilliseconds;
                if (sleep > 0)
                {
                    Thread.Sleep((int)sleep);
                }
            }
            Out.WriteLine("player: ended");
        }

        static bool RunSafely(string line)
        {
            try
            {
                return Execute(line);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return true;
            }
        }
    }
}
