using System;
using System.Drawing;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Insets of a rectangle: the nine-slice borders of an image, or padding.
	/// </summary>
	public class FNRectangleInsets
	{
		public static readonly FNRectangleInsets Empty = new FNRectangleInsets(0);

		protected int top, left, bottom, right;

		public FNRectangleInsets(int top, int left, int bottom, int right)
		{
			this.top = top;
			this.left = left;
			this.bottom = bottom;
			this.right = right;
		}

		public FNRectangleInsets(int all) : this(all, all, all, all)
		{
		}

		/// <summary>
		/// Nine-slice insets for an image: everything but the middle pixel of each direction.
		/// </summary>
		public FNRectangleInsets(Size imageSize) : this((imageSize.Height - 1) / 2, (imageSize.Width - 1) / 2, (imageSize.Height - 1) / 2, (imageSize.Width - 1) / 2)
		{
		}

		public int Left { get { return left; } }
		public int Top { get { return top; } }
		public int Right { get { return right; } }
		public int Bottom { get { return bottom; } }
		public int Width { get { return left + right; } }
		public int Height { get { return top + bottom; } }

		public bool IsFull
		{
			get { return left > 0 && top > 0 && right > 0 && bottom > 0; }
		}

		public bool IsEmpty
		{
			get { return left == 0 && top == 0 && right == 0 && bottom == 0; }
		}
	}
}
