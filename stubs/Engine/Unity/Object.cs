// Stand-in for UnityEngine.Object: the base of every engine object, with Unity's rule that a
// destroyed object compares equal to null, and Instantiate / Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object is == null and false, as in Unity.
    /// </summary>
    public class Object
    {
        static int nextId;
        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>Copies a GameObject with its whole hierarchy, or a component's GameObject.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Only a GameObject or a Component can be copied here. Any other Object, such as a
            // TextAsset, fails at this line with a NullReferenceException, whereas Unity copies
            // any Object.
            GameObject go = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = go.CloneInto(null);
            copy.name = go.name + "(Clone)";
            copy.AfterClone();
            if (original is GameObject)
            {
                return copy as T;
            }
            return copy.GetComponent(original.GetType()) as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : (copy as Component).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate<Object>(original);
        }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                Scene.ScheduleDestroy(obj);
            }
        }

        /// <summary>
        /// The delay is ignored, so the object goes at the end of this frame, as with Destroy(obj).
        /// Unity waits the given number of seconds first.
        /// </summary>
        public static void Destroy(Object obj, float delay)
        {
            Destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                Scene.DestroyNow(obj);
            }
        }

        /// <summary>There is one scene and it is never unloaded, so this only marks the intent.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Scene.AllObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T t)
                        {
                            return t;
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>Marks a field that the inspector would not show; no effect here.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
