// Stand-in for NGUI's EventDelegate: a callback held in a list that NGUI components run. It is
// either a plain callback, or a target script plus a method name with parameter values (the form
// the inspector builds and some windows build in code), which is called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    /// <summary>One argument of the named method: its expected type and the value passed.</summary>
    public class Parameter
    {
        public Type expectedType = typeof(void);
        public object value { get; set; }
    }

    Callback mCallback;
    MonoBehaviour mTarget;
    string mMethodName;
    MethodInfo mMethod;
    Parameter[] mParameters;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    /// <summary>The script whose method is called (the reflection form).</summary>
    public MonoBehaviour target
    {
        get { return mTarget; }
        set
        {
            mTarget = value;
            Cache();
        }
    }

    /// <summary>The name of the target's method that is called.</summary>
    public string methodName
    {
        get { return mMethodName; }
        set
        {
            mMethodName = value;
            Cache();
        }
    }

    /// <summary>
    /// The values passed to the named method, one per parameter of that method; sized once both
    /// target and methodName are set (empty until then, or when there is no such method).
    /// </summary>
    public Parameter[] parameters
    {
        get { return mParameters ?? new Parameter[0]; }
    }

    /// <summary>Finds the named method and sizes the parameters from it.</summary>
    void Cache()
    {
        mMethod = null;
        mParameters = null;
        if (ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName))
        {
            return;
        }
        for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == mMethodName)
                {
                    mMethod = m;
                    break;
                }
            }
        }
        if (mMethod == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return;
        }
        ParameterInfo[] infos = mMethod.GetParameters();
        mParameters = new Parameter[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            mParameters[i] = new Parameter { expectedType = infos[i].ParameterType };
        }
    }

    /// <summary>Runs the callback, or calls the named method with the parameter values.</summary>
    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mMethod == null || mTarget == null)
        {
            return false;
        }
        object[] args = new object[mParameters.Length];
        for (int i = 0; i < args.Length; i++)
        {
            object v = mParameters[i].value;
            Type type = mParameters[i].expectedType;
            if (v == null && type.IsValueType)
            {
                v = Activator.CreateInstance(type);
            }
            else if (v != null && !type.IsInstanceOfType(v) && v is IConvertible)
            {
                v = Convert.ChangeType(v, type);
            }
            args[i] = v;
        }
        try
        {
            mMethod.Invoke(mTarget, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    /// <summary>
    /// Runs the list with the component as its type's "current" while it runs, as NGUI does;
    /// nothing when a list of that type is already running.
    /// </summary>
    internal static void ExecuteAs<T>(ref T current, T self, List<EventDelegate> list) where T : class
    {
        if (current != null)
        {
            return;
        }
        current = self;
        try
        {
            Execute(list);
        }
        finally
        {
            current = null;
        }
    }

    /// <summary>Runs every delegate of the list (over a copy, so a callback may change the list).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate d in list.ToArray())
        {
            if (d != null)
            {
                d.Execute();
            }
        }
    }

    /// <summary>Replaces the list's delegates with this one.</summary>
    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        list.Clear();
        list.Add(del);
    }

    /// <summary>Replaces the list's delegates with this callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        EventDelegate d = new EventDelegate(callback);
        Set(list, d);
        return d;
    }
}
