/*
 * Allocates regions across square atlas pages and uploads pixels into them, creating each page's
 * OpenGL texture on its first upload. The set forwards uploads to the page stored as the region's
 * Atlas. Pause state is pushed down to every existing page and copied into pages created later.
 * Uploads need a current GL context and an unpaused page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// A set of square atlas pages of one depth. A region goes into the first page with room
	/// (packed by FNMaxRects); a new page is added when none has. Each region's Atlas is its page,
	/// so callers bind the page's texture.
	/// </summary>
	public class FNImageAtlasSet : IFNImageAtlas
	{
		/// <summary>
		/// Starting page edge in pixels; oversized regions get a larger page.
		/// </summary>
		private FNCanvas canvas;
		private int size;
		private int depth;
		private bool paused;
		/// <summary>
		/// Searched in creation order, so earlier pages fill before later ones.
		/// </summary>
		private List<Page> pages = new List<Page>();

		public event EventHandler AtlasResized;

		public FNImageAtlasSet(FNCanvas canvas, int size, int depth, bool paused)
		{
			this.canvas = canvas;
			this.size = size;
			this.depth = depth;
			this.paused = paused;
		}

		public void Dispose()
		{
			foreach (Page page in pages)
				page.Dispose();
			pages.Clear();
		}

		public void Refresh(bool force = false)
		{
			if (force && AtlasResized != null)
				AtlasResized(this, EventArgs.Empty);
		}

		public void Pause()
		{
			paused = true;
			foreach (Page page in pages)
				page.Pause();
		}

		public void Resume()
		{
			paused = false;
			foreach (Page page in pages)
				page.Resume();
		}

		public bool Paused
		{
			get { return paused; }
		}

		public int Depth
		{
			get { return depth; }
		}

		public Size Size
		{
			get { return new Size(size, size); }
		}

		/// <summary>
		/// The texture of the first page (0 while there is none).
		/// </summary>
		public int TextureId
		{
			// Only the first page's texture; regions on other pages must bind their own page's
			// TextureId.
			get { return pages.Count > 0 ? pages[0].TextureId : 0; }
		}

		public FNImageAtlasRegion CreateRegion(int width, int height)
		{
			foreach (Page page in pages)
			{
				FNImageAtlasRegion region = page.CreateRegion(width, height);
				if (region != null)
					return region;
			}
			// a page big enough for the region, at least the set's size
			int pageSize = size;
			// Doubles until the page is strictly larger than both sides. With size 512, a 600x100
			// region gives a 1024 page, and a 512x512 region also gives 1024 because of the <=
			// test.
			while (pageSize <= width || pageSize <= height)
				pageSize *= 2;
			Page newPage = new Page(pageSize, depth, paused);
			pages.Add(newPage);
			return newPage.CreateRegion(width, height);
		}

		public bool SetRegion(FNImageAtlasRegion region, IntPtr data, int stride = 0)
		{
			// Hands the upload to the owning page. A region whose Atlas is the set itself returns
			// false instead of calling back into this method.
			return region.Atlas != this && region.Atlas.SetRegion(region, data, stride);
		}

		public bool SetRegion(FNImageAtlasRegion region, byte[] data, int stride = 0)
		{
			return region.Atlas != this && region.Atlas.SetRegion(region, data, stride);
		}

		//	====================
		//	Page Class - One atlas texture and its packer.
		//	====================

		private class Page : IFNImageAtlas
		{
			private FNMaxRects packer;
			private int depth;
			private bool paused;
			private int textureId;

			public event EventHandler AtlasResized;

			public Page(int size, int depth, bool paused)
			{
				packer = new FNMaxRects(size, size);
				this.depth = depth;
				this.paused = paused;
			}

			public void Dispose()
			{
				if (textureId != 0 && GraphicsContext.CurrentContext != null)
					GL.DeleteTexture(textureId);
				textureId = 0;
			}

			public void Refresh(bool force = false)
			{
				if (force && AtlasResized != null)
					AtlasResized(this, EventArgs.Empty);
			}

			public void Pause()
			{
				paused = true;
			}

			public void Resume()
			{
				paused = false;
			}

			public bool Paused
			{
				get { return paused; }
			}

			public int Depth
			{
				get { return depth; }
			}

			public Size Size
			{
				get { return packer.Size; }
			}

			public int TextureId
			{
				get { return textureId; }
			}

			public FNImageAtlasRegion CreateRegion(int width, int height)
			{
				Rectangle rect = packer.Insert(width, height);
				// An empty rectangle from the packer means no room, signalled by null so the set
				// tries the next page.
				return rect.IsEmpty ? null : new FNImageAtlasRegion(this, rect);
			}

			private OpenTK.Graphics.OpenGL.PixelFormat Format
			{
				// Depth 1 maps to Alpha and 3 to Rgb; any other depth is treated as Rgba.
				get { return depth == 1 ? OpenTK.Graphics.OpenGL.PixelFormat.Alpha : depth == 3 ? OpenTK.Graphics.OpenGL.PixelFormat.Rgb : OpenTK.Graphics.OpenGL.PixelFormat.Rgba; }
			}

			/// <summary>
			/// Uploads the region's pixels; false while paused or with no GL context current.
			/// </summary>
			public bool SetRegion(FNImageAtlasRegion region, IntPtr data, int stride = 0)
			{
				// Nothing is uploaded and no texture is created in these cases, so the caller must
				// retry later.
				if (paused || region.Atlas != this || GraphicsContext.CurrentContext == null)
					return false;
				if (textureId == 0)
				{
					textureId = GL.GenTexture();
					GL.BindTexture(TextureTarget.Texture2D, textureId);
					GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Nearest);
					GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Nearest);
					GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
					GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
					GL.PixelStore(PixelStoreParameter.UnpackAlignment, 1);
					// Allocates the whole page zero-filled once. For example, depth 4 at 1024
					// pixels is a 4 MiB buffer, so later sub-uploads have storage to write into.
					GL.TexImage2D(TextureTarget.Texture2D, 0, (PixelInternalFormat)Format, Size.Width, Size.Height, 0, Format, PixelType.UnsignedByte, new byte[Size.Width * Size.Height * depth]);
				}
				else
					GL.BindTexture(TextureTarget.Texture2D, textureId);
				GL.PixelStore(PixelStoreParameter.UnpackAlignment, 1);
				// Converts a byte stride to pixels per row. A 2048-byte stride at depth 4 gives
				// 512. Zero means rows are packed to the region width.
				GL.PixelStore(PixelStoreParameter.UnpackRowLength, stride != 0 ? Math.Abs(stride) / depth : 0);
				Rectangle rect = region.Rect;
				GL.TexSubImage2D(TextureTarget.Texture2D, 0, rect.X, rect.Y, rect.Width, rect.Height, Format, PixelType.UnsignedByte, data);
				// Resets row length and unbinds so later GL uploads elsewhere don't inherit these
				// settings.
				GL.PixelStore(PixelStoreParameter.UnpackRowLength, 0);
				GL.BindTexture(TextureTarget.Texture2D, 0);
				return true;
			}

			public bool SetRegion(FNImageAtlasRegion region, byte[] data, int stride = 0)
			{
				// Pinning stops the collector from moving the array while GL reads from its
				// address. The finally block frees the handle even if the upload throws.
				var handle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
				try
				{
					return SetRegion(region, handle.AddrOfPinnedObject(), stride);
				}
				finally
				{
					handle.Free();
				}
			}
		}
	}
}
