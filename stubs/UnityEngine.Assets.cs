// Stand-in for the Unity engine (UnityEngine): Resources, text assets, textures, sprites, materials and WWW file reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static string folder;

        public static string Folder
        {
            get { return folder ?? (folder = FindFolder()); }
            set { folder = value; }
        }

        static string FindFolder()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(p))
                    {
                        return p;
                    }
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
        }

        public static void Register(string path, Object asset) => assets[path] = asset;

        internal static void Clear() => assets.Clear();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object a) && a)
            {
                return As(a, type);
            }
            string name = Path.GetFileName(path);
            Object made = null;
            if (type == typeof(TextAsset))
            {
                string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").OrderBy(f => f).FirstOrDefault() : null;
                if (file != null)
                {
                    made = new TextAsset(File.ReadAllBytes(file)) { name = name };
                }
            }
            else if (type == typeof(AudioClip))
            {
                // Always gives a one-second placeholder clip whether or not a file exists, where
                // Unity returns null for a missing resource.
                made = AudioClip.Create(path, 44100, 1, 44100, false);
            }
            else if (type == typeof(Sprite))
            {
                // Sprites and textures are always fresh 100x100 white images here, even with no
                // file behind the path, where Unity returns null for a missing resource.
                made = Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                made = new Texture2D(100, 100) { name = name };
            }
            if (made != null)
            {
                assets[path] = made;
            }
            return made;
        }

        // A prefab stands for its components too.
        static Object As(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            return asset is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };

        /// <summary>
        /// Only assets already registered or loaded are matched, and an empty path matches them
        /// all, whereas Unity scans the Resources folder itself.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            return assets.Where(p => (p.Key == path || p.Key.StartsWith(prefix) || path == "") && p.Value)
                .Select(p => (T)As(p.Value, typeof(T))).Where(x => x != null).ToArray();
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        byte[] data;

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
        public override string ToString() => text;
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum FilterMode
    {
        Bilinear
    }

    public enum SpriteMeshType
    {
    }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        int w;
        int h;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        void Resize(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Color.white;
            }
        }

        public int width => w;

        public int height => h;

        /// <summary>
        /// Only the width and height are read from a PNG header and the pixels stay white; Unity
        /// decodes the whole image and also accepts JPG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];

        /// <summary>
        /// Out-of-range coordinates are always clamped here, whereas Unity repeats them when
        /// wrapMode is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, w - 1);
            y = Mathf.Clamp(y, 0, h - 1);
            return pixels[y * w + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h)
            {
                pixels[y * w + x] = color;
            }
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name yields a shader here, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();

        /// <summary>
        /// The shader is ignored, so unset colors read white and unset floats read 0 rather than
        /// the shader's defaults.
        /// </summary>
        public Material(Shader shader)
        {
        }

        public Color GetColor(string name) => props.TryGetValue(name, out object v) ? (Color)v : Color.white;
        public void SetColor(string name, Color value) => props[name] = value;
        public float GetFloat(string name) => props.TryGetValue(name, out object v) ? (float)v : 0;
        public void SetFloat(string name, float value) => props[name] = value;
    }

    public class WWW : CustomYieldInstruction
    {
        byte[] data;

        /// <summary>
        /// Only local files are read, synchronously in the constructor, so the request is done at
        /// once; Unity's WWW also fetches over the network.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
            }
            else
            {
                error = "Couldn't open file " + path;
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public override bool keepWaiting => false;
        public byte[] bytes => data ?? new byte[0];

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(url) };
                t.LoadImage(bytes);
                return t;
            }
        }

        public Texture2D textureNonReadable => texture;

        public void Dispose()
        {
        }
    }
}
