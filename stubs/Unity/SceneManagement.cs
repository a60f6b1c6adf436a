// Stand-in for Unity's scene loading (UnityEngine.SceneManagement). A scene is built in code by
// a builder that the example program registers under the scene's name. Loading happens at the
// end of a frame: every object but the DontDestroyOnLoad ones is destroyed, the builder runs, and
// the new objects wake. LoadSceneAsync waits until allowSceneActivation is true.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static string requested;
        static string active = "";

        public static void Register(string name, Action builder) => builders[name] = builder;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName)) throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
            requested = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!builders.ContainsKey(sceneName)) throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
            var op = new AsyncOperation { sceneName = sceneName };
            pending.Add(op);
            return op;
        }

        internal static void EndOfFrame()
        {
            if (requested != null)
            {
                string name = requested;
                requested = null;
                pending.Clear();
                Load(name);
                return;
            }
            AsyncOperation op = pending.FirstOrDefault();
            if (op != null && op.allowSceneActivation)
            {
                pending.Remove(op);
                Load(op.sceneName);
                op.isDone = true;
            }
        }

        static void Load(string name)
        {
            foreach (GameObject root in Host.roots.ToArray())
                if (!root.keepOnLoad) Host.DestroyNow(root);
            active = name;
            Host.Log("scene " + name);
            Host.building = true;
            try { builders[name](); }
            finally { Host.EndBuild(); }
        }

        internal static void Reset()
        {
            pending.Clear();
            requested = null;
            active = "";
        }
    }
}
