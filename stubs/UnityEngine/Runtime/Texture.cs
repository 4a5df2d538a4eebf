// Stand-in for UnityEngine.Texture, Texture2D and Sprite: real pixels; PNG through BigGustave.
using System;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    /// <summary>Pixels kept row by row from the bottom, as Unity returns them.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            pixels = new Color[width * height];
        }
        /// <summary>
        /// Out-of-range coordinates always clamp to the edge in this stub. Unity clamps or repeats
        /// them according to the texture's wrap mode, and a new texture repeats by default.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height) throw new ArgumentException("Texture rectangle is out of bounds");
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) Array.Copy(pixels, (y + j) * width + x, r, j * blockWidth, blockWidth);
            return r;
        }
        public void SetPixels(Color[] colors) => SetPixels(0, 0, width, height, colors);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Texture rectangle is out of bounds");
            for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
        }
        /// <summary>
        /// Does nothing in this stub. In Unity, Apply uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public bool Reinitialize(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; return true; }

        /// <summary>Decodes a PNG into this texture, resizing it.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                // Only PNG data decodes here, while Unity's LoadImage also accepts JPG. If
                // decoding throws before Reinitialize, this returns false and leaves the size and
                // pixels unchanged.
                var png = Png.Open(data);
                Reinitialize(png.Width, png.Height);
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        var p = png.GetPixel(x, height - 1 - y);
                        pixels[y * width + x] = new Color32(p.R, p.G, p.B, p.A);
                    }
                return true;
            }
            catch (Exception) { return false; }
        }

        public byte[] EncodeToPNG()
        {
            var b = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    b.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, height - 1 - y);
                }
            using var ms = new MemoryStream();
            b.Save(ms);
            return ms.ToArray();
        }

        internal override Object CloneAsset()
        {
            var t = (Texture2D)base.CloneAsset();
            t.pixels = (Color[])pixels.Clone();
            return t;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>pivot is normalized (0..1) over the rect.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = "" };
    }
}
