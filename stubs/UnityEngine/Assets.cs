// Stand-in for the Unity engine: resources, sound and the rendering stand-ins (nothing is drawn; textures
// know their size, and a PNG of that size can be written and read back).
using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));

        // A prefab from the host's builder, a TextAsset from Resources/<path>.xml, an AudioClip from Resources/<path>.wav.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object found = null;
            if (Host.prefabs.TryGetValue(path, out var build)) found = new Prefab(build);
            else if (File.Exists(file + ".xml")) found = new TextAsset { text = File.ReadAllText(file + ".xml") };
            else if (File.Exists(file + ".wav")) found = new AudioClip(File.ReadAllBytes(file + ".wav"));
            if (found == null || !systemTypeInstance.IsInstanceOfType(found)) return null;
            found.name = Path.GetFileName(path);
            return found;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        // The length of a PCM wave: its data's size over its bytes a second.
        internal AudioClip(byte[] wave) { length = (wave.Length - 44) / (float)BitConverter.ToInt32(wave, 28); }
        public float length { get; }
    }

    public class AudioSource : Component
    {
        bool playing;
        double startedAt;

        public AudioClip clip;
        public bool loop;
        public bool mute;

        // A looping source plays until Stop; any other until its clip's length has passed.
        public bool isPlaying => playing && clip != null && (loop || Host.time - startedAt < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Host.time;
        }

        public void Stop() => playing = false;
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    public class Texture2D : Object
    {
        static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        // Nothing was drawn to read.
        public void ReadPixels(Rect source, int destX, int destY) { }

        // Reads the size of a PNG image.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(signature)) return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        // A PNG of the texture's size, its pixels black.
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(signature);
            var header = new List<byte>();
            header.AddRange(BigEndian(width));
            header.AddRange(BigEndian(height));
            header.AddRange(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal)) zlib.Write(new byte[(width * 3 + 1) * height]);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = type.Select(c => (byte)c).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            png.Write(BigEndian((int)~crc));
        }

        static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        static int BigEndian(byte[] data, int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
    }

    public class RenderTexture : Object
    {
        public RenderTexture(int width, int height, int depth) { }
        public static RenderTexture active { get; set; }
    }

    public class Camera : Component
    {
        public static Camera main => (Camera)FindObjectOfType(typeof(Camera));

        public RenderTexture targetTexture { get; set; }

        // Draws nothing.
        public void Render() { }

        public Ray ScreenPointToRay(Vector2 position) => new Ray();
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }

    public static class Physics
    {
        // Nothing is drawn, so nothing is hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    // Alive for a second after its object was enabled.
    public class ParticleSystem : MonoBehaviour
    {
        double enabledAt;
        void OnEnable() => enabledAt = Host.time;
        public bool IsAlive(bool withChildren) => Host.time - enabledAt < 1.0;
    }

    // Reads file:// URLs and files; any other address fails, as there is no network.
    public class WWW
    {
        readonly string url;
        readonly byte[] bytes;

        public string error { get; }

        public WWW(string url)
        {
            this.url = url;
            try { bytes = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url); }
            catch (Exception e) { error = e.Message; }
        }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2, TextureFormat.RGB24, false) { name = Path.GetFileName(url) };
                texture.LoadImage(bytes);
                return texture;
            }
        }
    }
}
