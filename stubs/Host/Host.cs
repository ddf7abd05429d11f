// The host API: what the Unity player does for the scripts (frames, scenes, input), driven by
// player/ and by the tests. Commands are the ones DESIGN.md lists for the host example.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UnityStub
{
    public static class Host
    {
        /// <summary>
        /// The platform is a fixed value here, Android unless a test assigns another, whereas Unity
        /// reports the platform the player is really running on.
        /// </summary>
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static string DataPath = Path.Combine(Path.GetTempPath(), "unitystub-data");
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static List<string> Cameras = new List<string> { "Camera" };
        public static Texture2D CameraFrame;
        public static bool QuitRequested;
        public static TextWriter Output = Console.Out;
        public static readonly List<string> Log = new List<string>();
        public static readonly List<string> SceneNames = new List<string>();
        static readonly Dictionary<string, List<string>> scenes = new Dictionary<string, List<string>>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static double lastFrame;
        public const float FrameSeconds = 1f / 60f;

        public static IReadOnlyList<Exception> Exceptions { get { return Runtime.exceptions; } }

        public static void Print(string line)
        {
            lock (Log) Log.Add(line);
            if (Output != null) Output.WriteLine(line);
        }
        internal static void Write(LogType type, string text)
        {
            string prefix = type == LogType.Warning ? "[warning] " : type == LogType.Error ? "[error] " : type == LogType.Exception ? "[exception] " : "";
            Print(prefix + text);
            Application.RaiseLog(text, type);
        }

        // ------------------------------------------------------------------ scenes
        public static void DefineScene(string name, IEnumerable<string> lines)
        {
            if (!scenes.ContainsKey(name)) SceneNames.Add(name);
            scenes[name] = lines.ToList();
        }
        public static void DefineSceneFile(string file)
        {
            DefineScene(Path.GetFileNameWithoutExtension(file), File.ReadAllLines(file));
        }
        internal static void BuildScene(string name)
        {
            List<string> lines;
            if (!scenes.TryGetValue(name, out lines)) return;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string word = line.Split(' ')[0];
                if (word == "new" || word == "add" || word == "set" || word == "prefab") Execute(line);
                else foreach (string type in line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                        new GameObject(type).AddComponent(FindType(type, true));
            }
        }

        // Starts the player: the first scene is loaded and its first frame runs.
        public static void Start(string firstScene)
        {
            Directory.CreateDirectory(DataPath);
            PlayerPrefs.Reload();
            QuitRequested = false;
            SceneManager.LoadNow(firstScene, LoadSceneMode.Single);
            RunFrames(1);
        }

        // Forgets every object and every scene, for the next test.
        public static void Reset()
        {
            foreach (GameObject go in Runtime.AllRoots()) Runtime.DestroyNow(go);
            Runtime.Reset();
            SceneManager.loaded.Clear();
            scenes.Clear(); SceneNames.Clear(); resources.Clear();
            lock (Log) Log.Clear();
            CameraFrame = null;
            UnityEngine.XR.iOS.UnityARSessionNativeInterface.Reset();
            VoidAR.instance = null;
            Application.streamingAssets = null;
            PlayerPrefs.Reload();
        }

        // ------------------------------------------------------------------ frames
        public static void RunFrame()
        {
            double now = clock.Elapsed.TotalSeconds;
            float dt = (float)Math.Max(now - lastFrame, 0.001);
            // as Unity's Time.maximumDeltaTime: a slow frame counts a third of a second at most
            if (lastFrame == 0) dt = FrameSeconds; else if (dt > 1f / 3) dt = 1f / 3;
            lastFrame = now;
            Runtime.Frame(dt);
        }
        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }
        // Runs frames at about sixty a second for that much real time.
        public static void Wait(double seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            do
            {
                double start = clock.Elapsed.TotalSeconds;
                RunFrame();
                double left = FrameSeconds - (clock.Elapsed.TotalSeconds - start);
                if (left > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(left));
            } while (clock.Elapsed.TotalSeconds < end && !QuitRequested);
        }
        // Runs frames until the condition holds or the time is out; tells which.
        public static bool WaitUntil(Func<bool> condition, double seconds = 10)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > end) return false;
                RunFrame();
                System.Threading.Thread.Sleep(5);
            }
            return true;
        }

        // ------------------------------------------------------------------ lookups
        public static GameObject Find(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go != null) return go;
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in Runtime.AllGameObjects())
            {
                if (g.name != parts[parts.Length - 1]) continue;
                Transform t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
                if (ok) return g;
            }
            return null;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        public static Type FindType(string name, bool component)
        {
            Type t;
            if (typeCache.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                t = types.FirstOrDefault(x => (x.FullName == name || x.Name == name) && (!component || typeof(Component).IsAssignableFrom(x)));
                if (t != null) break;
            }
            if (t == null) throw new ArgumentException("no type " + name);
            typeCache[name] = t;
            return t;
        }

        // ------------------------------------------------------------------ assets
        internal static Object LoadResource(string path, Type type)
        {
            // A prefab that a loaded scene holds under its inactive root "Resources" is that object.
            GameObject held = type == typeof(GameObject) ? Find("Resources/" + path) : null;
            if (held != null) return held;
            // When no loaded scene holds the object, the asset is made once as a placeholder
            // cached under its type name and path. So a missing GameObject, texture, sprite, audio
            // clip or material gives a blank object here, where Unity's Resources.Load gives null
            // for a path it cannot find.
            string key = type.FullName + ":" + path;
            Object o;
            if (resources.TryGetValue(key, out o) && o) return o;
            o = Placeholder(path.Split('/').Last(), type);
            resources[key] = o;
            return o;
        }
        // Missing art is a blank placeholder: an object named after the asset, or a blank texture.
        internal static Object Placeholder(string name, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                Runtime.suspend++;
                var go = new GameObject(name);
                Runtime.suspend--;
                go.placeholder = true;
                go.asset = true;
                Runtime.UnregisterRoot(go);
                return typeof(Component).IsAssignableFrom(type) ? (Object)go.GetComponent(type) : go;
            }
            if (typeof(Texture2D).IsAssignableFrom(type) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(Sprite)) { var t = new Texture2D(2, 2) { name = name }; var s = Sprite.Create(t, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            return null;
        }

        // ------------------------------------------------------------------ commands
        // Runs one command line of the host example; returns false when the player is to stop.
        public static bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string[] w = line.Split(new[] { ' ' }, 2);
            string cmd = w[0], rest = w.Length > 1 ? w[1].Trim() : "";
            try
            {
                switch (cmd)
                {
                    case "wait": Wait(double.Parse(rest, CultureInfo.InvariantCulture)); break;
                    case "frames": RunFrames(int.Parse(rest)); break;
                    case "click": Click(rest); break;
                    case "type":
                        {
                            string[] p = Split(rest, 2);
                            Type(p[0], p.Length > 1 ? p[1] : "");
                            break;
                        }
                    case "key": Key(rest); break;
                    case "gui": Gui(rest); break;
                    case "drag":
                        {
                            string[] p = Split(rest, 3);
                            Drag(p[0], new Vector2(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture)));
                            break;
                        }
                    case "send":
                        {
                            string[] p = Split(rest, 3);
                            Send(p[0], p[1], p.Length > 2 ? p[2] : null);
                            break;
                        }
                    case "new": New(rest); break;
                    case "add":
                        {
                            string[] p = Split(rest, int.MaxValue);
                            GameObject go = Need(p[0]);
                            foreach (string c in p.Skip(1)) go.AddComponent(FindType(c, true));
                            break;
                        }
                    case "set": Set(rest); break;
                    case "prefab":
                        {
                            // prefab RESOURCE[:CHILD/PATH][/] [COMPONENT ...]: what the missing art holds, made before the
                            // code loads it; a closing '/' says that the object's art children are all made
                            string[] p = Split(rest, int.MaxValue), r = p[0].Split(new[] { ':' }, 2);
                            Transform t = ((GameObject)LoadResource(r[0], typeof(GameObject))).transform;
                            if (r.Length > 1) t = t.Find(r[1]);
                            t.gameObject.childrenMade |= p[0].EndsWith("/");
                            foreach (string c in p.Skip(1)) if (t.gameObject.GetComponents(FindType(c, true)).Length == 0) t.gameObject.AddComponent(FindType(c, true));
                            break;
                        }
                    case "touch":
                        {
                            if (!rest.Contains(","))
                            {
                                // touch DX DY: a one-finger swipe from the screen's centre: began, moved, ended
                                string[] p = rest.Split(' ');
                                var d = new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture));
                                var c = new Vector2(ScreenWidth / 2, ScreenHeight / 2);
                                Touch(new UnityEngine.Touch { phase = TouchPhase.Began, position = c });
                                Touch(new UnityEngine.Touch { phase = TouchPhase.Moved, position = c + d, deltaPosition = d });
                                Touch(new UnityEngine.Touch { phase = TouchPhase.Ended, position = c + d });
                                break;
                            }
                            // touch X,Y,DX,DY,PHASE ...: one frame with these fingers on the screen
                            Touch(rest.Split(' ').Select((f, i) =>
                            {
                                string[] n = f.Split(',');
                                Func<int, float> at = k => float.Parse(n[k], CultureInfo.InvariantCulture);
                                return new UnityEngine.Touch { fingerId = i, position = new Vector2(at(0), at(1)), deltaPosition = new Vector2(at(2), at(3)), phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), n[4], true), tapCount = 1 };
                            }).ToArray());
                            break;
                        }
                    case "keyboard": TouchScreenKeyboard.Type(rest); RunFrame(); break;
                    case "scan":
                        {
                            string[] p = rest.Split(new[] { ' ' }, 2);
                            Vuforia.TargetFinder.Scan(p[0], p.Length > 1 ? p[1] : "");
                            RunFrame();
                            break;
                        }
                    case "track":
                        {
                            string[] p = rest.Split(' ');
                            Vuforia.TrackableBehaviour.Track(p[0], p[1] == "found");
                            RunFrame();
                            break;
                        }
                    case "plane":
                        {
                            float[] n = rest.Split(' ').Skip(1).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                            UnityEngine.XR.iOS.UnityARSessionNativeInterface.Plane(rest.Split(' ')[0], new Vector3(n[0], n[1], n[2]), n.Length > 4 ? new Vector3(n[3], 0, n[4]) : new Vector3(1, 0, 1));
                            RunFrame();
                            break;
                        }
                    case "scene": SceneManager.LoadScene(rest); RunFrames(2); break;
                    case "camera": CameraFrame = new Texture2D(2, 2); CameraFrame.LoadImage(File.ReadAllBytes(rest)); RunFrame(); break;
                    case "marker": VoidAR.SetFound(rest.Split(' ')[0], rest.EndsWith(" found")); RunFrame(); break;
                    case "tree": Output.Write(Tree(rest.Length == 0 ? null : rest)); break;
                    case "quit": Quit(); return false;
                    default: Print("[host] unknown command: " + cmd); break;
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Print("[host] " + cmd + ": " + e.Message);
            }
            return !QuitRequested;
        }

        // Splits at spaces into at most max parts; "a quoted part" may hold spaces.
        static string[] Split(string text, int max)
        {
            var parts = new List<string>();
            int i = 0;
            while (i < text.Length && parts.Count < max - 1)
            {
                while (i < text.Length && text[i] == ' ') i++;
                if (i >= text.Length) break;
                int end;
                if (text[i] == '"') { end = text.IndexOf('"', i + 1); if (end < 0) end = text.Length; parts.Add(text.Substring(i + 1, end - i - 1)); i = end + 1; }
                else { end = text.IndexOf(' ', i); if (end < 0) end = text.Length; parts.Add(text.Substring(i, end - i)); i = end; }
            }
            while (i < text.Length && text[i] == ' ') i++;
            if (i < text.Length) parts.Add(text.Substring(i).Trim('"'));
            return parts.ToArray();
        }

        static GameObject Need(string path)
        {
            GameObject go = Find(path);
            if (go == null) throw new ArgumentException("no object " + path);
            return go;
        }

        public static void Click(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null) throw new ArgumentException("no active object " + path);
            if (!ExecuteEvents.Tap(go)) Print("[host] nothing at " + path + " takes a tap");
            RunFrame();
        }
        public static void Type(string path, string text)
        {
            GameObject go = GameObject.Find(path);
            InputField f = go == null ? null : go.GetComponent<InputField>();
            if (f == null) throw new ArgumentException("no active InputField " + path);
            if (!f.IsActive() || !f.IsInteractable()) { Print("[host] " + path + " takes no typing"); return; }
            f.Type(text);
            RunFrame();
        }
        public static void Key(string name)
        {
            Input.pendingDown.Add(Input.Parse(name));
            RunFrame();
        }
        public static void Gui(string label)
        {
            GUI.pendingPress = label;
            RunFrame();
        }
        public static void Drag(string path, Vector2 delta)
        {
            GameObject go = GameObject.Find(path);
            if (go == null) throw new ArgumentException("no active object " + path);
            if (!ExecuteEvents.Drag(go, delta, 5)) Print("[host] nothing at " + path + " takes a drag");
            RunFrame();
        }
        public static void Touch(params UnityEngine.Touch[] touches)
        {
            Input.pendingTouches.AddRange(touches);
            RunFrame();
        }
        // What a native plug-in's UnitySendMessage does.
        public static void Send(string objectName, string method, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null) { Print("[host] send: no object " + objectName); return; }
            go.SendMessage(method, arg ?? "", SendMessageOptions.DontRequireReceiver);
            RunFrame();
        }
        public static void Quit()
        {
            Runtime.Quit();
            QuitRequested = true;
        }

        public static GameObject New(string spec)
        {
            string[] p = Split(spec, int.MaxValue);
            string[] parts = p[0].Trim('/').Split('/');
            Transform parent = null;
            GameObject go = null;
            for (int i = 0; i < parts.Length; i++)
            {
                Transform existing = parent == null
                    ? Runtime.AllRoots().Where(r => r.scene == Runtime.CurrentSceneForNew()).Select(r => r.transform).FirstOrDefault(r => r.name == parts[i])
                    : parent.children.FirstOrDefault(c => c.name == parts[i]);
                if (existing != null && i < parts.Length - 1) { parent = existing; continue; }
                go = new GameObject(parts[i]);
                if (parent != null) go.transform.SetParent(parent, false);
                parent = go.transform;
            }
            foreach (string c in p.Skip(1)) go.AddComponent(FindType(c, true));
            return go;
        }

        // set [PATH] TYPE.MEMBER VALUE: an inspector value, or a static member without PATH.
        public static void Set(string spec)
        {
            string[] p = Split(spec, 3);
            object target = null;
            string member; string value;
            Type type;
            int dot = p[0].LastIndexOf('.');
            if (p.Length >= 2 && dot > 0 && !p[0].Contains("/") && TryType(p[0].Substring(0, dot), out type) && Find(p[0]) == null)
            {
                member = p[0].Substring(dot + 1);
                value = p.Length > 1 ? string.Join(" ", p.Skip(1)) : "";
            }
            else
            {
                GameObject go = Need(p[0]);
                dot = p[1].LastIndexOf('.');
                type = p[1].Substring(0, dot) == "GameObject" ? typeof(GameObject) : FindType(p[1].Substring(0, dot), true);
                member = p[1].Substring(dot + 1);
                value = p.Length > 2 ? p[2] : "";
                target = type == typeof(GameObject) ? (object)go : go.GetComponent(type);
                if (target == null) throw new ArgumentException(p[0] + " has no " + type.Name);
            }
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            FieldInfo f = type.GetField(member, flags);
            PropertyInfo prop = f == null ? type.GetProperty(member, flags) : null;
            if (f == null && prop == null) throw new ArgumentException(type.Name + " has no member " + member);
            Type mt = f != null ? f.FieldType : prop.PropertyType;
            if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(mt))
            {
                // a call wired in the inspector: "TARGET METHOD" sends METHOD to TARGET; "TARGET Type.Method [ARG]" calls it
                string[] c = value.Split(new[] { ' ' }, 3);
                var ev = (UnityEngine.Events.UnityEventBase)(f != null ? f.GetValue(target) : prop.GetValue(target));
                if (!c[1].Contains("."))
                {
                    GameObject receiver = Need(c[0]);
                    ev.listeners.Add((UnityEngine.Events.UnityAction)(() => receiver.SendMessage(c[1])));
                    return;
                }
                Component comp = Need(c[0]).GetComponent(FindType(c[1].Substring(0, c[1].LastIndexOf('.')), true));
                MethodInfo m = comp.GetType().GetMethod(c[1].Substring(c[1].LastIndexOf('.') + 1));
                object[] args = m.GetParameters().Select(x => Convert(c[2], x.ParameterType)).ToArray();
                ev.listeners.Add((UnityEngine.Events.UnityAction)(() => m.Invoke(comp, args)));
                return;
            }
            object v = Convert(value, mt);
            if (f != null) f.SetValue(target, v); else prop.SetValue(target, v);
        }
        static bool TryType(string name, out Type t)
        {
            try { t = FindType(name, false); return true; } catch (ArgumentException) { t = null; return false; }
        }

        static object Convert(string s, Type t)
        {
            if (s == "null") return null;
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsPrimitive) return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            float[] nums = t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color)
                ? s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
            if (t == typeof(Vector2)) return new Vector2(nums[0], nums[1]);
            if (t == typeof(Vector3)) return new Vector3(nums[0], nums[1], nums.Length > 2 ? nums[2] : 0);
            if (t == typeof(Color)) return new Color(nums[0], nums[1], nums[2], nums.Length > 3 ? nums[3] : 1);
            if (t == typeof(GameObject)) return Need(s);
            if (typeof(Component).IsAssignableFrom(t)) return Need(s).GetComponent(t);
            if (typeof(Object).IsAssignableFrom(t)) return LoadResource(s, t);
            if (t.IsArray)
            {
                string[] items = s.Length == 0 ? new string[0] : s.Split(',');
                Array a = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(Convert(items[i].Trim(), t.GetElementType()), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (string item in s.Length == 0 ? new string[0] : s.Split(',')) list.Add(Convert(item.Trim(), t.GetGenericArguments()[0]));
                return list;
            }
            throw new ArgumentException("cannot set a " + t.Name + " from text");
        }

        // ------------------------------------------------------------------ tree
        public static string Tree(string path)
        {
            var sb = new StringBuilder();
            if (path != null) { Tree(Need(path), 0, sb); return sb.ToString(); }
            foreach (Scene s in SceneManager.loaded.Concat(new[] { SceneManager.dontDestroyScene }))
            {
                List<GameObject> roots = Runtime.Roots(s);
                if (roots.Count == 0 && s == SceneManager.dontDestroyScene) continue;
                sb.AppendLine("scene " + s.name);
                foreach (GameObject r in roots) Tree(r, 1, sb);
            }
            return sb.ToString();
        }
        static void Tree(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            if (!go.activeSelf) sb.Append(" (inactive)");
            var comps = go.components.Skip(1).Where(c => !c.destroyed).ToList();
            if (comps.Count > 0)
                sb.Append(" [").Append(string.Join(", ", comps.Select(c => c.GetType().Name + (c is Behaviour && !((Behaviour)c).enabled || c is Renderer && !((Renderer)c).enabled ? " off" : "")))).Append("]");
            foreach (Component c in comps)
            {
                if (c is Text) sb.Append(" \"").Append(((Text)c).text.Replace("\n", "\\n")).Append("\"");
                else if (c is InputField) sb.Append(" input=\"").Append(((InputField)c).text).Append("\"");
                else if (c is Toggle) sb.Append(((Toggle)c).isOn ? " on" : " off");
                else if (c is RawImage && ((RawImage)c).texture != null) sb.Append(" texture ").Append(((RawImage)c).texture.width).Append("x").Append(((RawImage)c).texture.height);
                else if (c is TextMesh) sb.Append(" \"").Append(((TextMesh)c).text).Append("\"");
                else if (c is Renderer && ((Renderer)c).material.mainTexture != null) sb.Append(" texture ").Append(((Renderer)c).material.mainTexture.width).Append("x").Append(((Renderer)c).material.mainTexture.height);
                else if (c is ScrollRect) sb.Append(" scroll ").Append(((ScrollRect)c).normalizedPosition);
                else if (c is Image && ((Image)c).sprite != null) sb.Append(" sprite ").Append(((Image)c).sprite.texture.width).Append("x").Append(((Image)c).sprite.texture.height);
                if (c is Graphic && ((Graphic)c).color != Color.white) sb.Append(" color ").Append(((Graphic)c).color.r).Append(",").Append(((Graphic)c).color.g).Append(",").Append(((Graphic)c).color.b);
            }
            Transform tr = go.transform;
            if (tr.localPosition != Vector3.zero) sb.Append(" at ").Append(tr.localPosition);
            if (tr.localRotation != Quaternion.identity) sb.Append(" turned ").Append(tr.localEulerAngles);
            if (tr.localScale != Vector3.one) sb.Append(" scale ").Append(tr.localScale);
            sb.AppendLine();
            foreach (Transform ch in go.transform.children.ToList())
                if (!ch.destroyed) Tree(ch.gameObject, depth + 1, sb);
        }
    }
}
