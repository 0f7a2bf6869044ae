/*
 * Provides extension methods that read a key from a non-generic IDictionary and return it as T,
 * falling back to a default value. GetValue calls GetValueWithDefault with default(T). Conversion
 * tries a direct cast first, then Convert.ToString when T is string, then a Convert method found
 * by reflection.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

namespace Common
{
    public static class IDictionaryExtention
    {
        public static T GetValueWithDefault<T>(this IDictionary dict, object key, T defaultValue)
        {
            // A null dictionary, a missing key or a null value returns defaultValue without
            // throwing.
            if (dict == null || !dict.Contains(key))
            {
                return defaultValue;
            }

            object value = dict[key];
            if (value == null)
            {
                return defaultValue;
            }

            if (value is T)
            {
                return (T)value;
            }

            if (typeof(T) == typeof(string))
            {
                return (T)(object)Convert.ToString(value);
            }

            // The method name is built from the CLR type name and needs an overload for the
            // value's runtime type. For T=int and a long value, this finds Convert.ToInt32(long).
            // With no such overload, method is null and the call throws. The exception is caught
            // and logged, and defaultValue is returned.
            string mname = "To" + typeof(T).Name;
            T t = defaultValue;
            try
            {
                MethodInfo method = typeof(Convert).GetMethod(mname, new Type[] { value.GetType() });
                t = (T)method.Invoke(null, new object[] { value });
            }
            catch (Exception ex)
            {
                Debug.Log("Can not convert " + value + "(" + value.GetType() + ") to " + typeof(T));
                Debug.LogException(ex);
            }
            return t;
        }


        public static T GetValue<T>(this System.Collections.IDictionary dict, object key)
        {
            return IDictionaryExtention.GetValueWithDefault<T>(dict, key, default(T));
        }
    }
}
