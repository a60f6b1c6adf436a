// Stand-in for the Unity engine (UnityEngine): Time, Input (mouse, touches, keys, wheel),
// Screen, Application, Debug, Resources and the attributes the scripts carry. Values come from
// the Host settings; input is fed by the example program or a test through the Host methods.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, OSXPlayer, IPhonePlayer, Android }
    public enum SystemLanguage { English, French, German, Japanese, Korean, Russian, Spanish }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum KeyCode { Escape }
    public enum TextureWrapMode { Clamp }
    public enum FilterMode { Point }

    public static class Time
    {
        public static float deltaTime => Host.DeltaTime;
        public static float time => (float)Host.time;
    }

    public static class Screen
    {
        public static int width => Host.ScreenWidth;
        public static int height => Host.ScreenHeight;
        public static float dpi => Host.Dpi;
    }

    public static class Application
    {
        public static RuntimePlatform platform => Host.Platform;
        public static SystemLanguage systemLanguage => Host.Language;
        public static NetworkReachability internetReachability =>
            Host.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        public static void Quit()
        {
            Host.Log("application quits");
            Host.QuitRequested = true;
        }

        /// <summary>
        /// This only logs the address; Unity's OpenURL hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Host.Log("open url " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log("debug: " + message);
        public static void LogWarning(object message) => Host.Log("warning: " + message);
        public static void LogError(object message)
        {
            // Unlike Unity's Debug.LogError, this also records each error in Host.Errors.
            Host.Errors.Add("error: " + message);
            Host.Log("error: " + message);
        }
    }

    /// <summary>
    /// Only position is carried; Unity's Touch also has fingerId, phase, deltaPosition and more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        class Finger { public int id; public Vector2 pos; public bool began, ended; }

        static readonly List<Finger> fingers = new List<Finger>();
        static readonly List<Action> queued = new List<Action>();
        static bool escape, escapeQueued;
        static float scroll, scrollQueued;

        static bool TouchPlatform => Host.Platform == RuntimePlatform.Android || Host.Platform == RuntimePlatform.IPhonePlayer;
        static Finger First => fingers.FirstOrDefault(f => f.id == 0);

        public static Vector3 mousePosition => First?.pos ?? lastMouse;
        static Vector2 lastMouse;

        // Finger 0 also drives the mouse, as Unity does with simulateMouseWithTouches.
        public static bool GetMouseButton(int button) => button == 0 && First != null && !First.ended;
        /// <summary>
        /// Only button 0 ever reads as down, held or up here; Unity also reports the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && First != null && First.began;
        public static bool GetMouseButtonUp(int button) => button == 0 && First != null && First.ended;

        public static int touchCount => TouchPlatform ? fingers.Count : 0;

        public static Touch GetTouch(int index)
        {
            if (!TouchPlatform || index >= fingers.Count) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = fingers[index].pos };
        }

        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && escape;

        public static Vector2 mouseScrollDelta => new Vector2(0, scroll);

        // What the Host's player feeds in; it takes effect at the start of the next frame.
        public static void Press(float x, float y, int finger = 0) => queued.Add(() =>
        {
            fingers.RemoveAll(f => f.id == finger);
            fingers.Add(new Finger { id = finger, pos = new Vector2(x, y), began = true });
            fingers.Sort((a, b) => a.id.CompareTo(b.id));
        });

        public static void Move(float x, float y, int finger = 0) => queued.Add(() =>
        {
            Finger f = fingers.FirstOrDefault(t => t.id == finger);
            if (f != null) f.pos = new Vector2(x, y);
        });

        public static void Release(int finger = -1) => queued.Add(() =>
        {
            foreach (Finger f in fingers.Where(t => finger < 0 || t.id == finger)) f.ended = true;
        });

        public static bool IsPressed(int finger) => fingers.Any(f => f.id == finger && !f.ended);

        public static void Scroll(float delta) => scrollQueued += delta;
        public static void PressEscape() => escapeQueued = true;

        internal static void BeginFrame()
        {
            foreach (Action a in queued.ToArray()) a();
            queued.Clear();
            escape = escapeQueued; escapeQueued = false;
            scroll = scrollQueued; scrollQueued = 0;
            if (First != null) lastMouse = First.pos;
        }

        internal static void EndFrame()
        {
            fingers.RemoveAll(f => f.ended);
            foreach (Finger f in fingers) f.began = false;
            escape = false;
            scroll = 0;
        }

        internal static void Reset()
        {
            fingers.Clear(); queued.Clear();
            escape = escapeQueued = false;
            scroll = scrollQueued = 0;
            lastMouse = Vector2.zero;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Loads "<ResourcesPath>/<path>.<ext>": .csv or .txt as a TextAsset, .png as a Texture2D.
        public static T Load<T>(string path) where T : Object
        {
            string baseName = Path.Combine(Host.ResourcesPath, path);
            if (typeof(T) == typeof(TextAsset))
            {
                // Only .csv and .txt files are found as text; Unity's Resources.Load also loads
                // text assets from other extensions such as .json, .xml and .bytes.
                string file = new[] { ".csv", ".txt" }.Select(e => baseName + e).FirstOrDefault(File.Exists);
                return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) } as T;
            }
            if (typeof(T) == typeof(Texture2D) && File.Exists(baseName + ".png"))
            {
                var tex = new Texture2D(1, 1) { name = path };
                tex.LoadImage(File.ReadAllBytes(baseName + ".png"));
                return tex as T;
            }
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The tooltip text is discarded; Unity's TooltipAttribute keeps it in its tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
