// Stand-in for UnityEngine.GameObject: active state, components, Find, SendMessage, and the
// placeholder rule that stands in for prefabs that are not written (see README).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    /// <summary>
    /// An object of the scene. A placeholder (a prefab that is not written, and every object under
    /// it) answers each lookup by creating what is missing: a child for Find and GetChild, a
    /// component for GetComponent.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform ownTransform;
        bool active = true;
        /// <summary>A prefab asset: kept out of the scene and its life cycle until instantiated.</summary>
        internal bool isAsset;
        /// <summary>Stands in for unwritten art: lookups create what is missing.</summary>
        internal bool placeholder;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            ownTransform = new Transform();
            ownTransform.go = this;
            components.Add(ownTransform);
            if (!asset)
            {
                Scene.Register(this);
            }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!active || destroyed || isAsset)
                {
                    return false;
                }
                Transform p = ownTransform.parent;
                return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            bool nowActive = activeInHierarchy;
            if (wasActive != nowActive)
            {
                if (nowActive)
                {
                    Scene.OnHierarchyActivated(this);
                }
                else
                {
                    Scene.OnHierarchyDeactivated(this);
                }
            }
        }

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        // ---- components ----

        static bool CanCreate(Type t)
        {
            return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>The component of type t if there is one, without creating it.</summary>
        internal Component Existing(Type t)
        {
            foreach (Component c in components)
            {
                if (t.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(Type t)
        {
            Component c = Existing(t);
            if (c == null && placeholder && CanCreate(t))
            {
                c = AddComponent(t);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
            {
                if (c.GetType().Name == type && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            if (activeInHierarchy)
            {
                Scene.OnComponentAdded(c);
            }
            return c;
        }

        internal void Walk(bool includeInactive, Action<GameObject> visit)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            visit(this);
            foreach (Transform child in ownTransform.children.ToArray())
            {
                child.gameObject.Walk(includeInactive, visit);
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            object found = null;
            Walk(includeInactive, g =>
            {
                if (found == null)
                {
                    found = g.Existing(typeof(T));
                }
            });
            if (found == null && placeholder && CanCreate(typeof(T)))
            {
                Component c = AddComponent(typeof(T));
                c.grownForChild = true;
                found = c;
            }
            return found == null ? default(T) : (T)found;
        }

        /// <summary>
        /// A placeholder's new child takes over the component grown here for a lookup among the
        /// children when the child has the name NGUI gives that component's object (the type's
        /// name without "UI": a UILabel's is "Label"), so that the code asking for the child by
        /// name finds the component it used before, as in the prefab.
        /// </summary>
        internal void HandOverToChild(GameObject child)
        {
            foreach (Component c in components.ToArray())
            {
                string type = c.GetType().Name;
                if (c.grownForChild && !c.destroyed && (type.StartsWith("UI") ? type.Substring(2) : type) == child.name)
                {
                    c.grownForChild = false;
                    components.Remove(c);
                    c.go = child;
                    child.components.Add(c);
                }
            }
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Walk(includeInactive, g =>
            {
                foreach (Component c in g.components)
                {
                    if (c is T t && !c.destroyed)
                    {
                        list.Add(t);
                    }
                }
            });
            return list.ToArray();
        }

        /// <summary>
        /// The components it has; a placeholder grows none here, so the window framework's check
        /// for a window script refuses a prefab without one.
        /// </summary>
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; !ReferenceEquals(t, null); t = t.parent)
            {
                Component c = t.gameObject.Existing(typeof(T));
                if (c != null)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        /// <summary>Calls the method of that name, with the value if it takes one, on every script here.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.destroyed)
                {
                    received |= Scene.CallMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Walk(false, g => g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver));
        }

        /// <summary>Finds an active object by name, or by a path of names from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                foreach (GameObject go in Scene.AllObjects())
                {
                    if (go.activeInHierarchy && Scene.PathOf(go) == path)
                    {
                        return go;
                    }
                }
                return null;
            }
            foreach (GameObject go in Scene.AllObjects())
            {
                if (go.activeInHierarchy && go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        // ---- copying ----

        /// <summary>Copies this object, its components (their plain values) and its children.</summary>
        internal GameObject CloneInto(Transform parent)
        {
            GameObject copy = new GameObject(name, false);
            copy.active = active;
            copy.placeholder = placeholder;
            copy.tag = tag;
            copy.layer = layer;
            Transform t = copy.transform;
            t.CopyValuesFrom(ownTransform);
            if (!ReferenceEquals(parent, null))
            {
                t.AttachTo(parent);
            }
            foreach (Component c in components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = copy;
                CopyPlainFields(c, nc);
                copy.components.Add(nc);
            }
            foreach (Transform child in ownTransform.children)
            {
                child.gameObject.CloneInto(t);
            }
            return copy;
        }

        /// <summary>Marks the clone live and runs Awake / OnEnable as Instantiate does.</summary>
        internal void AfterClone()
        {
            if (activeInHierarchy)
            {
                Scene.OnHierarchyActivated(this);
            }
        }

        /// <summary>
        /// Copies the component's plain values and its references to assets (textures, sprites),
        /// which a clone shares with its original as in Unity.
        /// </summary>
        static void CopyPlainFields(Component from, Component to)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    bool asset = typeof(Object).IsAssignableFrom(ft) && !typeof(GameObject).IsAssignableFrom(ft) && !typeof(Component).IsAssignableFrom(ft);
                    if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || (ft.IsValueType && !ft.IsGenericType) || asset)
                    {
                        f.SetValue(to, f.GetValue(from));
                    }
                }
            }
        }
    }
}
