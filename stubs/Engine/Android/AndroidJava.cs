// Stand-in for Unity's bridge to the phone's Java side: AndroidJavaClass and AndroidJavaObject.
// A Java class name finds the plain C# stand-in class of the same full name (marked
// [JavaStandIn], in this folder), and its members are called by name, as JNI would.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a plain C# class that stands in for the Java class of the same full name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class JavaStandInAttribute : Attribute
    {
    }

    /// <summary>What Unity throws when a Java call fails: no such class, method or field, or a Java exception.</summary>
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }

    /// <summary>A Java object (or, through AndroidJavaClass, a Java class) whose members are called by name.</summary>
    public class AndroidJavaObject
    {
        readonly Type javaType;
        readonly object instance;
        readonly string className;

        /// <summary>Wraps an object that the Java side handed back.</summary>
        internal AndroidJavaObject(object instance)
        {
            this.instance = instance;
            javaType = instance.GetType();
            className = javaType.FullName;
        }

        /// <summary>A class, for its static members.</summary>
        internal AndroidJavaObject(string className, bool isClass)
        {
            this.className = className;
            Type t = typeof(AndroidJavaObject).Assembly.GetType(className ?? "", false);
            if (t == null || !t.IsDefined(typeof(JavaStandInAttribute), false))
            {
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            }
            javaType = t;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, false, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Convert<ReturnType>(Invoke(methodName, false, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, true, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Convert<ReturnType>(Invoke(methodName, true, args));
        }

        /// <summary>A static field (or property) of the class.</summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
            FieldInfo field = javaType.GetField(fieldName, flags);
            if (field != null)
            {
                return Convert<FieldType>(field.GetValue(null));
            }
            PropertyInfo property = javaType.GetProperty(fieldName, flags);
            if (property != null)
            {
                return Convert<FieldType>(property.GetValue(null));
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: no static field \"" + fieldName + "\" in " + className);
        }

        /// <summary>Calls the public method of that name whose parameters take these arguments.</summary>
        object Invoke(string methodName, bool isStatic, object[] args)
        {
            object[] javaArgs = (args ?? new object[0]).Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray();
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            MethodInfo method = javaType.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && Fits(m.GetParameters(), javaArgs));
            if (method == null || (!isStatic && instance == null))
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "") + "method \""
                    + methodName + "\" taking " + javaArgs.Length + " argument(s) in " + className);
            }
            try
            {
                return method.Invoke(isStatic ? null : instance, javaArgs);
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                throw new AndroidJavaException(inner.GetType().Name + ": " + inner.Message, inner);
            }
        }

        static bool Fits(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < args.Length; i++)
            {
                Type p = parameters[i].ParameterType;
                if (args[i] == null ? p.IsValueType : !p.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>A Java object comes back wrapped; strings and numbers as they are.</summary>
        static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(value);
            }
            if (value is T t)
            {
                return t;
            }
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A Java class, found by its full name, for its static members.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }
}
