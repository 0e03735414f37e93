// Stand-in for the Unity engine (UnityEngine): Texture2D with real pixels (row 0 at the bottom),
// PNG and JPG through StbImageSharp, PNG out through StbImageWriteSharp.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    /// <summary>
    /// Unity's FilterMode also has Trilinear; this stub has only these two.
    /// </summary>
    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public class Texture2D : Object
    {
        private Color32[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }
        public FilterMode filterMode = FilterMode.Bilinear;

        /// <summary>
        /// mipChain is ignored: the stub keeps a single pixel level, where Unity builds a mip chain
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color32[width * height];
            if (format == TextureFormat.RGB24)
            {
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i].a = 255;
                }
            }
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false)
        {
        }

        internal Texture2D Copy()
        {
            Texture2D t = new Texture2D(width, height, format, false);
            t.pixels = (Color32[])pixels.Clone();
            t.filterMode = filterMode;
            t.name = name;
            return t;
        }

        private Color32 Store(Color c)
        {
            Color32 p = c;
            if (format == TextureFormat.RGB24)
            {
                p.a = 255;
            }
            return p;
        }

        private void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > width || y + h > height)
            {
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + "," + w + "x" + h + " of " + width + "x" + height + ")");
            }
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = Store(color);
            }
        }

        public Color[] GetPixels()
        {
            return GetPixels(0, 0, width, height);
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            Color[] result = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                int from = (y + row) * width + x;
                for (int col = 0; col < blockWidth; col++)
                {
                    result[row * blockWidth + col] = pixels[from + col];
                }
            }
            return result;
        }

        /// <summary>
        /// miplevel is ignored and level 0 is read; Unity reads the named mip level.
        /// </summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel)
        {
            return GetPixels(x, y, blockWidth, blockHeight);
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors.Length < blockWidth * blockHeight)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int row = 0; row < blockHeight; row++)
            {
                int to = (y + row) * width + x;
                for (int col = 0; col < blockWidth; col++)
                {
                    pixels[to + col] = Store(colors[row * blockWidth + col]);
                }
            }
        }

        /// <summary>
        /// miplevel is ignored and level 0 is written; Unity writes the named mip level.
        /// </summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            SetPixels(x, y, blockWidth, blockHeight, colors);
        }

        /// <summary>
        /// Empty here: reads and writes act on the pixel array at once, whereas Unity needs Apply
        /// to upload changes to the GPU before they are drawn.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>
        /// Copies from the screen. Nothing is drawn here, so the block takes the main camera's
        /// background colour.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Camera cam = Camera.main;
            Color32 bg = Store(cam != null ? cam.backgroundColor : Color.black);
            int w = Math.Min((int)source.width, width - destX);
            int h = Math.Min((int)source.height, height - destY);
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                {
                    pixels[(destY + row) * width + destX + col] = bg;
                }
            }
        }

        /// <summary>
        /// Decodes PNG or JPG bytes; the texture takes the image's size.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            width = image.Width;
            height = image.Height;
            if (format != TextureFormat.RGB24)
            {
                format = TextureFormat.RGBA32;
            }
            pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int from = (height - 1 - row) * width * 4;
                for (int col = 0; col < width; col++)
                {
                    int i = from + col * 4;
                    pixels[row * width + col] = Store(new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]));
                }
            }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int channels = alpha ? 4 : 3;
            byte[] data = new byte[width * height * channels];
            for (int row = 0; row < height; row++)
            {
                int to = (height - 1 - row) * width * channels;
                for (int col = 0; col < width; col++)
                {
                    Color32 p = pixels[row * width + col];
                    int i = to + col * channels;
                    data[i] = p.r;
                    data[i + 1] = p.g;
                    data[i + 2] = p.b;
                    if (alpha)
                    {
                        data[i + 3] = p.a;
                    }
                }
            }
            using (MemoryStream ms = new MemoryStream())
            {
                new ImageWriter().WritePng(data, width, height,
                    alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
                return ms.ToArray();
            }
        }

        internal static Texture2D FromBytes(byte[] data, string name)
        {
            Texture2D t = new Texture2D(2, 2);
            if (!t.LoadImage(data))
            {
                return null;
            }
            t.name = name;
            return t;
        }
    }
}
