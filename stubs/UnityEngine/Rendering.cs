// Stand-in for the Unity engine's rendering side (UnityEngine.Camera, Screen, Renderer, SpriteRenderer,
// LineRenderer, Material, Shader, Texture, Texture2D, RenderTexture, ImageConversion, Gizmos, Graphics,
// ParticleSystem; UnityEngine.Playables; UnityEngine.Rendering). Nothing is
// drawn: these keep the values set on them. Engine.ScreenText shows what would be seen.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first active, enabled camera tagged "MainCamera".</summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = 16f / 9;
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Unity renders the camera's view into its targetTexture here; this stub's Render does
        /// nothing, so that texture gets no pixels.
        /// </summary>
        public void Render() { }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1280 by 720 in this stub, whereas Unity's Screen.width and height
        /// report the current window or display size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public class Renderer : Behaviour
    {
        Material mat;
        bool own;
        /// <summary>This renderer's own copy of its material (made on first use, as Unity does).</summary>
        public Material material
        {
            get { if (!own) { mat = mat == null ? new Material() : new Material(mat); own = true; } return mat; }
            set { mat = value; own = true; }
        }
        public int sortingOrder { get; set; }
        internal override void OnCopied() => own = false;
        internal float MaterialAlpha() => own && mat != null ? mat.Alpha() : 1;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1;
        public float endWidth { get; set; } = 1;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public Vector3 GetPosition(int index) => points[index];
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    /// <summary>Keeps its named colours and floats ("_Color" is also color).</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Shader shader) { name = shader?.name ?? ""; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetFloat(int nameID, float value) => floats[Shader.names[nameID]] = value;
        internal float Alpha() => GetColor("_Color").a * (floats.TryGetValue("_alpha", out var a) ? a : 1);
    }

    public class Shader : Object
    {
        internal static readonly List<string> names = new List<string>();
        public Shader(string name) { this.name = name; }
        /// <summary>A shader the host registered as Engine.RegisterAsset("Shaders/" + name, shader).</summary>
        public static Shader Find(string name) => Resources.Load("Shaders/" + name) as Shader;
        public static int PropertyToID(string name)
        {
            int i = names.IndexOf(name);
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public int depth { get; set; }
        public static RenderTexture active { get; set; }
    }

    public enum TextureFormat { ARGB32 = 5 }

    /// <summary>Keeps RGBA pixels, blank (all zero); nothing is rendered into them.</summary>
    public class Texture2D : Texture
    {
        internal byte[] rgba;
        public Texture2D(int width, int height) { this.width = width; this.height = height; rgba = new byte[width * height * 4]; }
        /// <summary>
        /// This stub ignores the format and mipChain arguments and always keeps four bytes per
        /// pixel, unlike Unity, which lays the texture out in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        /// <summary>
        /// In Unity this copies pixels from the active render target into the texture; here it is
        /// empty, so the bytes stay zero and EncodeToPNG writes a blank image.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply() { }
    }

    public static class ImageConversion
    {
        /// <summary>A real PNG (8-bit RGBA, no filter) of the texture's pixels.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var hdr = new byte[13];
            Be(hdr, 0, (uint)tex.width); Be(hdr, 4, (uint)tex.height); hdr[8] = 8; hdr[9] = 6;
            Chunk(png, "IHDR", hdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true))
                for (int y = 0; y < tex.height; y++)
                {
                    zs.WriteByte(0);
                    zs.Write(tex.rgba, (tex.height - 1 - y) * tex.width * 4, tex.width * 4); // rows are stored bottom-up
                }
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void Be(byte[] b, int i, uint v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            Be(b, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Be(b, 8 + data.Length, ~crc);
            s.Write(b);
        }
    }

    public static class Gizmos
    {
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Unity draws source into dest through the material's shader; this stub's Blit does
        /// nothing.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public class ParticleSystem : Component
    {
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        /// <summary>
        /// Emit, Stop and Simulate are empty in this stub, so no particles ever exist, while Unity
        /// spawns, stops or advances them.
        /// </summary>
        public void Emit(int count) { }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }
}

namespace UnityEngine.Playables
{
    public interface IPlayable { }

    /// <summary>There is no playable graph: setting a time has nothing to move.</summary>
    public struct Playable : IPlayable { }

    public static class PlayableExtensions
    {
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { }
}
