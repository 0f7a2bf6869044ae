// Stands in for Unity 4's Resources, TextAsset and AssetBundle: data files and placeholder prefabs from Resources/.
//
// Resources.Load(path) looks for <Resources>/<path> with any extension:
//   - a .prefab file gives a placeholder prefab (a template outside the scene, named after the last path segment);
//   - any other file gives a TextAsset of its bytes;
//   - no file gives missing art as a blank placeholder: a Texture2D or AudioClip when the type asked for (or a folder
//     of the path, e.g. Texture/, Audios/, Sound/) says so, else a prefab without scripts; a warning is logged once.
// A .prefab file is plain text, one entry a line, '#' starts a comment:
//   TypeName                       a script on the root (simple or full type name; the game's types first)
//   Tag <tag>                      the root's tag, e.g. "Tag UserCar"
//   Child <path>: TypeA, TypeB     a child that the code finds by name, with its scripts (none: "Child <path>");
//                                  <path> may hold '/', e.g. "Child offset/BuyBtn: UIButton", making the parents too
//   Set <path>.<field>: <target>   a script's field on the object at <path> points at the object at <target> (or the
//                                  target's component of the field's type), as a wired reference outside the children
//                                  (the placeholder the field filling made for that field is dropped);
//                                  "." is the root, e.g. "Set tabs.managedPanel: ."; "null" leaves the field unwired;
//                                  a string or number field takes the text itself, e.g. "Set Item1.ActivityId: ACTIVITY-1"
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly HashSet<string> warned = new HashSet<string>();
        static string found;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            if (!loaded.TryGetValue(key, out Object asset) || asset == null) loaded[key] = asset = Read(path, systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static void UnloadUnusedAssets() { }

        // The objects of that type in the scene, inactive ones included.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var all = Engine.AllGameObjects().SelectMany(go => go.components.Cast<Object>().Prepend(go))
                .Where(o => !o.destroyed && type.IsInstanceOfType(o)).ToArray();
            var result = (Object[])Array.CreateInstance(type, all.Length);
            all.CopyTo(result, 0);
            return result;
        }

        static Object Read(string path, Type type)
        {
            string name = Path.GetFileName(path);
            string dir = Root() == null ? null : Path.Combine(Root(), Path.GetDirectoryName(path) ?? "");
            string file = dir == null || !Directory.Exists(dir) ? null
                : File.Exists(Path.Combine(dir, name)) ? Path.Combine(dir, name)
                : Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            if (file != null && file.EndsWith(".prefab")) return LoadPrefab(file, name);
            if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (warned.Add(path)) Debug.LogWarning("Resources.Load: no file for '" + path + "', a blank placeholder stands in.");
            string[] folders = path.Split('/').SkipLast(1).ToArray();
            bool Hint(params string[] words) => folders.Any(f => words.Any(w => f.StartsWith(w, StringComparison.OrdinalIgnoreCase)));
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Object) && Hint("Texture")) return new Texture2D { name = name };
            if (type == typeof(AudioClip) || type == typeof(Object) && Hint("Audio", "Sound")) return new AudioClip { name = name };
            return type == typeof(Object) || type == typeof(GameObject) ? Engine.NewPlaceholder(name, null, 0, false) : null;
        }

        static GameObject LoadPrefab(string file, string name)
        {
            GameObject root = Engine.NewPlaceholder(name, null, 0, false);
            var scripts = new List<string>();
            var links = new List<string>();
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                if (line.StartsWith("Set ")) { links.Add(line.Substring(4)); continue; }
                if (line.StartsWith("Tag ")) { root.tag = line.Substring(4).Trim(); continue; }
                if (!line.StartsWith("Child ")) { scripts.Add(line); continue; }
                int colon = line.IndexOf(':');
                Transform t = root.transform;
                foreach (string part in (colon < 0 ? line.Substring(6) : line.Substring(6, colon - 6)).Trim().Split('/'))
                    t = t.Find(part) ?? Engine.NewPlaceholder(part, t, 0, false).transform;
                if (colon >= 0) AddScripts(t.gameObject, line.Substring(colon + 1).Split(','), file);
            }
            AddScripts(root, scripts, file);
            foreach (string link in links) Link(root, link, file);
            return root;
        }

        static void Link(GameObject root, string line, string file)
        {
            string[] parts = line.Split(':');
            string left = parts[0].Trim();
            int dot = left.LastIndexOf('.');
            Transform Path(string p) => p == "." || p == "" ? root.transform : root.transform.Find(p);
            Transform owner = Path(left.Substring(0, dot)), target = Path(parts[1].Trim());
            string field = left.Substring(dot + 1);
            foreach (Component c in owner?.gameObject.components ?? new List<Component>())
            {
                var f = c.GetType().GetField(field);
                if (f != null && (f.FieldType == typeof(string) || f.FieldType.IsPrimitive))
                {
                    f.SetValue(c, Convert.ChangeType(parts[1].Trim(), f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                    return;
                }
                if (f == null || target is null && parts[1].Trim() != "null") continue;
                GameObject made = f.GetValue(c) is Component held ? held.gameObject : f.GetValue(c) as GameObject;
                if (made is not null && made.placeholderDepth > 0 && made.name == field) Object.DestroyNow(made);
                f.SetValue(c, target is null ? null : f.FieldType == typeof(GameObject) ? target.gameObject : target.gameObject.GetComponent(f.FieldType));
                return;
            }
            Debug.LogError(file + ": cannot set " + line);
        }

        static void AddScripts(GameObject go, IEnumerable<string> names, string file)
        {
            foreach (string n in names.Select(s => s.Trim()).Where(s => s.Length > 0))
            {
                Type t = Engine.FindType(n);
                if (t == null) Debug.LogError(file + ": no component type " + n);
                else go.AddComponent(t);
            }
        }

        // UNITY_RESOURCES, else Resources/ beside the Game.csproj above the working directory or the program.
        static string Root()
        {
            string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
            if (!string.IsNullOrEmpty(env)) return env;
            return found ??= Search(Directory.GetCurrentDirectory()) ?? Search(AppContext.BaseDirectory);
        }

        static string Search(string start)
        {
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) return Path.Combine(d.FullName, "Resources");
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
    }

    // No bundle format is read here: what a bundle holds is missing art, so every asset in it is a blank texture.
    public class AssetBundle : Object
    {
        readonly List<Object> handedOut = new List<Object>();

        public Object mainAsset => Load("mainAsset");

        public Object Load(string name)
        {
            var tex = new Texture2D { name = name };
            handedOut.Add(tex);
            return tex;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in handedOut) o.destroyed = true;
            destroyed = true;
        }
    }
}
