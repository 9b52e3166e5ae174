// Stand-in for UnityEngine.Events: UnityEvent, the list of callbacks a uGUI control calls, and
// UnityAction, the callback.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A callback without arguments.</summary>
    public delegate void UnityAction();

    /// <summary>Callbacks added at run time, called in the order they were added.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }
}
