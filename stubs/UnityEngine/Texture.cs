// Stand-in for UnityEngine.Texture, Texture2D, TextureFormat and Sprite: a texture holds a real
// Color32 buffer whose first row is the bottom one, as in Unity. Image files are read and written
// through StbImageSharp and StbImageWriteSharp, whose rows start at the top. Nothing is uploaded
// to a GPU: Apply does nothing, and ReadPixels reads the blank (black) screen.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Resize(width, height);
		}

		public TextureFormat format { get; private set; }

		// A format without alpha keeps every pixel opaque.
		Color32 Stored(Color32 c)
		{
			if (format == TextureFormat.RGB24)
				c.a = 255;
			return c;
		}

		// Out-of-range coordinates repeat, as with Unity's default wrap mode.
		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0)
				return Color.clear;
			x = ((x % width) + width) % width;
			y = ((y % height) + height) % height;
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < width && y >= 0 && y < height)
				pixels[y * width + x] = Stored(color);
		}

		public Color[] GetPixels() { return GetPixels(0, 0, width, height); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			var block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
				for (int col = 0; col < blockWidth; col++)
					block[row * blockWidth + col] = pixels[(y + row) * width + x + col];
			return block;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			for (int row = 0; row < blockHeight; row++)
				for (int col = 0; col < blockWidth; col++)
					pixels[(y + row) * width + x + col] = Stored(colors[row * blockWidth + col]);
		}

		void CheckBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
				throw new ArgumentException("Texture rectangle is out of bounds");
		}

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length != pixels.Length)
				throw new ArgumentException("Array size must be width*height");
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Stored(colors[i]);
		}

		// The old contents are dropped, as in Unity.
		public bool Resize(int newWidth, int newHeight)
		{
			width = Math.Max(newWidth, 0);
			height = Math.Max(newHeight, 0);
			pixels = new Color32[width * height];
			return true;
		}

		public void Apply() { }

		// Copies a rectangle of the screen; nothing is drawn, so the screen is black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = Math.Min((int)source.width, Screen.width - (int)source.x);
			int h = Math.Min((int)source.height, Screen.height - (int)source.y);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					SetPixel(destX + x, destY + y, Color.black);
		}

		/// <summary>Decodes a PNG or JPG file's bytes into this texture, which takes the image's size.</summary>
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
			if (image == null)
				return false;
			format = image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlue ? TextureFormat.RGB24 : TextureFormat.RGBA32;
			Resize(image.Width, image.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int i = ((height - 1 - y) * width + x) * 4;
					pixels[y * width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
				}
			return true;
		}

		public byte[] EncodeToJPG() { return EncodeToJPG(75); }
		public byte[] EncodeToJPG(int quality)
		{
			var stream = new MemoryStream();
			new ImageWriter().WriteJpg(TopDown(3), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
			return stream.ToArray();
		}

		// The pixels as bytes with the top row first, components per pixel: 3 (RGB) or 4 (RGBA).
		byte[] TopDown(int components)
		{
			var data = new byte[width * height * components];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					var c = pixels[y * width + x];
					int i = ((height - 1 - y) * width + x) * components;
					data[i] = c.r;
					data[i + 1] = c.g;
					data[i + 2] = c.b;
					if (components == 4)
						data[i + 3] = c.a;
				}
			return data;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }
	}
}
