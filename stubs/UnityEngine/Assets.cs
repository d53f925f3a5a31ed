// Stand-in for the Unity engine: asset types (TextAsset, Texture2D, AudioClip, Material, AssetBundle) that keep the values they are given.
using System;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] content;

        public TextAsset() : this(new byte[0]) { }

        internal TextAsset(byte[] content) { this.content = content; }

        public string text { get { return new UTF8Encoding(false).GetString(content).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return content; } }

        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        byte[] encoded;
        Color[] pixels;

        Texture2D() { }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// The format and mipmap arguments are dropped here. Unity's texture keeps the format and
        /// builds a mipmap chain when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }

        Color[] Pixels { get { return pixels ?? (pixels = new Color[Math.Max(0, width * height)]); } }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }

        // Nothing is rendered, so the pixels read back are blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.clear);
        }

        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        // Keeps the image bytes and reads the size from a PNG header.
        public bool LoadImage(byte[] data)
        {
            encoded = data;
            // Only a PNG header sets the size, so a JPEG keeps its earlier width and height. Unity
            // reads the size from both formats.
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            // This returns true for any non-empty bytes, whether or not they form an image. Unity
            // returns false when the data is not a PNG or JPG it can decode.
            return data != null && data.Length > 0;
        }

        internal static Texture2D FromFile(byte[] data)
        {
            var texture = new Texture2D();
            texture.LoadImage(data);
            return texture;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Material : Object
    {
        public Material(Material source)
        {
            if ((object)source == null) return;
            color = source.color;
            renderQueue = source.renderQueue;
            foreach (var texture in source.textures) textures[texture.Key] = texture.Value;
            name = source.name;
        }

        Material() { }

        readonly System.Collections.Generic.Dictionary<string, Texture> textures = new System.Collections.Generic.Dictionary<string, Texture>();

        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

        public Texture GetTexture(string propertyName) { Texture texture; return textures.TryGetValue(propertyName, out texture) ? texture : null; }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; set; }

        public Object[] LoadAllAssets() { return (object)mainAsset == null ? new Object[0] : new[] { mainAsset }; }

        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
