using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What Unity's scene files would hold: each scene the game loads, as the root scripts it starts
    /// with, on placeholder objects, beside the UI camera that every scene has. One string per root
    /// object, its parts apart by spaces: "Type" a script on the root (the first part names the root);
    /// "a/b=Type" a script on the root's child a/b, made before the root's scripts so that their
    /// fields are wired to it; "field=Type" a script on the object a root script's field holds;
    /// "field=@Root" the field holds an earlier root; "#Tag" the root has that tag and starts inactive.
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
            { "Login", new[] { "LoginAndRigsterContontroller LoginGo=Login RegisterGo/Account=ValidationComponent"
                + " RegisterGo/Password=ValidationComponent RegisterGo/Password2=ValidationComponent RegisterGo=RegisterPage" } },
            { "Navigation", new[] { "NavigationPanel SelectPageHandler friendBtn/Tips=TipMsgComponent infoBtn/Tips=TipMsgComponent"
                + " infoBtn/GiftTips=UISprite pkBtn/Tips=TipMsgComponent driverBtn=DriverBgHandler titlePanel/TimeDown=TimeDown" } },
            { "GamePage", new[] { "RoadChangeControler", "MainCamera #Gaming roadCtrl=@RoadChangeControler",
                "GamePagePanel #Gaming PlaySwitchBtn/Play=UIButton PlaySwitchBtn/Pause=UIButton ViewSwitchBtn/A=UIButton ViewSwitchBtn/B=UIButton",
                "LoadMainHandler mainCam=@MainCamera gamePanel=@GamePagePanel" } },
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
            var made = new Dictionary<string, GameObject>();
            foreach (string root in roots)
            {
                string[] parts = root.Split(' ');
                GameObject go = Engine.CreatePlaceholder(parts[0]);
                go.SetActive(false);
                made[parts[0]] = go;
                foreach (string part in parts.Where(p => p.IndexOf('/') > 0 && p.IndexOf('/') < p.IndexOf('=')))
                {
                    Transform t = go.transform;
                    foreach (string name in part.Substring(0, part.IndexOf('=')).Split('/'))
                    {
                        Transform child = t.Find(name);
                        if (child == null)
                        {
                            child = Engine.CreatePlaceholder(name).transform;
                            child.parent = t;
                        }
                        t = child;
                    }
                    t.gameObject.AddComponent(FindType(part.Substring(part.IndexOf('=') + 1)));
                }
                bool active = true;
                foreach (string part in parts)
                {
                    int eq = part.IndexOf('=');
                    if (part.StartsWith("#"))
                    {
                        go.tag = part.Substring(1);
                        active = false;
                    }
                    else if (eq < 0)
                    {
                        go.AddComponent(FindType(part));
                    }
                    else if (part[eq + 1] == '@')
                    {
                        SetField(go, part.Substring(0, eq), made[part.Substring(eq + 2)]);
                    }
                    else if (part.IndexOf('/') < 0)
                    {
                        object value = SetField(go, part.Substring(0, eq), null);
                        GameObject target = value is Component ? ((Component)value).gameObject : (GameObject)value;
                        target.AddComponent(FindType(part.Substring(eq + 1)));
                    }
                }
                go.SetActive(active);
            }
        }

        /// <summary>
        /// Returns what a root script's field holds; given another root, points the field at it
        /// instead (at its component of the field's type) and drops the child made for the field.
        /// </summary>
        static object SetField(GameObject go, string field, GameObject other)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                FieldInfo f = mb.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (f == null)
                {
                    continue;
                }
                object value = f.GetValue(mb);
                if (other == null)
                {
                    return value;
                }
                Component old = value as Component;
                if (old != null && old.transform.parent == go.transform)
                {
                    UnityEngine.Object.DestroyImmediate(old.gameObject);
                }
                f.SetValue(mb, f.FieldType == typeof(GameObject) ? (object)other : other.GetComponent(f.FieldType));
                return other;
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
