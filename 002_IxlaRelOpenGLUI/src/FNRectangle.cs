//	==================
//	OpenGL Rectangle Class
//	==================
//
//	This class implements a filled OpenGL rectangle with rounded corners and a vertical gradient.

using System;
using System.Drawing;

using OpenTK;
using OpenTK.Graphics.OpenGL;


namespace IxlaRel.OpenGL.UI
{
	//	====================
	//	FNRectangle Class - Implements a filled, rounded, graded rectangle shape.
	//	====================

	public class FNRectangle : IDisposable
	{
		//	Constants

		public static int DefaultCornerRadius = FNCanvas.Scale(4);
		public static Color DefaultTopColor = Color.FromArgb(255, 250, 250, 250);
		public static Color DefaultBottomColor = Color.FromArgb(255, 220, 220, 220);
		/// <summary>
		/// Segments per rounded corner.
		/// </summary>
		private static int CornerSteps = 8;

		//	Variables

		protected Rectangle frame;
		protected Color topColor, bottomColor;
		protected int topLeftRadius, topRightRadius, bottomRightRadius, bottomLeftRadius;
		/// <summary>
		/// Triangle fan whose first vertex is the centre, rebuilt by Refresh.
		/// </summary>
		protected FNArrays arrays = FNArrays.Create(FNShader.ColorShader, PrimitiveType.TriangleFan, 64);

		/// <summary>
		/// Starts true so the first Draw builds the fan.
		/// </summary>
		protected bool needsRefresh = true;

		//	Public constructors/finalizers

		public FNRectangle(Rectangle frame, int cornerRadius, Color topColor, Color bottomColor)
		{
			this.frame = frame;
			this.topColor = topColor;
			this.bottomColor = bottomColor;
			topLeftRadius = topRightRadius = bottomRightRadius = bottomLeftRadius = cornerRadius;
		}

		public FNRectangle(Rectangle frame, int cornerRadius, Color color) : this(frame, cornerRadius, color, color)
		{
		}

		/// <summary>
		/// The frame is empty, so nothing is drawn until Frame or Size is set.
		/// </summary>
		public FNRectangle(int cornerRadius, Color color) : this(Rectangle.Empty, cornerRadius, color, color)
		{
		}

		//	Public IDisposable methods

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				arrays?.Dispose();
			}

