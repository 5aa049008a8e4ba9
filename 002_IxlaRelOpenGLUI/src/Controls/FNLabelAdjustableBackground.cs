/*
 * Wraps a label in a control whose size is the label's size plus zoom-scaled margins, with a
 * rectangle background sized to match. The per-side margins are kept unscaled; UpdateMargins
 * multiplies their sums by Zoom into Margins, and UpdateSize adds Margins to the label size and
 * copies the result to both the background and the control. Zoom, Margins, Text, Font and
 * AddToMargin each redo that calculation. Refresh redoes it after refreshing the label, then
 * offsets the label by the scaled left and top margins so it sits inside the background.
 */
using System;
using System.Drawing;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// Label with rectangle background that can adjust its size to exactly match its text, unlike a default
    /// label, which only uses half of its height.
    /// </summary>
    public class FNLabelAdjustableBackground : FNControl
    {
        //--------------------------------------------------------------------------------
        #region Public types
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Describes the different margin values of this label
        /// </summary>
        public enum Margin
        {
            /// <summary>
            /// Selects which side AddToMargin changes.
            /// </summary>
            Top, Bottom, Left, Right
        }
        //--------------------------------------------------------------------------------
        #endregion Public types
        //--------------------------------------------------------------------------------
        #region Fields
        //--------------------------------------------------------------------------------

        private FNLabel label;
        /// <summary>
        /// Per-side margins are stored unscaled; Zoom is applied only when totals or the label
        /// offset are computed.
        /// </summary>
        private int marginTop;
        private int marginBottom;
        private int marginLeft;
        private int marginRight;
        /// <summary>
        /// Holds the zoomed horizontal and vertical margin totals that UpdateSize adds to the label
        /// size.
        /// </summary>
        private Size MarginSize;
        //--------------------------------------------------------------------------------
        #endregion Fields
        //--------------------------------------------------------------------------------
        #region Constructors
        //--------------------------------------------------------------------------------

        public FNLabelAdjustableBackground(FNCanvas canvas, string name, float zoom = 1, int marginTop = 0, int marginBottom = 0, int marginLeft = 0, int marginRight = 0, string text = "")
            : base(canvas, name)
        {
            this.label = new FNLabel(canvas, name, text);
            Add(this.label);

            this.marginTop = marginTop;
            this.marginBottom = marginBottom;
            this.marginLeft = marginLeft;
            this.marginRight = marginRight;
            this.Zoom = zoom;

            // The background starts at the label's frame, but UpdateSize resizes it right after.
            this.background = new FNRectangle(this.label.Frame, 0, Color.Transparent);

            UpdateMargins();
            UpdateSize();
        }

        private void UpdateSize()
        {
            // Size addition adds width and height separately: a 100x20 label with Margins (20, 8)
            // gives a 120x28 background.
            this.background.Size = this.label.Size + Margins;
            this.Size = this.background.Size;
        }

        private void UpdateMargins()
        {
            // Each sum is scaled and then truncated, so with left and right both 3 at zoom 1.5 the
            // total is 9 while the left offset in Refresh is (int)4.5 = 4, leaving 5 on the right.
            Margins = new Size(
                (int)((marginLeft + marginRight) * Zoom), (int)((marginTop + marginBottom) * Zoom));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.label != null)
                    this.label.Dispose();
                if (this.background != null)
                    this.background.Dispose();
            }
            // The references are cleared even when not disposing, so Refresh's null check makes
            // later refreshes do nothing.
            this.label = null;
            this.background = null;
            base.Dispose(disposing);
        }

        //--------------------------------------------------------------------------------
        #endregion Constructors
        //--------------------------------------------------------------------------------
        #region Refresh
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Does any processing that needs to be done before the contained controls are drawn.
        /// </summary>
        public override void Refresh(bool force = false)
        {
            if ((needsRefresh || force) && this.background != null && this.label != null)
            {
                // The label is refreshed first so that UpdateSize reads its current size rather
                // than a stale one.
                this.label.Refresh(force);

                UpdateSize();
                this.background.Refresh(force);

                // The label is placed at the scaled top-left margin, truncated the same way as the
                // margin totals.
                this.label.Location = new Point(
                    (int)(marginLeft * Zoom),
                    (int)(marginTop * Zoom)
                );


                base.Refresh(force);
            }
        }

        //--------------------------------------------------------------------------------
        #endregion Refresh
        //--------------------------------------------------------------------------------
        #region Get/Set
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Override the zoom function
        /// </summary>
        public override float Zoom
        {
            get { return base.Zoom; }
            set
            {
                // Zero or negative zoom is ignored, leaving the previous zoom and margins in
                // place.
                if (value > 0)
                {
                    base.Zoom = value;
                    UpdateMargins();
                    UpdateSize();
                }
            }
        }

        public Size Margins
        {
            get { return MarginSize; }
            // A value set here is replaced whenever Zoom or AddToMargin recomputes it from the
            // per-side fields, and Refresh still positions the label from those fields.
            set { MarginSize = value; UpdateSize(); }
        }

        /// <summary>
        /// Text of the label.
        /// </summary>
        public string Text
        {
            get { return label.Text; }
            set { label.Text = value; 
                // This uses the label's current size; Refresh calls UpdateSize again after the
                // label refreshes.
                UpdateSize();
            }
        }

        /// <summary>
        /// Font of the label.
        /// </summary>
        public FNFont Font
        {
            get { return label.Font; }
            set { label.Font = value; UpdateSize(); }
        }

        /// <summary>
        /// Color of the text in the label.
        /// </summary>
        public Color TextColor
        {
            get { return label.TextColor; }
            // Color and auto-size changes do not call UpdateSize, so any size change shows up only
            // at the next Refresh.
            set { label.TextColor = value; }
        }

        /// <summary>
        /// Auto-sizing mode of the label.
        /// </summary>
        public FNTextAutoSize AutoSize
        {
            get { return label.AutoSize; }
            set { label.AutoSize = value; }
        }

        /// <summary>
        /// Background color of the label
        /// </summary>
        public override Color BackgroundColor
        {
            get { return background.Color; }
            // Goes to the rectangle's color, not to the label.
            set { background.Color = value; }
        }

        //--------------------------------------------------------------------------------
        #endregion Get/Set
        //--------------------------------------------------------------------------------
        #region Functions
        //--------------------------------------------------------------------------------

        public void AddToMargin(int value, Margin m, int min = 0, int max = Int32.MaxValue)
        {
            // The side is changed first and then clamped, so marginTop 4 with value -10 and the
            // default min 0 gives -6, which is clamped to 0.
            switch (m)
            {
                case Margin.Top:
                    marginTop += value;
                    marginTop = ConstrainMargin(marginTop, min, max);
                    break;
                case Margin.Bottom:
                    marginBottom += value;
                    marginBottom = ConstrainMargin(marginBottom, min, max);
                    break;
                case Margin.Left:
                    marginLeft += value;
                    marginLeft = ConstrainMargin(marginLeft, min, max);
                    break;
                case Margin.Right:
                    marginRight += value;
                    marginRight = ConstrainMargin(marginRight, min, max);
                    break;
            }

            // Runs even for an unmatched side, rebuilding Margins from the per-side fields and
            // discarding any value set directly through Margins.
            UpdateMargins();
            UpdateSize();
        }

        private int ConstrainMargin(int value, int min, int max)
        {
            // The min check comes first, so if min exceeds max, any value below min returns min
            // and any other value above max returns max.
            if (value < min) return min;
            if (value > max) return max;
            return value;
        }
        //--------------------------------------------------------------------------------
        #endregion Functions
        //--------------------------------------------------------------------------------
    }
}
