/*
 * A scrollable container: controls added to it go into an inner content control, and that
 * control's negated location is the scroll offset. Two scroll bars map that offset to a Position
 * from 0 to 1 over the scroll range, which is content size minus visible size. Pans, the mouse
 * wheel and movement keys change a bar's Position and fire its change event. The bar's handler
 * then moves the content, marks the canvas dirty and raises PositionChanged. Refresh chooses bar
 * visibility, sizes the thumbs and then clamps the offset, while the ContentOffset setter works
 * the other way and moves the bars from a pixel offset.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Automation;
using OpenTK.Graphics.OpenGL;
using IxlaRel.OpenGL.UI.Automation;
using IxlaRel.OpenGL.Res;
using System.Collections.Generic;

namespace IxlaRel.OpenGL.UI.Controls
{
	// FNScrollArea class
	//
	public class FNScrollArea : FNControl
	{
		public static Color DefaultBackgroundColor = Color.Transparent;

		/// <summary>
		/// Holds all user-added children; its Location is minus the scroll offset, so moving it
		/// scrolls them.
		/// </summary>
		protected FNControl contentArea;
		protected FNScrollBar hScrollBar;
		protected FNScrollBar vScrollBar;
		/// <summary>
		/// Taken from the thumb's thickness, so a thumb is never shorter along its axis than it is
		/// thick.
		/// </summary>
		protected int minHThumbWidth;
		protected int minVThumbHeight;
		protected FNPanGestureRecognizer panRecognizer;
		protected bool handleMovementKeys = true;
		protected Size sizeBeforeSoftInput = Size.Empty;
		protected Point contentOffsetBeforeSoftInput = Point.Empty;

		// init

		public FNScrollArea(FNCanvas canvas, string name, Rectangle frame, Color backgroundColor) : base(canvas, name, frame, cornerRadius: 0, backgroundColor: backgroundColor)
		{
			InputTypes = FNInputType.Key | FNInputType.Tab;

			contentArea = new FNControl(this.canvas, "contentArea");
			contentArea.InputTypes = FNInputType.Key | FNInputType.Tab;
			Controls.Add(contentArea);

			// One recognizer serves the area and both bars: the area scrolls in HandlePan, and on
			// touch screens the bars use it to show or hide themselves.
			panRecognizer = new FNPanGestureRecognizer(this, HandlePan);

			hScrollBar = new FNScrollBar(this.canvas, "hScrollBar", panRecognizer);
			hScrollBar.PositionChanging += HandleHorizontalScrollBarPositionChanging;
			// Both events go to the same handler, so the content follows the thumb during a drag
			// and again when the drag ends.
			hScrollBar.PositionChanged += HandleHorizontalScrollBarPositionChanging;
			hScrollBar.Visible = false;
			minHThumbWidth = hScrollBar.ThumbImageControl.Height;
			Controls.Add(hScrollBar);

			vScrollBar = new FNScrollBar(this.canvas, "vScrollBar", panRecognizer, false);
			vScrollBar.PositionChanging += HandleVerticalScrollBarPositionChanging;
			vScrollBar.PositionChanged += HandleVerticalScrollBarPositionChanging;
			vScrollBar.Visible = false;
			minVThumbHeight = vScrollBar.ThumbImageControl.Width;
			Controls.Add(vScrollBar);

			// Unsubscribed in Dispose so the canvas does not keep raising this handler after the
			// area is gone.
			canvas.SoftInput.TextInputControlChanged += HandleSoftInputChanged;

			CleanupAutomationObjects();

			if (Canvas.AutomationEnabled)
				automationProvider = new FNScrollAreaAutoProv(this, ControlType.Group);
		}

		public FNScrollArea(FNCanvas canvas, string name, Rectangle frame) : this(canvas, name, frame, DefaultBackgroundColor)
		{
		}

		public FNScrollArea(FNCanvas canvas, string name) : this(canvas, name, Rectangle.Empty)
		{
		}

		// Dispose

		protected override void Dispose(bool disposing)
		{
			if (canvas != null)
				canvas.SoftInput.TextInputControlChanged -= HandleSoftInputChanged;
			base.Dispose(disposing);
		}

		public override void Refresh(bool force = false)
		{
			if (needsRefresh || force)
			{
				if (hScrollBar != null)
				{
					// A bar shows when set to Always, or when set to IfNecessary and the content
					// is longer than the area on that axis. For example, content 800 wide in a
					// 300-wide area with IfNecessary shows the horizontal bar.
					hScrollBar.Visible = (hScrollBar.Visibility == FNScrollBarVisibility.Always) ||
										 (hScrollBar.Visibility == FNScrollBarVisibility.IfNecessary && contentArea.Width > Width && contentArea.Width > 0);
					vScrollBar.Visible = (vScrollBar.Visibility == FNScrollBarVisibility.Always) ||
										 (vScrollBar.Visibility == FNScrollBarVisibility.IfNecessary && contentArea.Height > Height && contentArea.Height > 0);

					if (hScrollBar.Visible)
					{
						hScrollBar.Refresh(force);
						hScrollBar.Frame = new Rectangle(0, Height - hScrollBar.Height, Width - (vScrollBar.Visible ? vScrollBar.Width : 0), hScrollBar.Height);
						// Thumb length is the visible fraction of the bar length: visible 200, bar
						// 200, content 800 gives 50, raised to minHThumbWidth if smaller.
						int newWidth = Math.Max(minHThumbWidth, VisibleContentSize.Width * hScrollBar.Width / contentArea.Width);
						if (newWidth != hScrollBar.ThumbImageControl.Width)
						{
							hScrollBar.ThumbImageControl.Width = newWidth;
							// Only when the thumb size changes is Position recomputed from the
							// pixel offset, as offset divided by scroll range, so the thumb stays
							// in line with the content.
							hScrollBar.Position = (float)ContentOffset.X / (float)(contentArea.Width - VisibleContentSize.Width);
						}
						Controls.BringToFront(hScrollBar);
					}

					if (vScrollBar.Visible)
					{
						vScrollBar.Refresh(force);
						vScrollBar.Frame = new Rectangle(Width - vScrollBar.Width, 0, vScrollBar.Width, Height - (hScrollBar.Visible ? hScrollBar.Height : 0));
						int newHeight = Math.Max(minVThumbHeight, VisibleContentSize.Height * vScrollBar.Height / contentArea.Height);
						if (newHeight != vScrollBar.ThumbImageControl.Height)
						{
							vScrollBar.ThumbImageControl.Height = newHeight;
							vScrollBar.Position = (float)ContentOffset.Y / (float)(contentArea.Height - VisibleContentSize.Height);
						}
						Controls.BringToFront(vScrollBar);
					}

					// Runs after visibility is set, because VisibleContentSize shrinks by each
					// visible bar's thickness and the clamp depends on it.
					CalulateContentOffset();
					base.Refresh(force);
				}
			}
		}

		// drawing

		public override void DrawControls(FNDrawState drawState)
		{
			DrawControl(hScrollBar, drawState);
			DrawControl(vScrollBar, drawState);

			// The bars are drawn with the full scissor first; the scissor is then narrowed so the
			// content is not drawn under them.
			drawState.Scissor.Width -= vScrollBar.Visible ? vScrollBar.Width : 0;
			drawState.Scissor.Height -= hScrollBar.Visible ? hScrollBar.Height : 0;
			base.DrawControls(drawState);
		}

		// control management

		public override void Add(FNControl control)
		{
			// Children always go into the content area, never next to the scroll bars.
			contentArea.Add(control);
		}

		public override void Insert(int index, FNControl control)
		{
			contentArea.Insert(index, control);
		}

		public override bool Remove(FNControl control)
		{
			return contentArea.Remove(control);
		}

		// ScrollArea position

		public void HandlePan(object sender, EventArgs e)
		{
			if (vScrollBar.Visible)
			{
				// The pan delta is subtracted: dragging the content down by 30 px over a 600 px
				// scroll range lowers Position by 0.05, which reveals content above.
				float deltaY = panRecognizer.CurrentLocation.Y - panRecognizer.PreviousLocation.Y;
				vScrollBar.Position -= deltaY / (float)(contentArea.Height - VisibleContentSize.Height);
				vScrollBar.FirePositionChanged();
			}
			if (hScrollBar.Visible)
			{
				float deltaX = panRecognizer.CurrentLocation.X - panRecognizer.PreviousLocation.X;
				hScrollBar.Position -= deltaX / (float)(contentArea.Width - VisibleContentSize.Width);
				hScrollBar.FirePositionChanged();
			}
		}

		// user input

		public override void HandleMouseInput(FNMouseInput input)
		{
			base.HandleMouseInput(input);

			if (input.Action == FNInputAction.Wheel && vScrollBar.Visible)
			{
				// Wheel deltas come in steps of 120 per notch. One notch scrolls a tenth of the
				// area's height: height 300 gives 30 px, and over a 600 px range that is a 0.05
				// change in Position.
				float delta = (float)input.Delta / 120;
				float scrollAmount = (float)Height / 10;
				float diff = contentArea.Height - VisibleContentSize.Height;
				// If the range is smaller than one step, the bar jumps straight to the end in the
				// wheel's direction.
				if (scrollAmount > diff)
					vScrollBar.Position = (delta < 0 ? 1 : 0);
				else
				{
					scrollAmount /= diff;
					vScrollBar.Position = vScrollBar.Position - (delta * scrollAmount);
				}
				vScrollBar.FirePositionChanged();
				input.Handled = true;
			}
		}

		public override void HandleKeyInput(FNKeyInput input)
		{
			// Only unmodified keys scroll; with HandleMovementKeys off, or with a modifier held,
			// every key goes to the base handler.
			if (handleMovementKeys && input.Modifiers == FNKeyModifiers.None)
			{
				switch (input.Key)
				{
					case FNKeyCode.Left:
						// Arrow keys step 5% of the range and count as handled only when the bar
						// can still move that way, so at an edge the key falls through to the base
						// handler.
						if (hScrollBar.Visible && hScrollBar.Position > 0)
						{
							hScrollBar.Position -= 0.05f;
							hScrollBar.FirePositionChanged();
							input.Handled = true;
						}
						break;

					case FNKeyCode.Right:
						if (hScrollBar.Visible && hScrollBar.Position < 1)
						{
							hScrollBar.Position += 0.05f;
							hScrollBar.FirePositionChanged();
							input.Handled = true;
						}
						break;

					case FNKeyCode.Up:
						if (vScrollBar.Visible && vScrollBar.Position > 0)
						{
							vScrollBar.Position -= 0.05f;
							vScrollBar.FirePositionChanged();
							input.Handled = true;
						}
						break;

					case FNKeyCode.Down:
						if (vScrollBar.Visible && vScrollBar.Position < 1)
						{
							vScrollBar.Position += 0.05f;
							vScrollBar.FirePositionChanged();
							input.Handled = true;
						}
						break;

					case FNKeyCode.PageUp:
						// PageUp and PageDown step 10% and are always marked handled, even when
						// there is no vertical bar.
						if (vScrollBar.Visible)
						{
							vScrollBar.Position -= 0.1f;
							vScrollBar.FirePositionChanged();
						}
						input.Handled = true;
						break;

					case FNKeyCode.PageDown:
						if (vScrollBar.Visible)
						{
							vScrollBar.Position += 0.1f;
							vScrollBar.FirePositionChanged();
						}
						input.Handled = true;
						break;

					case FNKeyCode.Home:
						// Home and End jump both visible bars to the start or to the end.
						if (hScrollBar.Visible)
						{
							hScrollBar.Position = 0;
							hScrollBar.FirePositionChanged();
						}
						if (vScrollBar.Visible)
						{
							vScrollBar.Position = 0;
							vScrollBar.FirePositionChanged();
						}
						input.Handled = true;
						break;

					case FNKeyCode.End:
						if (hScrollBar.Visible)
						{
							hScrollBar.Position = 1;
							hScrollBar.FirePositionChanged();
						}
						if (vScrollBar.Visible)
						{
							vScrollBar.Position = 1;
							vScrollBar.FirePositionChanged();
						}
						input.Handled = true;
						break;
				}
			}

			if (!input.Handled)
				base.HandleKeyInput(input);
		}

		// events

		// called when either scroll bar position has changed

		public event EventHandler PositionChanged;

		private void HandleHorizontalScrollBarPositionChanging(object sender, EventArgs e)
		{
			// Position to pixels: Position 0.5 with content 800 and visible 200 gives X = -300.
			// The cast truncates toward zero.
			int contentX = -(int)(hScrollBar.Position * (contentArea.Width - VisibleContentSize.Width));
			// Nothing changes, and no redraw or event happens, unless the whole-pixel location
			// actually moves.
			if (contentX != contentArea.X)
			{
				contentArea.X = contentX;
				if (canvas != null)
					canvas.IsDirty = true;
				FirePositionChanged();
			}
		}

		private void HandleVerticalScrollBarPositionChanging(object sender, EventArgs e)
		{
			int contentY = -(int)(vScrollBar.Position * (contentArea.Height - VisibleContentSize.Height));
			if (contentY != contentArea.Y)
			{
				contentArea.Y = contentY;
				if (canvas != null)
					canvas.IsDirty = true;
				FirePositionChanged();
			}
		}

		// handle the soft input control changing

		private void HandleSoftInputChanged(object sender, EventArgs e)
		{
			var args = e as FNSoftInput.SoftInputEventArgs;

			// When a text input inside this area gets the soft keyboard, any fling still running
			// is stopped so momentum does not scroll the field away.
			if (args.TextInput != null && Contains(args.TextInput))
				panRecognizer.StopFling();
		}

		public void FirePositionChanged()
		{
			if (PositionChanged != null)
				PositionChanged(this, EventArgs.Empty);
		}

		// content sub-area

		public FNControl ContentArea
		{
			get { return contentArea; }
		}

		public Size ContentSize
		{
			get { return contentArea.Size; }
			set
			{
				// The setter refreshes only on a real change; SetContentSize below refreshes even
				// when the size is the same.
				if (value != contentArea.Size)
				{
					contentArea.Size = value;
					SetNeedsRefresh();
				}
			}
		}

		public void SetContentSize(Size newSize)
		{
			if (newSize != ContentSize)
				ContentSize = newSize;
			else
				SetNeedsRefresh();
		}

		public Point ContentOffset
		{
			// The offset is the content location negated, so a positive offset means content
			// scrolled up or left.
			get { return new Point(-contentArea.X, -contentArea.Y); }
			set
			{
				Point newLoc = new Point(-value.X, -value.Y);
				if (newLoc != contentArea.Location)
				{
					// Each bar's Position is set only for an axis whose pixel offset changes,
					// using the same offset over range ratio that Refresh uses.
					if (newLoc.X != contentArea.X)
						hScrollBar.Position = (float)value.X / (float)(contentArea.Width - VisibleContentSize.Width);
					if (newLoc.Y != contentArea.Y)
						vScrollBar.Position = (float)value.Y / (float)(contentArea.Height - VisibleContentSize.Height);
					contentArea.Location = newLoc;
					SetNeedsRefresh();
				}
			}
		}

		public void CalulateContentOffset()
		{
			Point contentOffset = ContentOffset;
			// Pulls back an offset that has run past the end: content 800, visible 300, offset 600
			// leaves only 200 showing, so the offset becomes 500. If the content fits, the offset
			// becomes 0.
			if (ContentOffset.X > 0)
				if (ContentSize.Width - ContentOffset.X < VisibleContentSize.Width)
					contentOffset.X = ContentSize.Width > VisibleContentSize.Width ? ContentSize.Width - VisibleContentSize.Width : 0;
			// The vertical clamp is skipped while the soft keyboard shows, so content scrolled to
			// keep a field in view is not pulled back.
			if (!canvas.SoftInput.Visible)
				if (ContentOffset.Y > 0)
					if (ContentSize.Height - ContentOffset.Y < VisibleContentSize.Height)
						contentOffset.Y = ContentSize.Height > VisibleContentSize.Height ? ContentSize.Height - VisibleContentSize.Height : 0;
			ContentOffset = contentOffset;
		}

		public void ScrollTo(FNControl control)
		{
			if (control != null)
			{
				// Adds up parent locations until the walk reaches contentArea, which gives the
				// control's position inside the content. If the control is not inside this area,
				// nothing scrolls.
				Point controlOffset = control.Location;
				FNControl ptr = control;
				while (ptr.Parent != null && ptr.Parent != contentArea)
				{
					ptr = ptr.Parent;
					controlOffset = new Point(controlOffset.X + ptr.X, controlOffset.Y + ptr.Y);
				}
				if (ptr.Parent == contentArea)
				{
					Point contentOffset = ContentOffset;
					// Scrolls as little as needed: a control left of the view aligns to its left
					// edge, and one sticking out on the right aligns its right edge. A control
					// wider than the view aligns its left edge. Example: visible 300, offset 0,
					// control at 400 with width 100 gives offset 200.
					if (controlOffset.X < contentOffset.X)
						contentOffset.X = controlOffset.X;
					else if (controlOffset.X > contentOffset.X)
					{
						if ((controlOffset.X + control.Width) > (contentOffset.X + VisibleContentSize.Width))
							contentOffset.X = control.Width > VisibleContentSize.Width ? controlOffset.X : controlOffset.X + control.Width - VisibleContentSize.Width;
					}

					if (controlOffset.Y < contentOffset.Y)
						contentOffset.Y = controlOffset.Y;
					else if (controlOffset.Y > contentOffset.Y)
					{
						if ((controlOffset.Y + control.Height) > (contentOffset.Y + VisibleContentSize.Height))
							contentOffset.Y = control.Height > VisibleContentSize.Height ? controlOffset.Y : controlOffset.Y + control.Height - VisibleContentSize.Height;
					}
					ContentOffset = contentOffset;
				}
			}
		}

		public Size VisibleContentSize
		{
			// Uses the bars' computed thickness, not their frames, and only for bars that are
			// visible.
			get { return new Size(Width - (vScrollBar.Visible ? VerticalScrollBarWidth : 0),
								  Height - (hScrollBar.Visible ? HorizontalScrollBarHeight : 0)); }
		}

		// horizontal scroll bar

		public FNScrollBar HorizontalScrollBar
		{
			get { return hScrollBar; }
		}

		public FNScrollBarVisibility HorizontalScrollBarVisibility
		{
			get { return hScrollBar.Visibility; }
			set
			{
				if (value != hScrollBar.Visibility)
				{
					// A change of policy triggers a refresh so the bar is shown or hidden and the
					// layout recalculated.
					hScrollBar.Visibility = value; SetNeedsRefresh();
				}
			}
		}

		public int HorizontalScrollBarHeight
		{
			get { return hScrollBar.HorizontalHeight; }
		}

		// vertical scroll bar

		public FNScrollBar VerticalScrollBar
		{
			get { return vScrollBar; }
		}

		public FNScrollBarVisibility VerticalScrollBarVisibility
		{
			get { return vScrollBar.Visibility; }
			set
			{
				if (value != vScrollBar.Visibility)
				{
					vScrollBar.Visibility = value; SetNeedsRefresh();
				}
			}
		}

		public int VerticalScrollBarWidth
		{
			get { return vScrollBar.VerticalWidth; }
		}

		// movement keys

		public bool HandleMovementKeys
		{
			get { return handleMovementKeys; }
			set { handleMovementKeys = value; }
		}
	}
}
