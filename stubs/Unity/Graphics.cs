// Stand-in for the Unity engine (UnityEngine): the orthographic camera's screen/world
// conversions, textures (pixels, PNG through StbImageSharp), sprites, sprite and text renderers,
// and audio sources that report what they play. Nothing is drawn or heard.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Returns the first Camera on an active object, whatever its tag; Unity's Camera.main
        /// returns the enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        /// <summary>
        /// Only the camera's position is used, so a rotated camera maps points as if unrotated;
        /// Unity applies the camera's rotation too.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public TextureWrapMode wrapMode;
        public FilterMode filterMode;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>
        /// Coordinates out of range always clamp to the edge here, whatever wrapMode is set; Unity
        /// clamps or repeats them by the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color c)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c;
        }

        public void Apply() { }

        // Decodes a PNG; row 0 of the texture is the image's bottom row, as in Unity.
        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            width = img.Width;
            height = img.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(img.Data[i], img.Data[i + 1], img.Data[i + 2], img.Data[i + 3]);
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>
        /// Only rect and the texture's name are kept; pivot, pixelsPerUnit and the texture itself
        /// are dropped, where a Unity sprite keeps them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { rect = rect, name = texture?.name ?? "" };

        // A blank sprite standing in for missing art, named as the art would be.
        public static Sprite Blank(string name) => new Sprite { name = name, rect = new Rect(0, 0, 100, 100) };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public int fontSize;
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float level = 1;
        bool playing;

        // A playing track that turns silent or audible again says so.
        public float volume
        {
            get => level;
            set
            {
                if (playing && clip != null && (level > 0) != (value > 0)) Host.Log("music " + clip.name + (value > 0 ? " heard" : " muted"));
                level = value;
            }
        }

        public void Play()
        {
            playing = clip != null;
            Host.Log(clip == null ? "music stops" : volume > 0 ? "music " + clip.name : "music " + clip.name + " (muted)");
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null) Host.Log(volume > 0 ? "effect " + oneShot.name : "effect " + oneShot.name + " (muted)");
        }
    }
}
