// Stand-in for Unity's Resources, TextAsset and textures. Text assets are the files under the
// app's Resources folder; prefabs and art are not written: a prefab (under UIPrefab/) is a
// placeholder GameObject (carrying the app's script of the same name), a texture or sprite is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text)
        {
            data = System.Text.Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    /// <summary>An image: its size and its pixels.</summary>
    public class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        /// <summary>
        /// The format and mipChain arguments are dropped: every texture here keeps one Color32 per
        /// pixel and no mipmaps. Unity stores the data in the format asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            Resize(width, height);
        }

        void Resize(int w, int h)
        {
            base.width = w;
            base.height = h;
            pixels = new Color32[Math.Max(0, w * h)];
        }

        /// <summary>
        /// SetPixel and GetPixel index the array as y * width + x with no bounds check. So an x
        /// past the width lands in the next row, and an index off the array throws. Unity's
        /// GetPixel instead clamps or repeats such coordinates according to the texture's wrap
        /// mode.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[y * width + x];
        }

        public void SetPixels32(Color32[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < Math.Min(colors.Length, pixels.Length); i++)
            {
                pixels[i] = colors[i];
            }
        }

        public Color[] GetPixels()
        {
            return pixels.Select(p => (Color)p).ToArray();
        }

        /// <summary>
        /// Uploads nothing. Unity copies the pixels set since the last Apply to the graphics card,
        /// but here the array that GetPixel reads is already the only copy.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>Takes the size of PNG or JPEG data; the pixels stay blank (nothing is drawn here).</summary>
        public bool LoadImage(byte[] data)
        {
            if (ImageSize(data, out int w, out int h))
            {
                Resize(w, h);
                return true;
            }
            Resize(8, 8);
            return false;
        }

        /// <summary>Reads the width and height from a PNG header or a JPEG frame marker.</summary>
        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null)
            {
                return false;
            }
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF)
                    {
                        return false;
                    }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Type[] scripts;

        /// <summary>The app's Resources folder, copied beside the program.</summary>
        internal static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        internal static void Clear()
        {
            prefabs.Clear();
        }

        static string FileFor(string path)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string stem = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem);
        }

        /// <summary>The app's script whose class has this name, if any.</summary>
        static Type ScriptNamed(string name)
        {
            if (scripts == null)
            {
                List<Type> list = new List<Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    try
                    {
                        list.AddRange(a.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract));
                    }
                    catch (ReflectionTypeLoadException)
                    {
                    }
                }
                scripts = list.ToArray();
            }
            return scripts.FirstOrDefault(t => t.Name == name && t.Assembly != typeof(Resources).Assembly)
                ?? scripts.FirstOrDefault(t => t.Name == name);
        }

        /// <summary>
        /// The placeholder prefab for a path: one per path, out of the scene, carrying the app's
        /// script of its name or of its name after "UI" (BillItem's UIBillItem). The app's prefabs
        /// are in its UIPrefab folder (every window and row it loads is there); a path elsewhere
        /// names no prefab and loads null, as in Unity.
        /// </summary>
        static GameObject Prefab(string path)
        {
            if (!path.StartsWith("UIPrefab/", StringComparison.Ordinal))
            {
                return null;
            }
            if (!prefabs.TryGetValue(path, out GameObject go) || go.destroyed)
            {
                string name = Path.GetFileName(path);
                go = new GameObject(name, true);
                go.placeholder = true;
                Type script = ScriptNamed(name) ?? ScriptNamed("UI" + name);
                if (script != null)
                {
                    go.AddComponent(script);
                }
                prefabs[path] = go;
            }
            return go;
        }

        public static Object Load(string path)
        {
            string file = FileFor(path);
            if (file != null)
            {
                return LoadFile(file, typeof(Object));
            }
            return Prefab(path);
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject))
            {
                return Prefab(path);
            }
            if (typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite))
            {
                string img = FileFor(path);
                // A texture or sprite with no file at the path comes back blank instead of null.
                // Unity's Resources.Load gives null when nothing is at the path.
                return img != null ? LoadFile(img, type) : Blank(type, path);
            }
            string file = FileFor(path);
            if (file == null)
            {
                if (type == typeof(Object))
                {
                    return Prefab(path);
                }
                if (typeof(TextAsset).IsAssignableFrom(type))
                {
                    return null;
                }
                // Any other type with no file likewise gives a new blank instance named after the
                // path, or null when the type cannot be built that way. Unity gives null instead.
                return Blank(type, path);
            }
            return LoadFile(file, type);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        static Object Blank(Type type, string path)
        {
            if (type == typeof(Sprite))
            {
                return new Sprite { name = Path.GetFileName(path) };
            }
            if (typeof(Texture).IsAssignableFrom(type) && type.IsAssignableFrom(typeof(Texture2D)))
            {
                return new Texture2D(8, 8) { name = Path.GetFileName(path) };
            }
            try
            {
                Object o = (Object)Activator.CreateInstance(type, true);
                o.name = Path.GetFileName(path);
                return o;
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }

        static Object LoadFile(string file, Type type)
        {
            byte[] bytes = File.ReadAllBytes(file);
            if ((typeof(Texture).IsAssignableFrom(type) || type == typeof(Object)) && Texture2D.ImageSize(bytes, out _, out _))
            {
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(bytes);
                tex.name = Path.GetFileNameWithoutExtension(file);
                return tex;
            }
            return new TextAsset(bytes) { name = Path.GetFileNameWithoutExtension(file) };
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Frees nothing, since nothing here is held for drawing. Unity unloads the assets that
            // nothing references any more.
            return new AsyncOperation();
        }
    }
}
