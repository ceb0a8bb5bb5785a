// Stand-in for the Unity engine's renderers, animation, particles and audio: components
// that keep the state the code gives them and draw, animate or play nothing. Graphics.Blit copies
// nothing. AnimationCurve evaluates its keys for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool on = true;
        int order;
        Material[] mats = new Material[0];
        bool instanced;

        public bool enabled { get { return on; } set { on = value; } }
        public int sortingOrder { get { return order; } set { order = value; } }
        /// <summary>
        /// Unity gives the world-space box around the rendered mesh or sprite. Here the box is
        /// centred on the transform's position and sized by its lossyScale, with the mesh and the
        /// rotation left out.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        /// <summary>The first shared material; writing it replaces the first slot.</summary>
        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set
            {
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
                instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
        }

        /// <summary>As in Unity, reading material gives this renderer its own copies of its materials.</summary>
        public Material material
        {
            get
            {
                Instance();
                if (mats.Length == 0) { mats = new Material[] { new Material((Shader)null) }; instanced = true; }
                return mats[0];
            }
            set { sharedMaterial = value; instanced = true; }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])mats.Clone(); }
            set { sharedMaterials = value; instanced = true; }
        }

        void Instance()
        {
            if (instanced) return;
            for (int i = 0; i < mats.Length; i++)
                if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
            instanced = true;
        }
    }

    public class SpriteRenderer : Renderer
    {
        Sprite current;
        Color tint = Color.white;
        SpriteMaskInteraction mask;

        public Sprite sprite { get { return current; } set { current = value; } }
        public Color color { get { return tint; } set { tint = value; } }
        public SpriteMaskInteraction maskInteraction { get { return mask; } set { mask = value; } }
        /// <summary>
        /// In Unity this size is used by sliced and tiled draw modes and can be set. Here it is
        /// read-only and always the sprite's rect divided by its pixelsPerUnit, or zero with no
        /// sprite.
        /// </summary>
        public Vector2 size
        {
            get { return current == null ? Vector2.zero : new Vector2(current.rect.width / current.pixelsPerUnit, current.rect.height / current.pixelsPerUnit); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public static class Graphics
    {
        /// <summary>Nothing is drawn, so a blit only checks its arguments.</summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        /// <summary>
        /// Unity renders source into dest through the material's shader. Here the body is empty, so
        /// dest keeps whatever it held before.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    // --- particles ---
    /// <summary>
    /// A particle system that only knows whether it is playing; it emits nothing. Until Play or Stop
    /// is called it plays whenever it is active in the scene, as Unity's does when it plays on awake.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        bool started;     // Play or Stop has been called: `playing` rules from then on
        bool playing;
        bool awakePlay = true;
        float size = 1f, lifetime = 5f, dur = 5f;
        Color col = Color.white;
        bool looping = true;
        float playStart = -1f;

        bool Playing
        {
            get
            {
                if (started) return playing;
                bool on = awakePlay && gameObject != null && gameObject.activeInHierarchy;
                if (on && playStart < 0f) playStart = Time.time;
                return on;
            }
        }

        /// <summary>
        /// In Unity this is the playback position inside the duration, which wraps on a looping
        /// system and can be set. Here it is the time since playing began, with no wrap and no
        /// setter.
        /// </summary>
        public float time { get { return Playing ? Time.time - playStart : 0f; } }

        public float startSize { get { return size; } set { size = value; } }
        public Color startColor { get { return col; } set { col = value; } }
        public bool loop { get { return looping; } set { looping = value; } }
        public float duration { get { return dur; } set { dur = value; } }

        public MainModule main { get { return new MainModule(this); } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            if (!Playing) playStart = Time.time;
            started = true;
            playing = true;
            if (withChildren) foreach (ParticleSystem ps in ChildSystems()) ps.Play(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            started = true;
            playing = false;
            if (withChildren) foreach (ParticleSystem ps in ChildSystems()) ps.Stop(false);
        }

        public void Clear() { }
        public void Clear(bool withChildren) { }

        /// <summary>
        /// Alive while playing: a looping system until stopped, a one-shot one until its duration and
        /// its particles' lifetime have passed.
        /// </summary>
        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            if (AliveSelf()) return true;
            if (withChildren) foreach (ParticleSystem ps in ChildSystems()) if (ps.AliveSelf()) return true;
            return false;
        }

        bool AliveSelf()
        {
            if (!Playing) return false;
            if (looping) return true;
            return Time.time - playStart < dur + lifetime;
        }

        IEnumerable<ParticleSystem> ChildSystems()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(ps, this)) yield return ps;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startSize { get { return new MinMaxCurve(ps.size); } set { ps.size = value.constant; } }
            public MinMaxGradient startColor { get { return new MinMaxGradient(ps.col); } set { ps.col = value.color; } }
            public bool loop { get { return ps.looping; } set { ps.looping = value; } }
            public float duration { get { return ps.dur; } set { ps.dur = value; } }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    // --- animation ---
    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Unity computes a clip's length from its curves and offers no setter. Here it is a plain
        /// settable value that starts at 1.
        /// </summary>
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal AnimationState(string name) { this.name = name; }
        public string name { get; private set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        /// <summary>The clip's length; clips have no data here, so it is 0 unless set.</summary>
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// <summary>
    /// The legacy animation component: it knows which clip is current and plays it for the clip's
    /// length (0 unless set, so a clip ends on the next frame) or for ever when it loops; nothing
    /// moves.
    /// </summary>
    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        string currentClip;
        float playStart;
        string defaultClip;
        WrapMode mode;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip
        {
            // Unity returns the clip that was assigned. Here only its name is kept, so each read
            // makes a new AnimationClip with default length and settings.
            get { return defaultClip == null ? null : new AnimationClip { name = defaultClip }; }
            set { defaultClip = value == null ? null : value.name; }
        }

        public WrapMode wrapMode { get { return mode; } set { mode = value; } }

        public AnimationState this[string name] { get { return State(name); } }

        AnimationState State(string name)
        {
            AnimationState s;
            if (!states.TryGetValue(name, out s)) { s = new AnimationState(name); states[name] = s; }
            return s;
        }

        public bool Play() { return defaultClip != null && Play(defaultClip); }
        /// <summary>
        /// Unity returns false when the component has no clip of that name. Here any name becomes
        /// the current clip and true is returned.
        /// </summary>
        public bool Play(string animation) { currentClip = animation; playStart = Time.time; State(animation).enabled = true; return true; }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public bool Play(PlayMode mode) { return Play(); }
        /// <summary>
        /// Unity blends from the playing clips over the fade length. Here the fade length is
        /// ignored and the clip switches at once.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public bool IsPlaying(string name)
        {
            if (currentClip != name) return false;
            AnimationState st = State(name);
            WrapMode w = st.wrapMode != WrapMode.Default ? st.wrapMode : mode;
            return w == WrapMode.Loop || w == WrapMode.PingPong || Time.time < playStart + st.length;
        }
        public void Stop() { currentClip = null; }
        public void Stop(string name) { if (currentClip == name) currentClip = null; }
        public void Sample() { }
        public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }
    }

    /// <summary>An animator that keeps the bools set on it; it plays no state, so nothing moves.</summary>
    public sealed class Animator : Behaviour
    {
        Dictionary<int, bool> bools = new Dictionary<int, bool>();

        public static int StringToHash(string name)
        {
            // FNV-1a, so that a name always gives the same id.
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        /// <summary>
        /// Unity stores the integer as the parameter's value. Here the value is dropped.
        /// </summary>
        public void SetInteger(int id, int value) { }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    /// <summary>A curve of keys, evaluated as Unity does: a cubic Hermite between neighbouring keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] List<Keyframe> keyList = new List<Keyframe>();

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys)
        {
            foreach (Keyframe k in keys) AddKey(k);
        }

        public Keyframe[] keys
        {
            get { return keyList.ToArray(); }
            set { keyList.Clear(); foreach (Keyframe k in value) AddKey(k); }
        }

        public int length { get { return keyList.Count; } }
        public Keyframe this[int index] { get { return keyList[index]; } }

        /// <summary>Adds a key in time order; returns its index, or -1 if a key at that time exists.</summary>
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < keyList.Count && keyList[i].time < key.time) i++;
            if (i < keyList.Count && keyList[i].time == key.time) return -1;
            keyList.Insert(i, key);
            return i;
        }

        /// <summary>Adds a key whose tangents follow its neighbours (a smooth curve through it).</summary>
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i < 0) return i;
            for (int j = Math.Max(0, i - 1); j <= Math.Min(keyList.Count - 1, i + 1); j++) SmoothTangents(j, 0f);
            return i;
        }

        public void SmoothTangents(int index, float weight)
        {
            Keyframe k = keyList[index];
            float slope;
            if (keyList.Count < 2) slope = 0f;
            else if (index == 0) slope = Slope(keyList[0], keyList[1]);
            else if (index == keyList.Count - 1) slope = Slope(keyList[index - 1], keyList[index]);
            else slope = (Slope(keyList[index - 1], k) + Slope(k, keyList[index + 1])) * 0.5f;
            k.inTangent = slope;
            k.outTangent = slope;
            keyList[index] = k;
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt == 0f ? 0f : (b.value - a.value) / dt;
        }

        public float Evaluate(float time)
        {
            int n = keyList.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= keyList[0].time) return keyList[0].value;
            if (time >= keyList[n - 1].time) return keyList[n - 1].value;
            int i = 1;
            while (keyList[i].time < time) i++;
            Keyframe a = keyList[i - 1], b = keyList[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }
    }

    // --- audio ---
    /// <summary>An audio source that keeps its clip and settings; nothing is heard.</summary>
    public sealed class AudioSource : Behaviour
    {
        AudioClip current;
        float vol = 1f;
        bool loopFlag, muted;

        public AudioClip clip { get { return current; } set { current = value; } }
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        public bool loop { get { return loopFlag; } set { loopFlag = value; } }
        public bool mute { get { return muted; } set { muted = value; } }

        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
