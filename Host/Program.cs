/*
 * Drives the game without Unity's player. It may start a local game server and store its address
 * in GAME_SERVER, installs the scene table as loader, loads the first scene, then alternates
 * engine frames with commands from standard input. A background thread only queues input lines,
 * and the main loop takes at most one per frame, so each command sees the effects of the frames
 * before it. Send and Set find their target through Find, which matches either a type name or a
 * path as PathOf writes it, so a path copied from Screen's output reaches the same object.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The start: Unity's part and no more. Starts the game server stand-in, loads a scene, runs
    /// frames and delivers the commands read from standard input, one a line.
    /// </summary>
    public static class Program
    {
        static GameServer.Server server;

        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "EntryAndroidNormal";
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
            {
                server = new GameServer.Server();
                server.Start();
                Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
                Console.WriteLine("game server stand-in at " + server.Url);
            }
            SceneTable.Install();
            Application.LoadLevel(scene);

            var lines = new BlockingCollection<string>();
            // Reading blocks, so it runs on its own background thread; the main loop never waits
            // on input, and frames keep running between lines.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                // Marks the end of input; IsCompleted turns true only once the queue is also
                // empty.
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            // Real time before which no command is taken; 0 lets the first command through at
            // once.
            float waitUntil = 0;
            while (!Engine.QuitRequested)
            {
                Engine.Step();
                Thread.Sleep((int)(Engine.FrameTime * 1000));
                string command;
                // During a wait, queued commands stay queued while frames still run.
                if (Time.realtimeSinceStartup < waitUntil || !lines.TryTake(out command))
                {
                    // Input has ended and every line was taken, so the run ends here, even in the
                    // middle of a wait.
                    if (lines.IsCompleted)
                    {
                        break;
                    }
                    continue;
                }
                // At most three words, and the last one keeps its spaces: "set T.f a b" gives
                // "set", "T.f" and "a b".
                string[] words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                try
                {
                    switch (words[0])
                    {
                        case "send": Send(words[1], words[2]); break;
                        case "set": Set(words[1], words.Length > 2 ? words[2] : ""); break;
                        case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
                        // "wait 1.5" holds later commands until 1.5 seconds of real time have
                        // passed.
                        case "wait": waitUntil = Time.realtimeSinceStartup + float.Parse(words[1]); break;
                        case "screen": Console.Write(Screen()); break;
                        case "quit": Engine.QuitRequested = true; break;
                        default: Console.WriteLine("commands: send, set, key, wait, screen, quit"); break;
                    }
                }
                catch (Exception e)
                {
                    // Missing words, unknown names and failed conversions all end here, and the
                    // loop goes on with the next command.
                    Console.WriteLine("? " + command + ": " + e.Message);
                }
            }
            // Only a server this process started is stopped.
            if (server != null)
            {
                server.Stop();
            }
            return 0;
        }

        /// <summary>
        /// The first active component of a type, by the type's name; or, for a name with a `/`, the first
        /// component that has the member on the active object at that path as `screen` prints it.
        /// </summary>
        public static Component Find(string name, string member)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            // A slash means a path; for a plain name the type alone decides, and member is not
            // used.
            bool byPath = name.Contains('/');
            Type type = byPath ? null : SceneTable.FindType(name);
            if (type == null && !byPath)
            {
                throw new ArgumentException("no type " + name);
            }
            // The first match in AllGameObjects order wins; by path, that is the first component
            // with a public or non-public instance member of that name.
            Component c = Engine.AllGameObjects().Where(go => go.activeInHierarchy && (!byPath || PathOf(go.transform) == name))
                .SelectMany(go => go.GetComponents<Component>())
                .FirstOrDefault(x => byPath ? x.GetType().GetMember(member, all).Length > 0 : type.IsInstanceOfType(x));
            if (c == null)
            {
                throw new ArgumentException("no active " + name);
            }
            return c;
        }

        /// <summary>`send Component|path Method [arg]`: a click or other UI message to that component.</summary>
        public static void Send(string typeName, string rest)
        {
            string[] parts = rest.Split(new[] { ' ' }, 2);
            Component c = Find(typeName, parts[0]);
            // Handlers that read UICamera.currentCamera see the main UI camera, as they would
            // during a click.
            UICamera.currentCamera = UICamera.mainCamera;
            // Methods are told apart only by name and parameter count: one parameter when an
            // argument was given, none otherwise; no match throws.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .First(x => x.Name == parts[0] && x.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
            // The argument text is converted to the parameter's type, e.g. "3" to the int 3.
            object[] args = parts.Length > 1
                ? new[] { Convert.ChangeType(parts[1], m.GetParameters()[0].ParameterType) }
                : new object[0];
            m.Invoke(c, args);
        }

        /// <summary>`set Component|path.field text`: types into the UIInput or label held in that field.</summary>
        public static void Set(string path, string text)
        {
            // The last dot splits target from field, so dots inside the path's names are kept.
            int dot = path.LastIndexOf('.');
            Component c = Find(path.Substring(0, dot), path.Substring(dot + 1));
            FieldInfo f = c.GetType().GetField(path.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            object target = f.GetValue(c);
            if (target is UIInput)
            {
                ((UIInput)target).text = text;
            }
            else if (target is UILabel)
            {
                ((UILabel)target).text = text;
            }
            else
            {
                // Any other field is set to the text itself, which works only for a field that can
                // hold a string.
                f.SetValue(c, text);
            }
        }

        /// <summary>`screen`: the scene's name and every active label, input (not empty) and sprite with its path.</summary>
        public static string Screen()
        {
            var sb = new System.Text.StringBuilder("scene " + Application.loadedLevelName + "\n");
            foreach (GameObject go in Engine.AllGameObjects().Where(g => g.activeInHierarchy))
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    // A sprite without a sprite name still prints, with an empty value; labels and
                    // inputs print only when their text is not empty.
                    string value = c is UILabel ? ((UILabel)c).text : c is UIInput ? ((UIInput)c).text
                        : c is UISprite ? ((UISprite)c).spriteName + "" : null;
                    if (!string.IsNullOrEmpty(value) || c is UISprite)
                    {
                        sb.Append(c.GetType().Name).Append(' ').Append(PathOf(go.transform)).Append(": ").Append(value).Append('\n');
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>The object's path; a later child of the same name under one parent gets `#2`, `#3`, ...</summary>
        static string PathOf(Transform t)
        {
            if (t.parent == null)
            {
                return t.name;
            }
            // Counts the earlier siblings with this name: three children called Item under one
            // parent become Item, Item#2 and Item#3.
            int n = Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild).TakeWhile(x => x != t).Count(x => x.name == t.name);
            return PathOf(t.parent) + "/" + t.name + (n > 0 ? "#" + (n + 1) : "");
        }
    }
}
