/*
 * Stand-in for the rest of the Unity engine's API that the game calls (UnityEngine): vectors, sprites
 * and textures, camera and canvas, audio, animation, particles, the application, input from the host,
 * time, random numbers, Resources.Load from the game's Resources folder, WWW and the inspector
 * attributes. Sound, URLs and the quit request go to Engine.log, as a player would hear or see them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Takes the size of a PNG image from its header.
        internal bool LoadImage(byte[] bytes)
        {
            // Only a PNG header is read here: no pixels are decoded, and JPEG or other data gives
            // false, while Unity's LoadImage also decodes JPEG and fills the texture's pixels.
            if (bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return false;
            width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
            height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored and the sprite simply takes the whole texture and its
            // name; in Unity the rect picks the part of the texture used and the pivot sets the
            // sprite's origin.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.Objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        float startedAt = float.MinValue;
        bool paused;

        public bool isPlaying => !paused && clip != null && Time.time - startedAt < clip.length;

        public void Play()
        {
            startedAt = Time.time;
            paused = false;
            if (!mute && volume > 0 && clip != null) Engine.Log("sound: " + clip.name);
        }

        public void Stop()
        {
            startedAt = float.MinValue;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt)
        {
            events.Add(evt);
        }
    }

    public class AnimationState
    {
        public float speed = 1f;
        public float time;
        internal AnimationClip clip;
        internal bool playing;
    }

    // Plays its default clip when its object is enabled; a clip's events call the object's methods.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name] => states[name];

        public void AddClip(AnimationClip newClip, string newName)
        {
            states[newName] = new AnimationState { clip = newClip };
        }

        internal override void OnEngineEnable()
        {
            AnimationState state = states.Values.FirstOrDefault(s => s.clip == clip);
            if (state == null) return;
            state.time = 0;
            state.playing = true;
        }

        internal void Advance(float dt)
        {
            foreach (AnimationState state in states.Values.Where(s => s.playing).ToList())
            {
                float from = state.time;
                state.time += dt * state.speed;
                if (state.time >= state.clip.length) state.playing = false;
                foreach (AnimationEvent evt in state.clip.events.Where(e => e.time > from && e.time <= state.time))
                {
                    foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, evt.functionName);
                }
            }
        }

        internal override Component CloneTo(GameObject owner)
        {
            Animation copy = (Animation)base.CloneTo(owner);
            copy.states = states.ToDictionary(p => p.Key, p => new AnimationState { clip = p.Value.clip, speed = p.Value.speed });
            return copy;
        }
    }

    // Alive for duration seconds after its object is enabled.
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        float startedAt;

        public bool IsAlive(bool withChildren)
        {
            // The withChildren argument is ignored and being alive depends only on the time since
            // the object was enabled; Unity's IsAlive looks for live particles and, when
            // withChildren is true, checks child systems too.
            return gameObject.activeInHierarchy && Time.time - startedAt < duration;
        }

        internal override void OnEngineEnable()
        {
            startedAt = Time.time;
        }
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        static string dataPath = Environment.GetEnvironmentVariable("SAVE_DIR") ?? "save";

        // The save folder: the setting SAVE_DIR, else ./save.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        // The game's target.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static void OpenURL(string url)
        {
            Engine.Log("open url: " + url);
        }

        public static void Quit()
        {
            Engine.quit = true;
            Engine.Log("quit");
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public enum KeyCode
    {
        Space,
        KeypadEnter,
        Escape,
        PageDown,
        Keypad1,
        Keypad2,
        Keypad3,
        Keypad4,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    // Keys and touches that the host gives for a frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        public static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static void Press(KeyCode key)
        {
            down.Add(key);
        }

        public static void Release(KeyCode key)
        {
            up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random rand = new System.Random();

        public static void InitState(int seed)
        {
            rand = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : rand.Next(min, max);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // The game's Resources folder, shipped beside its output.
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path, Type systemTypeInstance)
        {
            // The type argument is ignored: only .csv, .txt or .bytes files are found, tried in
            // that order, and each comes back as a TextAsset named by the last part of the path,
            // where Unity would load any asset of the requested type.
            foreach (string ext in new[] { ".csv", ".txt", ".bytes" })
            {
                string file = Path.Combine(root, path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            return null;
        }
    }

    // Fetches a URL: a local file or a server.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = Fetch(url);
        }

        static Task<byte[]> Fetch(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                return uri.IsFile ? File.ReadAllBytesAsync(uri.LocalPath) : client.GetByteArrayAsync(uri);
            }
            catch (Exception e)
            {
                return Task.FromException<byte[]>(e);
            }
        }

        public bool isDone => download.IsCompleted;
        public string error => download.IsFaulted ? download.Exception.InnerException.Message : null;
        public override bool keepWaiting => !isDone;

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                LoadImageIntoTexture(tex);
                return tex;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (download.IsCompletedSuccessfully) tex.LoadImage(download.Result);
        }

        // The download holds no native resources here.
        public void Dispose()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
