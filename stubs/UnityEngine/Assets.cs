// Stand-in for the Unity engine's assets: Texture, Texture2D, RenderTexture, Sprite, Material,
// Shader, TextAsset, AudioClip, Font and ScriptableObject. Art is blank: a texture has a size
// and no pixels, a material keeps the values that the code reads back, a text asset holds its
// file's text.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4, ARGB4444 = 5 }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public class Texture : Object
    {
        internal int w, h;

        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>A texture with a size and no pixels.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { w = width; h = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        /// <summary>
        /// The format argument is dropped; this stub keeps no format for a render texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }

        public int depth { get; set; }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Create allocates nothing and always reports success, and Release frees nothing; in Unity
        /// these create and free the texture on the graphics device.
        /// </summary>
        public bool Create() { return true; }
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;
        Rect spriteRect;
        Vector2 spritePivot;
        float ppu = 100f;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.tex = texture;
            s.spriteRect = rect;
            s.spritePivot = pivot;
            s.ppu = pixelsPerUnit;
            if (texture != null) s.name = texture.name;
            return s;
        }

        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return spriteRect; } }
        public Vector2 pivot { get { return new Vector2(spritePivot.x * spriteRect.width, spritePivot.y * spriteRect.height); } }
        public float pixelsPerUnit { get { return ppu; } }
        /// <summary>A placeholder sprite is its own texture, never packed into an atlas.</summary>
        public bool packed { get { return false; } }
        public Vector4 border { get { return Vector4.zero; } }
        /// <summary>
        /// The bounds are always centred on the origin here, whatever the pivot; in Unity the
        /// centre moves with the pivot, so a bottom-left pivot puts it at half the size.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(spriteRect.width / ppu, spriteRect.height / ppu, 0f)); } }
    }

    public sealed class Shader : Object
    {
        Shader(string name) { this.name = name; }

        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            // Any name gives a shader, made and cached on first use, so the same name always gives
            // the same object; Unity's Shader.Find gives null for a shader it does not have.
            if (!known.TryGetValue(name, out s)) { s = new Shader(name); known[name] = s; }
            return s;
        }

        /// <summary>
        /// Always 2000, the geometry queue, for every shader; in Unity each shader reports its own
        /// queue.
        /// </summary>
        public int renderQueue { get { return 2000; } }
    }

    /// <summary>A material keeps its floats, colours, vectors and textures and hands them back; nothing is drawn.</summary>
    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        internal Material() { }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInt(string name, int value) { floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }

        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) { Vector4 v; return vectors.TryGetValue(name, out v) ? v : Vector4.zero; }

        // Matrices, texture offsets and scales are read by shaders alone: nothing keeps them.
        public void SetMatrix(string name, Matrix4x4 value) { }

        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }

        public void SetTextureOffset(string name, Vector2 value) { }
        public void SetTextureScale(string name, Vector2 value) { }
    }

    /// <summary>A text file under Resources: its text and its bytes.</summary>
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        /// <summary>
        /// Always 16 in this stub, whatever font it is; Unity reports the font's own size.
        /// </summary>
        public int fontSize { get { return 16; } }
    }

    /// <summary>A data asset that lives outside the scene; it gets Awake/OnEnable when created.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.SendLifecycle("Awake");
            so.SendLifecycle("OnEnable");
            return so;
        }

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(className);
                if (t != null) return CreateInstance(t);
            }
            return null;
        }

        internal void SendLifecycle(string message)
        {
            System.Reflection.MethodInfo m = GetType().GetMethod(message, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            try { m.Invoke(this, null); }
            catch (System.Reflection.TargetInvocationException ex) { EngineHost.Report(ex.InnerException ?? ex); }
        }
    }
}