			// Cleared on both paths, so any Refresh or Draw after disposal fails on the null
			// field.
			arrays = null;
		}

		//	Properties

		public Rectangle Frame {
			get { return frame; }
			set {
				// Only a real change marks the shape for rebuilding, so setting the same frame
				// costs nothing.
				if (frame != value) {
					frame = value;
					SetNeedsRefresh();
				}
			}
		}

		public Size Size {
			get { return frame.Size; }
			// Keeps the location; goes through Frame so the change check still applies.
			set { Frame = new Rectangle(frame.Location, value); }
		}

		public int Y {
			get { return frame.Y; }
			set { Frame = new Rectangle(frame.X, value, frame.Width, frame.Height); }
		}

		/// <summary>
		/// A flat fill: reads the top colour, sets both.
		/// </summary>
		public Color Color {
			get { return topColor; }
			set { SetColors(value, value); }
		}

		public Color TopColor {
			get { return topColor; }
			set { SetColors(value, bottomColor); }
		}

		public Color BottomColor {
			get { return bottomColor; }
			set { SetColors(topColor, value); }
		}

		public void SetColors(Color top, Color bottom)
		{
			if (topColor != top || bottomColor != bottom) {
				topColor = top;
				bottomColor = bottom;
				SetNeedsRefresh();
			}
		}

		public int CornerRadius {
			// Reads the top-left radius only, even when the four radii differ.
			get { return topLeftRadius; }
			set { SetCornerRadii(value, value, value, value); }
		}

		public int TopLeftCornerRadius {
			get { return topLeftRadius; }
			set { SetCornerRadii(value, topRightRadius, bottomRightRadius, bottomLeftRadius); }
		}

		public int TopRightCornerRadius {
			get { return topRightRadius; }
			set { SetCornerRadii(topLeftRadius, value, bottomRightRadius, bottomLeftRadius); }
		}

		public int BottomRightCornerRadius {
			get { return bottomRightRadius; }
			set { SetCornerRadii(topLeftRadius, topRightRadius, value, bottomLeftRadius); }
		}

		public int BottomLeftCornerRadius {
			get { return bottomLeftRadius; }
			set { SetCornerRadii(topLeftRadius, topRightRadius, bottomRightRadius, value); }
		}

		public void SetCornerRadii(int topLeft, int topRight, int bottomRight, int bottomLeft)
		{
			if (topLeftRadius != topLeft || topRightRadius != topRight || bottomRightRadius != bottomRight || bottomLeftRadius != bottomLeft) {
				topLeftRadius = topLeft;
				topRightRadius = topRight;
				bottomRightRadius = bottomRight;
				bottomLeftRadius = bottomLeft;
				SetNeedsRefresh();
			}
		}

		public void SetNeedsRefresh()
		{
			needsRefresh = true;
		}

		/// <summary>
		/// Rebuilds the fan: the centre, then the outline clockwise from the top-left corner, each
		/// point coloured by its height between the top and bottom colours.
		/// </summary>
		public void Refresh(bool force = false)
		{
			if (needsRefresh || force)
			{
				// Clearing before the checks means a zero-size or fully transparent rectangle
				// draws nothing.
				arrays.Clear();
				if (frame.Width > 0 && frame.Height > 0 && (topColor.A > 0 || bottomColor.A > 0))
				{
					// Capacity is 38 vertices with CornerSteps 8: the centre, 9 points for each of
					// 4 corners, and the closing point. A zero radius adds fewer.
					arrays.Alloc(4 * (CornerSteps + 1) + 2, 0, 4 * (CornerSteps + 1) + 2, 0);
					AddPoint(frame.X + frame.Width / 2f, frame.Y + frame.Height / 2f);
					// With y pointing down, angle π is the left edge and 1.5π the top. Each corner
					// sweeps a quarter turn, so the outline runs clockwise on screen.
					AddCorner(frame.Left, frame.Top, topLeftRadius, 1, 1, Math.PI);
					AddCorner(frame.Right, frame.Top, topRightRadius, -1, 1, 1.5 * Math.PI);
					AddCorner(frame.Right, frame.Bottom, bottomRightRadius, -1, -1, 0);
					AddCorner(frame.Left, frame.Bottom, bottomLeftRadius, 1, -1, 0.5 * Math.PI);
					// Repeats only the first outline point, closing the fan back to where it
					// began.
					AddCorner(frame.Left, frame.Top, topLeftRadius, 1, 1, Math.PI, true);
				}
				needsRefresh = false;
			}
		}

		private void AddCorner(float cornerX, float cornerY, int radius, int dirX, int dirY, double startAngle, bool firstOnly = false)
		{
			// Radius is clamped to half the shorter side; negative becomes 0. A 40x20 frame with
			// radius 15 gets r = 10.
			float r = Math.Max(0, Math.Min(radius, Math.Min(frame.Width, frame.Height) / 2f));
			float cx = cornerX + dirX * r, cy = cornerY + dirY * r;
			// A zero radius or the closing call adds one point, at i = 0, which is the corner
			// itself or the start point.
			int steps = (r > 0 && !firstOnly) ? CornerSteps : 0;
			for (int i = 0; i <= steps; i++)
			{
				// Divides by CornerSteps rather than steps, so when steps is 0 only the start
				// angle is used.
				double a = startAngle + (Math.PI / 2) * i / CornerSteps;
				AddPoint(cx + r * (float)Math.Cos(a), cy + r * (float)Math.Sin(a));
			}
		}

		private void AddPoint(float x, float y)
		{
			// Fraction down the frame, clamped to 0..1. With top 100, height 50 and y 125, f is
			// 0.5, so a top channel of 250 and a bottom of 220 gives 235.
			float f = frame.Height > 0 ? Math.Max(0, Math.Min(1, (y - frame.Top) / frame.Height)) : 0;
			Color c = Color.FromArgb(
				(int)(topColor.A + (bottomColor.A - topColor.A) * f),
				(int)(topColor.R + (bottomColor.R - topColor.R) * f),
				(int)(topColor.G + (bottomColor.G - topColor.G) * f),
				(int)(topColor.B + (bottomColor.B - topColor.B) * f));
			arrays.AddVertex(x, y, c);
		}

		/// <summary>
		/// Rebuilds lazily here, so property setters only set the flag and several changes cost one
		/// rebuild.
		/// </summary>
		public virtual void Draw(Matrix4 modelViewMatrix)
		{
			Refresh();
			arrays.Draw(modelViewMatrix);
		}
	}
}
