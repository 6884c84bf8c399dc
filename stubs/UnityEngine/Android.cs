// Stand-in for the Unity engine's Android bridge (AndroidJavaClass, AndroidJavaObject): each call prints
// "[android] ..." and answers default (a returned Java object is a stand-in named after the call).
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string path;

        /// <summary>
        /// Nothing reaches Java here: calls print and return defaults, and Dispose frees nothing,
        /// unlike Unity's bridge.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) : this(className, true)
        {
            Console.Out.WriteLine("[android] new " + className + Args(args));
        }

        internal AndroidJavaObject(string path, bool quiet)
        {
            this.path = path;
        }

        static string Args(object[] args)
        {
            return "(" + string.Join(", ", args.Select(a => a is string ? "\"" + a + "\"" : a == null ? "null" : a.ToString())) + ")";
        }

        T Answer<T>(string what)
        {
            Console.Out.WriteLine("[android] " + what);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(what, true) : default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Answer<object>(path + "." + methodName + Args(args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>(path + "." + methodName + Args(args));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Answer<T>(path + "." + methodName + Args(args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>(path + "." + fieldName);
        }

        public override string ToString()
        {
            return path;
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }
}
