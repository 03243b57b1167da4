// Stand-in for Unity's rendering, audio, physics, particle and animation components: placeholders that keep the values set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public void Apply() { }
        public bool LoadImage(byte[] data) { return true; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 2, 2);
        public Texture2D texture { get; set; } = new Texture2D(2, 2);
        public Bounds bounds { get; set; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { this.color = source.color; this.mainTexture = source.mainTexture; this.shader = source.shader; }
        public Material(Shader shader) { this.shader = shader; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; }
        public void SetColor(string propertyName, Color value) { this.color = value; }
        public Color GetColor(string propertyName) { return this.color; }
        public void SetFloat(string propertyName, float value) { }
        public void SetTexture(string propertyName, Texture value) { this.mainTexture = value; }
    }

    public class Renderer : Component
    {
        private Material materialValue;
        public bool enabled { get; set; } = true;
        public Material material { get { return this.materialValue ?? (this.materialValue = new Material()); } set { this.materialValue = value; } }
        public Material sharedMaterial { get { return this.material; } set { this.material = value; } }
        public Material[] materials { get { return new[] { this.material }; } set { this.material = value.FirstOrDefault(); } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; }
        public Bounds bounds { get { return new Bounds(this.transform.position, this.transform.lossyScale); } }
        public bool isVisible { get { return this.enabled && this.gameObject.activeInHierarchy; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public class GUIElement : Behaviour
    {
    }

    public class GUITexture : GUIElement
    {
        public Color color { get; set; } = Color.gray;
        public Texture texture { get; set; }
    }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>An orthographic camera: screen, viewport and world points map onto each other by its position and size.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled) ?? cameras.FirstOrDefault(c => c.enabled);
            }
        }

        public static Camera current { get { return main; } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }

        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 1f;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = this.transform.position;
            return new Vector3(c.x + (p.x * 2f - 1f) * this.orthographicSize * this.aspect, c.y + (p.y * 2f - 1f) * this.orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = this.transform.position;
            return new Vector3(((p.x - c.x) / (this.orthographicSize * this.aspect) + 1f) / 2f, ((p.y - c.y) / this.orthographicSize + 1f) / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) { return this.ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
        public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = this.WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
    }

    public class Collider : Behaviour
    {
        public Bounds bounds { get { return new Bounds(this.transform.position, this.transform.lossyScale); } }
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }

    public class BoxCollider2D : Collider
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
    }

    public class ParticleSystem : Component
    {
        private float startedAt = float.NegativeInfinity;

        public float duration { get; set; } = 1f;
        public bool loop { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 1f;
        public float playbackSpeed { get; set; } = 1f;
        public bool isPlaying { get { return this.loop ? this.startedAt > float.NegativeInfinity : Time.time < this.startedAt + this.duration; } }
        public bool isStopped { get { return !this.isPlaying; } }
        public int particleCount { get { return this.isPlaying ? 1 : 0; } }

        public void Play() { this.Play(true); }
        public void Play(bool withChildren) { this.startedAt = Time.time; }
        public void Stop() { this.Stop(true); }
        public void Stop(bool withChildren) { this.startedAt = float.NegativeInfinity; }
        public void Clear() { }
        public void Emit(int count) { this.Play(); }
        public bool IsAlive() { return this.isPlaying; }
        public bool IsAlive(bool withChildren) { return this.isPlaying; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get { return (int)(this.length * this.frequency); } }
        public int frequency { get; set; } = 44100;
    }

    /// <summary>Plays nothing: keeps the clip, volume and play state, and reports a clip as playing for its length.</summary>
    public class AudioSource : Behaviour
    {
        private float startedAt = float.NegativeInfinity;
        private float pausedAt = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;

        public float time
        {
            get { return this.pausedAt >= 0 ? this.pausedAt : this.startedAt == float.NegativeInfinity ? 0f : Time.realtimeSinceStartup - this.startedAt; }
            set { this.startedAt = Time.realtimeSinceStartup - value; }
        }

        public bool isPlaying
        {
            get
            {
                if (this.pausedAt >= 0 || this.startedAt == float.NegativeInfinity || this.clip == null)
                    return false;
                float t = Time.realtimeSinceStartup - this.startedAt;
                return t >= 0 && (this.loop || t < this.clip.length / Mathf.Max(0.01f, Mathf.Abs(this.pitch)));
            }
        }

        public void Play() { this.pausedAt = -1f; this.startedAt = Time.realtimeSinceStartup; }
        public void Play(ulong delay) { this.Play(); }
        public void PlayDelayed(float delay) { this.pausedAt = -1f; this.startedAt = Time.realtimeSinceStartup + delay; }
        public void PlayScheduled(double time) { this.PlayDelayed((float)(time - AudioSettings.dspTime)); }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
        public void Stop() { this.pausedAt = -1f; this.startedAt = float.NegativeInfinity; }
        public void Pause() { if (this.isPlaying) this.pausedAt = this.time; }
        public void UnPause() { if (this.pausedAt >= 0) { this.startedAt = Time.realtimeSinceStartup - this.pausedAt; this.pausedAt = -1f; } }
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.realtimeSinceStartup; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        private readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        public float length { get; set; } = 0.5f;
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        /// <summary>The clip's events in time order.</summary>
        public AnimationEvent[] events { get { return this.eventList.ToArray(); } set { this.eventList.Clear(); this.eventList.AddRange(value.OrderBy(e => e.time)); } }
        public void AddEvent(AnimationEvent e) { this.eventList.Insert(this.eventList.Count(x => x.time <= e.time), e); }
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float normalizedTime { get; set; }
        public float weight { get; set; } = 1f;
        public bool enabled { get; set; }
        public float length { get { return this.clip.length; } }
        public WrapMode wrapMode { get; set; }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// <summary>
    /// Legacy animation: no curves are sampled; a clip counts as playing for its length, and its events
    /// reach the object's scripts as messages once their time has passed.
    /// </summary>
    public class Animation : MonoBehaviour, System.Collections.IEnumerable
    {
        // A copy of the object shares the clips' states, as a prefab's copies share its clip list.
        [SerializeField] private List<AnimationState> states = new List<AnimationState>();
        private AnimationState playing;
        private float startedAt;
        private int nextEvent;
        // The default clip, which a copy keeps as a prefab's copies do.
        [SerializeField] private AnimationClip defaultClip;

        public AnimationClip clip { get { return this.defaultClip; } set { this.defaultClip = value; } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }

        public AnimationState this[string name] { get { return this.GetState(name); } }

        private AnimationState GetState(string name)
        {
            AnimationState s = this.states.FirstOrDefault(x => x.name == name);
            if (s == null && this.clip != null && this.clip.name == name)
                this.states.Add(s = new AnimationState(this.clip, name));
            return s;
        }

        public void AddClip(AnimationClip c, string name)
        {
            this.states.RemoveAll(x => x.name == name);
            this.states.Add(new AnimationState(c, name));
        }

        public void RemoveClip(string name) { this.states.RemoveAll(x => x.name == name); }
        public int GetClipCount() { return this.states.Count; }

        public bool Play() { return this.clip != null && this.Play(this.clip.name); }
        public bool Play(PlayMode mode) { return this.Play(); }
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            AnimationState s = this.GetState(name);
            if (s == null)
                return false;
            this.playing = s;
            this.startedAt = Time.time;
            this.nextEvent = 0;
            return true;
        }

        private void Update()
        {
            // A script that plays another clip on the event stops the rest of this one's events.
            AnimationState state = this.playing;
            if (state == null)
                return;
            AnimationEvent[] events = state.clip.events;
            while (state == this.playing && this.nextEvent < events.Length && events[this.nextEvent].time <= (Time.time - this.startedAt) * Mathf.Abs(state.speed))
            {
                AnimationEvent next = events[this.nextEvent++];
                this.gameObject.SendMessage(next.functionName, next);
            }
        }

        public AnimationState CrossFade(string name, float fadeLength = 0.3f) { this.Play(name); return this.playing; }
        public AnimationState PlayQueued(string name) { this.Play(name); return this.playing; }

        public bool isPlaying
        {
            get
            {
                if (this.playing == null)
                    return false;
                WrapMode w = this.playing.wrapMode != WrapMode.Default ? this.playing.wrapMode : this.wrapMode != WrapMode.Default ? this.wrapMode : this.playing.clip.wrapMode;
                return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || (Time.time - this.startedAt) * Mathf.Abs(this.playing.speed) < this.playing.clip.length;
            }
        }

        public bool IsPlaying(string name) { return this.isPlaying && this.playing.name == name; }
        public void Stop() { this.playing = null; }
        public void Stop(string name) { if (this.IsPlaying(name)) this.playing = null; }
        public void Rewind() { this.startedAt = Time.time; }
        public void Rewind(string name) { this.Rewind(); }
        public void Sample() { }
        public System.Collections.IEnumerator GetEnumerator() { return this.states.GetEnumerator(); }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
    }
}
