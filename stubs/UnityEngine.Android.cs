// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run on this machine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        static Dictionary<string, object> statics = new Dictionary<string, object>();
        internal string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public static void SetStatic(string className, string field, object value) => statics[className + "." + field] = value;

        internal static void Clear() => statics.Clear();

        /// <summary>
        /// Reads a value stored by SetStatic, or default when unset, where Unity reads the Java
        /// static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) =>
            statics.TryGetValue(className + "." + fieldName, out object v) ? (T)Convert.ChangeType(v, typeof(T)) : default(T);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
