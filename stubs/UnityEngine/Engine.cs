// Stands in for the Unity 4 player loop (frames, lifecycle messages, SendMessage, coroutines, Invoke, scene loads);
// Engine is the stand-in's control API for the host and the tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the whole scene in static lists (objects, coroutines, pending Invoke calls and delayed
    /// destroys) that GameObject, Behaviour, Time, Input and Application read and change, with
    /// state changes routed through Refresh. Nothing advances unless the host calls Step, Run or
    /// RunUntil, and Reset returns everything to an empty scene between tests.
    /// </summary>
    public static class Engine
    {
        public static float FrameTime = 1f / 30f;
        public static Action<string> SceneLoader;
        public static bool QuitRequested { get; set; }
        // Exception and LogError texts seen since the last Reset.
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        static readonly List<(string obj, string method, string arg)> messages = new List<(string, string, string)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static int frame;
        const int MaxPlaceholderDepth = 3;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // One frame: messages from plug-ins, Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, triggers, then Destroy.
        public static void Step()
        {
            WWW.WaitForPending(FrameTime);
            frame++;
            // Every frame lasts exactly FrameTime, so deltaTime is FrameTime times timeScale (1/30
            // at scale 1); Unity measures it from the real duration of each frame.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.real += FrameTime;
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            (string obj, string method, string arg)[] queued;
            lock (messages) { queued = messages.ToArray(); messages.Clear(); }
            foreach (var m in queued)
            {
                GameObject go = m.obj == null ? null : GameObject.Find(m.obj);
                if (go == null) Debug.LogError("UnitySendMessage: object " + m.obj + " not found!");
                else go.SendMessage(m.method, m.arg);
            }
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours().Where(b => b.isOn && !b.started).ToList();
                if (pending.Count == 0) break;
                foreach (MonoBehaviour b in pending) if (b.isOn && !b.started) { b.started = true; Call(b, "Start"); }
            }
            Phase("FixedUpdate");
            Phase("Update");
            foreach (var inv in invokes.ToArray())
            {
                bool gone = inv.owner.destroyed;
                if (!gone && Time.now < inv.due - 1e-6 || !invokes.Remove(inv) || gone) continue;
                MethodInfo m = Message(inv.owner.GetType(), inv.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Invoke(inv.owner, m, null);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                if (!c.done && c.Ready) c.Advance();
                if (c.done) coroutines.Remove(c);
            }
            Phase("LateUpdate");
            Triggers();
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.due > Time.now + 1e-6) continue;
                destroyQueue.Remove(d);
                Object.DestroyNow(d.obj);
            }
        }

        // Trigger contacts: two enabled box colliders of active objects that start to overlap (axis-aligned boxes from the
        // position, lossy scale and size) send OnTriggerEnter(the other's collider) to both objects. Only pairs where one
        // object has a script defining OnTriggerEnter are tested.
        static void Triggers()
        {
            var boxes = new List<(BoxCollider box, bool listens)>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy && go.Own(typeof(BoxCollider)) is BoxCollider c && c.enabled)
                    boxes.Add((c, go.components.Any(x => x is MonoBehaviour && Methods(x.GetType(), "OnTriggerEnter").Length > 0)));
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i].box, b = boxes[j].box;
                    // Unity also needs a Rigidbody on one of the two colliders and sends
                    // OnTriggerStay and OnTriggerExit; here no Rigidbody is needed, and only
                    // OnTriggerEnter is ever sent.
                    if (!boxes[i].listens && !boxes[j].listens || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Send(new[] { a.gameObject }, "OnTriggerEnter", true, b, SendMessageOptions.DontRequireReceiver);
                    Send(new[] { b.gameObject }, "OnTriggerEnter", true, a, SendMessageOptions.DontRequireReceiver);
                }
            touching = now;
        }

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector3 ea = Vector3.Scale(a.transform.lossyScale, a.size), eb = Vector3.Scale(b.transform.lossyScale, b.size);
            return Math.Abs(d.x) * 2 < Math.Abs(ea.x) + Math.Abs(eb.x) && Math.Abs(d.y) * 2 < Math.Abs(ea.y) + Math.Abs(eb.y)
                && Math.Abs(d.z) * 2 < Math.Abs(ea.z) + Math.Abs(eb.z);
        }

        // Steps frames until that much unscaled time has passed.
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameTime - 1e-4); i > 0; i--) Step();
        }

        // Steps frames until cond holds or maxSeconds of real time have passed; returns cond's last value.
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            var clock = Stopwatch.StartNew();
            while (!cond())
            {
                if (clock.Elapsed.TotalSeconds >= maxSeconds) return cond();
                Step();
                Thread.Sleep(1);
            }
            return true;
        }

        // Destroys every object, DontDestroyOnLoad ones too, and clears time, input, queues and errors.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent is null) Object.DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            touching.Clear();
            keysDown.Clear();
            keysPressed.Clear();
            lock (messages) messages.Clear();
            Resources.loaded.Clear();
            frame = 0;
            Time.now = Time.real = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1f;
            Application.loadedLevelName = "";
            QuitRequested = false;
            lock (Errors) Errors.Clear();
        }

        public static void PressKey(KeyCode key) => keysPressed.Add(key);

        public static GameObject[] AllGameObjects() => objects.Where(go => !go.destroyed).ToArray();

        public static GameObject CreatePlaceholder(string name) => NewPlaceholder(name, null, 0, true);

        // What a Java plug-in's UnityPlayer.UnitySendMessage does: delivered at the start of the next frame.
        public static void UnitySendMessage(string objectName, string method, string arg)
        {
            lock (messages) messages.Add((objectName, method, arg));
        }

        internal static GameObject NewPlaceholder(string name, Transform parent, int depth, bool inScene)
        {
            var go = new GameObject(name, inScene) { placeholder = true, placeholderDepth = depth };
            if (parent is not null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
            return go;
        }

        // A component added to a placeholder gets its public fields set as deserializing a prefab would: null strings,
        // lists become empty, arrays hold the children carrying their type, and Component/GameObject fields point to the
        // child of that name (made if missing).
        internal static void Fill(Component c, int depth)
        {
            for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsInitOnly || f.GetValue(c) != null) continue;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, ChildArray(c, ft.GetElementType()));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (!f.IsDefined(typeof(HideInInspector)) && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract))
                    {
                        Transform named = c.transform.Find(f.Name);
                        if (named is null && depth >= MaxPlaceholderDepth) continue;
                        GameObject child = named?.gameObject ?? NewPlaceholder(f.Name, c.transform, depth + 1, c.gameObject.registered);
                        f.SetValue(c, ft == typeof(GameObject) ? child : child.GetComponent(ft));
                    }
                }
        }

        // An array of a component type is wired to the direct children that carry that type, in order (none: empty).
        static Array ChildArray(Component c, Type element)
        {
            Component[] items = typeof(Component).IsAssignableFrom(element)
                ? c.transform.children.Select(ch => ch.gameObject.Own(element)).Where(x => x is not null).ToArray() : new Component[0];
            Array array = Array.CreateInstance(element, items.Length);
            if (items.Length > 0) Array.Copy(items, array, items.Length);
            return array;
        }

        // Awake and OnEnable/OnDisable for every script of the tree whose state changed.
        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour b) Refresh(b);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed || b.dying) return;
            if (!b.awoken && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (!b.gameObject.activeInHierarchy) foreach (Coroutine c in coroutines) if (c.owner == (object)b) c.done = true;
            bool on = b.enabledField && b.gameObject.activeInHierarchy && !b.destroyed && !b.dying;
            if (on == b.isOn) return;
            b.isOn = on;
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray()) list.AddRange(go.components.OfType<MonoBehaviour>());
            return list;
        }

        static void Phase(string message)
        {
            foreach (MonoBehaviour b in Behaviours()) if (b.isOn && b.started) Call(b, message);
        }

        internal static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = Message(b.GetType(), message);
            // A Start or other message that returns IEnumerator only builds its enumerator here,
            // so none of its body runs; Unity would run it as a coroutine.
            if (m != null) Invoke(b, m, null);
        }

        static MethodInfo Message(Type type, string name) => Methods(type, name).FirstOrDefault(m => m.GetParameters().Length == 0);

        // Instance methods of that name with at most one parameter, private ones and base classes' included, most derived first.
        static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
            return methods[(type, name)] = list.ToArray();
        }

        // Unity logs what a script throws and goes on.
        static void Invoke(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // SendMessage on every script of every active object given; a parameterless method takes a sent argument too.
        internal static void Send(IEnumerable<GameObject> targets, string name, bool hasArg, object arg, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (b.destroyed) continue;
                    MethodInfo[] all = Methods(b.GetType(), name);
                    MethodInfo m = hasArg ? all.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg))) : null;
                    m ??= all.FirstOrDefault(x => x.GetParameters().Length == 0);
                    if (m == null) continue;
                    received = true;
                    Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { arg });
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours()) if (!b.destroyed) Call(b, message);
        }

        // A component type by simple or full name, the game's assembly first.
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            try { Assembly.Load("Game"); } catch (Exception) { }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Game" ? 0 : a == typeof(Object).Assembly ? 1 : 2))
            {
                if (a.IsDynamic || a.GetName().Name.StartsWith("System") || a.GetName().Name.StartsWith("Microsoft")) continue;
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                found = all.FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t));
                if (found != null) return types[name] = found;
            }
            return null;
        }
    }

    public static class Time
    {
        internal static double now, real;
        public static float deltaTime { get; internal set; }
        public static float time => (float)now;
        // 0 pauses scaled time: deltaTime, time, WaitForSeconds, Invoke and delayed Destroy.
        public static float timeScale { get; set; } = 1f;
        // Advances by the unscaled frame step.
        public static float realtimeSinceStartup => (float)real;
    }

    public static class Input
    {
        // A key that the host pressed is down (and held) for one frame.
        public static bool GetKey(KeyCode key) => Engine.keysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
        /// <summary>
        /// Always 0 here; Unity reports the touches actually on the screen.
        /// </summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 960 by 640 screen here, where Unity reports the real display size.
        /// </summary>
        public static int width => 960;
        public static int height => 640;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        public static string persistentDataPath
        {
            get
            {
                // Unity gives a fixed per-platform folder; here it is the UNITY_DATA_PATH variable
                // or .gamedata under the working directory, created on every read.
                string path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), ".gamedata");
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Always reports a local network here; Unity reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit()
        {
            // Unity's player closes after this; here nothing stops, and the host has to check
            // QuitRequested.
            Engine.Broadcast("OnApplicationQuit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Only logs the address here; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        // Destroys the roots that are not kept, then lets the host's loader create the new scene's roots.
        public static void LoadLevel(string name)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.parent is null && !go.dontDestroy && (go.hideFlags & HideFlags.DontSave) == 0) Object.DestroyNow(go);
            loadedLevelName = name;
            if (Engine.SceneLoader == null) Debug.LogError("Level '" + name + "' can't be loaded: no scene loader.");
            else Engine.SceneLoader(name);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Error("Error: ", Convert.ToString(message));
        public static void LogException(Exception exception) => Error("Exception: ", exception.ToString());

        static void Error(string label, string text)
        {
            Console.Error.WriteLine(label + text);
            lock (Engine.Errors) Engine.Errors.Add(text);
        }
    }
}
