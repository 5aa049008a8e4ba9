/*
 * Draws a dashed outline as individual points in an OpenGL point array. Callers build a polyline
 * from points, rectangles or control frames. Each change only marks the geometry as stale, and
 * Draw rebuilds the vertex array from consecutive point pairs before drawing. Dispose releases the
 * vertex array and clears the point list.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
    using OpenTK;
    using OpenTK.Graphics.OpenGL;
    using IxlaRel.OpenGL.Res;
    using System;
    using System.Drawing;
    using System.Collections.Generic;

    /// <summary>
    /// Implementate a dashed line around a focus control in an application.
    /// This is done by drawing a series of lines made up of generic line segments.
    /// </summary>
    public class FNFocusLine : IDisposable
    {
        /// <summary>
        /// Setup the default line appearance.
        /// </summary>
        public static Color DefaultLineColor = Color.White;
        public static int DefaultLineWidth = FNCanvas.Scale(1);

        #region FocusLine constructors

        /// <summary>
        /// Focus line constructed on a UI thread.
        /// </summary>
        /// <param name="canvas">The canvas where the focus line will be displayed.</param>
        /// <param name="lineColor">The color of the line.</param>
        public FNFocusLine(FNCanvas canvas, Color lineColor)
        {
            this.canvas = canvas;
            this.lineColor = lineColor;
        }

        public FNFocusLine(FNCanvas canvas) : this(canvas, DefaultLineColor)
        {
        }

        /// <summary>
        /// The finalizer passes false, so only the references are dropped; the vertex array is
        /// disposed only by an explicit Dispose call.
        /// </summary>
        ~FNFocusLine()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose of the memory the focus line takes.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose of the memory the focus line takes.
        /// </summary>
        /// <param name="disposing">True if this method has been called by another method, false if
        /// called by the garbage collector.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Managed objects are touched only when disposing is true, because during finalization
            // they may already have been collected.
            if (disposing)
            {
                if (arrays != null)
                    arrays.Dispose();
                if (points != null)
                    points.Clear();
            }
            arrays = null;
            points = null;
        }

        #endregion

        #region Vertices, indices and colors

        protected FNCanvas canvas;
        /// <summary>
        /// Vertices are drawn as separate points rather than line primitives; the dashes come from
        /// AddLine leaving gaps between points.
        /// </summary>
        protected FNArrays arrays = FNArrays.Create(FNShader.ColorShader, PrimitiveType.Points, 64);
        protected bool needsRefresh = true;
        protected List<Point> points = new List<Point>();
        protected Color lineColor;
        protected int lineWidth;
        /// <summary>
        /// Counts points across all segments of one rebuild, so the dash rhythm continues around
        /// corners instead of restarting on each segment.
        /// </summary>
        protected int pointIndex;

        /// <summary>
        /// If the size of the canvas has changed, or properties of the line have changed, recalculate
        /// the vertexes and colors.
        /// </summary>
        private void Refresh(bool force = false)
        {
            if (needsRefresh || force)
            {
                // The whole array is rebuilt from scratch and pointIndex is reset, so the dash
                // pattern always starts at the first point.
                arrays.Clear();

                pointIndex = 0;
                // Each consecutive pair of points forms a segment. A single point draws nothing,
                // and an empty list leaves the array empty.
                for (int i = 1; i < points.Count; i++)
                {
                    AddLine(points[i - 1].X, points[i - 1].Y, points[i].X, points[i].Y);
                }

                needsRefresh = false;
            }
        }

        /// <summary>
        /// Set needsRefresh flag so that the vertices will be regenerated the next time the line is drawn.
        /// </summary>
        public void SetNeedsRefresh()
        {
            needsRefresh = true;
        }

        /// <summary>
        /// Add a line segment to the line.
        /// </summary>
        private void AddLine(int x, int y, int x2, int y2)
        {
            // Steps along the segment one pixel at a time with integer arithmetic, in the manner
            // of Bresenham's line algorithm. dx1 and dy1 give the diagonal step taken when the
            // accumulated error overflows; dx2 and dy2 give the straight step along the longer
            // axis otherwise.
            int w = x2 - x;
            int h = y2 - y;
            int dx1 = 0, dx2 = 0, dy1 = 0, dy2 = 0;
            if (w < 0) dx1 = -1; else if (w > 0) dx1 = 1;
            if (h < 0) dy1 = -1; else if (h > 0) dy1 = 1;
            if (w < 0) dx2 = -1; else if (w > 0) dx2 = 1;
            int longest = Math.Abs(w);
            int shortest = Math.Abs(h);
            // When the vertical extent is at least as large as the horizontal one, the roles swap
            // and the straight step becomes vertical. A zero-length segment, such as those made by
            // repeated corner points, still emits one point.
            if (!(longest > shortest))
            {
                longest = Math.Abs(h);
                shortest = Math.Abs(w);
                if (h < 0) dy2 = -1; else if (h > 0) dy2 = 1;
                dx2 = 0;
            }
            // Starting at half the longest extent centres the error. Example from (0,0) to (5,2):
            // longest is 5, shortest is 2 and numerator starts at 2, so the points visited are
            // (0,0), (1,0), (2,1), (3,1), (4,2) and (5,2).
            int numerator = longest >> 1;
            for (int i = 0; i <= longest; i++)
            {
                // Every third point is skipped, so two points are drawn and then one is left out.
                // The end point is included, so a segment's last point and the next segment's
                // first point fall on the same position.
                if ((pointIndex++ % 3) != 2)
                {
                    arrays.AddVertex(x, y);
                    arrays.AddColor(lineColor);
                }
                numerator += shortest;
                if (!(numerator < longest))
                {
                    numerator -= longest;
                    x += dx1;
                    y += dy1;
                }
                else
                {
                    x += dx2;
                    y += dy2;
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets or sets the points defining the focus line.
        /// </summary>
        public List<Point> Points
        {
            get => points;
            set
            {
                // The given list is copied into the existing one, so later changes to the caller's
                // list are not seen. Passing null clears the line.
                if (value != null) value = new List<Point>(value);
                points.Clear();
                if (value != null)
                {
                    foreach (Point pt in value)
                    {
                        points.Add(pt);
                    }
                }
                SetNeedsRefresh();
            }
        }

        /// <summary>
        /// Add a point to the line.
        /// </summary>
        /// <param name="point">The point to add.</param>
        public void Add(Point point)
        {
            points.Add(point);
            SetNeedsRefresh();
        }

        /// <summary>
        /// Add a point to the line.
        /// </summary>
        /// <param name="x">X coordinate of the point to add.</param>
        /// <param name="y">Y coordinate of the point to add.</param>
        public void Add(int x, int y)
        {
            Add(new Point(x, y));
        }

        /// <summary>
        /// Add a rectangle to the line.
        /// </summary>
        /// <param name="x1">X coordinate of the left edge.</param>
        /// <param name="y1">Y coordinate of the top edge.</param>
        /// <param name="x2">X coordinate of the right edge.</param>
        /// <param name="y2">Y coordinate of the bottom edge.</param>
        public void Add(int x1, int y1, int x2, int y2)
        {
            // Each corner after the first is added twice, which gives zero-length segments between
            // the sides. Because each corner is also the end of one side and the start of the
            // next, a corner position can receive several points.
            Add(x1, y1);
            Add(x2, y1);
            Add(x2, y1);
            Add(x2, y2);
            Add(x2, y2);
            Add(x1, y2);
            Add(x1, y2);
            Add(x1, y1);
        }

        /// <summary>
        /// Add a rectangle to the line.
        /// </summary>
        /// <param name="rect">The rectangle to add.</param>
        public void Add(Rectangle rect)
        {
            // Rectangle.Right and Bottom are X + Width and Y + Height, so the outline runs along
            // those coordinates, one past the rectangle's last pixel.
            Add(rect.Location);
            Add(rect.Right, rect.Y);
            Add(rect.Right, rect.Y);
            Add(rect.Right, rect.Bottom);
            Add(rect.Right, rect.Bottom);
            Add(rect.X, rect.Bottom);
            Add(rect.X, rect.Bottom);
            Add(rect.Location);
        }

        /// <summary>
        /// Add a control, indented outside its frame by its default margins.
        /// </summary>
        /// <param name="control">The control to add to the line.</param>
        public void AddOutside(FNControl control)
        {
            if (control != null)
            {
                bool isLabel = control is FNLabel;
                // Labels get a wider margin than other controls on the left, top and right; the
                // bottom margin is the same for both. The margins are scaled with the canvas.
                int d1 = FNCanvas.Scale(1);
                int d2 = FNCanvas.Scale(2);
                int d3 = FNCanvas.Scale(3);
                int left = control.Frame.X - (isLabel ? d3 : d2);
                int right = control.Frame.Right + (isLabel ? d2 : d1);
                int top = control.Frame.Y - (isLabel ? d2 : d1);
                int bottom = control.Frame.Bottom + d2;
                Add(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Add a control, indented inside its frame and with the specified insets.
        /// </summary>
        /// <param name="control">The control to add to the line.</param>
        public void AddInside(FNControl control, FNRectangleInsets insets)
        {
            if (control != null)
            {
                int d = FNCanvas.Scale(1);
                // The coordinates are relative to the control's own origin rather than its frame
                // position, and one scaled pixel is trimmed from the top and right.
                Add(insets.Left, insets.Top + d, control.Frame.Width - insets.Right - d, control.Frame.Height - insets.Bottom);
            }
        }

        /// <summary>
        /// Clear the line.
        /// </summary>
        public void Clear()
        {
            points.Clear();
            SetNeedsRefresh();
        }

        /// <summary>
        /// Gets or sets the color of the line.
        /// </summary>
        public Color Color
        {
            get => lineColor;
            set
            {
                if (value != lineColor)
                {
                    lineColor = value;
                    // Existing vertices are recolored at once, and the flag makes sure the next
                    // rebuild also uses the new color.
                    arrays.SetVertexColors(lineColor);
                    SetNeedsRefresh();
                }
            }
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draw the focus line.
        /// </summary>
        /// <param name="modelViewMatrix">The model-view matrix to use when drawing the focus line.</param>
        public virtual void Draw(Matrix4 modelViewMatrix)
        {
            // Geometry is rebuilt lazily here, so any number of Add calls between draws costs only
            // one rebuild.
            Refresh();
            arrays.Draw(modelViewMatrix);
        }
        #endregion
    }
}
