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

    public class Texture2D : Texture
    {
        byte[] encoded;

        Texture2D() { }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Keeps the image bytes and reads the size from a PNG header.
        public bool LoadImage(byte[] data)
        {
            encoded = data;
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return data != null && data.Length > 0;
        }

        public byte[] EncodeToPNG() { return encoded; }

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
        public Material(Material source) { if ((object)source != null) { color = source.color; mainTexture = source.mainTexture; name = source.name; } }

        Material() { }

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; set; }

        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
