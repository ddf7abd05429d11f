// Stand-in for the Unity player loop: lifecycle messages, frames, coroutines, Invoke, Destroy,
// SendMessage and the objects of the loaded scenes. Driven by UnityStub.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator Root;
        internal string MethodName;
        internal bool done;
        internal Func<bool> waiting;
        internal bool endOfFrame;
    }

    internal static class Runtime
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static int suspend;
        internal static Scene loadingScene;
        internal static readonly List<Action> endOfFrameActions = new List<Action>();
        internal static readonly List<Exception> exceptions = new List<Exception>();

        class Invocation { public MonoBehaviour owner; public string method; public float time; public float repeat; }

        internal static Scene CurrentSceneForNew() { return loadingScene.IsValid() ? loadingScene : SceneManager.GetActiveScene(); }
        internal static void RegisterRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void UnregisterRoot(GameObject go) { roots.Remove(go); }
        internal static void Renumber(Object o) { typeof(Object).GetField("id", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, new Object().GetInstanceID()); }
        internal static List<GameObject> Roots(Scene s) { return roots.Where(r => r.sceneRef == s && !r.destroyed).ToList(); }
        internal static List<GameObject> AllRoots() { return roots.Where(r => !r.destroyed).ToList(); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject r in AllRoots())
                foreach (GameObject g in Subtree(r)) yield return g;
        }
        internal static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject>();
            var stack = new Stack<Transform>();
            stack.Push(go.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (t.destroyed) continue;
                list.Add(t.gameObject);
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
            return list;
        }

        internal static GameObject FindByPath(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            bool absolute = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in AllGameObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                Transform t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.parentT;
                    ok = t != null && t.go.name == parts[i];
                }
                if (ok && absolute && t.parentT != null) ok = false;
                if (ok) return g;
            }
            return null;
        }

        // ---------------------------------------------------------------- lifecycle
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            string key = t.FullName + ":" + name + ":" + args;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type tt = t; tt != null && m == null; tt = tt.BaseType)
                m = tt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
            methodCache[key] = m;
            return m;
        }

        internal static object Call(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static void ComponentAdded(Component c)
        {
            if (suspend > 0) return;
            Refresh(c);
        }

        static void Refresh(Component c)
        {
            if (c.destroyed || c.go == null || c.go.transform.root.go.asset) return;
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (c.destroyed) return;
            var b = c as Behaviour;
            bool shouldEnable = active && (b == null || b.enabledFlag) && c.go.activeInHierarchy;
            if (shouldEnable && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable"); }
            else if (!shouldEnable && c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
            if (!c.go.activeInHierarchy && c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (suspend > 0) return;
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components.ToArray()) Refresh(c);
        }
        internal static void ParentChanged(Transform t) { RefreshTree(t.go); }
        internal static void EnabledChanged(Behaviour b) { if (suspend == 0) Refresh(b); }

        internal static void ScheduleDestroy(Object o, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            var comp = o as Component;
            if (go != null)
            {
                List<GameObject> tree = Subtree(go);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable"); }
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c.awoken && !c.destroyed) { Call(c, "OnDestroy"); }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) { c.destroyed = true; Forget(c); }
                    g.destroyed = true;
                }
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (comp != null)
            {
                if (comp is Transform) { DestroyNow(comp.go); return; }
                if (comp.enabledCalled) { comp.enabledCalled = false; Call(comp, "OnDisable"); }
                if (comp.awoken) Call(comp, "OnDestroy");
                comp.destroyed = true;
                comp.go.components.Remove(comp);
                Forget(comp);
            }
            else o.destroyed = true;
        }

        static void Forget(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            StopCoroutines(mb, x => true);
            invokes.RemoveAll(i => i.owner == mb);
        }

        // ---------------------------------------------------------------- SendMessage
        internal static bool Send(GameObject go, string method, object value)
        {
            bool any = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), method, 1);
                if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                { any = true; InvokeSafe(m, c, new[] { value }); continue; }
                m = FindMethod(c.GetType(), method, 0);
                if (m != null) { any = true; InvokeSafe(m, c, null); }
            }
            return any;
        }
        static void InvokeSafe(MethodInfo m, object target, object[] args)
        {
            try
            {
                object r = m.Invoke(target, args);
                var e = r as IEnumerator;
                var mb = target as MonoBehaviour;
                if (e != null && m.Name.StartsWith("Start") && mb != null) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        // ---------------------------------------------------------------- coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { owner = owner, Root = routine, MethodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList())
            { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine co)
        {
            co.waiting = null; co.endOfFrame = false;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object cur = top.Current;
                int frame = Time.frameCount;
                if (cur == null) { co.waiting = () => Time.frameCount > frame; return; }
                var wfs = cur as WaitForSeconds;
                if (wfs != null) { float until = Time.time + wfs.seconds; co.waiting = () => Time.time >= until; return; }
                if (cur is WaitForEndOfFrame) { co.endOfFrame = true; return; }
                var other = cur as Coroutine;
                if (other != null) { co.waiting = () => other.done; return; }
                var custom = cur as CustomYieldInstruction;
                if (custom != null) { co.waiting = () => !custom.keepWaiting; return; }
                var op = cur as AsyncOperation;
                if (op != null) { co.waiting = () => op.isDone; return; }
                var nested = cur as IEnumerator;
                if (nested != null) { co.stack.Push(nested); continue; }
                co.waiting = () => Time.frameCount > frame;
                return;
            }
        }
        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.go != null && mb.go.activeInHierarchy; }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                if (!Alive(co.owner)) { Finish(co); continue; }
                if (endOfFrame ? co.endOfFrame : (!co.endOfFrame && co.waiting != null && co.waiting())) Step(co);
            }
        }

        // ---------------------------------------------------------------- Invoke
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = mb, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { invokes.RemoveAll(i => i.owner == mb && (method == null || i.method == method)); }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToList())
            {
                if (!invokes.Contains(i) || Time.time < i.time) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.time += Math.Max(i.repeat, 0.0001f); else invokes.Remove(i);
                if (i.owner.isActiveAndEnabled || i.repeat <= 0) Call(i.owner, i.method);
            }
        }

        // ---------------------------------------------------------------- the frame
        internal static List<Component> LiveComponents()
        {
            var list = new List<Component>();
            foreach (GameObject g in AllGameObjects())
                if (g.activeInHierarchy) list.AddRange(g.components);
            return list;
        }

        static void Each(string message, bool needStarted)
        {
            foreach (Component c in LiveComponents())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.destroyed || !b.isActiveAndEnabled || (needStarted && !b.started)) continue;
                if (FindMethod(b.GetType(), message, 0) != null) Call(b, message);
            }
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            // FixedUpdate runs once per frame with the frame's whole dt, where Unity runs it zero
            // or more times on a fixed timestep. Start is called after it in this frame, so a new
            // behaviour gets its first FixedUpdate a frame later. In Unity, Start comes before the
            // first FixedUpdate.
            Each("FixedUpdate", true);
            Rigidbody.Contacts(LiveComponents());
            foreach (Component c in LiveComponents())
            {
                var b = c as MonoBehaviour;
                if (b == null || b.started || !b.enabledCalled || !b.isActiveAndEnabled) continue;
                b.started = true;
                var e = Call(b, "Start") as IEnumerator;
                if (e != null && b.isActiveAndEnabled) b.StartCoroutine(e);
            }
            Input.BeginFrame();
            Each("Update", true);
            RunInvokes();
            RunCoroutines(false);
            Each("LateUpdate", true);
            Each("OnRenderObject", true);
            GUI.BeginFrame();
            Each("OnGUI", true);
            GUI.EndFrame();
            RunCoroutines(true);
            foreach (Action a in endOfFrameActions.ToList()) { endOfFrameActions.Remove(a); try { a(); } catch (Exception e) { Report(e); } }
            foreach (var d in destroyQueue.ToList())
                if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
            SceneManager.ProcessPending();
            Input.EndFrame();
        }

        internal static void Quit()
        {
            foreach (Component c in LiveComponents())
                if (c is MonoBehaviour && !c.destroyed) Call(c, "OnApplicationQuit");
        }

        internal static void Reset()
        {
            roots.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); endOfFrameActions.Clear(); exceptions.Clear();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneCheck = () => true;
        internal Func<float> progressCheck;
        public bool isDone { get { return doneCheck(); } }
        /// <summary>
        /// With no progress function, progress is 0 until the operation is done and then 1. Unity
        /// reports values between 0 and 1 while a load is under way.
        /// </summary>
        public float progress { get { return progressCheck != null ? progressCheck() : (isDone ? 1f : 0f); } }
    }
}
