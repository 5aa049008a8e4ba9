/*
 * Shows a scrolling, selectable list by keeping only as many reusable row controls as fill the
 * visible area. Subclasses supply the row count, row height, row creation and row binding. Each
 * full Refresh turns the scroll bar position, used as a fraction of the scrollable height, into
 * topRow. It then binds data row topRow + i to rowControls[i]. Wheel, keys, panning, taps and
 * selection changes all adjust scrollBar.Position or selectedRow and then force a Refresh, so
 * topRow, selectedRow and rowControls stay in step. topRow is -1 until the first full layout, and
 * that layout then scrolls the selection, or row 0, into view.
 */
using System;
using System.Drawing;

namespace IxlaRel.OpenGL.UI.Controls
{
    public abstract class FNList : FNControl
    {
        public abstract int NumRows { get; }
        public abstract int RowHeight { get; }
        public abstract FNControl CreateRow();
        public abstract void SetRow(FNControl rowControl, int row, bool selected);

        public event EventHandler RowTapped;
        public event EventHandler SelectionChanged;

        // MARK: Constructors

        public FNList(FNCanvas canvas, string name, Rectangle frame, Color backgroundColor) :
            base(canvas, name, frame, backgroundColor)
        {
            controlArea = new FNControl(canvas, "controlArea");
            Add(controlArea);
            // Panning over the list drives the scroll bar through HandlePan.
            panRecognizer = new FNPanGestureRecognizer(this, HandlePan, 1, true);
            scrollBar = new FNScrollBar(canvas, "scrollBar", panRecognizer, false, FNScrollBarVisibility.Always);
            // Both scroll bar events are wired to a forced refresh, so the rows follow the thumb
            // while it is dragged as well as when it stops.
            scrollBar.PositionChanging += HandleScrollBarPositionChanging;
            scrollBar.PositionChanged += HandleScrollBarPositionChanging;
            CleanupAutomationObjects();
            if (Canvas.AutomationEnabled)
            {
                // The automation provider is created only when the canvas has automation turned
                // on.
                automationProvider = new IxlaRel.OpenGL.UI.Automation.FNListAutoProv(this, scrollBar);
            }
            // The thumb's width serves as its minimum height, so the thumb never gets shorter than
            // it is wide.
            minThumbHeight = scrollBar.ThumbImageControl.Width;
            Add(scrollBar);
            CanFocus = true;
        }

        public FNList(FNCanvas canvas, string name, Rectangle frame) :
            this(canvas, name, frame, DefaultBackgroundColor)
        {
        }

        public FNList(FNCanvas canvas, string name) :
            this(canvas, name, Rectangle.Empty)
        {
        }

        // MARK: Private Members

        protected FNControl controlArea;
        protected FNScrollBar scrollBar;
        /// <summary>
        /// The reusable row controls, in screen order. Visible rows always come first and unused
        /// ones follow, hidden.
        /// </summary>
        protected FNControlList rowControls = new FNControlList(null);
        protected FNListSelectionVisibility selectionVisibility = FNListSelectionVisibility.Always;
        /// <summary>
        /// -1 means no row is selected.
        /// </summary>
        protected int selectedRow = -1;
        protected Size contentSize;
        /// <summary>
        /// -1 until the first full layout and again in no other case; Refresh reads it to decide
        /// whether to scroll the selection into view.
        /// </summary>
        protected int topRow = -1;
        protected int minThumbHeight;
        protected FNPanGestureRecognizer panRecognizer;
        /// <summary>
        /// Starts as all -1, so the first Refresh never treats the frame as a width-only change.
        /// </summary>
        protected Rectangle lastFrame = new Rectangle(-1, -1, -1, -1);

        // MARK: Refresh
        
