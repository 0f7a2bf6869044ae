// Stands in for Unity's Android bridge: calls to a Java class reach, by reflection, the C# stand-in registered under
// that Java class name (public methods by name and argument count, fields and properties by name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        static readonly Dictionary<string, object> registry = new Dictionary<string, object>();
        readonly string javaClass;
        readonly object standIn;

        public static void Register(string javaClassName, object standIn)
        {
            lock (registry) registry[javaClassName] = standIn;
        }

        public AndroidJavaClass(string className)
        {
            javaClass = className;
            lock (registry) registry.TryGetValue(className, out standIn);
        }

        public void Dispose() { }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = Call(methodName, args);
            return result == null ? default : (T)Convert.ChangeType(result, typeof(T));
        }

        public void SetStatic<T>(string fieldName, T val)
        {
            if (Missing(fieldName)) return;
            Type type = standIn.GetType();
            FieldInfo f = type.GetField(fieldName, Members);
            if (f != null) f.SetValue(standIn, val);
            else if (type.GetProperty(fieldName, Members) is PropertyInfo p) p.SetValue(standIn, val);
            else Debug.LogError("AndroidJavaClass: no field " + javaClass + "." + fieldName);
        }

        // A null argument array counts as no arguments.
        object Call(string methodName, object[] args)
        {
            if (Missing(methodName)) return null;
            args ??= new object[0];
            // The stub picks a method by name and argument count alone and logs and gives null
            // when none matches, where Unity matches by argument types and throws.
            MethodInfo m = standIn.GetType().GetMethods(Members).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) { Debug.LogError("AndroidJavaClass: no method " + javaClass + "." + methodName + " with " + args.Length + " arguments"); return null; }
            try { return m.Invoke(m.IsStatic ? null : standIn, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        bool Missing(string member)
        {
            if (standIn != null) return false;
            Debug.LogError("AndroidJavaClass: no stand-in registered for " + javaClass + " (" + member + ")");
            return true;
        }
    }
}
