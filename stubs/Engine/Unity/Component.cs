// Stand-in for UnityEngine.Component, Behaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject go;
        /// <summary>
        /// Grown by a placeholder asked for it among its children: the prefab had it on a child,
        /// which the placeholder does not know yet (see GameObject.HandOverToChild).
        /// </summary>
        internal bool grownForChild;
        /// <summary>Life-cycle bookkeeping; a reference, so a copy starts afresh.</summary>
        internal LifeState life = new LifeState();

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string t)
        {
            return go.tag == t;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type t)
        {
            return go.GetComponent(t);
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            go.SendMessage(methodName, value, options);
        }

        /// <summary>What the player's "show" prints for this component; null when nothing.</summary>
        protected internal virtual string Describe()
        {
            return null;
        }
    }

    /// <summary>Life-cycle state of one component.</summary>
    internal sealed class LifeState
    {
        public bool awoken;
        public bool started;
        public bool onEnabled;
    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (go != null && go.activeInHierarchy && !destroyed)
                {
                    if (value)
                    {
                        Scene.Enable(this);
                    }
                    else
                    {
                        Scene.Disable(this);
                    }
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && go != null && go.activeInHierarchy; }
        }
    }

    /// <summary>
    /// Position, rotation, scale and the hierarchy. Values are kept as plain numbers; the world
    /// position adds the parents' local positions (scaled), which is all the app reads.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal void CopyValuesFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return ReferenceEquals(parentTransform, null) ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>Attaches without any life-cycle effect; used while building.</summary>
        internal void AttachTo(Transform p)
        {
            if (!ReferenceEquals(parentTransform, null))
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = p;
            if (!ReferenceEquals(p, null))
            {
                p.children.Add(this);
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>
        /// worldPositionStays is ignored here. The local position, rotation and scale stay as they
        /// are, so the world position can move. In Unity, true (which SetParent(p) and
        /// DetachChildren use) changes the local values so that the world position stays put.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool wasActive = go.activeInHierarchy;
            AttachTo(p);
            bool nowActive = go.activeInHierarchy;
            if (wasActive && !nowActive)
            {
                Scene.OnHierarchyDeactivated(go);
            }
            else if (!wasActive && nowActive)
            {
                Scene.OnHierarchyActivated(go);
            }
        }

        /// <summary>The child at that index; a placeholder grows blank children up to it.</summary>
        public Transform GetChild(int index)
        {
            while (index >= children.Count && go.placeholder && index >= 0)
            {
                Scene.NewPlaceholderChild(this, children.Count.ToString());
            }
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        /// <summary>
        /// The child of that name (inactive ones too), or a path of names "a/b"; a placeholder
        /// makes a blank child for each missing name.
        /// </summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part && !c.destroyed)
                    {
                        next = c;
                        break;
                    }
                }
                if (ReferenceEquals(next, null))
                {
                    if (!t.go.placeholder)
                    {
                        return null;
                    }
                    next = Scene.NewPlaceholderChild(t, part);
                    t.go.HandOverToChild(next.gameObject);
                }
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.parentTransform)
            {
                if (ReferenceEquals(t, p))
                {
                    return true;
                }
            }
            return false;
        }

        public int GetSiblingIndex()
        {
            return ReferenceEquals(parentTransform, null) ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (!ReferenceEquals(parentTransform, null))
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(Math.Max(0, Math.Min(index, parentTransform.children.Count)), this);
            }
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public Vector3 position
        {
            get
            {
                if (ReferenceEquals(parentTransform, null))
                {
                    return localPosition;
                }
                Vector3 p = parentTransform.position;
                Vector3 s = parentTransform.lossyScale;
                // Parent rotation is left out here: the local offset is only multiplied by the
                // parents' lossy scale and added. Unity also rotates it by the parents' rotation.
                return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
            }
            set
            {
                if (ReferenceEquals(parentTransform, null))
                {
                    localPosition = value;
                    return;
                }
                Vector3 p = parentTransform.position;
                Vector3 s = parentTransform.lossyScale;
                localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }

        static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Vector3 lossyScale
        {
            get
            {
                if (ReferenceEquals(parentTransform, null))
                {
                    return localScale;
                }
                Vector3 s = parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Quaternion rotation
        {
            // In this stub, rotation reads and writes the local rotation. In Unity it is the world
            // rotation, which includes every parent's rotation.
            get { return localRotation; }
            set { localRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            // This stub gives the local angles. In Unity, eulerAngles are those of the world
            // rotation.
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray())
            {
                c.SetParent(null);
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
