/*
 * An image control that turns each touch stroke into a smoothed polyline stored in image
 * coordinates. A pinch recognizer changes Zoom and a pan recognizer changes Pan. HandleTouchInput
 * creates a line on Down and adds points on Move and Up. Each point goes through
 * GetZoomedLocation, which removes the centring offset, zoom and pan. DrawUnder redraws every
 * stored line, clipped to the visible zoomed image.
 */
using System;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
    public class FNDrawingImage : FNImage
    {
		public static int	DefaultLineWidth = FNCanvas.Scale(2);
		public static Color	DefaultLineColor = Color.Yellow;

		/// <summary>
		/// Used for new strokes, and the LineColor setter also recolours strokes already drawn.
		/// lineWidth cannot change after construction.
		/// </summary>
		protected Color		lineColor;
		protected int		lineWidth;
		/// <summary>
		/// Owns every stroke in drawing order. RemoveLastLine and RemoveAllLines dispose the
		/// strokes they remove.
		/// </summary>
		protected FNPolyLineList	lines;
		protected FNPolyLine		currLine;
		protected Point				lastLocation;

		protected FNPinchGestureRecognizer	pinchRecognizer;
		protected FNPanGestureRecognizer	panRecognizer;

		public FNDrawingImage(FNCanvas canvas, string name, Color lineColor, int lineWidth = 0, FNBitmap image = null)
			: base(canvas, name, image, false)
		{
			// Transparent colours and non-positive widths fall back to the defaults; for example,
			// lineWidth 0 becomes DefaultLineWidth.
			this.lineColor = lineColor != Color.Transparent ? lineColor : DefaultLineColor;
			this.lineWidth = lineWidth > 0 ? lineWidth : DefaultLineWidth;

			lines = new FNPolyLineList();

			pinchRecognizer = new FNPinchGestureRecognizer(this, HandlePinch);
			panRecognizer = new FNPanGestureRecognizer(this, HandlePan, 2, true);
			TouchEnabled = true;
		}

		public FNDrawingImage(FNCanvas canvas, string name, int lineWidth = 0, FNBitmap image = null) : this(canvas, name, DefaultLineColor, lineWidth, image)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				RemoveAllLines();
			}
			lines = null;
			currLine = null;

			base.Dispose(disposing);
		}

		public Color LineColor
		{
			get { return lineColor; }
			set
			{
				if (value != lineColor)
				{
					lineColor = value;
					foreach (FNPolyLine line in lines)
					{
						line.Color = lineColor;
					}
				}
			}
		}

		public FNPolyLine CurrLine
		{
			get { return currLine; }
		}

		public bool RemoveLastLine()
		{
			// Removes and disposes the most recent stroke, returning false when there are none.
			if (lines.Count > 0)
			{
				FNPolyLine	line = lines[lines.Count - 1];
				lines.RemoveAt(lines.Count - 1);
				line.Dispose();
				return true;
			}
			return false;
		}

		public bool RemoveAllLines()
		{
			if (lines.Count > 0)
			{
				foreach (FNPolyLine line in lines)
				{
					line.Dispose();
				}
				lines.Clear();
				return true;
			}
			return false;
		}

		private void RemoveListLines(FNLineList list)
		{
			foreach (FNLine line in list)
			{
				line.Dispose();
			}
			list.Clear();
		}

		public override void DrawUnder(FNDrawState drawState)
		{
			base.DrawUnder(drawState);

			// make sure lines only draw within the visible area
			Rectangle	scissor = drawState.Scissor;
			// The scissor is narrowed to the zoomed image area while the lines draw, then reset
			// from the draw state so later drawing is not clipped.
			scissor.Intersect(ZoomedClippingRectangle);
			SetScissor(ref scissor);

			// create a modelview matrix to match the current zoom and pan
			Vector3	translate = new Vector3((Width - imageSize.Width) / 2, (Height - imageSize.Height) / 2, 0);
			Matrix4	modelView = Matrix4.CreateTranslation(translate) * canvas.ModelViewMatrix;
			foreach (FNPolyLine line in lines)
			{
				line.Draw(modelView);
			}

			// restore the drawstate's scissor rectangle
			SetScissor(ref drawState.Scissor);
		}

		private Point GetZoomedLocation(Point location)
		{
			// Maps a control point to image space by removing the zoomed image's centring offset,
			// dividing by zoom and subtracting Pan. Example: a 200-wide control, a 100-wide image
			// and zoom 2 give an offset of 0, so with no pan, x = 50 maps to 50 / 2 = 25.
			float	x = (Width - imageSize.Width * zoom) / 2;
			float	y = (Height - imageSize.Height * zoom) / 2;
			return new Point(
					(int)((location.X - x) / zoom - Pan.Width),
					(int)((location.Y - y) / zoom - Pan.Height));
		}

		public void HandlePinch(object sender, EventArgs e)
		{
			// Uses the change in finger distance since the previous update. Zero changes and
			// changes larger than 20 are ignored; a spread of 10 adds 0.1 to Zoom.
			float	dist = pinchRecognizer.CurrDistance - pinchRecognizer.PreviousDistance;
			float	absDist = Math.Abs(dist);
			if (absDist > 0 && absDist <= 20)
				Zoom += dist / 100;
		}

		public void HandlePan(object sender, EventArgs e)
		{
			// The delta is measured from the gesture's start location, not the previous update,
			// and added to the control's X and Y.
			int	deltaX = panRecognizer.CurrentLocation.X - panRecognizer.StartLocation.X;
			int	deltaY = panRecognizer.CurrentLocation.Y - panRecognizer.StartLocation.Y;
			Pan = new Size(X + deltaX, Y + deltaY);
		}

		public override void HandleTouchInput(FNTouchInput input)
		{
			// Captured before the base call because the base sets Touching to false on Up, which
			// would otherwise drop the final point.
			bool	touching = Touching;

			// base class may modify the location, which messes us up
			base.HandleTouchInput(input);

			switch (input.Action)
			{
				case FNInputAction.Down:
					{
						// Every Down starts a new round-jointed, smoothed stroke and adds it to
						// lines at once, so the stroke draws while being made.
						currLine = new FNPolyLine(lineColor, lineWidth, FNLineJoin.Round, FNLineCap.Round, false);
						currLine.Smooth = true;
						lines.Add(currLine);
						Point	loc = GetZoomedLocation(input.Location);
						currLine.Add(loc);
						input.Handled = true;
					}
					break;
				case FNInputAction.Move:
                    // Moves extend the current stroke only while the touch is active. Setting
                    // canvas.IsDirty requests a redraw.
                    if (Touching)
					{
						Point	loc = GetZoomedLocation(input.Location);
						currLine.Add(loc);
						canvas.IsDirty = true;
						input.Handled = true;
					}
					break;
				case FNInputAction.Up:
					if (touching)		// the up should come after the base class change of Touching to false
					{
						// Adds the release point as the last point of the stroke begun on Down.
						Point	loc = GetZoomedLocation(input.Location);
						currLine.Add(loc);
						canvas.IsDirty = true;
						input.Handled = true;
					}
					break;
			}
		}
    }
}
