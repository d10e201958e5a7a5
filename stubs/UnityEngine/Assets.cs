// Stand-in for the Unity engine (a host that is not rebuilt): assets. Nothing is drawn or played;
// missing art is a blank placeholder. An asset bundle file is read as a zip archive whose entry
// names are the asset names.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        private byte[] png;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>The image as stored; a blank texture gives an empty placeholder image.</summary>
        public byte[] EncodeToPNG() => png ?? new byte[0];

        public bool LoadImage(byte[] data)
        {
            png = data;
            return true;
        }

        /// <summary>Takes the image of the active render target.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => png = RenderTexture.active?.image;
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class AudioClip : Object { }

    public class Material : Object { }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        private static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
            using (ZipArchive zip = ZipFile.OpenRead(path))
            {
                foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name != ""))
                {
                    using (MemoryStream data = new MemoryStream())
                    {
                        entry.Open().CopyTo(data);
                        bundle.entries[entry.FullName] = data.ToArray();
                    }
                }
            }
            loaded.Add(bundle);
            return bundle;
        }

        public string[] GetAllAssetNames() => entries.Keys.ToArray();

        public bool Contains(string name) => entries.ContainsKey(name);

        /// <summary>The named asset as a placeholder of the asked type (images keep their bytes).</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (!entries.TryGetValue(name, out byte[] data)) return null;
            Object asset;
            if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(Texture2D))
            {
                Texture2D texture = new Texture2D(1, 1) { name = name };
                texture.LoadImage(data);
                asset = typeof(T) == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.zero) : (Object)texture;
            }
            else
            {
                asset = (Object)System.Activator.CreateInstance(typeof(T), true);
            }
            asset.name = name;
            return (T)asset;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            entries.Clear();
        }
    }

    public static class Resources
    {
        /// <summary>Built-in resources are not shipped: a blank placeholder of the asked type.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset = typeof(T) == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)System.Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return (T)asset;
        }
    }
}
