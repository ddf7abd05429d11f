// Stand-in for Unity's SceneManager. No scene file is read: a scene is built from the host's
// scene table (UnityStub.Host.DefineScene); a scene that the table lacks loads empty.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        internal string sceneName;
        public string name { get { return sceneName; } }
        public bool isLoaded { get { int h = handle; return h != 0 && SceneManager.loaded.Any(s => s.handle == h); } }
        public bool IsValid() { return handle != 0; }
        public GameObject[] GetRootGameObjects() { return Runtime.Roots(this).ToArray(); }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        static int nextHandle = 1;
        internal static readonly List<Scene> loaded = new List<Scene>();
        static Scene active;
        internal static readonly Scene dontDestroyScene = new Scene { handle = -1, sceneName = "DontDestroyOnLoad" };
        static readonly List<Action> pending = new List<Action>();

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;

        public static Scene GetActiveScene() { return active; }
        public static Scene GetSceneByName(string name) { return loaded.FirstOrDefault(s => s.name == name); }

        /// <summary>
        /// An index outside the host's list still gives a name, "Scene" plus the number, and the
        /// load goes ahead. Unity refuses a build index that is out of range.
        /// </summary>
        static string NameOf(int index) { return index >= 0 && index < UnityStub.Host.SceneNames.Count ? UnityStub.Host.SceneNames[index] : "Scene" + index; }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            pending.Add(() => LoadNow(name, mode));
        }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(NameOf(index), LoadSceneMode.Single); }
        /// <summary>
        /// The whole load runs as one queued step at the end of a frame, so isDone turns from false
        /// to true at once, where Unity loads over several frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            bool done = false;
            var op = new AsyncOperation();
            op.doneCheck = () => done;
            pending.Add(() => { LoadNow(name, mode); done = true; });
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string name) { return UnloadSceneAsync(GetSceneByName(name)); }
        /// <summary>
        /// Here the only loaded scene can be unloaded, which leaves no active scene. Unity refuses
        /// to unload the last loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            bool done = false;
            var op = new AsyncOperation();
            op.doneCheck = () => done;
            pending.Add(() => { Unload(scene); done = true; });
            return op;
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                Action a = pending[0];
                pending.RemoveAt(0);
                a();
            }
        }

        static void Unload(Scene scene)
        {
            if (!scene.isLoaded) return;
            foreach (GameObject go in Runtime.Roots(scene)) Runtime.DestroyNow(go);
            loaded.RemoveAll(s => s.handle == scene.handle);
            if (active == scene) active = loaded.FirstOrDefault();
            var h = sceneUnloaded; if (h != null) h(scene);
        }

        internal static Scene LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (Scene s in loaded.ToList()) Unload(s);
            var scene = new Scene { handle = nextHandle++, sceneName = name };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single) active = scene;
            Runtime.loadingScene = scene;
            Runtime.suspend++;
            try { UnityStub.Host.BuildScene(name); }
            finally { Runtime.suspend--; Runtime.loadingScene = default(Scene); }
            foreach (GameObject go in Runtime.Roots(scene)) Runtime.RefreshTree(go);
            var h = sceneLoaded; if (h != null) h(scene, mode);
            return scene;
        }
    }
}
