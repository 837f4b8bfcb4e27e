// Stand-in for the Unity engine: assets as plain objects (textures, materials, shaders, fonts, text), Camera, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// The format and mipChain arguments are ignored in this stub, while Unity creates the
        /// texture with that pixel format and, when asked, a mip chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>Reads the size from a PNG or JPEG header; the pixels themselves are not kept.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) return false;
                    int marker = data[i + 1], len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; return true; }
                    i += 2 + len;
                }
            }
            return false;
        }
        /// <summary>
        /// Does nothing in this stub, whereas Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }
    public class RenderTexture : Texture
    {
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
        /// <summary>
        /// Frees nothing in this stub, while Unity releases the texture's GPU memory.
        /// </summary>
        public void Release() { }
        public static RenderTexture active { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();
        static readonly HashSet<string> s_keywords = new HashSet<string>();
        /// <summary>
        /// Find caches one placeholder per name here, so an unknown name gives a new shader, unlike
        /// Unity, where Find returns null for a shader it cannot find.
        /// </summary>
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        /// <summary>Every shader name resolves, to one placeholder per name.</summary>
        public static Shader Find(string name) => string.IsNullOrEmpty(name) ? null : s_shaders.TryGetValue(name, out var s) && s ? s : s_shaders[name] = new Shader { name = name };
        public static void SetGlobalFloat(string name, float v) => s_globals[name] = v;
        public static void SetGlobalColor(string name, Color v) => s_globals[name] = v;
        public static void SetGlobalVector(string name, Vector4 v) => s_globals[name] = v;
        public static float GetGlobalFloat(string name) => s_globals.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public static Color GetGlobalColor(string name) => s_globals.TryGetValue(name, out var v) && v is Color c ? c : default;
        public static Vector4 GetGlobalVector(string name) => s_globals.TryGetValue(name, out var v) && v is Vector4 c ? c : default;
        public static void EnableKeyword(string keyword) => s_keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => s_keywords.Remove(keyword);
        public static bool IsKeywordEnabled(string keyword) => s_keywords.Contains(keyword);
        internal static void Clear() { s_globals.Clear(); s_keywords.Clear(); s_shaders.Clear(); }
        internal static IEnumerable<KeyValuePair<string, object>> Globals => s_globals;
        internal static IEnumerable<string> Keywords => s_keywords;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Material(Material source) { shader = source.shader; name = source.name; m_props = new Dictionary<string, object>(source.m_props); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetFloat(string n, float v) => m_props[n] = v;
        public float GetFloat(string n) => m_props.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetColor(string n, Color v) => m_props[n] = v;
        public Color GetColor(string n) => m_props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetTexture(string n, Texture v) => m_props[n] = v;
        public Texture GetTexture(string n) => m_props.TryGetValue(n, out var v) ? v as Texture : null;
    }

    public class Sprite : Object { public Texture2D texture { get; set; } public Rect rect { get; set; } }
    public class AudioClip : Object { public float length { get; set; } }
    public class AnimationClip : Object { public float length { get; set; } }
    public class Mesh : Object { }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public byte[] bytes => m_bytes;
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public struct CharacterInfo
    {
        public int index, size, advance, minX, maxX, minY, maxY;
        public FontStyle style;
    }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    /// <summary>A font with a glyph for every printable character, sized as a monospaced font.</summary>
    public class Font : Object
    {
        public int fontSize { get; set; } = 24;
        public Font() { }
        public Font(string name) { this.name = name; }
        /// <summary>
        /// Adds nothing to any texture in this stub, while Unity renders the requested glyphs into
        /// the font texture.
        /// </summary>
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
        public bool HasCharacter(char c) => !char.IsControl(c) && !char.IsSurrogate(c);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal)
        {
            info = default;
            if (!HasCharacter(ch)) return false;
            int s = size > 0 ? size : fontSize, w = ch < 0x2E80 ? s / 2 : s;
            info = new CharacterInfo { index = ch, size = s, advance = w, minX = 0, maxX = w, minY = -s / 5, maxY = s * 4 / 5, style = style };
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        [field: SerializeField] public bool orthographic { get; set; }
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;
        [field: SerializeField] public float depth { get; set; }
        [field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;
        [field: SerializeField] public float farClipPlane { get; set; } = 1000f;
        public Ray ScreenPointToRay(Vector3 position) => CameraProjection.ScreenRay(this, position);
        public Vector3 WorldToScreenPoint(Vector3 position) => CameraProjection.WorldToScreen(this, position);
        public Vector3 ScreenToWorldPoint(Vector3 position) => CameraProjection.ScreenToWorld(this, position);
        /// <summary>The first enabled camera tagged MainCamera in the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (var r in Engine.Roots)
                    foreach (var c in r.GetComponentsInChildren<Camera>())
                        if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
    }

    public sealed class ResourceRequest : AsyncOperation { internal Object m_asset; public Object asset => m_asset; }

    /// <summary>Reads views (JSON) and text from the resources folder; art loads as blank placeholders.</summary>
    public static class Resources
    {
        static string Norm(string path) => (path ?? "").Replace('\\', '/').TrimStart('/');
        internal static string FindFile(string path, params string[] exts)
        {
            foreach (var e in exts)
            {
                var f = Path.Combine(Engine.Settings.resourcesFolder, Norm(path) + e);
                if (File.Exists(f)) return f;
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            path = Norm(path);
            // When nothing is found, this stub logs a warning before returning null, while Unity
            // returns null without logging.
            if (type == typeof(Object))
            {
                if (FindFile(path, ".json") != null) type = typeof(GameObject);
                else if (FindFile(path, ".txt", ".bytes") != null) type = typeof(TextAsset);
                else { Debug.LogWarning("Resources.Load: nothing at " + path); return null; }
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = Prefabs.Load(path);
                if (go == null) { Debug.LogWarning("Resources.Load: no view at " + path); return null; }
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (type == typeof(TextAsset))
            {
                var f = FindFile(path, ".txt", ".bytes", ".json");
                if (f == null) { Debug.LogWarning("Resources.Load: no text at " + path); return null; }
                return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            // Art types always produce a placeholder here, even when no file exists at the path,
            // unlike Unity, which returns null for a missing asset.
            if (type.IsAbstract) type = typeof(Texture2D);
            return Placeholder(type, path);
        }
        internal static Object Placeholder(Type type, string path)
        {
            Object o = type == typeof(Material) ? new Material(Shader.Find("Standard")) : type == typeof(Shader) ? Shader.Find(path) : (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return o;
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded synchronously before the request is returned, and only isDone is
            // held back until Complete runs through Web.Later, while Unity loads in the
            // background.
            var r = new ResourceRequest { m_asset = Load(path, type) };
            Web.Later(r.Complete);
            return r;
        }
    }
}
