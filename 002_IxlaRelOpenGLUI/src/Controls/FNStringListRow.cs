using System;
using System.Drawing;
using IxlaRel.OpenGL.UI.Automation;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// FNStringListRow is a control that displays a string in an <see cref="FNStringList"/>.
    /// </summary>
    public class FNStringListRow : FNControl
    {
        /// <summary>
        /// String label within the row control.
        /// </summary>
        public FNLabel Label { get; }

        /// <summary>
        /// Padding around the row label.
        /// </summary>
        private int padding;

        /// <summary>
        /// Creates a row control.
        /// </summary>
        /// <param name="canvas">Canvas that the control is a member of.</param>
        /// <param name="name">Row control name.</param>
        /// <param name="size">Row control size</param>
        /// <param name="backgroundColor">Row control background color</param>
        /// <param name="textColor">Row control label text color</param>
        /// <param name="fontSize">Row control label text font size</param>
        /// <param name="padding">Row control label padding</param>
        public FNStringListRow(FNCanvas canvas, string name, Size size, Color backgroundColor,
                               Color textColor, int fontSize, int padding) :
            base(canvas, name, new Rectangle(Point.Empty, size))
        {
            CleanupAutomationObjects();
            if (Canvas.AutomationEnabled) automationProvider = new FNStringListRowAutoProv(this);

            this.padding = padding;

            Label = FNUtils.CreateLabel(canvas, "stringListRowLabel", fontSize, FNTextAutoSize.None, false, false, false);
            Label.Location = new Point(padding, padding);
            Label.TextColor = textColor;
            Add(Label);
        }

        /// <summary>
        /// Refreshes the control and all of its subviews, if the <seealso cref="needsRefresh"/>
        /// flag is set or if forced.
        /// </summary>
        /// <param name="force">Force refresh even if the <seealso cref="needsRefresh"/> flag isn't set.</param>
        public override void Refresh(bool force = false)
        {
            if ((needsRefresh || force) && Label != null)
            {
                Label.Size = new Size(Width - padding * 2, Height - padding * 2);

                base.Refresh(force);
            }
        }

        /// <summary>
        /// Gets/sets the string being displayed.
        /// </summary>
        public string Text
        {
            get { return Label.Text; }
            set { Label.Text = value; Name = value + "Row"; }
        }

        /// <summary>
        /// Sets the row text color.
        /// </summary>
        public Color TextColor
        {
            set { Label.TextColor = value; }
        }
    }
}
