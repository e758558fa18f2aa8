// Stands in for the Unity engine (4.x API): lights, sky, materials, line renderers, audio (each
// play is printed, as a speaker would sound), textures and WWW (real downloads over http, and file://).
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Light : Component
    {
        public float intensity = 1;
    }

    public class Skybox : Component
    {
        public Material material;
    }

    public class Shader : Object
    {
        static readonly string[] builtIn = { "Diffuse", "Particles/Additive", "Skybox/6 Sided", "Sprites/Default" };
        public static Shader Find(string name) => builtIn.Contains(name) ? new Shader { name = name } : null;
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Material(Shader shader) => name = shader?.name;
    }

    public static class Resources
    {
        /// <summary>No assets ship, so nothing is found.</summary>
        public static Object Load(string path) => null;
    }

    public class LineRenderer : Component
    {
        public Material material = new Material(Shader.Find("Sprites/Default"));
        public Color startColor, endColor;
        public float startWidth, endWidth;
        public Vector3[] positions = new Vector3[0];
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class AudioClip : Object
    {
        public float length;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        float playingUntil;
        /// <summary>
        /// The loop field is never read. Here isPlaying turns false once the clip's length has
        /// passed, even on a looping source, unlike Unity, where a looping source keeps playing
        /// until it is stopped.
        /// </summary>
        public bool isPlaying => Time.time < playingUntil;
        public void Play() { if (clip) Sound(clip, volume); }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Sound(clip, volume * volumeScale);
        void Sound(AudioClip c, float v)
        {
            playingUntil = Time.time + c.length;
            Console.WriteLine($"[sound] {name}: {c.name} ({c.length:0.#} s) at volume {v:0.##}");
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> download;

        public WWW(string url) => download = url.StartsWith("file://")
            ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath))
            : http.GetByteArrayAsync(url);

        internal void Wait() { try { download.Wait(); } catch (AggregateException) { } }
        public bool isDone => download.IsCompleted;
        public string error => download.IsFaulted ? download.Exception.InnerException.Message : null;
        public byte[] bytes => download.IsCompletedSuccessfully ? download.Result : null;
        public string data => bytes == null ? null : Encoding.UTF8.GetString(bytes);

        /// <summary>Takes the size from the PNG header; the pixels are not kept.</summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            var b = bytes;
            if (b == null || b.Length < 24) return;
            texture.width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
            texture.height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
        }
    }
}
