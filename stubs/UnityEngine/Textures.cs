// Stand-in for Unity: textures with real pixels, and Resources read from the Resources folder beside the assemblies.
// PNG and JPG go to StbImageSharp and StbImageWriteSharp. Pixel (0,0) is the bottom-left, as in Unity.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
		{
		}

		private void Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		// coordinates outside the texture are clamped to its edge
		public Color GetPixel(int x, int y)
		{
			return pixels[Math.Clamp(x, 0, width - 1) + Math.Clamp(y, 0, height - 1) * width];
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, pixels.Length);
		}

		public void Apply()
		{
		}

		// the renderer is not rebuilt: what is read from the screen or a RenderTexture is blank
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
				for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
					pixels[x + y * width] = Color.clear;
		}

		public bool LoadImage(byte[] data)
		{
			ImageResult image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			Resize(image.Width, image.Height);
			for (int i = 0; i < pixels.Length; i++)
			{
				int p = 4 * (i % width + (height - 1 - i / width) * width); // an image file's top row is the texture's last
				pixels[i] = new Color(image.Data[p] / 255f, image.Data[p + 1] / 255f, image.Data[p + 2] / 255f, image.Data[p + 3] / 255f);
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WritePng(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}

		public byte[] EncodeToJPG(int quality)
		{
			MemoryStream stream = new MemoryStream();
			new ImageWriter().WriteJpg(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, quality);
			return stream.ToArray();
		}

		private byte[] Bytes()
		{
			byte[] data = new byte[pixels.Length * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				Color c = pixels[i % width + (height - 1 - i / width) * width];
				data[4 * i] = (byte)Math.Round(Math.Clamp(c.r, 0f, 1f) * 255);
				data[4 * i + 1] = (byte)Math.Round(Math.Clamp(c.g, 0f, 1f) * 255);
				data[4 * i + 2] = (byte)Math.Round(Math.Clamp(c.b, 0f, 1f) * 255);
				data[4 * i + 3] = (byte)Math.Round(Math.Clamp(c.a, 0f, 1f) * 255);
			}
			return data;
		}
	}

	// holds no pixels: the renderer is not rebuilt
	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public static class Resources
	{
		// the Resources folder copied beside the built assemblies
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		// .png gives a Texture2D, .wav an AudioClip with its real length, .mat a Material; a missing file gives null
		public static Object Load(string path)
		{
			string file = Path.Combine(folder, path);
			if (File.Exists(file + ".png"))
			{
				Texture2D texture = new Texture2D(0, 0);
				texture.LoadImage(File.ReadAllBytes(file + ".png"));
				texture.name = path;
				return texture;
			}
			if (File.Exists(file + ".wav"))
				return new AudioClip { name = path, length = WavLength(File.ReadAllBytes(file + ".wav")) };
			if (File.Exists(file + ".mat"))
				return new Material { name = path };
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}

		public static void UnloadAsset(Object asset)
		{
		}

		public static void UnloadUnusedAssets()
		{
		}

		// the data chunk's size over the fmt chunk's bytes a second
		private static float WavLength(byte[] wav)
		{
			int bytesPerSecond = 0;
			for (int chunk = 12; chunk + 8 <= wav.Length; chunk += 8 + BitConverter.ToInt32(wav, chunk + 4))
			{
				string id = System.Text.Encoding.ASCII.GetString(wav, chunk, 4);
				if (id == "fmt ")
					bytesPerSecond = BitConverter.ToInt32(wav, chunk + 16);
				else if (id == "data")
					return (float)BitConverter.ToInt32(wav, chunk + 4) / bytesPerSecond;
			}
			return 0f;
		}
	}
}