        public override void Refresh(bool force = false)
        {
            if (needsRefresh || force)
            {
                // make sure we have our scroll bar and dimensions
                if ((scrollBar != null) && (Width > 0) && (Height > 0))
                {
                    // update the row control widths
                    bool widthChanged = X == lastFrame.X && Y == lastFrame.Y && Height == lastFrame.Height && Width != lastFrame.Width;
                    if (widthChanged)
                    {
                        controlArea.Frame = new Rectangle(0, FNList.DefaultPadding, Width, Height - (FNList.DefaultPadding * 2));
                        contentSize.Width = Width;
                        if (scrollBar.Visible)
                        {
                            contentSize.Width -= scrollBar.Width;
                            scrollBar.Frame = new Rectangle(contentSize.Width, FNList.DefaultPadding, scrollBar.Width, controlArea.Height);
                        }
                        foreach (FNControl control in rowControls)
                        {
                            if (!control.Visible)
                            {
                                break;
                            }
                            control.Width = contentSize.Width;
                        }
                    }
                    else
                    {
                        // update the row controls
                        foreach (FNControl control in rowControls)
                        {
                            control.Refresh(force);
                        }

                        // offset the content area
                        controlArea.Frame = new Rectangle(0, FNList.DefaultPadding, Width, Height - (FNList.DefaultPadding * 2));

                        // calculate the content size
                        contentSize.Width = Width;
                        contentSize.Height = NumRows * RowHeight;

                        // show or hide the scroll bar based on whether we need one
                        scrollBar.Visible = contentSize.Height > controlArea.Height;
                        if (scrollBar.Visible)
                        {
                            // adjust the content width
                            contentSize.Width -= scrollBar.Width;

                            // size and position the scroll bar
                            scrollBar.Frame = new Rectangle(contentSize.Width, FNList.DefaultPadding, scrollBar.Width, controlArea.Height);
                            // The bar is disabled unless there are more rows than fully fit.
                            // Example: area 200 and rows 30 high gives 6 whole rows, so 7 or more
                            // enables it.
                            scrollBar.Enabled = Enabled && NumRows > (controlArea.Height / RowHeight);

                            // calculate how big the scroll thumb should be
                            scrollBar.ThumbImageControl.Height = Math.Max(minThumbHeight, controlArea.Height * scrollBar.Height / contentSize.Height);

                            scrollBar.Refresh(force);
                        }
                        else
                        {
                            scrollBar.Visible = false;
                        }

                        // Taken before topRow is recomputed, because it must know whether this is
                        // the first full layout.
                        bool restore = topRow == -1;

                        // calculate the first row to be displayed
                        int pos = contentSize.Height > controlArea.Height ? (int) (scrollBar.Position * (contentSize.Height - controlArea.Height)) : 0;
                        topRow = pos / RowHeight;

                        // calculate the top pixel of the first row
                        int top = (topRow * RowHeight) - pos;

                        // calculate how many rows are needed to fill the content area
                        int extra = controlArea.Height - top;
                        // Continuing the example: extra is 210, which needs 7 whole rows plus 1
                        // partial, so 8 rows, capped at NumRows.
                        int numNeeded = Math.Min(NumRows, (extra / RowHeight) + (extra % RowHeight == 0 ? 0 : 1));

                        // add row controls as necessary
                        for (int r = rowControls.Count; r < numNeeded; r++)
                        {
                            FNControl control = CreateRow();
                            // Taps on any reused row go through HandleRowTapped, which maps the
                            // control back to a data row.
                            control.Tapped += new EventHandler(HandleRowTapped);
                            control.Refresh(force);
                            rowControls.Add(control);
                            controlArea.Add(control);
                        }

                        // position the rows
                        int row;
                        for (row = 0; (row < numNeeded) && (topRow + row < NumRows); row++)
                        {
                            FNControl control = rowControls[row];
                            bool selected = (topRow + row == selectedRow) &&
                                ((selectionVisibility == FNListSelectionVisibility.Always) ||
                                 ((selectionVisibility == FNListSelectionVisibility.WhenFocused) && HasFocus));
                            // The subclass binds the data row to the reused control. The highlight
                            // shows only if the selection visibility allows it, either always or
                            // only while the list has focus.
                            SetRow(control, topRow + row, selected);
                            control.Visible = true;
                            control.Y = top;
                            control.Width = contentSize.Width;
                            top += RowHeight;
                        }

                        // hide any unused rows
                        for (int r = numNeeded; r < rowControls.Count; r++)
                        {
                            rowControls[r].Visible = false;
                        }

                        // show the selected row
                        if (restore)
                        {
                            // On the first layout, scrolls to the current selection, or to row 0
                            // when nothing is selected. The -1 for an empty list makes ShowRow do
                            // nothing.
                            ShowRow(selectedRow != -1 ? selectedRow : NumRows > 0 ? 0 : -1);
                        }
                    }

                    // Recorded after every layout so the next Refresh can spot a width-only
                    // change.
                    lastFrame = Frame;
                    
                    base.Refresh(force);
                }
            }
        }

        /// <summary>
        /// The scroll bar fraction equal to one row. Example: 50 rows of 20 in an area of 200 give
        /// 20 / 800 = 0.025. It is 0 when the rows fill the area exactly, and Abs keeps it positive
        /// when they are shorter.
        /// </summary>
        private float ScrollBarRowHeight
        {
            get
            {
                int scrollRange = NumRows * RowHeight - controlArea.Height;
                if (scrollRange == 0)
                {
                    return 0f;
                }
                return Math.Abs((float) RowHeight / (float) scrollRange);
            }
        }

        // MARK: Input

