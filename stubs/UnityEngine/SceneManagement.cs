// Stand-in for the Unity engine's scene manager: a load destroys what is not kept, makes the new
// scene active and runs the builder that the host registered under its name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public static bool operator ==(Scene a, Scene b) => a.name == b.name;
        public static bool operator !=(Scene a, Scene b) => a.name != b.name;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;
        static string pendingLoad;
        static readonly List<(AsyncOperation op, string scene)> asyncLoads = new List<(AsyncOperation, string)>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => name == active.name ? active : new Scene();

        /// <summary>Loads at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) => pendingLoad = sceneName;

        /// <summary>Progress reaches 0.9 at the end of a frame; the load completes at the end of a frame once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { allowSceneActivation = true };
            asyncLoads.Add((op, sceneName));
            return op;
        }

        internal static void Update()
        {
            foreach (var load in asyncLoads.ToArray())
            {
                if (load.op.progress < 0.9f) load.op.progress = 0.9f;
                else if (load.op.allowSceneActivation)
                {
                    asyncLoads.Remove(load);
                    Load(load.scene);
                    load.op.progress = 1f;
                    load.op.isDone = true;
                }
            }
            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                Load(name);
            }
        }

        /// <summary>Stand-in only: loads a scene at once, as the host does for the first one.</summary>
        public static void Load(string name)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.transform.parent == null && !go.keptAcrossLoads) Engine.DestroyNow(go);
            Physics2D.contacts.Clear();
            active = new Scene { name = name };
            Engine.deferAwake = true;
            try { if (builders.TryGetValue(name, out Action build)) build(); }
            finally { Engine.deferAwake = false; }
            Engine.AwakeAll();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene();
            pendingLoad = null;
            asyncLoads.Clear();
            sceneLoaded = null;
        }
    }
}
