// Stand-in for Unity's rendering, audio, physics, particle and animation components: placeholders that keep the values set on them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }


    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Material() { }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        private Material materialValue;
        public bool enabled { get; set; } = true;
        public Material material { get { return this.materialValue ?? (this.materialValue = new Material()); } set { this.materialValue = value; } }
        /// <summary>
        /// sharedMaterial and material are one object in this stub, while in Unity reading material
        /// gives the renderer its own copy of the shared material.
        /// </summary>
        public Material sharedMaterial { get { return this.material; } set { this.material = value; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class GUIElement : Behaviour
    {
    }

    public class GUITexture : GUIElement
    {
        public Color color { get; set; } = Color.gray;
    }

    public class GUIText : GUIElement
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>An orthographic camera: screen, viewport and world points map onto each other by its position and size.</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                Camera[] cameras = FindObjectsOfType<Camera>();
                // If no enabled camera is tagged MainCamera, this falls back to any enabled
                // camera, while Unity's Camera.main then returns null.
                return cameras.FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled) ?? cameras.FirstOrDefault(c => c.enabled);
            }
        }

        public float aspect { get { return Screen.width / (float)Screen.height; } }
        public float orthographicSize { get; set; } = 1f;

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
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;

        /// <summary>
        /// Play and Stop are empty, so no particles are emitted, unlike Unity.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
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
        public bool playOnAwake { get; set; } = true;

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
        public void PlayDelayed(float delay) { this.pausedAt = -1f; this.startedAt = Time.realtimeSinceStartup + delay; }
        public void Stop() { this.pausedAt = -1f; this.startedAt = float.NegativeInfinity; }
        public void Pause() { if (this.isPlaying) this.pausedAt = this.time; }
        public void UnPause() { if (this.pausedAt >= 0) { this.startedAt = Time.realtimeSinceStartup - this.pausedAt; this.pausedAt = -1f; } }
    }

    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public Object objectReferenceParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        private readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        public float length { get; set; } = 0.5f;
        public WrapMode wrapMode { get; set; }
        /// <summary>The clip's events in time order.</summary>
        public AnimationEvent[] events { get { return this.eventList.ToArray(); } set { this.eventList.Clear(); this.eventList.AddRange(value.OrderBy(e => e.time)); } }
        public void AddEvent(AnimationEvent e) { this.eventList.Insert(this.eventList.Count(x => x.time <= e.time), e); }
    }

    public class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }
        public AnimationClip clip { get; private set; }
        public string name { get; private set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return this.clip.length; } }
        public WrapMode wrapMode { get; set; }
    }

    public enum PlayMode { StopSameLayer = 0 }

    /// <summary>
    /// Legacy animation: no curves are sampled; a clip counts as playing for its length, and its events
    /// reach the object's scripts as messages once their time has passed.
    /// </summary>
    public class Animation : MonoBehaviour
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


        public bool Play() { return this.clip != null && this.Play(this.clip.name); }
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
        /// <summary>
        /// This samples nothing, while Unity applies the current animation state's pose to the
        /// object.
        /// </summary>
        public void Sample() { }
    }
}