        public override void HandleMouseInput(FNMouseInput input)
        {
            // pass along to the super class
            base.HandleMouseInput(input);

            // check for scrolling with the wheel
            if ((input.Action == FNInputAction.Wheel) && scrollBar.Visible)
            {
                // Example: delta 120 with 20 rows gives 120 / 120 / 20 * 2 = 0.1. A smaller step
                // is raised to one row so the wheel always moves at least one row.
                float percent = (float) input.Delta / 120.0f / (float) NumRows * 2.0f;
                if (Math.Abs(percent) < ScrollBarRowHeight)
                {
                    percent = ScrollBarRowHeight * Math.Sign(percent);
                }
                // Subtracting means a positive delta moves toward the top of the list.
                scrollBar.Position -= percent;
                HandleScrollBarPositionChanging(this, EventArgs.Empty);
                input.Handled = true;
            }
        }

        public override void HandleKeyInput(FNKeyInput input)
        {
            if (input.Modifiers == FNKeyModifiers.None)
            {
                switch (input.Key)
                {
                    case FNKeyCode.Up:
                        // With a selection, Up moves the selection and ShowRow scrolls to it.
                        // Without one, the list scrolls by one row. At row 0 the key is left
                        // unhandled.
                        if (selectedRow != -1)
                        {
                            if (selectedRow > 0)
                            {
                                SetSelectedRow(selectedRow - 1);
                                input.Handled = true;
                            }
                        }
                        else if (NumRows > 0)
                        {
                            scrollBar.Position -= ScrollBarRowHeight;
                            HandleScrollBarPositionChanging(this, EventArgs.Empty);
                            input.Handled = true;
                        }
                        break;

                    case FNKeyCode.Down:
                        if (selectedRow != -1)
                        {
                            if (selectedRow < NumRows - 1)
                            {
                                SetSelectedRow(selectedRow + 1);
                                input.Handled = true;
                            }
                        }
                        else if (NumRows > 0)
                        {
                            scrollBar.Position += ScrollBarRowHeight;
                            HandleScrollBarPositionChanging(this, EventArgs.Empty);
                            input.Handled = true;
                        }
                        break;

                    case FNKeyCode.PageUp:
                        if (selectedRow != -1)
                        {
                            // Moves by the number of whole rows that fit. Example: area 200 and
                            // rows 30 high move 6 rows, clamped at row 0.
                            int row = selectedRow - (controlArea.Height / RowHeight);
                            if (row < 0)
                            {
                                row = 0;
                            }
                            SetSelectedRow(row);
                        }
                        else if (NumRows > 0)
                        {
                            // Without a selection, this scrolls by one screen as a fraction of the
                            // full content height.
                            scrollBar.Position -= (float) controlArea.Height / (float) (NumRows * RowHeight);
                            HandleScrollBarPositionChanging(this, EventArgs.Empty);
                        }
                        input.Handled = true;
                        break;

                    case FNKeyCode.PageDown:
                        if (selectedRow != -1)
                        {
                            // Moves down by one screen of whole rows, clamped at the last row.
                            int row = selectedRow + (controlArea.Height / RowHeight);
                            if (row > NumRows - 1)
                            {
                                row = NumRows - 1;
                            }
                            SetSelectedRow(row);
                        }
                        else if (NumRows > 0)
                        {
                            scrollBar.Position += (float) controlArea.Height / (float) (NumRows * RowHeight);
                            HandleScrollBarPositionChanging(this, EventArgs.Empty);
                        }
                        input.Handled = true;
                        break;

                    case FNKeyCode.Home:
                        if (NumRows > 0)
                        {
                            SetSelectedRow(0);
                        }
                        input.Handled = true;
                        break;

                    case FNKeyCode.End:
                        if (NumRows > 0)
                        {
                            SetSelectedRow(NumRows - 1);
                        }
                        input.Handled = true;
                        break;

                    case FNKeyCode.Enter:
                        if ((selectedRow >= 0) && (selectedRow < NumRows))
                        {
                            // The row is shown first, so topRow places it among the row controls
                            // before its control is looked up as selectedRow - topRow.
                            ShowRow(selectedRow);
                            if (topRow != -1)
                                RowTapped?.Invoke(rowControls[selectedRow - topRow], EventArgs.Empty);
                            input.Handled = true;
                        }
                        break;
                }
            }
        }

        // MARK: Gestures

        private void HandleScrollBarPositionChanging(object sender, EventArgs e)
        {
            // Every scroll source ends here, and a forced refresh recomputes topRow and rebinds
            // the rows.
            Refresh(true);
        }

        public void HandlePan(object sender, EventArgs e)
        {
            // The Started update moves nothing. Later updates turn the vertical pixel movement into
            // a fraction of the content height, so a drag down moves toward the top.
            if (panRecognizer.State != FNGestureState.Started)
            {
                float y = panRecognizer.CurrentLocation.Y - panRecognizer.PreviousLocation.Y;
                scrollBar.Position -= y / contentSize.Height;
                // Raising PositionChanged triggers the forced refresh wired in the constructor.
                scrollBar.FirePositionChanged();
            }
        }

