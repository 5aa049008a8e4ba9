/*
 * Describes where and how one control is drawn: its canvas position, its scissor rectangle, and
 * its accumulated alpha, zoom and rotation. A child's state is derived from its parent's, and the
 * root state starts at the origin.
 */
using System.Drawing;

namespace IxlaRel.OpenGL.UI.Controls
{
    public class FNDrawState
    {
        // Public data
        public FNControl	Control;
        public Point		Location;
        public Rectangle	Scissor;
        public float		Alpha;
        public float		Zoom;
        public float		Rotation;

        public FNDrawState(FNControl control, Point location, Rectangle scissor, float alpha = 1f, float zoom = 1f, float rotation = 0f)
        {
            Control = control;
            Location = location;
            Scissor = scissor;
            Alpha = alpha;
            Zoom = zoom;
            Rotation = rotation;
        }

        /// <summary>
        /// Offsets add up: a parent at (10,20) and a control at (5,5) of size 30x40 give Location
        /// (15,25), and Scissor is the parent scissor intersected with (15,25,30,40). An alpha of
        /// 0.5 on both gives 0.25. Rotation adds, but Zoom comes from the control alone.
        /// </summary>
        public FNDrawState(FNControl control, FNDrawState parent, bool useParentClipping = false)
        {
            Control = control;
            Location = new Point(parent.Location.X + control.X, parent.Location.Y + control.Y);
            Scissor = useParentClipping ? parent.Scissor : Rectangle.Intersect(parent.Scissor, new Rectangle(Location, control.Size));
            Alpha = parent.Alpha * control.Alpha;
            Zoom = control.Zoom;
            Rotation = parent.Rotation + control.Rotation;
        }

        /// <summary>
        /// Root state at the origin, clipped to the full parent size.
        /// </summary>
        public FNDrawState(FNControl control, Size parentSize) : this(control, Point.Empty, new Rectangle(Point.Empty, parentSize))
        {
        }

        /// <summary>
        /// A disjoint intersection gives a zero-size scissor, which marks the state as not
        /// drawable.
        /// </summary>
        public bool IsValid
        {
            get { return Scissor.Width > 0 && Scissor.Height > 0 && Control != null && Control.Width > 0 && Control.Height > 0; }
        }

        public override string ToString()
        {
            return string.Format("Location = {0}, Scissor = {1}, Alpha = {2}", Location, Scissor, Alpha);
        }
    }
}
