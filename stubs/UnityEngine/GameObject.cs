// Stands in for Unity 4's GameObject, Component and Behaviour, including the placeholder objects of DESIGN.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds each object's components in a list and walks parent links for activity and name paths;
    /// activity and enabled changes go to Engine.Refresh for Awake, OnEnable and OnDisable, and
    /// SendMessage calls go through Engine.Send. A placeholder builds what is asked of it, adding
    /// missing components that Engine.Fill then wires.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, registered, dontDestroy;
        // A placeholder stands for what a missing asset held: asked for a component it lacks, it adds it.
        internal bool placeholder;
        internal int placeholderDepth;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            registered = inScene;
            if (inScene) Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any tag is accepted here; Unity throws when a tag that is not defined is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelfField;
        // Prefab templates are not in the scene, so they are never active in the hierarchy.
        public bool activeInHierarchy => registered && ActiveChain;
        internal bool ActiveChain => activeSelfField && (transform.parentT is null || transform.parentT.gameObject.ActiveChain);

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            activeSelfField = value;
            Engine.Refresh(this);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.objects)
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform.parentT;
                int i = parts.Length - 2;
                for (; i >= 0 && t is not null && t.name == parts[i]; i--) t = t.parentT;
                if (i < 0 && (!name.StartsWith("/") || t is null)) return go;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Unity also adds a MeshFilter and a collider shaped for the primitive (a sphere gets
            // a SphereCollider); here every primitive gets a BoxCollider and no MeshFilter.
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (placeholder) Engine.Fill(c, placeholderDepth);
            if (c is MonoBehaviour b) Engine.Refresh(b);
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Own(type) ?? (CanAdd(type) ? AddComponent(type) : null);

        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            Type t = placeholder ? Engine.FindType(type) : null;
            return t != null && CanAdd(t) ? AddComponent(t) : null;
        }

        // Never adds, not even on a placeholder.
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().Where(c => !c.destroyed).ToArray();

        public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));

        // Active objects only, as in Unity 4; a placeholder without one anywhere below gets it on a new placeholder child.
        public Component GetComponentInChildren(Type type)
        {
            Component found = InChildren(type, false).FirstOrDefault();
            if (found is not null || !CanAdd(type) || InChildren(type, true).Any()) return found;
            return Engine.NewPlaceholder(type.Name, transform, placeholderDepth + 1, registered).AddComponent(type);
        }

        public T[] GetComponentsInChildren<T>() where T : Component => InChildren(typeof(T), false).Cast<T>().ToArray();

        public Component[] GetComponentsInChildren(Type type) => InChildren(type, false).ToArray();

        internal Component Own(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        bool CanAdd(Type t) => placeholder && !destroyed && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Transform);

        IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !ActiveChain) yield break;
            foreach (Component c in components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            foreach (Transform child in transform.children.ToArray())
                foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
        }

        public void SendMessage(string methodName) => Engine.Send(new[] { this }, methodName, false, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(new[] { this }, methodName, true, value, options);

        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
        public Component[] GetComponentsInChildren(Type type) => gameObject.GetComponentsInChildren(type);

        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        // The object and its parents, up to the root.
        public void SendMessageUpwards(string methodName) => Upwards(methodName, false, null);
        public void SendMessageUpwards(string methodName, object value) => Upwards(methodName, true, value);

        void Upwards(string methodName, bool hasArg, object value)
        {
            var chain = new List<GameObject>();
            for (Transform t = transform; t is not null; t = t.parentT) chain.Add(t.gameObject);
            Engine.Send(chain, methodName, hasArg, value, SendMessageOptions.RequireReceiver);
        }

        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public Light light => GetComponent<Light>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        // A disabled MonoBehaviour gets OnDisable and no more Update calls.
        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour b) Engine.Refresh(b);
            }
        }
    }
}
