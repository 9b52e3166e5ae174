// Stand-in for UnityEngine.MonoBehaviour: the script base, its coroutines and Invoke, and the
// yield instructions that coroutines wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A script. Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy are called by
    /// name, as Unity does.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        /// <summary>Starts the named method as a coroutine, so that StopCoroutine(name) can end it.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Scene.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator routine = (IEnumerator)m.Invoke(this, args);
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.StopByName(this, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.StopRoutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                Coroutines.Stop(routine);
            }
        }

        /// <summary>
        /// Invoke and InvokeRepeating run here as coroutines of this script, so this also cancels
        /// them; in Unity, StopAllCoroutines leaves pending Invoke calls alone and only
        /// CancelInvoke ends them.
        /// </summary>
        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        /// <summary>Calls the named method after the delay, on the main loop.</summary>
        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, -1);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Coroutine c = StartCoroutine(InvokeLater(methodName, time, repeatRate));
            if (c != null)
            {
                c.isInvoke = true;
            }
        }

        IEnumerator InvokeLater(string methodName, float time, float repeat)
        {
            yield return new WaitForSeconds(time);
            do
            {
                Scene.CallMessage(this, methodName, null);
                if (repeat >= 0)
                {
                    yield return new WaitForSeconds(repeat);
                }
            }
            while (repeat >= 0);
        }

        public void CancelInvoke()
        {
            Coroutines.StopInvokes(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>Base of what a coroutine may wait on.</summary>
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>A wait that ends when keepWaiting turns false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    /// <summary>Something that finishes later, such as a web request.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneCheck = () => true;
        internal Func<float> progressCheck;

        public bool isDone
        {
            get { return doneCheck(); }
        }

        public float progress
        {
            get { return progressCheck != null ? progressCheck() : (isDone ? 1f : 0f); }
        }
    }

    /// <summary>A running coroutine.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator root;
        internal string methodName;
        internal bool finished;
        internal bool isInvoke;
        /// <summary>What the coroutine waits on now.</summary>
        internal object waitingOn;
        internal float resumeAt;
        internal int resumeFrame;
    }

    /// <summary>Runs every coroutine of the scene.</summary>
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear()
        {
            running.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = name };
            c.stack.Push(routine);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            c.finished = true;
            running.Remove(c);
        }

        internal static void StopByName(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && c.methodName == name)
                {
                    Stop(c);
                }
            }
        }

        internal static void StopRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && ReferenceEquals(c.root, routine))
                {
                    Stop(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    Stop(c);
                }
            }
        }

        internal static void StopInvokes(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && c.isInvoke)
                {
                    Stop(c);
                }
            }
        }

        /// <summary>Stops the coroutines of every script on this object (it was deactivated).</summary>
        internal static void StopAllOn(GameObject go)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (ReferenceEquals(c.owner.gameObject, go))
                {
                    Stop(c);
                }
            }
        }

        /// <summary>Whether the coroutine may go on now; endOfFrame tells which phase runs.</summary>
        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitingOn;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (c.resumeFrame >= Time.frameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= c.resumeAt;
            }
            if (w is Coroutine other)
            {
                return other.finished;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            // A null yield and WaitForFixedUpdate both land here, so a WaitForFixedUpdate resumes
            // on the next frame's pass after Update, like a null yield; Unity resumes it after the
            // physics step instead.
            return true;
        }

        /// <summary>Resumes every coroutine whose wait is over (after Update, or at the frame's end).</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.finished && Ready(c, endOfFrame))
                {
                    Step(c);
                }
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.finished)
            {
                if (c.owner.destroyed)
                {
                    Stop(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (c.finished)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Stop(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (y is CustomYieldInstruction custom)
                {
                    c.stack.Push(custom);
                    y = null;
                }
                c.waitingOn = y;
                c.resumeFrame = Time.frameCount;
                if (y is WaitForSeconds ws)
                {
                    c.resumeAt = Time.time + ws.seconds;
                    c.resumeFrame = -1;
                }
                else if (y is Coroutine || y is AsyncOperation)
                {
                    c.resumeFrame = -1;
                }
                return;
            }
        }
    }
}
