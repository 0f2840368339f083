// Stand-in for the Unity engine (UnityEngine): Texture, Texture2D, Material, Shader, Sprite — blank art: sizes and pixels are kept, nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		internal Texture2D() : this(8, 8) { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// The format and mipmap flag are dropped, so every texture holds one Color per pixel and
		/// no mip levels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		Color[] Pixels
		{
			get
			{
				if (pixels == null || pixels.Length != width * height) pixels = new Color[width * height];
				return pixels;
			}
		}

		/// <summary>Reads the size from a PNG or JPEG header; the picture itself stays blank.</summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h))
			{
				width = height = 8;
				return false;
			}
			width = w;
			height = h;
			pixels = null;
			return true;
		}

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = Big(d, 16, 4);
				h = Big(d, 20, 4);
				return true;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			for (int i = 2; i + 9 < d.Length;)
			{
				if (d[i] != 0xFF) return false;
				byte m = d[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					h = Big(d, i + 5, 2);
					w = Big(d, i + 7, 2);
					return true;
				}
				i += 2 + Big(d, i + 2, 2);
			}
			return false;
		}

		static int Big(byte[] d, int at, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
			return v;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
		}

		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth && j * blockWidth + i < colors.Length; i++)
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
		{
			// Any mip level above 0 is ignored, since none are kept, whereas Unity writes into
			// that level.
			if (miplevel == 0) SetPixels(x, y, blockWidth, blockHeight, colors);
		}

		/// <summary>
		/// This is empty: Unity uploads the pixels to the graphics card here, but in this stub they
		/// live only in the array.
		/// </summary>
		public void Apply() { }

		/// <summary>
		/// This is empty: unlike Unity, the texture is not compressed and its format does not
		/// change.
		/// </summary>
		public void Compress(bool highQuality) { }

		/// <summary>An RGBA PNG of the kept pixels.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			Color[] p = Pixels;
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = p[y * width + x];
					foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp01(f) * 255f));
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			byte[] head = new byte[13];
			Put(head, 0, width);
			Put(head, 4, height);
			head[8] = 8;
			head[9] = 6;
			Chunk(png, "IHDR", head);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put(byte[] d, int at, int v)
		{
			for (int i = 0; i < 4; i++) d[at + i] = (byte)(v >> (24 - 8 * i));
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[12 + data.Length];
			Put(b, 0, data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			data.CopyTo(b, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			Put(b, 8 + data.Length, (int)~crc);
			s.Write(b);
		}
	}

	public enum TextureFormat
	{
		ARGB4444 = 2,
		ARGB32 = 5,
		DXT1 = 10
	}

	public class Shader : Object
	{
		/// <summary>
		/// This always gives a new shader and never null, even for a name Unity would not find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		internal Material() { }

		public Material(Shader shader) { this.shader = shader; }
	}

	public class Sprite : Object
	{
		public Rect rect { get; private set; }
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The pivot is dropped, where Unity keeps it in the sprite.
			return new Sprite { texture = texture, rect = rect };
		}
	}
}
