using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI
{
	public class FNCaretAnchorController
	{
		// ---------- constructors ----------

		public FNCaretAnchorController(FNCanvas canvas)
		{
			this.canvas = canvas;
		}

		// ---------- object variables ----------

		private FNCanvas canvas;
		private FNTextInput textInput;
		private FNCaretAnchor centerAnchor;
		private FNCaretAnchor selAnchor1;
		private FNCaretAnchor selAnchor2;
		private FNEditContextMenu contextMenu;

		private static FNBitmap centerAnchorBitmap;
		private static FNBitmap rightAnchorBitmap;
		private static FNBitmap leftAnchorBitmap;
		private bool selecting;

		private const int CENTER_ANCHOR_SHOW_TIMEOUT_SEC = 5;

		#region Initialize method

		// ---------- Initialize method ----------

		public void Initialize()
		{
			// create the controls that are managed by this controller, and add them to our canvas
			// their initial visibility state is false

			InitializeAnchorBitmaps(canvas);
			centerAnchor = new FNCaretAnchor(canvas, "centerAnchor", this, FNCaretAnchor.AnchorType.Center,
				CENTER_ANCHOR_SHOW_TIMEOUT_SEC);
			centerAnchor.Visible = false;
			centerAnchor.VisibleChanged += new EventHandler(HandleCenterAnchorVisibleChanged);
			selAnchor1 = new FNCaretAnchor(canvas, "selAnchor1", this, FNCaretAnchor.AnchorType.Left, 0);
			selAnchor1.Visible = false;
			selAnchor2 = new FNCaretAnchor(canvas, "selAnchor2", this, FNCaretAnchor.AnchorType.Right, 0);
			selAnchor2.Visible = false;
			contextMenu = new FNEditContextMenu(canvas, "anchorContextMenu", this);
			contextMenu.Visible = false;
		}

		// ---------- static methods ----------

		private static void InitializeAnchorBitmaps(FNCanvas canvas)
		{
			if (centerAnchorBitmap == null)
			{
				centerAnchorBitmap = FNRes.Image.AnchorCenter as FNBitmap;
				leftAnchorBitmap = FNRes.Image.AnchorLeft as FNBitmap;
				rightAnchorBitmap = FNRes.Image.AnchorRight as FNBitmap;
			}
		}

		public static Size GetAnchorSize(FNCanvas canvas)
		{
			InitializeAnchorBitmaps(canvas);

			return new Size(centerAnchorBitmap.Width, centerAnchorBitmap.Height);
		}

		#endregion
		#region Object properties

		// ---------- object properties ----------

		public FNTextInput TextInput
		{
			get { return textInput; }
		}

		public FNCaretAnchor CenterAnchor
		{
			get { return centerAnchor; }
		}

		public FNCaretAnchor LeftAnchor
		{
			get
			{
				if (selAnchor1.Type == FNCaretAnchor.AnchorType.Left)
					return selAnchor1;
				if (selAnchor2.Type == FNCaretAnchor.AnchorType.Left)
					return selAnchor2;
				return null;
			}
		}

		public FNCaretAnchor RightAnchor
		{
			get
			{
				if (selAnchor1.Type == FNCaretAnchor.AnchorType.Right)
					return selAnchor1;
				if (selAnchor2.Type == FNCaretAnchor.AnchorType.Right)
					return selAnchor2;
				return null;
			}
		}

		public bool HasSelection
		{
			get { return (selecting || (textInput != null && textInput.AnySelected)); }
		}

		public bool AnchorHasFocus
		{
			get { return (centerAnchor.HasFocus || selAnchor1.HasFocus || selAnchor2.HasFocus); }
		}

		public bool ContextMenuHasFocus
		{
			get { return contextMenu.ChildHasFocus; }
		}

		// ---------- object methods ----------

		private void SwapSelectionAnchor(FNCaretAnchor anchor)
		{
			if (anchor.Type == FNCaretAnchor.AnchorType.Left)
				anchor.Type = FNCaretAnchor.AnchorType.Right;
			else if (anchor.Type == FNCaretAnchor.AnchorType.Right)
				anchor.Type = FNCaretAnchor.AnchorType.Left;
			switch (anchor.Type)
			{
				case FNCaretAnchor.AnchorType.Left:
					anchor.Image = leftAnchorBitmap;
					break;
				case FNCaretAnchor.AnchorType.Right:
					anchor.Image = rightAnchorBitmap;
					break;
			}
		}

		private void SwapSelectionAnchors()
		{
			SwapSelectionAnchor(selAnchor1);
			SwapSelectionAnchor(selAnchor2);
		}

		#endregion
		#region Update, Attach, Detach, and ShowCenterAnchor methods

		// ---------- Update method ----------

		public void Update(FNTextInput ti)
		{
			if (textInput == ti)
				Refresh();
		}

		// ---------- Attach method ----------

		public void Attach(FNTextInput ti)
		{
			if (textInput != ti)
			{
				// detach from current text input control
				Detach(textInput);

				// set the text input control for this controller
				textInput = ti;

				// hook into events raised by that control
				if (textInput != null)
				{
					textInput.CanvasLocationChanged += new EventHandler(HandleCanvasLocationChanged);
					textInput.LongPressed += new EventHandler(HandleTextInputLongPressed);
					textInput.Tapped += new EventHandler(HandleTextInputTapped);

					// add our controls to the same canvas that it's on
					AddControlsToCanvas();

					// refresh our controls
					Update(textInput);
				}
			}
		}

		// ---------- Detach method ----------

		public void Detach(FNTextInput ti)
		{
			// detach from this text input control
			if ((textInput != null) && (textInput == ti))
			{
				// unhook from events raised by that control
				textInput.CanvasLocationChanged -= new EventHandler(HandleCanvasLocationChanged);
				textInput.LongPressed -= new EventHandler(HandleTextInputLongPressed);
				textInput.Tapped -= new EventHandler(HandleTextInputTapped);

				// turn off editing state for that control
				textInput.Editing = false;

				// clear our association with that control
				textInput = null;

				// remove our controls from the same canvas that it's on
				RemoveControlsFromCanvas();
			}
		}

		// ---------- ShowCenterAnchor method ----------

		public void ShowCenterAnchor(FNTextInput ti)
		{
			if ((textInput == ti) && (!HasSelection))
				CenterAnchor.Visible = true;
		}

		// ---------- AddControlsToCanvas method ----------

		private void AddControlsToCanvas()
		{
			// make sure controls are not visible
			centerAnchor.Visible = false;
			selAnchor1.Visible = false;
			selAnchor2.Visible = false;
			contextMenu.Visible = false;

			// add our controls to the same canvas that it's on
			canvas.RootControl.Add(centerAnchor);
			canvas.RootControl.Add(selAnchor1);
			canvas.RootControl.Add(selAnchor2);
			canvas.RootControl.Add(contextMenu);
		}

		// ---------- RemoveControlsFromCanvas method ----------

		private void RemoveControlsFromCanvas()
		{
			// make sure controls are not visible
			centerAnchor.Visible = false;
			selAnchor1.Visible = false;
			selAnchor2.Visible = false;
			contextMenu.Visible = false;

			// remove our controls from the same canvas that it's on
			canvas.RootControl.Remove(centerAnchor);
			canvas.RootControl.Remove(selAnchor1);
			canvas.RootControl.Remove(selAnchor2);
			canvas.RootControl.Remove(contextMenu);
		}

		#endregion
		#region Refresh method

		// ---------- Refresh method ----------

		public void Refresh()
		{
			if (textInput != null)
			{
				// get text input control's canvas location
				Point p = canvas.CanvasLocation(textInput);
				p.X -= canvas.RootControl.Location.X;
				p.Y -= canvas.RootControl.Location.Y;

				if (HasSelection)
				{
					// get select start point
					Point p1 = p;
					Point p2 = textInput.SelectStartLocation;
					p2.Offset(-textInput.ContentOffset.X, -textInput.ContentOffset.Y);
					p1.Offset(p2.X - selAnchor1.Width - 1, p2.Y + textInput.Font.Height);

					// set position and state for left anchor
					LeftAnchor.Location = p1;
					LeftAnchor.Index = textInput.SelectStartIndex;
					LeftAnchor.Visible = (p2.X >= -10);

					// get select end point
					p1 = p;
					p2 = textInput.SelectEndLocation;
					p2.Offset(-textInput.ContentOffset.X, -textInput.ContentOffset.Y);
					p1.Offset(p2.X - 1, p2.Y + textInput.Font.Height);

					// set position and state for right anchor
					RightAnchor.Location = p1;
					RightAnchor.Index = textInput.SelectEndIndex;
					RightAnchor.Visible = (p2.X < textInput.Width);

					// make sure center anchor is not visible
					CenterAnchor.Visible = false;

					// set the context menu position and state
					int menuLeft = Math.Min(LeftAnchor.Center.X, RightAnchor.Center.X);
					int menuTop = Math.Min(LeftAnchor.Y, RightAnchor.Y);
					contextMenu.CenterLocation = new Point(menuLeft + Math.Abs(RightAnchor.Center.X - LeftAnchor.Center.X) / 2,
						menuTop - TextInput.Font.Height);
					contextMenu.Visible = true;
				}
				else
				{
					// get caret point
					Point p2 = textInput.CaretPoint2;
					p2.Offset(-textInput.ContentOffset.X, -textInput.ContentOffset.Y);
					p.Offset(p2);
					p.Offset(new Point(-centerAnchor.Width / 2, 0));

					// set position and state for center anchor
					CenterAnchor.Location = p;
					CenterAnchor.Index = textInput.CaretIndex;
					CenterAnchor.Visible = CenterAnchor.Visible && (p2.X >= 0) && (p2.X < textInput.Width);

					// make sure other anchors are not visible
					LeftAnchor.Visible = false;
					RightAnchor.Visible = false;

					// set the context menu position and state
					contextMenu.CenterLocation = new Point(CenterAnchor.Center.X, CenterAnchor.Y - TextInput.Font.Height);
				}
			}
		}

		public bool UpdateCopyPasteVisibility()
		{
			contextMenu.Refresh(true);
			return contextMenu.isShowingCopyPasteButtons;
		}

		#endregion
		#region Event handlers

		// ---------- event handlers ----------

		private void HandleCenterAnchorVisibleChanged(object sender, EventArgs e)
		{
			if ((!HasSelection) && !CenterAnchor.Visible)
				contextMenu.Visible = false;
		}

		public void HandleAnchorTouchInput(FNCaretAnchor anchor, FNTouchInput input)
		{
			if (textInput != null)
			{
				switch (anchor.Type)
				{
					case FNCaretAnchor.AnchorType.Center:
						HandleCenterTouchInput(anchor, input);
						break;
					case FNCaretAnchor.AnchorType.Left:
					case FNCaretAnchor.AnchorType.Right:
						HandleSelectTouchInput(anchor, input);
						break;
				}
				Refresh();
			}
		}

		public void HandleCenterTouchInput(FNCaretAnchor anchor, FNTouchInput input)
		{
			if ((textInput != null) && anchor.Visible && (input.Action == FNInputAction.Move))
			{
				// get anchor center point
				Point p1 = anchor.Location;
				p1.Offset(input.Location);

				// get corresponding text input index
				Point p2 = canvas.CanvasLocation(textInput);
				p1.Offset(new Point(-p2.X, -p2.Y - TextInput.Font.Height / 2 - anchor.Height / 2));
				p1.Offset(textInput.ContentOffset);
				int index = textInput.GetIndex(p1);
				index = Math.Max(0, index);
				index = Math.Min(textInput.Text.Length, index);

				// set text input caret position
				textInput.CaretIndex = index;
			}
		}

		public void HandleSelectTouchInput(FNCaretAnchor anchor, FNTouchInput input)
		{
			if ((textInput != null) && anchor.Visible)
			{
				selecting = (input.Action == FNInputAction.Down) || (input.Action == FNInputAction.Move);
				if (selecting && input.Action == FNInputAction.Move)
				{
					// get selection anchor center point
					Point p1 = anchor.Location;
					p1.Offset(input.Location);

					// get corresponding text input index
					Point p2 = canvas.CanvasLocation(textInput);
					p1.Offset(new Point(-p2.X, -p2.Y - TextInput.Font.Height / 2 - anchor.Size.Height / 2));
					p1.Offset(textInput.ContentOffset);
					int index = textInput.GetIndex(p1);
					index = Math.Max(0, index);
					index = Math.Min(textInput.Text.Length, index);
					anchor.Index = index;

					// swap key properties if the anchors switched sides
					if (((anchor.Type == FNCaretAnchor.AnchorType.Left) && (anchor.Index > textInput.SelectEndIndex)) ||
						((anchor.Type == FNCaretAnchor.AnchorType.Right) && (anchor.Index < textInput.SelectStartIndex)))
					{
						SwapSelectionAnchors();
					}

					// set text input control's selection state, and move its caret
					int leftIndex = LeftAnchor.Index;
					int rightIndex = RightAnchor.Index;
					int length = rightIndex - leftIndex;
					textInput.SetSelected(leftIndex, length);
					textInput.CaretIndex = anchor.Index;
				}
				else if (!selecting && !HasSelection)
				{
					// a little hacky, but we need this condition to make sure that the center anchor toggles off and on correctly
					ShowCenterAnchor(textInput);
				}
			}
		}

		private void HandleCanvasLocationChanged(object sender, EventArgs e)
		{
			if (textInput == sender)
				Refresh();
		}

		private void HandleTextInputLongPressed(object sender, EventArgs e)
		{
			if (textInput == sender)
			{
				contextMenu.Visible = true;
				Refresh();
			}
		}

		private void HandleTextInputTapped(object sender, EventArgs e)
		{
			if (textInput == sender)
				contextMenu.Visible = false;
		}

		public void HandleCutButtonTapped(object sender, EventArgs e)
		{
			if (textInput != sender)
			{
				if (textInput.AnySelected)
					textInput.Cut(textInput.SelectStartIndex, textInput.SelectEndIndex);
				textInput.HasFocus = true;
			}
		}

		public void HandleCopyButtonTapped(object sender, EventArgs e)
		{
			if (textInput != sender)
			{
				if (textInput.AnySelected)
				{
					textInput.Copy(textInput.SelectStartIndex, textInput.SelectEndIndex);
					textInput.ClearSelected();
				}
				textInput.HasFocus = true;
			}
		}

		public void HandlePasteButtonTapped(object sender, EventArgs e)
		{
			if (textInput != sender)
			{
				if (textInput.AnySelected)
				{
					textInput.Paste(textInput.SelectStartIndex, textInput.SelectEndIndex);
					textInput.ClearSelected();
				}
				else
				{
					textInput.Paste(textInput.CaretIndex, textInput.CaretIndex);
				}
				textInput.HasFocus = true;
			}
		}

		public void HandleSelectButtonTapped(object sender, EventArgs e)
		{
			if (textInput != sender)
			{
				textInput.SelectCurrentWord(textInput.CaretIndex);
				textInput.HasFocus = true;
			}
		}

		public void HandleSelectAllButtonTapped(object sender, EventArgs e)
		{
			if (textInput != null)
			{
				textInput.SelectAll(true);
				textInput.HasFocus = true;
			}
		}

		#endregion
	}
}
