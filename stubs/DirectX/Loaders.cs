// Part of the Managed DirectX 1.1 stand-in (a renderer): D3DX texture and surface loaders over real image files (BMP/JPG/PNG, TGA, uncompressed DDS).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX.Direct3D
{
	public sealed class TextureLoader
	{
		public static Texture FromFile(Device device, string srcFile)
		{
			// Only the top level of the first face is kept here, while D3DX by default builds or
			// loads a full mip chain for the texture.
			return new Texture(Imaging.Load(srcFile)[0]);
		}

		public static CubeTexture FromCubeFile(Device device, string srcFile)
		{
			Surface[] faces = Imaging.Load(srcFile);
			if (faces.Length != 6 || !Imaging.LastWasCube) throw new DirectXException("'" + srcFile + "' is not a cube map");
			return new CubeTexture(faces);
		}

		// A volume file gives its slices; a plain image is a volume one slice deep.
		public static VolumeTexture FromVolumeFile(Device device, string srcFile)
		{
			Surface[] slices = Imaging.Load(srcFile);
			if (Imaging.LastWasCube) throw new DirectXException("'" + srcFile + "' is a cube map, not a volume");
			return new VolumeTexture(slices);
		}

		public static void Save(string destFile, ImageFileFormat destFormat, BaseTexture srcTexture)
		{
			using (FileStream f = File.Create(destFile))
				Imaging.Save(f, destFormat, srcTexture);
		}

		public static GraphicsStream SaveToStream(ImageFileFormat destFormat, BaseTexture srcTexture)
		{
			MemoryStream m = new MemoryStream();
			Imaging.Save(m, destFormat, srcTexture);
			return new GraphicsStream(m.ToArray(), 0, (int)m.Length);
		}
	}

	public sealed class SurfaceLoader
	{
		// Scales the source pixels to the destination's size (bilinear stands for the triangle filter);
		// colorKey 0 turns colour keying off, otherwise texels of that colour become transparent black.
		public static void FromSurface(Surface destSurface, Surface sourceSurface, Filter filter, int colorKey)
		{
			using (Bitmap src = Imaging.ToBitmap(sourceSurface))
			using (Bitmap dst = new Bitmap(destSurface.Width, destSurface.Height, PixelFormat.Format32bppArgb))
			{
				using (Graphics g = Graphics.FromImage(dst))
				{
					g.CompositingMode = CompositingMode.SourceCopy;
					g.InterpolationMode = InterpolationMode.HighQualityBilinear;
					g.PixelOffsetMode = PixelOffsetMode.Half;
					g.DrawImage(src, new Rectangle(0, 0, dst.Width, dst.Height));
				}
				Imaging.FromBitmap(dst, destSurface);
			}
			if (colorKey != 0)
				for (int i = 0; i < destSurface.Data.Length; i += 4)
					if (BitConverter.ToInt32(destSurface.Data, i) == colorKey)
						Array.Clear(destSurface.Data, i, 4);
		}
	}

	internal static class Imaging
	{
		internal static bool LastWasCube;

		internal static void FromBitmap(Bitmap image, Surface s)
		{
			BitmapData bd = image.LockBits(new Rectangle(0, 0, s.Width, s.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < s.Height; y++)
				Marshal.Copy(new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), s.Data, y * s.Width * 4, s.Width * 4);
			image.UnlockBits(bd);
		}

		internal static Bitmap ToBitmap(Surface s)
		{
			Bitmap b = new Bitmap(s.Width, s.Height, PixelFormat.Format32bppArgb);
			BitmapData bd = b.LockBits(new Rectangle(0, 0, s.Width, s.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			for (int y = 0; y < s.Height; y++)
				Marshal.Copy(s.Data, y * s.Width * 4, new IntPtr(bd.Scan0.ToInt64() + (long)y * bd.Stride), s.Width * 4);
			b.UnlockBits(bd);
			return b;
		}

		// Decodes an image file to its level-0 faces; LastWasCube tells a cube map.
		internal static Surface[] Load(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			LastWasCube = false;
			if (b.Length >= 128 && b[0] == 'D' && b[1] == 'D' && b[2] == 'S' && b[3] == ' ')
				return ReadDds(b);
			if (Path.GetExtension(file).ToLowerInvariant() == ".tga")
				return new[] { ReadTga(b) };
			using (Bitmap bmp = new Bitmap(new MemoryStream(b)))
			{
				Surface s = new Surface(bmp.Width, bmp.Height);
				FromBitmap(bmp, s);
				return new[] { s };
			}
		}

		internal static void Save(Stream f, ImageFileFormat format, BaseTexture tex)
		{
			if (format == ImageFileFormat.Bmp)
			{
				// A BMP holds one image: the first face of a cube or volume.
				using (Bitmap b = ToBitmap(tex.Faces[0]))
					b.Save(f, ImageFormat.Bmp);
				return;
			}
			// DDS, A8R8G8B8, no mip levels.
			Surface s = tex.Faces[0];
			bool cube = tex is CubeTexture, volume = tex is VolumeTexture;
			BinaryWriter w = new BinaryWriter(f);
			w.Write(0x20534444); // "DDS "
			w.Write(124);
			w.Write(0x100F | (volume ? 0x800000 : 0)); // caps, height, width, pitch, pixel format (, depth)
			w.Write(s.Height); w.Write(s.Width); w.Write(s.Width * 4);
			w.Write(volume ? tex.Faces.Length : 0);
			w.Write(0);
			for (int i = 0; i < 11; i++) w.Write(0);
			w.Write(32); w.Write(0x41); w.Write(0); w.Write(32); // RGB with alpha, 32 bits
			w.Write(0x00FF0000); w.Write(0x0000FF00); w.Write(0x000000FF); w.Write(unchecked((int)0xFF000000));
			w.Write(cube || volume ? 0x1008 : 0x1000); // texture (, complex)
			w.Write(cube ? 0xFE00 : volume ? 0x200000 : 0); // all six cube faces / volume
			w.Write(0); w.Write(0); w.Write(0);
			foreach (Surface face in tex.Faces) w.Write(face.Data);
			w.Flush();
		}

		static Surface[] ReadDds(byte[] b)
		{
			int flags = BitConverter.ToInt32(b, 8), h = BitConverter.ToInt32(b, 12), w = BitConverter.ToInt32(b, 16);
			int depth = (flags & 0x800000) != 0 ? Math.Max(1, BitConverter.ToInt32(b, 24)) : 1;
			// Mip levels past the first are only stepped over here to reach the next cube face,
			// whereas D3DX loads them as the texture's lower levels.
			int mips = (flags & 0x20000) != 0 ? Math.Max(1, BitConverter.ToInt32(b, 28)) : 1;
			int pf = BitConverter.ToInt32(b, 80), bits = BitConverter.ToInt32(b, 88);
			uint[] masks = new uint[4];
			for (int i = 0; i < 4; i++) masks[i] = BitConverter.ToUInt32(b, 92 + i * 4);
			int caps2 = BitConverter.ToInt32(b, 112);
			// Block-compressed (DXT) files are refused here, though D3DX reads them.
			if ((pf & 0x4) != 0 || bits % 8 != 0 || bits == 0)
				throw new DirectXException("Only uncompressed DDS files can be read");
			if ((pf & 0x3) == 0) masks[3] = 0; // no alpha pixels, not alpha-only
			if ((pf & 0x20000) != 0) masks[1] = masks[2] = masks[0]; // luminance
			int bpp = bits / 8, pos = 128;
			LastWasCube = (caps2 & 0x200) != 0;

			int faceSize = 0;
			for (int i = 0; i < mips; i++) faceSize += Math.Max(1, w >> i) * Math.Max(1, h >> i) * bpp * Math.Max(1, depth >> i);
			Surface[] faces = new Surface[LastWasCube ? 6 : depth];
			for (int f = 0; f < faces.Length; f++)
			{
				faces[f] = new Surface(w, h);
				// Cube faces the file leaves out stay blank.
				if (LastWasCube && (caps2 & (0x400 << f)) == 0) continue;
				for (int p = 0; p < w * h; p++)
				{
					uint v = 0;
					for (int k = 0; k < bpp; k++) v |= (uint)b[pos + p * bpp + k] << (8 * k);
					for (int c = 0; c < 4; c++)
						faces[f].Data[p * 4 + (c == 3 ? 3 : 2 - c)] = Channel(v, masks[c], c == 3);
				}
				pos += LastWasCube ? faceSize : w * h * bpp;
			}
			return faces;
		}

		static byte Channel(uint v, uint mask, bool alpha)
		{
			if (mask == 0) return alpha ? (byte)255 : (byte)0;
			int shift = 0;
			while ((mask & (1u << shift)) == 0) shift++;
			uint max = mask >> shift;
			return (byte)(((v & mask) >> shift) * 255 / max);
		}

		// Uncompressed or run-length true-colour and grey TGA, 8/16/24/32 bits.
		static Surface ReadTga(byte[] b)
		{
			int type = b[2], w = BitConverter.ToUInt16(b, 12), h = BitConverter.ToUInt16(b, 14);
			int bpp = (b[16] + 7) / 8, desc = b[17];
			if (type != 2 && type != 3 && type != 10 && type != 11)
				throw new DirectXException("Unsupported TGA image type " + type);
			int pos = 18 + b[0] + (b[1] == 1 ? BitConverter.ToUInt16(b, 5) * ((b[7] + 7) / 8) : 0);
			Surface s = new Surface(w, h);
			bool rle = type >= 9;
			int run = 0;
			bool repeat = false;
			for (int p = 0; p < w * h; p++)
			{
				if (rle && run == 0)
				{
					run = (b[pos] & 0x7F) + 1;
					repeat = (b[pos++] & 0x80) != 0;
				}
				int y = p / w, x = p % w;
				int o = (((desc & 0x20) != 0 ? y : h - 1 - y) * w + x) * 4;
				if (bpp == 1) s.Data[o] = s.Data[o + 1] = s.Data[o + 2] = b[pos];
				else if (bpp == 2)
				{
					int v = BitConverter.ToUInt16(b, pos);
					s.Data[o] = (byte)((v & 31) * 255 / 31);
					s.Data[o + 1] = (byte)((v >> 5 & 31) * 255 / 31);
					s.Data[o + 2] = (byte)((v >> 10 & 31) * 255 / 31);
				}
				else Buffer.BlockCopy(b, pos, s.Data, o, 3);
				s.Data[o + 3] = bpp == 4 && (desc & 15) != 0 ? b[pos + 3]
					: bpp == 2 && (desc & 15) != 0 && (b[pos + 1] & 0x80) == 0 ? (byte)0 : (byte)255;
				if (rle) { run--; if (!repeat || run == 0) pos += bpp; }
				else pos += bpp;
			}
			return s;
		}
	}
}
