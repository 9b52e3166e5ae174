// Part of the Unity stand-in: the one scene, its objects and the script life cycle (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), driven by the player's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The scene: every live object, and the calls Unity makes to scripts.</summary>
    internal static class Scene
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        /// <summary>A snapshot of the live objects, oldest first.</summary>
        internal static List<GameObject> AllObjects()
        {
            objects.RemoveAll(o => o.destroyed);
            return new List<GameObject>(objects);
        }

        /// <summary>Forgets every object without calling scripts: a fresh scene.</summary>
        internal static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            toDestroy.Clear();
            Coroutines.Clear();
        }

        internal static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; !ReferenceEquals(t, null); t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        /// <summary>A blank child of a placeholder, hidden when it is one of the prefabs' hidden panels.</summary>
        internal static Transform NewPlaceholderChild(Transform parent, string name)
        {
            GameObject child = new GameObject(name, parent.gameObject.isAsset);
            child.placeholder = true;
            child.transform.AttachTo(parent);
            string path = name;
            for (Transform t = parent; !ReferenceEquals(t, null) && t.gameObject.placeholder; t = t.parent)
            {
                path = t.name.Replace("(Clone)", "") + "/" + path;
            }
            if (hiddenPanels.Contains(path))
            {
                child.SetActive(false);
            }
            return child.transform;
        }

        static readonly HashSet<string> hiddenPanels = ReadHiddenPanels();

        static HashSet<string> ReadHiddenPanels()
        {
            using StreamReader reader = new StreamReader(typeof(Scene).Assembly.GetManifestResourceStream("HiddenPanels.txt"));
            return new HashSet<string>(reader.ReadToEnd().Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")));
        }

        // ---- script calls ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message method if the script has one; exceptions are logged, as Unity does.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return false;
            }
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                Type pt = m.GetParameters()[0].ParameterType;
                if (value == null && pt.IsValueType)
                {
                    value = Activator.CreateInstance(pt);
                }
                args = new object[] { value };
            }
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy)
                {
                    Coroutines.Start(mb, routine, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        static void Call(Component c, string name)
        {
            if (c is MonoBehaviour mb && !c.destroyed)
            {
                CallMessage(mb, name, null);
            }
        }

        static void Wake(Component c)
        {
            // Wake does not check whether the object is active, so a call through OnComponentAdded
            // or Enable on an inactive GameObject runs Awake at once. Unity holds Awake back until
            // the GameObject is first active in the hierarchy.
            if (!c.life.awoken)
            {
                c.life.awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.life.onEnabled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.life.onEnabled = true;
                Call(c, "OnEnable");
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            Wake(c);
        }

        internal static void Enable(Behaviour b)
        {
            Wake(b);
        }

        internal static void Disable(Behaviour b)
        {
            if (b.life.onEnabled)
            {
                b.life.onEnabled = false;
                Call(b, "OnDisable");
            }
        }

        /// <summary>The object became active in the hierarchy: wake what is now active under it.</summary>
        internal static void OnHierarchyActivated(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            root.Walk(false, list.Add);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (g.activeInHierarchy)
                    {
                        Wake(c);
                    }
                }
            }
        }

        /// <summary>The object stopped being active: disable what was enabled under it, end its coroutines.</summary>
        internal static void OnHierarchyDeactivated(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            root.Walk(true, list.Add);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c is Behaviour b)
                    {
                        Disable(b);
                    }
                }
                Coroutines.StopAllOn(g);
            }
        }

        // ---- frame phases ----

        static IEnumerable<Behaviour> ActiveScripts()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in AllObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is MonoBehaviour b && b.enabled && b.life.awoken)
                        {
                            list.Add(b);
                        }
                    }
                }
            }
            return list;
        }

        internal static void RunStarts()
        {
            foreach (Behaviour b in ActiveScripts())
            {
                if (!b.life.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.life.started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void RunPhase(string name)
        {
            foreach (Behaviour b in ActiveScripts())
            {
                if (b.life.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    Call(b, name);
                }
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj)
        {
            if (!toDestroy.Contains(obj))
            {
                toDestroy.Add(obj);
            }
        }

        internal static void ProcessDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    OnHierarchyDeactivated(go);
                }
                List<GameObject> list = new List<GameObject>();
                go.Walk(true, list.Add);
                foreach (GameObject g in list)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.life.awoken)
                        {
                            Call(c, "OnDestroy");
                        }
                    }
                }
                go.transform.AttachTo(null);
                foreach (GameObject g in list)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    Coroutines.StopAllOn(g);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is ignored without a word. Unity refuses it too, but logs
                // an error saying that destroying the transform component is not allowed.
                if (c is Transform)
                {
                    return;
                }
                if (c is Behaviour b)
                {
                    Disable(b);
                }
                if (c.life.awoken)
                {
                    Call(c, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                }
            }
            else
            {
                obj.destroyed = true;
            }
        }
    }
}