        // MARK: Event Handlers

        private void HandleRowTapped(object sender, EventArgs e)
        {
            FNControl control = (FNControl) sender;
            // The control's place in the pool, offset by topRow, gives the data row it currently
            // shows.
            int row = topRow + rowControls.IndexOf((FNControl) sender);
            SetSelectedRow(row);
            RowTapped?.Invoke(control, EventArgs.Empty);
        }

        // MARK: Properties
       
        public static int DefaultPadding = FNCanvas.Scale(10);
        public static Color DefaultTextColor = Color.Black;
        public static Color DefaultSelectedTextColor = Color.White;
        public static Color DefaultBackgroundColor = Color.White;
        public static Color DefaultSelectedBackgroundColor = Color.FromArgb(124, 176, 255);
        public static Color DefaultSelectedFocusedBackgroundColor = Color.FromArgb(49, 112, 209);

        public FNListSelectionVisibility SelectionVisibility
        {
            get { return selectionVisibility; }
            set
            {
                if (value != selectionVisibility)
                {
                    selectionVisibility = value;
                    SetNeedsRefresh();
                }
            }
        }

        public virtual int SelectedRow
        {
            get { return selectedRow; }
            // Setting the property does not raise SelectionChanged and does not move focus to the
            // row.
            set { SetSelectedRow(value, false); }
        }

        public virtual FNControl SelectedRowControl
        {
            get
            {
                if ((selectedRow >= 0) && (selectedRow < NumRows) && (topRow >= 0) && (selectedRow >= topRow) &&
                    (selectedRow - topRow < rowControls.Count) && rowControls[selectedRow - topRow].Visible)
                {
                    // Maps the data row to the reused control that shows it, through the topRow
                    // offset.
                    return rowControls[selectedRow - topRow];
                }
                return null;
            }
        }

        // MARK: - Selection

        private void SetSelectedRow(int row, bool fireEvent = true)
        {
            // Any out-of-range value, including a negative one, clears the selection.
            if ((row < 0) || (row >= NumRows))
            {
                row = -1;
            }
            if (row != selectedRow)
            {
                selectedRow = row;
                // Scrolling comes before the refresh so topRow already includes the selected row
                // when the event looks up its control.
                ShowRow(row);
                Refresh(true);
                // Nothing is raised before the first layout, because no row controls are bound
                // yet.
                if (fireEvent && topRow != -1)
                {
                    SelectionChanged?.Invoke(selectedRow != -1 ? rowControls[selectedRow - topRow] : null, EventArgs.Empty);
                }
            }
            if ((selectedRow >= 0) && (selectedRow < NumRows) && fireEvent && topRow != -1)
            {
                row = selectedRow - topRow;
                // Focus goes to the selected row control only when the selection came from user
                // input and the control can take focus.
                if (rowControls[row].CanFocus)
                {
                    rowControls[row].HasFocus = true;
                    rowControls[row].Refresh(false);
                }
            }
        }

        public virtual void ShowRow(int row)
        {
            if ((row >= 0) && (row < NumRows))
            {
                if (row <= topRow)
                {
                    // A row at or above the top is scrolled so it becomes the top row. Example:
                    // row 10, rows 20 high and range 800 give 0.25, so pos is 200 and topRow is
                    // 10.
                    scrollBar.Position = (float) row * (float) RowHeight / (NumRows * RowHeight - controlArea.Height);
                    HandleScrollBarPositionChanging(this, EventArgs.Empty);
                }
                else if (row >= topRow + (controlArea.Height / RowHeight))
                {
                    // A row below the last whole visible row is scrolled so its bottom meets the
                    // area's bottom. Example: row 30 gives (600 - 200 + 20) / 800 = 0.525, so pos
                    // is 420 and row 30 ends at 620 - 420 = 200.
                    scrollBar.Position = (float) ((row * RowHeight) - controlArea.Height + RowHeight) / (float) (NumRows * RowHeight - controlArea.Height);
                    HandleScrollBarPositionChanging(this, EventArgs.Empty);
                }
            }
        }

        public FNControl ControlArea
        {
            get { return controlArea; }
        }

        public FNControlList RowControls
        {
            get { return rowControls; }
        }

        /// <summary>
        /// Removes all pooled row controls, so the next Refresh builds new ones through CreateRow.
        /// </summary>
        public void ClearRows()
        {
            foreach (FNControl row in rowControls)
            {
                controlArea.Remove(row);
            }
            rowControls.Clear();
        }
    }
}
