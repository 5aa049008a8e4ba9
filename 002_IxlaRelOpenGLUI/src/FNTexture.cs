/*
 * Keeps one texture object per name in a shared table, counts how many callers hold each one, and
 * keeps the GL storage apart from that bookkeeping. Load creates or reuses an entry and Unload
 * releases it, deleting the GL texture when the count reaches zero. Allocate creates GL storage
 * and LoadData fills it, and both need a current GL context. Without one, Allocate only records
 * size and format, and LoadData does nothing. DeallocateAll drops every GL name but keeps the
 * entries, so callers can allocate again once a new context exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// A GL texture shared by name and counted by references. Storage is allocated apart from the
	/// pixel upload, and only while a GL context is current.
	/// </summary>
	public class FNTexture
	{
		/// <summary>
		/// Keyed by name; lookups, inserts, removals and refCount changes are all done under a lock
		/// on this dictionary.
		/// </summary>
		private static Dictionary<string, FNTexture> textures = new Dictionary<string, FNTexture>();
		private static FNCanvas canvas;

		private string name;
		/// <summary>
		/// A new texture starts held once, by the Load call that created it.
		/// </summary>
		private int refCount = 1;
		/// <summary>
		/// Null whenever no GL texture exists: before Allocate, after Free, or when Allocate ran
		/// without a context.
		/// </summary>
		private uint? id;
		private Size size = Size.Empty;
		private int bytesPerPixel = 4;

		private FNTexture(string name)
		{
			this.name = name;
		}

		// ---------- texture manager ----------

		public static void OpenTextureManager(FNCanvas canvas)
		{
			FNTexture.canvas = canvas;
		}

		public static void CloseTextureManager()
		{
			lock (textures)
			{
				foreach (FNTexture t in textures.Values)
					t.Free();
				textures.Clear();
			}
			canvas = null;
		}

		/// <summary>
		/// The context is gone: forget the GL names; the next Allocate makes new ones.
		/// </summary>
		public static void DeallocateAll()
		{
			lock (textures)
			{
				foreach (FNTexture t in textures.Values)
					t.Free();
			}
		}

		public static FNTexture Load(FNCanvas canvas, string name)
		{
			lock (textures)
			{
				FNTexture t;
				if (textures.TryGetValue(name, out t))
					t.refCount++;
				else
					textures[name] = t = new FNTexture(name);
				return t;
			}
		}

		public static void Unload(FNTexture t)
		{
			if (t == null)
				return;
			lock (textures)
			{
				// A texture that reaches zero is freed and dropped from the table, so a later Load
				// with the same name makes a fresh entry.
				if (--t.refCount <= 0)
				{
					t.Free();
					textures.Remove(t.name);
				}
			}
		}

		public static bool IsValid(FNTexture t)
		{
			return t != null && t.id.HasValue;
		}

		public static void GetInfo(out int count, out int bytes)
		{
			count = bytes = 0;
			lock (textures)
			{
				foreach (FNTexture t in textures.Values)
				{
					if (t.Allocated)
					{
						count++;
						// Counts only allocated textures; a 256 by 128 texture at 4 bytes per
						// pixel adds 131072 bytes.
						bytes += t.size.Width * t.size.Height * t.bytesPerPixel;
					}
				}
			}
		}

		// ---------- texture ----------

		public uint? Id
		{
			get { return id; }
		}

		public Size Size
		{
			get { return size; }
		}

		public bool Allocated
		{
			get { return id.HasValue; }
		}

		public OpenTK.Graphics.OpenGL.PixelFormat PixelFormat
		{
			get { return bytesPerPixel == 4 ? OpenTK.Graphics.OpenGL.PixelFormat.Bgra : bytesPerPixel == 3 ? OpenTK.Graphics.OpenGL.PixelFormat.Bgr : OpenTK.Graphics.OpenGL.PixelFormat.Alpha; }
		}

		public void Free()
		{
			// Without a current context the GL name can't be deleted, so it is only forgotten; id
			// is cleared either way.
			if (id.HasValue && GraphicsContext.CurrentContext != null)
			{
				try { GL.DeleteTexture(id.Value); }
				catch { }
			}
			id = null;
		}

		/// <summary>
		/// Allocates the storage (zeroed when asked) if a GL context is current; the size is kept
		/// either way.
		/// </summary>
		public void Allocate(Size size, int bytesPerPixel, bool zeroMemory)
		{
			this.size = size;
			this.bytesPerPixel = bytesPerPixel;
			if (GraphicsContext.CurrentContext == null)
				return;
			Free();
			int tex = GL.GenTexture();
			GL.BindTexture(TextureTarget.Texture2D, tex);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
			GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
			byte[] zeros = zeroMemory ? new byte[size.Width * size.Height * bytesPerPixel] : null;
			// Rows of 3- or 1-byte pixels need not fill a multiple of 4 bytes; a 3 pixel wide Bgr
			// row is 9 bytes, which the default alignment of 4 would read as 12.
			GL.PixelStore(PixelStoreParameter.UnpackAlignment, 1);
			if (zeros != null)
				GL.TexImage2D(TextureTarget.Texture2D, 0, InternalFormat, size.Width, size.Height, 0, PixelFormat, PixelType.UnsignedByte, zeros);
			else
				GL.TexImage2D(TextureTarget.Texture2D, 0, InternalFormat, size.Width, size.Height, 0, PixelFormat, PixelType.UnsignedByte, IntPtr.Zero);
			GL.BindTexture(TextureTarget.Texture2D, 0);
			id = (uint)tex;
		}

		/// <summary>
		/// Uploads pixels in the texture's format; a size other than the allocated one, or reload,
		/// redefines the whole texture.
		/// </summary>
		public void LoadData(IntPtr pixels, Size size, bool reload)
		{
			if (!id.HasValue)
				return;
			GL.BindTexture(TextureTarget.Texture2D, id.Value);
			GL.PixelStore(PixelStoreParameter.UnpackAlignment, 1);
			// TexSubImage2D can only write inside the existing storage, so a new size needs the
			// full redefinition.
			if (reload || size != this.size)
			{
				this.size = size;
				GL.TexImage2D(TextureTarget.Texture2D, 0, InternalFormat, size.Width, size.Height, 0, PixelFormat, PixelType.UnsignedByte, pixels);
			}
			else
				GL.TexSubImage2D(TextureTarget.Texture2D, 0, 0, 0, size.Width, size.Height, PixelFormat, PixelType.UnsignedByte, pixels);
			GL.BindTexture(TextureTarget.Texture2D, 0);
		}

		private PixelInternalFormat InternalFormat
		{
			get { return bytesPerPixel == 4 ? PixelInternalFormat.Rgba : bytesPerPixel == 3 ? PixelInternalFormat.Rgb : PixelInternalFormat.Alpha; }
		}
	}
}
