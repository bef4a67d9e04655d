// Stand-in for UnityEngine's AndroidJavaClass and AndroidJavaObject: no JVM, the host registers plain C# objects as the Java side.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaClass
    {
        internal static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
        readonly string className;

        public AndroidJavaClass(string className) => this.className = className;

        // Host hook: the object that stands for className's static field.
        public static void RegisterStatic(string className, string fieldName, object value)
        {
            statics[className + "." + fieldName] = value;
        }

        public T GetStatic<T>(string fieldName)
        {
            if (!statics.TryGetValue(className + "." + fieldName, out object value))
                throw new AndroidJavaException("no field " + fieldName + " in " + className);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
            return (T)value;
        }
    }

    public class AndroidJavaObject
    {
        readonly object target;

        internal AndroidJavaObject(object target) => this.target = target;

        // Calls the wrapped object's public method of exactly that name, as JNI would.
        public void Call(string methodName, params object[] args)
        {
            foreach (MethodInfo m in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                {
                    m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                    return;
                }
            throw new AndroidJavaException("no method " + methodName + " with " + args.Length + " arguments in " + target.GetType().Name);
        }
    }
}
