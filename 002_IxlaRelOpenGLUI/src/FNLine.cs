/*
 * Builds and draws a thick 2D line as colored triangles through OpenTK: a rectangle for the body,
 * plus a triangle fan at each end that has a round cap. The setters only record changes and mark
 * the geometry stale. Draw calls Refresh, which rebuilds the vertex arrays once per change, and
 * then draws the body followed by any caps. The body array lives for the whole object, while cap
 * arrays are disposed and re-created on each rebuild. FNLineList is a plain list of these lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics.OpenGL;

namespace IxlaRel.OpenGL.UI
{
    public class FNLine : IDisposable
    {
        // instance variables
        protected Point point1;
        protected Point point2;
        protected float width;
        protected Color color;
        protected FNLineCap startCap;
        protected FNLineCap endCap;

        /// <summary>
        /// Triangle-fan arrays for round caps. Each is null unless that end is round and the
        /// geometry has been built, and it is replaced on every rebuild.
        /// </summary>
        protected FNArrays startArrays;
        protected FNArrays endArrays;
        /// <summary>
        /// Body rectangle, created with the object and kept until Dispose; Refresh refills it
        /// rather than replacing it.
        /// </summary>
        protected FNArrays rectArrays = FNArrays.Create(FNShader.ColorShader, PrimitiveType.Triangles, 64);
        /// <summary>
        /// Starts true so that the first Draw builds the geometry.
        /// </summary>
        protected bool needsRefresh = true;

        // constructor
        public FNLine(Point p1, Point p2, float width, Color color, FNLineCap startCap = FNLineCap.Butt, FNLineCap endCap = FNLineCap.Butt)
        {
            this.point1 = p1;
            this.point2 = p2;
            this.width = width;
            this.color = color;
            this.startCap = startCap;
            this.endCap = endCap;
        }
        /// <summary>
        /// Starts with the points (0,0) and (1,1), so the line has nonzero length until real points
        /// are set.
        /// </summary>
        public FNLine(float width, Color color, FNLineCap startCap = FNLineCap.Butt, FNLineCap endCap = FNLineCap.Butt) : this(Point.Empty, new Point(1, 1), width, color, startCap, endCap) { }

        // Dispose of this object
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The arrays are disposed only when called through Dispose(); rectArrays is set to null in
        /// either case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (rectArrays != null)
                    rectArrays.Dispose();
                FreeStartArrays();
                FreeEndArrays();
            }
            rectArrays = null;
        }

        // width property
        public float Width
        {
            get { return width; }
            // Unlike the other setters, this marks the line stale even when the width is
            // unchanged.
            set { width = value; SetNeedsRefresh(); }
        }
        /// <summary>
        /// Number of segments in each round cap. It is static, so a change affects every line at
        /// its next rebuild.
        /// </summary>
        public static int DefaultEndSteps = 30;

        // line definition
        public Point Point1
        {
            get { return this.point1; }
            set { if (!this.point1.Equals(value)) { this.point1 = value; SetNeedsRefresh(); } }
        }
        public Point Point2
        {
            get { return this.point2; }
            set { if (!this.point2.Equals(value)) { this.point2 = value; SetNeedsRefresh(); } }
        }
        /// <summary>
        /// Changes both ends with at most one refresh mark, and none if neither point differs.
        /// </summary>
        public void SetPoints(Point p1, Point p2)
        {
            if (!this.point1.Equals(p1) || !this.point2.Equals(p2))
            {
                this.point1 = p1;
                this.point2 = p2;
                SetNeedsRefresh();
            }
        }

        // color
        public Color Color
        {
            get { return this.color; }
            set { if (this.color != value) { this.color = value; SetNeedsRefresh(); } }
        }

        // should we refresh the vertex and index arrays?
        private void Refresh(bool force = false)
        {
            // Non-short-circuit OR: either a pending change or force triggers a full rebuild.
            if (needsRefresh | force)
            {
                // Old cap arrays are freed first, because the cap style or the end positions may
                // have changed.
                FreeStartArrays();
                FreeEndArrays();
                // A zero-length or transparent line leaves the body empty and creates no caps,
                // which also keeps len below from being zero.
                if (this.point1 == this.point2 || this.color == Color.Transparent)
                    rectArrays.Clear();
                else
                {
                    rectArrays.AllocRects(1, false, true);

                    // calculate the points for the rectangle
                    PointF p1 = this.point1;
                    PointF p2 = this.point2;
                    // E.g. p1=(0,0), p2=(3,4) gives len=5 and direction (0.6,0.8); with width 2,
                    // halfw is 1.
                    float len = (float)Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
                    float halfw = this.width / 2;
                    float dirX = (p2.X - p1.X) / len;
                    float dirY = (p2.Y - p1.Y) / len;

                    // do the caps
                    if (this.startCap == FNLineCap.Square)
                    {
                        // A square cap extends the end by half the width along the line. In the
                        // example above, (0,0) moves back to (-0.6,-0.8).
                        p1.X -= dirX * halfw;
                        p1.Y -= dirY * halfw;
                    }
                    if (this.endCap == FNLineCap.Square)
                    {
                        p2.X += dirX * halfw;
                        p2.Y += dirY * halfw;
                    }

                    // define the rectangle to be drawn
                    var lnormal = new PointF(p2.Y - p1.Y, p1.X - p2.X);
                    float lrlen = (float)Math.Sqrt(lnormal.X * lnormal.X + lnormal.Y * lnormal.Y);
                    var lfinal = new PointF(lnormal.X / lrlen * halfw, lnormal.Y / lrlen * halfw);
                    // The corners are added in order around the rectangle, and n is the index of
                    // the first, so AddRectIndices can refer to all four.
                    uint n = this.rectArrays.AddVertex(p1.X + lfinal.X, p1.Y + lfinal.Y, this.color);
                              this.rectArrays.AddVertex(p1.X - lfinal.X, p1.Y - lfinal.Y, this.color);
                              this.rectArrays.AddVertex(p2.X - lfinal.X, p2.Y - lfinal.Y, this.color);
                              this.rectArrays.AddVertex(p2.X + lfinal.X, p2.Y + lfinal.Y, this.color);
                    this.rectArrays.AddRectIndices(n);

                    // do the round caps
                    if (this.startCap == FNLineCap.Round)
                    {
                        this.startArrays = FNArrays.Create(FNShader.ColorShader, PrimitiveType.TriangleFan, 64);
                        // Center plus DefaultEndSteps+1 rim vertices makes DefaultEndSteps+2, the
                        // count AddRoundCap adds.
                        this.startArrays.Alloc(DefaultEndSteps + 2, 0, DefaultEndSteps + 2, 0);
                        // A full disc is centered on the end point and overlaps the body, so only
                        // the half beyond the end shows as the cap.
                        this.AddRoundCap(this.startArrays, p1, halfw);
                    }
                    if (this.endCap == FNLineCap.Round)
                    {
                        this.endArrays = FNArrays.Create(FNShader.ColorShader, PrimitiveType.TriangleFan, 64);
                        this.endArrays.Alloc(DefaultEndSteps + 2, 0, DefaultEndSteps + 2, 0);
                        this.AddRoundCap(this.endArrays, p2, halfw);
                    }
                }

                needsRefresh = false;
            }
        }

        // set flag controlling if vertex and index arrays get refreshed when drawing
        public void SetNeedsRefresh()
        {
            this.needsRefresh = true;
        }

        // draw the line
        public virtual void Draw(OpenTK.Matrix4 modelViewMatrix)
        {
            // Rebuilding lazily means several setter calls between frames cost a single rebuild.
            this.Refresh();

            // draw the line rect
            rectArrays.Draw(modelViewMatrix);

            // draw the end caps
            if (this.startArrays != null)
                this.startArrays.Draw(modelViewMatrix);
            if (this.endArrays != null)
                this.endArrays.Draw(modelViewMatrix);
        }

        // free the arrays used for start cap
        private void FreeStartArrays()
        {
            if (this.startArrays != null)
            {
                this.startArrays.Dispose();
                this.startArrays = null;
            }
        }

        // free the arrays used for end cap
        private void FreeEndArrays()
        {
            if (this.endArrays != null)
            {
                this.endArrays.Dispose();
                this.endArrays = null;
            }
        }

        // set the circular cap points
        private void AddRoundCap(FNArrays arrays, PointF center, float radius)
        {
            double startAngle = 0;
            double angleStep = 2 * Math.PI / DefaultEndSteps;

            arrays.AddVertex(center.X, center.Y, this.color);
            // Runs DefaultEndSteps+1 times, so the last rim vertex lands back at angle 2π and
            // closes the fan. For example, 30 steps give 12-degree slices.
            for (int i = 0; i <= DefaultEndSteps; ++i)
            {
                arrays.AddVertex(center.X + (float)Math.Cos(startAngle) * radius, center.Y + (float)Math.Sin(startAngle) * radius, this.color);
                startAngle += angleStep;
            }
        }
    }

    public class FNLineList : List<FNLine>
    {
        // constructor
        public FNLineList() : base() { }
    }
}
