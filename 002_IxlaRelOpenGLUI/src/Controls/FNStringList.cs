using System.Collections.Specialized;
using System.Drawing;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// FNStringList displays a list of strings inside an <see cref="FNList"/> control.
    /// </summary>
    public class FNStringList : FNList
    {
        /// <summary>
        /// Default row height for a string list.
        /// </summary>
        public static int DefaultRowHeight = FNCanvas.Scale(22);

        /// <summary>
        /// Default row padding for a string list.
        /// </summary>
        public static int DefaultRowPadding = FNCanvas.Scale(2);

        /// <summary>
        /// Collection of strings contained in the control.
        /// </summary>
        protected StringCollection strings = new StringCollection();

        /// <summary>
        /// Font size to use for the string list.
        /// </summary>
        protected int fontSize = FNFont.DefaultFontSize;

        #region Constructors

        /// <summary>
        /// Creates a string list.
        /// </summary>
        /// <param name="canvas">Canvas that the control is attached to.</param>
        /// <param name="name">Control name.</param>
        /// <param name="frame">Control frame.</param>
        public FNStringList(FNCanvas canvas, string name, Rectangle frame)
            : base(canvas, name, frame, DefaultBackgroundColor)
        {
        }

        /// <summary>
        /// Creates a string list.
        /// </summary>
        /// <param name="canvas">Canvas that the control is attached to.</param>
        /// <param name="name">Control name.</param>
        public FNStringList(FNCanvas canvas, string name, int fontSize = 0)
            : base(canvas, name)
        {
            if (fontSize > 0)
                this.fontSize = fontSize;
        }

        #endregion

        #region FNList overrides

        /// <summary>
        /// Gets the number of rows in the string list.
        /// </summary>
        public override int NumRows
        {
            get { return strings.Count; }
        }

        /// <summary>
        /// Gets the string list row height.
        /// </summary>
        public override int RowHeight
        {
            get { return DefaultRowHeight; }
        }

        /// <summary>
        /// Creates a row control.
        /// </summary>
        /// <returns>Row control.</returns>
        public override FNControl CreateRow()
        {
            return new FNStringListRow(canvas, "stringListRow", new Size(contentSize.Width, RowHeight), BackgroundColor, FNList.DefaultTextColor, fontSize, DefaultRowPadding);
        }

        /// <summary>
        /// Sets the contents of a row control.
        /// </summary>
        /// <param name="rowControl">Row control to set the contents of.</param>
        /// <param name="row">Zero based row number.</param>
        /// <param name="selected">Flag indicating whether the row is selected.</param>
        public override void SetRow(FNControl rowControl, int row, bool selected)
        {
            FNStringListRow stringListRow = rowControl as FNStringListRow;
            if (stringListRow != null)
            {
                stringListRow.Text = strings[row];
                stringListRow.TextColor = selected ? FNList.DefaultSelectedTextColor : FNList.DefaultTextColor;
                stringListRow.BackgroundColor = selected ? (HasFocus ? DefaultSelectedFocusedBackgroundColor : DefaultSelectedBackgroundColor) : BackgroundColor;
            }
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Gets or sets the list of strings.  Default is an empty list.
        /// </summary>
        public StringCollection Strings
        {
            get { return strings; }
            set
            {
                strings = value;
                SetNeedsRefresh();
            }
        }

        #endregion
    }
}
