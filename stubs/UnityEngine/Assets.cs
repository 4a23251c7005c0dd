// Stand-in for Unity's assets and rendering components: textures (kept pixels, JPEG through
// StbImageWriteSharp), sprites, materials (keep what is set on them), meshes, renderers,
// shaders, audio clips and sources (nothing is heard), animation curves, particles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>A blank placeholder texture with a name, as missing art is.</summary>
        public static Texture2D Blank(string name, int size = 4)
        {
            var t = new Texture2D(size, size) { name = name };
            for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = Color.white;
            return t;
        }

        /// <summary>
        /// Coordinates outside the texture are always clamped to the edge in this stub, whereas
        /// Unity clamps or repeats them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        /// <summary>
        /// Both Apply overloads do nothing in this stub, while Unity uploads the changed pixels to
        /// the GPU with them.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// makeNoLongerReadable is ignored here, so the pixels stay readable. In Unity the CPU copy
        /// is freed, and later GetPixel calls fail.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        /// <summary>Copies from the screen, which the plain renderer keeps blank (black).</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        public byte[] EncodeToJPG(int quality = 75)
        {
            var data = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 3;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b;
                }
            using (var ms = new System.IO.MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
                return ms.ToArray();
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>A blank placeholder sprite with a name, as missing art is.</summary>
        public static Sprite Blank(string name)
        {
            var t = Texture2D.Blank(name);
            return new Sprite { name = name, texture = t, rect = new Rect(0, 0, t.width, t.height) };
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;
        public readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        public readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();

        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Only the name, shader, textures and colours are copied, so offsets, scales and matrices
        /// start empty and read back as their defaults. Unity copies every property of the source
        /// material.
        /// </summary>
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.textures) textures[kv.Key] = kv.Value; foreach (var kv in source.colors) colors[kv.Key] = kv.Value; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { scales["_MainTex"] = value; } }

        public void SetTexture(string n, Texture t) { textures[n] = t; }
        public Texture GetTexture(string n) { return textures.TryGetValue(n, out var t) ? t : null; }
        public void SetColor(string n, Color c) { colors[n] = c; }
        public Color GetColor(string n) { return colors.TryGetValue(n, out var c) ? c : Color.white; }
        public void SetTextureOffset(string n, Vector2 v) { offsets[n] = v; }
        public Vector2 GetTextureOffset(string n) { return offsets.TryGetValue(n, out var v) ? v : Vector2.zero; }
        public Vector2 GetTextureScale(string n) { return scales.TryGetValue(n, out var v) ? v : new Vector2(1, 1); }
        public void SetMatrix(string n, Matrix4x4 m) { matrices[n] = m; }
        public Matrix4x4 GetMatrix(string n) { return matrices.TryGetValue(n, out var m) ? m : Matrix4x4.identity; }
    }

    public class Mesh : Object
    {
        public Vector2[] uv = new Vector2[4];

        internal Mesh Copy() { return new Mesh { name = name, uv = (Vector2[])uv.Clone() }; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool owned;

        /// <summary>The filter's own copy of its mesh, made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (!owned) { sharedMesh = sharedMesh == null ? new Mesh() : sharedMesh.Copy(); owned = true; }
                return sharedMesh;
            }
            set { sharedMesh = value; owned = true; }
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public bool enabled = true;
        public int sortingOrder;
        /// <summary>
        /// material gives back the shared material itself in this stub. Unity instead hands the
        /// renderer its own copy the first time material is read.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class AudioClip : Object
    {
        public float length;

        /// <summary>A blank placeholder clip with a name and a length, as missing sound is.</summary>
        public static AudioClip Blank(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float pitch = 1f, volume = 1f, spatialBlend;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// isPlaying stays true until Stop, because no clip ever ends here. In Unity it turns false
        /// when a clip that doesn't loop finishes.
        /// </summary>
        public void Play() { playing = clip != null; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) Host.Print("Sound: " + c.name); }
        public void Stop() { playing = false; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>Evaluated linearly between its keys.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0) return t;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    float span = keys[i].time - keys[i - 1].time;
                    float k = span <= 0 ? 1 : (t - keys[i - 1].time) / span;
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * k;
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class ParticleSystem : Component
    {
        public float time;
        public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class ReflectionProbe : Behaviour { }
}
