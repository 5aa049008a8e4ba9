/*
 * Maps a pixel rectangle in an atlas to texture coordinates by dividing by the atlas's size at the
 * moment a corner is read.
 */
using System;
using System.Drawing;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// A rectangle of pixels inside an image atlas; its texture coordinates follow the atlas size.
	/// </summary>
	public class FNImageAtlasRegion
	{
		private IFNImageAtlas atlas;
		private Rectangle rect;

		public FNImageAtlasRegion(IFNImageAtlas atlas, Rectangle rect)
		{
			this.atlas = atlas;
			this.rect = rect;
		}

		public IFNImageAtlas Atlas
		{
			get { return atlas; }
		}

		public Rectangle Rect
		{
			get { return rect; }
		}

		public int Width
		{
			get { return rect.Width; }
		}

		public int Height
		{
			get { return rect.Height; }
		}

		public PointF TopLeft
		{
			get { return Normalize(rect.Left, rect.Top); }
		}

		public PointF BottomRight
		{
			get { return Normalize(rect.Right, rect.Bottom); }
		}

		/// <summary>
		/// Uses the atlas's current size, so the coordinates follow it if it changes. A zero width
		/// or height gives (0, 0). Example: right edge 64 in a 256-wide atlas gives x 0.25.
		/// </summary>
		private PointF Normalize(int x, int y)
		{
			Size size = atlas.Size;
			if (size.Width == 0 || size.Height == 0)
				return PointF.Empty;
			return new PointF((float)x / size.Width, (float)y / size.Height);
		}
	}
}
