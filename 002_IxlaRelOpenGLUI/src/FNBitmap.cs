using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using IxlaRel.OpenGL.UI;

namespace IxlaRel.OpenGL.Res
{
	/// <summary>
	/// CPU-side image: a 32-bit ARGB System.Drawing bitmap with the name its texture is shared
	/// under. Nothing here touches OpenGL.
	/// </summary>
	public class FNBitmap
	{
		private static int			nextId;

		protected Bitmap			bitmap;
		protected string			name;
		protected BitmapData		lockData;

		/// <summary>
		/// Copies the bitmap's current frame, so later frame changes leave this copy alone.
		/// </summary>
		public FNBitmap(Bitmap bmp) : this(new Bitmap(bmp), null)
		{
		}

		public FNBitmap(Size size) : this(new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb), null)
		{
		}

		public FNBitmap(Size size, Color fill, string name) : this(size)
		{
			using (Graphics g = Graphics.FromImage(bitmap))
				g.Clear(fill);
			if (name != null)
				this.name = name;
		}

		/// <summary>
		/// Keeps the bitmap itself (the loader's decoded resource, which may hold several frames).
		/// </summary>
		public FNBitmap(Bitmap bmp, string name)
		{
			bitmap = bmp;
			this.name = name ?? "FNBitmap#" + Interlocked.Increment(ref nextId);
		}

		public string Name
		{
			get { return name; }
		}

		public Bitmap Bitmap
		{
			get { return bitmap; }
		}

		public int Width
		{
			get { return bitmap.Width; }
		}

		public int Height
		{
			get { return bitmap.Height; }
		}

		public Size Size
		{
			get { return bitmap.Size; }
		}

		/// <summary>
		/// Locks the pixels as 4 bytes per pixel (B, G, R, A in memory), rows packed.
		/// </summary>
		public IntPtr LockPixels()
		{
			if (lockData == null)
				lockData = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			return lockData.Scan0;
		}

		public void UnlockPixels()
		{
			if (lockData != null)
			{
				bitmap.UnlockBits(lockData);
				lockData = null;
			}
		}

		/// <summary>
		/// Colour of the first pixel inside the insets, read from locked data when given.
		/// </summary>
		public Color FindMiddleColor(FNRectangleInsets insets, IntPtr data = default(IntPtr))
		{
			if (data == IntPtr.Zero)
				return bitmap.GetPixel(insets.Left, insets.Top);
			int argb = System.Runtime.InteropServices.Marshal.ReadInt32(data, (insets.Top * bitmap.Width + insets.Left) * 4);
			return Color.FromArgb(argb);
		}
	}
}
