// Stand-in for the Unity engine's player loop (the part of the Unity player that runs scripts).
// It keeps the live objects, sends MonoBehaviour messages, runs tweens, then coroutines, once a
// frame with a fixed deltaTime, destroys objects and loads scenes at the end of a frame, and
// prints what the other stand-ins report. The example program and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        // Settings, given by the example program or a test before the first scene loads.
        public static string PrefsPath = "game.prefs";
        public static string ResourcesPath = "Resources";
        public static string CloudPath = "cloud";
        public static string PlayerName;
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static SystemLanguage Language = SystemLanguage.English;
        public static bool Online;
        public static int ScreenWidth = 1920, ScreenHeight = 1080;
        public static float Dpi = 320;
        public static float DeltaTime = 1f / 60f;

        // What the stand-ins report (music, effects, ads, purchases, saves...), in order.
        public static readonly List<string> Events = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static Action<string> Output;
        public static bool QuitRequested;

        internal static int frame;
        internal static double time;
        internal static bool building;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> built = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Log(string line)
        {
            Events.Add(line);
            Output?.Invoke(line);
        }

        public static void Error(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            string line = $"error: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n').FirstOrDefault()?.Trim()}";
            Errors.Add(line);
            Log(line);
        }

        // Starts over: every object, tween, coroutine, input and stand-in state is dropped.
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); built.Clear();
            destroyQueue.Clear(); later.Clear(); Events.Clear(); Errors.Clear();
            frame = 0; time = 0; building = false; QuitRequested = false;
            Random.rng = new System.Random(0);
            DG.Tweening.DOTween.Clear();
            Input.Reset();
            PlayerPrefs.Load();
            SceneManagement.SceneManager.Reset();
            Social.Reset();
            Purchasing.UnityPurchasing.Reset();
        }

        // Runs an action at the start of a later frame, as an answer from outside would arrive.
        public static void Later(Action action, int frames = 1) => later.Add((frame + frames, action));

        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / DeltaTime));
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>
        /// Only Start and Update messages are sent, with a deltaTime that never varies; Unity's
        /// FixedUpdate, LateUpdate and other per-frame messages never run here.
        /// </summary>
        public static void Frame()
        {
            frame++;
            time += DeltaTime;
            Input.BeginFrame();
            foreach (var item in later.Where(l => l.frame <= frame).ToArray())
            {
                later.Remove(item);
                Try(item.action);
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.destroyed || !b.awoken || b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, "Update");
            DG.Tweening.DOTween.Tick(DeltaTime);
            foreach (Coroutine c in coroutines.ToArray()) c.Tick();
            foreach (Coroutine c in coroutines.ToArray()) c.EndOfFrame();
            coroutines.RemoveAll(c => c.done);
            FlushDestroyed();
            SceneManagement.SceneManager.EndOfFrame();
            FlushDestroyed();
            Input.EndFrame();
        }

        internal static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        static void Try(Action a)
        {
            try { a(); } catch (Exception e) { Error(e); }
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            if (b.destroyed) return;
            MethodInfo m = FindMessage(b.GetType(), message);
            if (m == null) return;
            object result = null;
            try { result = m.Invoke(b, null); }
            catch (Exception e) { Error(e); return; }
            if (result is IEnumerator routine && b.gameObject.activeInHierarchy) b.StartCoroutine(routine);
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            // Only parameterless methods are found, so a message that Unity sends with an
            // argument, such as OnApplicationPause(bool), never reaches a script here.
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.isAsset) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        internal static void AddBehaviour(MonoBehaviour b)
        {
            if (b.gameObject.isAsset) return;
            behaviours.Add(b);
            if (building) { built.Add(b); return; }
            if (b.gameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        // Marks a prefab: it stays out of the scene, gets no messages and lives across loads.
        public static void MakeAsset(GameObject go)
        {
            RemoveRoot(go);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.isAsset = true;
                foreach (Component c in t.gameObject.components)
                    if (c is MonoBehaviour mb) { behaviours.Remove(mb); built.Remove(mb); }
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (building || go.isAsset) return;
            var list = new List<GameObject>();
            Walk(go, list, true);
            foreach (GameObject g in list)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed) continue;
                    if (nowActive)
                    {
                        if (g.activeInHierarchy) Wake(b);
                    }
                    else
                    {
                        if (b.awoken && b.enabled) Send(b, "OnDisable");
                        b.StopAllCoroutines();
                    }
                }
            }
        }

        static void Walk(GameObject go, List<GameObject> list, bool first)
        {
            if (!first && !go.active) return;
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray()) Walk(child.gameObject, list, false);
        }

        // Wakes the objects of a scene that was just built, in the order they were made.
        internal static void EndBuild()
        {
            building = false;
            MonoBehaviour[] list = built.ToArray();
            built.Clear();
            foreach (MonoBehaviour b in list) Wake(b);
        }

        internal static void QueueDestroy(Object o)
        {
            if (o is null) return;
            // Destroying a prefab is silently ignored here; Unity refuses to destroy an asset and
            // logs an error.
            if (o is GameObject go && go.isAsset) return;
            destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy && !go.isAsset)
                {
                    go.active = false;
                    ActivationChanged(go, false);
                }
                var all = new List<GameObject>();
                Walk(go, all, true);
                foreach (GameObject g in all.Where(g => !g.destroyed))
                    foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                if (go.transform.parentT is null) RemoveRoot(go); else go.transform.parentT.children.Remove(go.transform);
                go.destroyed = true;
            }
            else if (o is Component c) DestroyComponent(c, true);
        }

        static void DestroyComponent(Component c, bool single)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (single && b.awoken && b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                if (b.awoken) Send(b, "OnDestroy");
                b.StopAllCoroutines();
                behaviours.Remove(b);
            }
            c.destroyed = true;
            if (single) c.gameObject.components.Remove(c);
        }

        // Roots and their children in hierarchy order (later is drawn on top).
        public static IEnumerable<GameObject> HierarchyOrder()
        {
            foreach (GameObject root in roots.ToArray())
                foreach (Transform t in Flatten(root.transform)) yield return t.gameObject;
        }

        static IEnumerable<Transform> Flatten(Transform t)
        {
            yield return t;
            foreach (Transform child in t.children.ToArray())
                foreach (Transform d in Flatten(child)) yield return d;
        }

        // The first live object of that name, active ones before inactive ones.
        public static GameObject Find(string name)
        {
            var all = HierarchyOrder().Where(g => g.name == name).ToList();
            return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
        }
    }
}
