// Stands in for Unity 4's UnityEngine.Object: names, destroyed-equals-null, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's HideFlags members are declared here, with Unity's values; Unity also has
    /// None, HideInHierarchy, HideInInspector and NotEditable.
    /// </summary>
    public enum HideFlags { DontSave = 4, HideAndDontSave = 13 }

    public class Object
    {
        internal bool destroyed, dying;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        // Destruction happens at the end of the frame, or once t seconds of scaled time have passed.
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.destroyQueue.Add((obj, Time.now + t)); }
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        // Keeps the object's hierarchy across loads; an object under a parent still goes with that parent.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            go.dontDestroy = true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (Dead(obj) || obj.dying) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
            obj.dying = true;
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                Kill(c);
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray()) Kill(c);
            go.destroyed = true;
            go.registered = false;
            Engine.objects.Remove(go);
        }

        static void Kill(Component c)
        {
            c.dying = true;
            if (c is MonoBehaviour b)
            {
                if (b.isOn) { b.isOn = false; Engine.Call(b, "OnDisable"); }
                if (b.awoken) Engine.Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        // Clones the whole tree of a GameObject (or of a component's GameObject, returning the clone's matching
        // component); fields are copied the way Unity serializes them, references inside the tree point to the clones.
        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CloneTree(src, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = position ?? src.transform.position;
            root.transform.localRotation = rotation ?? src.transform.rotation;
            Register(root);
            Engine.Refresh(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false)
            {
                tag = src.tag, hideFlags = src.hideFlags, activeSelfField = src.activeSelfField,
                placeholder = src.placeholder, placeholderDepth = src.placeholderDepth,
            };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            if (parent is not null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.gameObject = go;
                if (c is Behaviour b) ((Behaviour)d).enabledField = b.enabledField;
                go.components.Add(d);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static void Register(GameObject go)
        {
            go.registered = true;
            Engine.objects.Add(go);
            foreach (Transform child in go.transform.children) Register(child.gameObject);
        }

        // Game scripts: their public fields (Unity's serialized ones); engine and NGUI stand-ins: all their fields.
        // Values, strings, object references and arrays/lists of those are copied; other fields keep their initial value.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            // For game scripts this copies every public field that is not readonly, including
            // public fields marked NonSerialized, which Unity leaves out of a clone. Private
            // fields marked SerializeField are not copied, unlike Unity, which copies them. Fields
            // holding serializable classes of the game, or lists and arrays of them, keep their
            // initial value instead of being copied as Unity would.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !stub && !f.IsPublic) continue;
                    if (CopyValue(f.GetValue(from), f.FieldType, map, out object v)) f.SetValue(to, v);
                }
            }
        }

        static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = v is Object o && map.TryGetValue(o, out Object m) ? m : v;
            if (Simple(type)) return true;
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element is null || !Simple(element)) return false;
            if (v is null) return true;
            var list = (IList)v;
            IList copy = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < list.Count; i++)
            {
                CopyValue(list[i], element, map, out object x);
                if (type.IsArray) copy[i] = x; else copy.Add(x);
            }
            result = copy;
            return true;
        }

        static bool Simple(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
    }
}
