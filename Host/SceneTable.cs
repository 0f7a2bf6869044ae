using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What Unity's scene files would hold: each scene the game loads, as the root scripts it starts
    /// with, on placeholder objects, beside the UI camera that every scene has. One string per root object: the script types on the root,
    /// then "Field=Type" for a script that sits on the object a root script's field points at.
    /// </summary>
    public static class SceneTable
    {
        public static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            { "EntryAndroidNormal", new[] { "AndroidNormalEntry GameInit" } },
            { "EntryAndroidCM", new[] { "AndroidCMEntry GameInit" } },
            { "EntryAndroidMM", new[] { "AndroidMMEntry GameInit" } },
            { "EntryAndroid360", new[] { "QihooEntry GameInit" } },
            { "EntryAppStore", new[] { "AppStoreEntry" } },
            { "EntryPP", new[] { "SnsPPEntry" } },
            { "Login", new[] { "LoginAndRigsterContontroller LoginGo=Login RegisterGo=RegisterPage" } },
            { "Navigation", new[] { "NavigationPanel" } },
        };

        /// <summary>Registers the scene loader with the engine.</summary>
        public static void Install()
        {
            Engine.SceneLoader = Load;
        }

        /// <summary>Creates a scene's root objects; a name that is no scene is taken as a script's class name.</summary>
        public static void Load(string scene)
        {
            string[] roots;
            if (!Scenes.TryGetValue(scene, out roots))
            {
                if (FindType(scene) == null)
                {
                    Debug.LogError("No scene " + scene);
                    return;
                }
                roots = new[] { scene };
            }
            GameObject camera = Engine.CreatePlaceholder("UI Root/Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<UICamera>();
            foreach (string root in roots)
            {
                string[] parts = root.Split(' ');
                GameObject go = Engine.CreatePlaceholder(parts[0]);
                foreach (string part in parts)
                {
                    int eq = part.IndexOf('=');
                    if (eq < 0)
                    {
                        go.AddComponent(FindType(part));
                        continue;
                    }
                    GameObject target = FieldObject(go, part.Substring(0, eq));
                    target.AddComponent(FindType(part.Substring(eq + 1)));
                }
            }
        }

        static GameObject FieldObject(GameObject go, string field)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                FieldInfo f = mb.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (f == null)
                {
                    continue;
                }
                object value = f.GetValue(mb);
                return value is Component ? ((Component)value).gameObject : (GameObject)value;
            }
            throw new ArgumentException("No field " + field + " on " + go.name);
        }

        /// <summary>A game or stand-in type by its simple name.</summary>
        public static Type FindType(string name)
        {
            foreach (Assembly asm in new[] { typeof(GameInit).Assembly, typeof(GameObject).Assembly })
            {
                Type t = asm.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }
    }
}
