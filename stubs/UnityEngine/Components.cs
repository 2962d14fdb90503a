// Stand-in for the Unity engine (not Unity's code): the built-in components, assets and services the game
// calls. Nothing is rendered or heard: components keep what was asked of them, and what a player would
// see or hear happen (a sound, a URL, a log line) is printed.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum TextAnchor { LowerCenter }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum DeviceOrientation { Portrait, LandscapeLeft, LandscapeRight }
    public enum NetworkReachability { ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum KeyCode { Escape = 27 }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipmap = false) { this.width = width; this.height = height; }

        /// <summary>Takes the size from a PNG's header; other data is refused.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only a PNG's width and height are read, from the big-endian header bytes 16 to 23;
            // Unity also decodes the pixels and accepts JPG data.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture.name }; }
    }

    public class AudioClip : Object { }
    public class PhysicsMaterial2D : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play()
        {
            isPlaying = true;
            if (!mute && clip != null) Console.WriteLine("sound: " + clip.name);
        }
        public void Pause() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) { state = stateName; }
    }

    public class Animation : Behaviour
    {
        public string clip;
        public bool Play(string animation) { clip = animation; return true; }
    }

    public class SpriteRenderer : Component { public Sprite sprite; }
    public class TextMesh : Component { public string text = ""; }
    public class CanvasGroup : Component { public bool blocksRaycasts = true; }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first camera found in the scene, whatever its tag or enabled state, while
        /// Unity's Camera.main takes the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        /// <summary>Orthographic, of size 5: the screen's height spans 10 units, centred on the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 10f / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, p.z);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        internal virtual Vector2 Extent { get { return new Vector2(0, 0); } }

        /// <summary>Circles are tested against boxes by their nearest point; two boxes by their extents.</summary>
        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = transform.position, b = other.transform.position, ea = Extent, eb = other.Extent;
            // Unlike Unity, rotation is ignored and only a circle tested against a box keeps its
            // round shape; a box against a circle, or two circles, are compared as axis-aligned
            // boxes of their extents.
            if (this is CircleCollider2D circle && other is BoxCollider2D)
            {
                float dx = Math.Max(Math.Abs(a.x - b.x) - eb.x, 0), dy = Math.Max(Math.Abs(a.y - b.y) - eb.y, 0);
                return dx * dx + dy * dy < ea.x * ea.x;
            }
            return Math.Abs(a.x - b.x) < ea.x + eb.x && Math.Abs(a.y - b.y) < ea.y + eb.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Extent { get { float r = radius * Math.Abs(transform.lossyScale.x); return new Vector2(r, r); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Extent { get { Vector3 s = transform.lossyScale; return new Vector2(size.x * s.x / 2, size.y * s.y / 2); } }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        /// <summary>A force acts for one fixed step of 0.02 s, as Unity's default ForceMode2D.Force.</summary>
        public void AddForce(Vector2 force) { velocity += force * 0.02f; }
    }

    public static class Input
    {
        public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
        public static Vector3 mousePosition { get { return Player.mousePosition; } }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Player.mouseUp; }
        public static bool GetKeyDown(KeyCode key) { return Player.keysDown.Contains(key); }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }
        /// <summary>
        /// Always reports a local network, unlike Unity, which reports the device's current
        /// connection.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void LoadLevel(string name) { Player.LoadAtEndOfFrame(name); }
        public static void OpenURL(string url) { Player.OpenedUrls.Add(url); Console.WriteLine("open url: " + url); }
        /// <summary>
        /// Only sets a flag and prints; Unity's Quit ends the player.
        /// </summary>
        public static void Quit() { Player.QuitRequested = true; Console.WriteLine("quit"); }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>
        /// Values live in memory only and are lost when the process ends, unlike Unity's
        /// PlayerPrefs, which are saved on the device.
        /// </summary>
        public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    /// <summary>A real HTTP request through HttpClient, which honours the usual proxy settings.</summary>
    public class WWW : IDisposable
    {
        readonly Task task;
        byte[] data;
        string failure;

        public WWW(string url)
        {
            if (url == null) throw new ArgumentNullException(nameof(url));
            task = Fetch(client => client.GetAsync(url));
        }

        public WWW(string url, WWWForm form)
        {
            if (url == null) throw new ArgumentNullException(nameof(url));
            task = Fetch(client => client.PostAsync(url, new FormUrlEncodedContent(form.fields)));
        }

        async Task Fetch(Func<HttpClient, Task<HttpResponseMessage>> send)
        {
            try
            {
                using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                HttpResponseMessage response = await Task.Run(() => send(client));
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { failure = e.Message; }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return data ?? new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public void Dispose() { data = null; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
    public class Button : Behaviour { }
}
