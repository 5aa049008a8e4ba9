/*
 * Implements an editable text field drawn on a canvas inside a scroll area. The text is held as a
 * list of text blocks, one per newline-separated paragraph. A position is a TextPosition triple
 * (block, wrapped line, index within that line), and GetIndex and GetPosition convert it to and
 * from a flat index in which each join between blocks counts as one newline character. Keyboard,
 * character, mouse and touch handlers move the caret and the selStart/selEnd pair through
 * SetCaret, then call Refresh, which lays the blocks out, pushes the selection into each block and
 * updates the caret anchors. A second block list holds an ellipsis-truncated copy shown while the
 * field is unfocused and overflowing, and a hint string can temporarily replace the text while the
 * real wrap, password and colour settings are cached for restoring.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Windows.Automation.Provider;
using System.Xml.Serialization;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
	#region FNTextInputProperties

	public partial class FNTextInput : FNScrollArea
	{
		/// <summary>
		/// Signature for the handler stored by SoftInputChange: it receives the usable area height
		/// and the soft input offset, and must assign both padding values through its out
		/// parameters.
		/// </summary>
		public delegate void SoftInputChangeHandler(int usableAreaHeight, int softInputOffset, out int topPad, out int bottomPad);

		// Protected instance variables
		protected FNTextInputType inputType;
		protected FNTextInputKeyboardType keyboardType;
		/// <summary>
		/// Shared by both block lists, so a change to the font, wrap, colours, password character
		/// or clear-text index affects the editable text and the ellipsis copy alike.
		/// </summary>
		protected FNTextBlockParams parms;
		/// <summary>
		/// The editable paragraphs; Text joins them with '\n', so every flat index counts one extra
		/// character for each boundary between blocks.
		/// </summary>
		protected FNTextBlockList blocks;
		/// <summary>
		/// Current caret; its Block is null after CreateBlocks clears it, until the caller runs
		/// SetCaret again.
		/// </summary>
		internal TextPosition caret;
		internal TextPosition lastCaret;
		/// <summary>
		/// Selection anchor and moving end; they may be in either order, and equal positions
		/// (including both cleared to a null block) mean nothing is selected.
		/// </summary>
		internal TextPosition selStart;
		internal TextPosition selEnd;
		/// <summary>
		/// Top-left corner of the caret in content coordinates (block offset added, scroll offset
		/// not subtracted); caretPoint2 is the bottom-right corner.
		/// </summary>
		protected Point caretPoint1;
		protected Point caretPoint2;
		/// <summary>
		/// The typing, paste and Text paths treat zero or less as no limit.
		/// </summary>
		protected int maxLength;
		protected bool readOnly;
		protected bool multiLine;
		protected bool touchDown;
		/// <summary>
		/// True while the blocks hold the hint; Text then returns an empty string, and Wrap,
		/// PasswordChar and TextColor read and write the cached fields below instead of parms.
		/// </summary>
		protected bool isDisplayingHint;
		protected FNWrapType cachedWrap;
		/// <summary>
		/// Set by LongPress and DoubleTap so that the touch Up which follows keeps the word
		/// selection instead of clearing it.
		/// </summary>
		protected bool lastLongPressed;
		protected bool lastDoubleTapped;
		/// <summary>
		/// Kept apart from focus: on touch screens, losing focus does not switch editing off.
		/// </summary>
		protected bool editing;
		/// <summary>
		/// Horizontal pixel the caret aims for across repeated Up/Down presses, so it keeps its
		/// column through shorter lines; -1 means take it from the current caret, and any other key
		/// or typed character resets it.
		/// </summary>
		protected int upDownX = -1;
		protected SoftInputChangeHandler softInputChangeHandler;
		protected string hint = "";
		/// <summary>
		/// One-shot timer that ends the brief clear-text display of the last typed character in a
		/// masked field.
		/// </summary>
		protected FNTimer lastCharacterClearTimer;
		protected Color cachedTextColor = FNTextBlock.DefaultTextColor;
		protected char cachedPasswordChar = FNTextBlock.NoPasswordChar;
		protected bool showLastCharacterClearText = true;

		// Private instance variables
		private FNTextBlockList overflowBlocks;
		/// <summary>
		/// Set when Refresh moves the caret to the end on gaining focus in ellipsis mode on a touch
		/// screen, so the touch Up that gave focus does not then move the caret to the touch point.
		/// </summary>
		private bool ignoreSetCaretOnUp;
		/// <summary>
		/// Starts true so the first Refresh in ellipsis mode picks the right block list; focus
		/// changes and resizes set it again.
		/// </summary>
		private bool focusChanged = true;

		// Public instance variables
		public bool loseFocusOnEnter;
		/// <summary>
		/// Defaults are passed through FNCanvas.Scale so they follow the canvas scale.
		/// </summary>
		public static int DefaultPadding = FNCanvas.Scale(2);
		public static Size DefaultSize = new Size(FNCanvas.Scale(100), FNCanvas.Scale(20));
		public static Color DefaultHintColor = Color.Gray;
		public static double DefaultShowLastCharacterClearTimeoutSec = 2;

		// Events
		public event EventHandler ValueChanged;
		public event EventHandler EditingChanged;

		// Text position class
		internal struct TextPosition
		{
			public FNTextBlock Block;
			/// <summary>
			/// Line is the wrapped line within Block, and Index is the character offset within that
			/// line, not within the whole block.
			/// </summary>
			public int Line;
			public int Index;

			public TextPosition(FNTextBlock block, int line, int index)
			{
				Block = block;
				Line = line;
				Index = index;
			}

			public void Set(FNTextBlock block, int line, int index)
			{
				Block = block;
				Line = line;
				Index = index;
			}

			public void Clear()
			{
				Set(null, 0, 0);
			}

			/// <summary>
			/// Debug text showing the block's text, its selection, its line count and this
			/// position.
			/// </summary>
			public override string ToString()
			{
				if (Block != null)
					return string.Format("[{0} {1} {2} {3} {4} {5}]", Block.Text, Block.SelStart, Block.SelLength, Block.NumLines, Line, Index);
				return string.Format("[null 0 0 0 {0} {1}]", Line, Index);
			}
		}

		// Protected class
		protected class CaretRectangle
		{
			private FNCanvas canvas;
			private FNRectangle rect;
			private FNTimer timer;
			private bool visible;
			public static double DefaultCaretVisibleTime = 0.7;
			public static double DefaultCaretHiddenTime = 0.3;

			public CaretRectangle(FNCanvas canvas, Color color)
			{
				this.canvas = canvas;
				// Starts one scaled pixel wide and one pixel high; SetPoints gives it its real
				// frame.
				rect = new FNRectangle(new Rectangle(0, 0, FNCanvas.Scale(1), 1), 0, color);
				// Created stopped; setting Blink to true starts the blinking.
				timer = new FNTimer(DefaultCaretHiddenTime, HandleCaretTimer, false);
			}

			public bool Visible
			{
				// Needs both the shown phase and a running timer, so stopping the blink also hides
				// the caret.
				get { return visible && timer.Enabled; }
			}

			public bool Blink
			{
				get { return timer.Enabled; }
				set { if (value) timer.Start(); else timer.Stop(); }
			}

			public Color Color
			{
				get { return rect.Color; }
				set { rect.Color = value; }
			}

			public int Width
			{
				get { return rect.Frame.Width; }
			}

			public void Draw(Matrix4 modelView)
			{
				rect.Draw(modelView);
			}

			/// <summary>
			/// The frame spans from the top corner to the bottom corner, so the width comes out as
			/// the caret width set up in SetCaretPoints.
			/// </summary>
			public void SetPoints(Point top, Point bottom)
			{
				rect.Frame = new Rectangle(top, new Size(bottom.X - top.X, bottom.Y - top.Y));
			}

			/// <summary>
			/// Toggles the phase and restarts the timer each tick, with 0.7 s shown and 0.3 s
			/// hidden by default. A redraw is requested only while a text input, the caret anchor
			/// or its context menu has focus.
			/// </summary>
			private void HandleCaretTimer(object sender, EventArgs e)
			{
				visible = !visible;

				if (canvas != null)
				{
					if (canvas.FocusControl is FNTextInput || canvas.SoftInput.CaretAnchorController.AnchorHasFocus || canvas.SoftInput.CaretAnchorController.ContextMenuHasFocus)
						canvas.IsDirty = true;
				}

				timer.Interval = visible ? CaretRectangle.DefaultCaretVisibleTime : CaretRectangle.DefaultCaretHiddenTime;
				timer.Start();
			}

			/// <summary>
			/// Shows the caret at once and holds it for twice the shown time (1.4 s with the
			/// defaults) before blinking resumes, so the caret stays steady while it moves.
			/// </summary>
			public void MakeVisible()
			{
				timer.Stop();
				visible = true;
				timer.Interval = CaretRectangle.DefaultCaretVisibleTime * 2;
				timer.Start();
			}
		}
		/// <summary>
		/// Shared across all text inputs and created lazily by CaretRect with the first caller's
		/// canvas and text colour.
		/// </summary>
		protected static CaretRectangle caretRect;

		private void Initialize()
		{
		}

		private void DisposeInternal(bool disposing)
		{
		}

		private void UpdatePlatformSpecific()
		{
		}

		// The edit context menu's buttons act on the selection (min..max) like Ctrl-X, Ctrl-C and Ctrl-V.
		public void Cut(int min, int max)
		{
			HandleCharInput(new FNCharInput((char)24, FNKeyModifiers.Control));
		}

		public void Copy(int min, int max)
		{
			HandleCharInput(new FNCharInput((char)3, FNKeyModifiers.Control));
		}

		public void Paste(int min, int max)
		{
			HandleCharInput(new FNCharInput((char)22, FNKeyModifiers.Control));
		}

		public bool HasPaste
		{
			get
			{
				bool hasPaste = false;
				Thread thread = new Thread(delegate() { hasPaste = System.Windows.Forms.Clipboard.ContainsText(); } );
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				thread.Join();
				return hasPaste;
			}
		}

		/// <summary>
		/// Public entry point; always uses the plain text input type.
		/// </summary>
		public FNTextInput(FNCanvas canvas, string name, string text = null) : this(canvas, name, FNTextInputType.Text, text)
		{
		}

		protected FNTextInput(FNCanvas canvas, string name, FNTextInputType inputType, string text = null) : base(canvas, name, new Rectangle(Point.Empty, DefaultSize))
		{
			this.inputType = inputType;
			// Signed and unsigned integer types get the number keyboard; every other type keeps
			// the default.
			if (inputType == FNTextInputType.SignedInt || inputType == FNTextInputType.UnsignedInt)
				keyboardType = FNTextInputKeyboardType.Number;

			Initialize();

			// The pan recognizer is removed here and added back only by a touch Up, by Editing on
			// non-touch screens, or by ReadOnly, so the first touches reach the caret handlers.
			panRecognizer.RemoveTouchFocus = false;
			recognizers.Clear();
			InputTypes = FNInputType.Char | FNInputType.Key | FNInputType.Tab;

			// Initialize automation provider
			CleanupAutomationObjects();
			if (Canvas.AutomationEnabled)
				automationProvider = new FNTextInputAutoProv(this);

			// Initialize text block information
			parms = new FNTextBlockParams(canvas.GetFont(FNFont.DefaultFontSize, false, false, false, true), FNWrapType.None, DefaultPadding);
			if (parms.Font != null)
				parms.Font.AtlasResized += HandleFontAtlasResized;
			// Created before Text is assigned, because the Text setter does nothing while blocks
			// is null.
			blocks = new FNTextBlockList(canvas, parms, int.MaxValue);
			Text = text ?? "";

			// Initialize overflow information
			overflowBlocks = new FNTextBlockList(canvas, parms, int.MaxValue);
			overflowBlocks.Text = "";

			// Configure properties
			CanFocus = true;
			HorizontalScrollBarVisibility = FNScrollBarVisibility.Never;
			VerticalScrollBarVisibility = FNScrollBarVisibility.IfNecessary;

			// Configure event handlers
			VerticalScrollBar.PositionChanged += HandleVerticalScrollBarPositionChanged;

			contentArea.TouchEnabled = false;

			// When the timer fires with a clear-text index set, the index is reset to -1 and a
			// forced refresh masks the character again. The flat caret index is saved before the
			// refresh and restored after it.
			lastCharacterClearTimer = new FNTimer(DefaultShowLastCharacterClearTimeoutSec, (sender, args) =>
			{
				if(parms?.ClearTextCharacterIndex != -1)
				{
					parms.ClearTextCharacterIndex = -1;
					int selected = this.CaretIndex;
					Refresh(true);
					this.CaretIndex = selected;
				}
			}, false);

			// Lets an ellipsis field pick its block list again on the next Refresh.
			FocusChanged += HandleFocusChanged;
		}

		/// <summary>
		/// Detaches the soft keyboard first. Block lists are destroyed only when disposing, but the
		/// timer and font handler are always released, and the fields are nulled so later Refresh,
		/// SetNeedsRefresh and Text calls skip their work through their null checks.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			canvas.SoftInput.DetachAndHideKeyboard(this);

			DisposeInternal(disposing);

			if (disposing)
			{
				if(blocks != null)
					blocks.Destroy();
				if(overflowBlocks != null)
					overflowBlocks.Destroy();
			}
			lastCharacterClearTimer.Stop();

			if (parms != null && parms.Font != null)
				parms.Font.AtlasResized -= HandleFontAtlasResized;

			parms = null;
			blocks = null;
			overflowBlocks = null;
			FocusChanged -= HandleFocusChanged;
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Order: refresh both block lists, choose the ellipsis list once per focus change, lay out
		/// whichever list is visible, map the flat selection onto each block, then publish the
		/// content size and update the caret anchors.
		/// </summary>
		public override void Refresh(bool force = false)
		{
			if (needsRefresh || force)
			{
				if (blocks != null)
				{
					blocks.Refresh(force);
					overflowBlocks.Refresh(force);
					// On a focus change in ellipsis mode the visible list is swapped; gaining
					// focus with overflowing text puts the caret at the end of the first block.
					if (Wrap == FNWrapType.Ellipsis && focusChanged)
					{
						UpdateBlocks();
						if (HasFocus && Overflow)
						{
							SetCaret(blocks[0], 0, blocks[0].Glyphs.Count);
							if (canvas.IsTouchScreen)
								ignoreSetCaretOnUp = true;
						}
						focusChanged = false;
					}
					// An unfocused overflowing field lays out the ellipsis copy, otherwise the
					// editable blocks.
					Size newContentSize = !HasFocus && Overflow ? PositionTextBlocks(overflowBlocks) : PositionTextBlocks(blocks);
					// The selection is drawn only when enabled and either focused or on a touch
					// screen; otherwise every block highlight is cleared.
					if (Enabled && (canvas.IsTouchScreen || HasFocus))
					{
						// Set selected portion
						GetSelectedPosition(out int selStart, out int selLength);
						int selEnd = selStart + selLength;
						int sctr = 0;
						foreach (FNTextBlock block in blocks)
						{
							string text = block.Text;
							if (sctr < selEnd && sctr + text.Length > selStart)
							{
								int bselStart = selStart > sctr ? selStart - sctr : 0;
								int bselLength = selLength;
								if (selStart < sctr)
									bselLength -= (sctr - selStart);
								if (bselStart + bselLength > text.Length)
									bselLength = text.Length - bselStart;
								block.SetSelection(bselStart, bselLength);
							}
							else
								block.SetSelection(0, 0);
							// The +1 steps over the newline that joins this block to the next.
							sctr += text.Length + 1;
						}
					}
					else
					{
						foreach (FNTextBlock block in blocks)
							block.SetSelection(0, 0);
					}
					ContentSize = newContentSize;
					canvas.SoftInput.CaretAnchorController.Update(this);
					UpdatePlatformSpecific();
					base.Refresh(force);
				}
			}
		}

		/// <summary>
		/// Marks both block lists too, so the next Refresh re-lays them out.
		/// </summary>
		public override void SetNeedsRefresh()
		{
			base.SetNeedsRefresh();
			if (blocks != null)
				blocks.SetNeedsRefresh();
			if(overflowBlocks != null)
				overflowBlocks.SetNeedsRefresh();
		}

		/// <summary>
		/// Rebuilds the blocks at the new width from the hint or the text, resets scrolling and
		/// restores the caret by flat index; ellipsis mode must then choose its block list again.
		/// </summary>
		public override void AfterResize()
		{
			if (blocks != null)
			{
				int selected = CaretIndex;
				CreateBlocks(isDisplayingHint ? Hint : Text);
				ContentOffset = Point.Empty;
				CaretIndex = selected;
				if (Wrap == FNWrapType.Ellipsis)
					focusChanged = true;
			}

			base.AfterResize();
		}

		/// <summary>
		/// The caret is drawn over the content only in its shown blink phase, never in a read-only
		/// field, and only while focused or editing.
		/// </summary>
		public override void DrawOver(FNDrawState drawState)
		{
			base.DrawOver(drawState);

			if (parms != null && CaretRect.Visible && !readOnly)
			{
				if(HasFocus || Editing)
					CaretRect.Draw(canvas.ModelViewMatrix);
			}
		}

		/// <summary>
		/// Selects the word at the caret unless a selection already exists; the flag keeps that
		/// selection through the following Up.
		/// </summary>
		public override void LongPress()
		{
			base.LongPress();
			if (HasFocus)
			{
				if (!AnySelected)
					SelectCurrentWord(CaretIndex);
				lastLongPressed = true;
			}
		}

		/// <summary>
		/// hadTouch is read before the base handler runs, because the Up branch needs the touch
		/// state from before this event.
		/// </summary>
		public override void HandleTouchInput(FNTouchInput input)
		{
			if (Enabled && !readOnly)
			{
				bool hadTouch = touching;
				base.HandleTouchInput(input);

				// A press on a non-touch screen clears the selection and places the caret; on a
				// touch screen an existing selection is kept and the caret stays put.
				if (input.Action == FNInputAction.Down)
				{
					if (!canvas.IsTouchScreen)
						ClearSelected();
					if (!canvas.IsTouchScreen || !AnySelected)
					{
						// Adding ContentOffset turns the control-relative touch point into content
						// coordinates, which are what the block positions use.
						SetCaret(GetTouchPosition(new Point(ContentOffset.X + input.Location.X, ContentOffset.Y + input.Location.Y)));
						if (Editing)
							canvas.SoftInput.CaretAnchorController.ShowCenterAnchor(this);
						Refresh(true);
					}
					lastLongPressed = false;
					lastDoubleTapped = false;
					touchDown = true;
					input.Handled = true;
				}
				else if (input.Action == FNInputAction.DoubleTap)
				{
					if (Editing)
						SelectCurrentWord(CaretIndex);
					lastDoubleTapped = true;
					input.Handled = true;
				}
				else if (touchDown)
				{
					// A drag while editing moves the caret. On non-touch screens it also anchors
					// selStart at the caret if nothing is selected and drags selEnd, while touch
					// screens only move the caret.
					if (input.Action == FNInputAction.Move && Editing)
					{
						if (!canvas.IsTouchScreen)
						{
							if (!AnySelected)
								selStart = caret;
						}
						Point point = new Point(ContentOffset.X + input.Location.X, ContentOffset.Y + input.Location.Y);
						// Negative coordinates are clamped to 0, so dragging above or left of the
						// content maps to the first line or the first column.
						if (point.X < 0)
							point.X = 0;
						if (point.Y < 0)
							point.Y = 0;
						TextPosition pos = GetTouchPosition(point);
						if (!canvas.IsTouchScreen)
							selEnd = pos;
						SetCaret(pos);
						Refresh(true);
						input.Handled = true;
					}
					else if (input.Action == FNInputAction.Up || input.Action == FNInputAction.Cancel)
					{
						touchDown = false;
						if (canvas.IsTouchScreen && hadTouch && input.Action == FNInputAction.Up && input.NumTouches == 1 && touchDistance < FNControl.DefaultMaxTouchDistance)
						{
							if (!ignoreSetCaretOnUp)
								SetCaret(GetTouchPosition(new Point(ContentOffset.X + input.Location.X, ContentOffset.Y + input.Location.Y)));
							ignoreSetCaretOnUp = false;
							if (!lastDoubleTapped && !lastLongPressed)
								ClearSelected();
							recognizers.Add(panRecognizer);
							Refresh(true);
						}
						lastDoubleTapped = false;
						lastLongPressed = false;
						// The Up counts as handled only while editing.
						input.Handled = Editing;
					}
				}
			}
			else
				base.HandleTouchInput(input);
		}

		/// <summary>
		/// Stacks the blocks downward from the padding and returns the content size including
		/// padding on both sides. If a vertical scroll bar may appear and the content is taller
		/// than the control, the blocks are laid out again narrower by the scroll bar width, since
		/// the wrapping can change.
		/// </summary>
		private Size PositionTextBlocks(FNTextBlockList blocks)
		{
			Size newSize = new Size(0, DefaultPadding * 2);
			Point location = new Point(DefaultPadding, DefaultPadding);
			foreach (FNTextBlock block in blocks)
			{
				block.Location = location;
				block.Width = Width - DefaultPadding * 2;
				block.Refresh();
				location.Y += block.Height;
				if (block.Width > newSize.Width)
					newSize.Width = block.Width;
				newSize.Height += block.Height;
			}
			newSize.Width += DefaultPadding * 2;
			if (VerticalScrollBarVisibility != FNScrollBarVisibility.Never && newSize.Height > Height)
			{
				newSize = new Size(0, DefaultPadding * 2);
				location = new Point(DefaultPadding, DefaultPadding);
				foreach (FNTextBlock block in blocks)
				{
					block.Location = location;
					block.Width = Width - VerticalScrollBarWidth - DefaultPadding*2;
					block.Refresh();
					location.Y += block.Height;
					if (block.Width > newSize.Width)
						newSize.Width = block.Width;
					newSize.Height += block.Height;
				}
				newSize.Width += DefaultPadding * 2;
			}
			// A single-line field is centred vertically. For example, with height 20 and content
			// 14 (one 10-pixel block plus 2+2 padding), dy is 3, the blocks move down 3, and the
			// content height becomes 17.
			if (!multiLine && newSize.Height < Height)
			{
				int dy = (Height - newSize.Height) / 2;
				foreach (FNTextBlock block in blocks)
					block.Y += dy;
				newSize.Height += dy;
			}
			return newSize;
		}

		/// <summary>
		/// A press clears the selection and places the caret, a drag extends the selection from an
		/// anchor at the caret and notifies automation, and a release ends the drag.
		/// </summary>
		public override void HandleMouseInput(FNMouseInput input)
		{
			base.HandleMouseInput(input);
			if (!canvas.IsTouchScreen)
				return;
			if (input.Action == FNInputAction.Down)
			{
				ClearSelected();
				SetCaret(GetTouchPosition(new Point(ContentOffset.X + input.Location.X, ContentOffset.Y + input.Location.Y)));
				Refresh(true);
				touchDown = true;
				input.Handled = true;
			}
			else if (touchDown)
			{
				if (input.Action == FNInputAction.Move)
				{
					if (!AnySelected)
						selStart = caret;
					Point point = new Point(ContentOffset.X + input.Location.X, ContentOffset.Y + input.Location.Y);
					if (point.X < 0)
						point.X = 0;
					if (point.Y < 0)
						point.Y = 0;
					selEnd = GetTouchPosition(point);
					SetCaret(selEnd);
					Refresh(true);
					input.Handled = true;
					FireSelectionChanged();
				}
				else if (input.Action == FNInputAction.Up || input.Action == FNInputAction.Cancel)
				{
					touchDown = false;
				}
			}
		}

		internal TextPosition GetTouchPosition(Point loc)
		{
			TextPosition caret = new TextPosition();
			foreach (FNTextBlock block in blocks)
			{
				if (loc.Y >= block.Y && loc.Y <= block.Bottom)
				{
					caret.Block = block;
					break;
				}
			}
			if (caret.Block == null)
			{
				if (loc.Y < blocks.First.Y)
				{
					caret.Block = blocks.First;
					caret.Line = 0;
				}
				else
				{
					caret.Block = blocks.Last;
					caret.Line = caret.Block.NumLines - 1;
				}
				caret.Index = caret.Block.GetCaretIndex(caret.Line, loc.X, DefaultPadding);
			}
			else
			{
				caret.Line = -1;
				int y = caret.Block.Y;
				for (int line = 0; line < caret.Block.NumLines; line++)
				{
					if (loc.Y <= y + parms.Font.Height)
					{
						caret.Line = line;
						break;
					}
					y += parms.Font.Height;
				}
				// A point below the last text line inside the block falls back to that last line.
				if (caret.Line == -1)
				{
					caret.Line = caret.Block.NumLines - 1;
					caret.Index = caret.Block.GetCaretIndex(caret.Line, loc.X, DefaultPadding);
				}
				else
					caret.Index = caret.Block.GetCaretIndex(caret.Line, loc.X, DefaultPadding);
			}
			return caret;
		}

		/// <summary>
		/// Characters from space upward are inserted; codes 1, 3, 22 and 24 are handled as select
		/// all, copy, paste and cut.
		/// </summary>
		public override void HandleCharInput(FNCharInput input)
		{
			if (Enabled && !readOnly)
			{
				upDownX = -1;
				string origText = Text;
				// Typing is allowed when there is no limit, when the text is below the limit, or
				// when a selection will be replaced first.
				if ((input.Chr >= ' ' && (maxLength <= 0 || origText.Length < maxLength || AnySelected)))
				{
					// The selection is deleted before the caret index is read, so the typed
					// character replaces it.
					DeleteSelected();
					int selected = CaretIndex;
					// Block-relative insert point: the start of the caret's line within the block
					// plus the caret's index, so line start 12 with caret.Index 3 inserts at 15.
					int position = caret.Block.GetLineIndex(caret.Line) + caret.Index;
					if (caret.Index < caret.Block.Text.Length)
						caret.Block.Text = caret.Block.Text.Insert(position, input.Chr.ToString());
					else
						caret.Block.Text += input.Chr.ToString();
					// In a masked field the newly typed character stays readable until the clear
					// timer fires, unless that feature is off.
					SetClearTextCharacterIndex(showLastCharacterClearText ? position : -1);

					// Refresh runs before the caret moves, because inserting can re-wrap lines;
					// the caret then sits just after the new character.
					Refresh(true);
					CaretIndex = selected + 1;
					FireValueChanged();
					input.Handled = true;

					if (Wrap == FNWrapType.Ellipsis)
						CalculateOverflowText();
				}
				else if (input.Chr == 3)	// Ctrl-C = copy
				{
					// Only do actual clipboard operation on runtime synced version (access seems to be forbidden from other threads)
					if (parms.PasswordChar == FNTextBlock.NoPasswordChar && origText.Length > 0 && AnySelected)
					{
						// The Windows Forms clipboard needs an STA thread, so the copy runs on one
						// and is joined before continuing. Masked fields and empty selections are
						// not copied.
						Thread thread = new Thread(delegate() { System.Windows.Forms.Clipboard.SetText(SelectedText); } );  // Can't have parenths in this delegate!
						thread.SetApartmentState(ApartmentState.STA);
						thread.Start();
						thread.Join();
					}
					input.Handled = true;
				}
				else if (input.Chr == 22)	// Ctrl-V = paste
				{
					// Only do actual clipboard operation on runtime synced version (access seems to be forbidden from other threads)
					string newText = "";
					Thread thread = new Thread(delegate() { newText = System.Windows.Forms.Clipboard.GetText(); } );  // Can't have parenths in this delegate!
					thread.SetApartmentState(ApartmentState.STA);
					thread.Start();
					thread.Join();
					if (!string.IsNullOrEmpty(newText))
					{
						DeleteSelected();
						origText = Text;
						int selected = CaretIndex;
						// Caret target after the pasted text: caret 4 plus "xyz" gives 7. If the
						// limit truncates the text, the CaretIndex setter falls back to the end of
						// the last block.
						int select = selected + newText.Length;
						if (selected < origText.Length)
							newText = origText.Insert(selected, newText);
						else
							newText = origText + newText;
						if (maxLength > 0 && newText.Length > maxLength)
							newText = newText.Remove(maxLength);
						// A full rebuild, since pasted text may contain newlines and so create new
						// blocks.
						CreateBlocks(newText);
						SetClearTextCharacterIndex(-1);
						Refresh(true);
						CaretIndex = select;
						FireValueChanged();
					}
					input.Handled = true;
				}
				else if (input.Chr == 24)	// Ctrl-X = cut
				{
					// Only do actual clipboard operation on runtime synced version (access seems to be forbidden from other threads)
					if (parms.PasswordChar == FNTextBlock.NoPasswordChar && origText.Length > 0 && AnySelected)
					{
						Thread thread = new Thread(delegate() { System.Windows.Forms.Clipboard.SetText(SelectedText); } );  // Can't have parenths in this delegate!
						thread.SetApartmentState(ApartmentState.STA);
						thread.Start();
						thread.Join();
						if (AnySelected)
						{
							DeleteSelected();
							SetNeedsRefresh();
						}
						else
							Text = "";
						FireValueChanged();
					}
					input.Handled = true;
				}
				else if (input.Chr == 1)	// Ctrl-A = select all
				{
					// Selects from the first block's start to the end of the last line without
					// moving the caret.
					selStart = new TextPosition(blocks.First, 0, 0);
					selEnd = LastPosition;
					SetNeedsRefresh();
					input.Handled = true;
					FireSelectionChanged();
				}
			}
		}

		/// <summary>
		/// Each key case records whether the selection or the text changed; the refresh, clear-text
		/// reset and ValueChanged all happen once after the switch.
		/// </summary>
		public override void HandleKeyInput(FNKeyInput input)
		{
			if (Enabled && !readOnly)
			{
				bool selChanged = false;
				bool textChanged = false;
				string origText = Text;
				// Only vertical moves keep the remembered column.
				if (input.Key != FNKeyCode.Up && input.Key != FNKeyCode.Down)
					upDownX = -1;
				switch (input.Key)
				{
					case FNKeyCode.Delete:
						if (input.Modifiers == 0)
						{
							int selected = CaretIndex;
							if (selected < origText.Length || AnySelected)
							{
								if (AnySelected)
								{
									selChanged = DeleteSelected();
									textChanged = selChanged;
								}
								else
								{
									int lineIndex = caret.Block.GetLineIndex(caret.Line);
									// When the caret is at the end of its block, the character to
									// delete is the newline joining it to the next block. The
									// whole text is rebuilt without it, merging the two: "ab\ncd"
									// with the caret at 2 becomes "abcd".
									if (lineIndex + caret.Index == caret.Block.Text.Length)
									{
										CreateBlocks(origText.Remove(selected, 1));
										CaretIndex = selected;
									}
									else
										caret.Block.Text = caret.Block.Text.Remove(lineIndex + caret.Index, 1);
									SetNeedsRefresh();
									SetCaret(caret);
									textChanged = true;
								}
							}
							input.Handled = true;

							if(Wrap == FNWrapType.Ellipsis)
								CalculateOverflowText();
						}
						break;
					case FNKeyCode.Back:
						if (input.Modifiers == 0)
						{
							int selected = CaretIndex;
							if (AnySelected)
							{
								selChanged = DeleteSelected();
								textChanged = selChanged;
							}
							else if (selected > 0)
							{
								// Inside a line the previous character is removed from the block.
								// At a line start, the flat index minus one is removed from the
								// whole text, which may be a joining newline or the last character
								// of the previous wrapped line.
								if (caret.Index > 0)
									caret.Block.Text = caret.Block.Text.Remove(caret.Block.GetLineIndex(caret.Line) + caret.Index - 1, 1);
								else
									CreateBlocks(origText.Remove(selected - 1, 1));
								// Refresh runs before CaretIndex, so the flat index resolves
								// against the new layout.
								Refresh(true);
								CaretIndex = selected - 1;
								textChanged = true;
							}
							input.Handled = true;

							if (Wrap == FNWrapType.Ellipsis)
								CalculateOverflowText();
						}
						break;
					case FNKeyCode.Enter:
						if (input.Modifiers == 0 && multiLine && (maxLength <= 0 || Text.Length < maxLength))
						{
							// origText is re-read when a selection was deleted, so the newline
							// goes into the shortened text.
							if (DeleteSelected())
								origText = Text;
							char ch = '\n';
							int selected = CaretIndex;
							// The block number is taken before the rebuild, because CreateBlocks
							// replaces the block objects; the caret then goes to the start of the
							// new following block.
							int selLine = blocks.IndexOf(caret.Block);
							if (selected < origText.Length)
								CreateBlocks(origText.Insert(selected, ch.ToString()));
							else
								CreateBlocks(origText + ch);
							SetNeedsRefresh();
							SetCaret(blocks[selLine + 1], 0, 0);
							textChanged = true;
							input.Handled = true;
						}
						else if (loseFocusOnEnter)
						{
							HasFocus = false;
							input.Handled = true;
						}
						break;
					case FNKeyCode.Left:
						if ((input.Modifiers & FNKeyModifiers.Control) != 0)		// Control-Left = previous word
						{
							if ((input.Modifiers & FNKeyModifiers.Shift) == 0)
								selChanged = ClearSelected();
							int selected = CaretIndex;
							// Skips whitespace backwards and then non-whitespace to the start of
							// the word: in "one two" with the caret at 7, the caret moves to 4.
							while (selected > 0 && (origText[selected - 1] == ' ' || origText[selected - 1] == '\t' || origText[selected - 1] == '\n'))
								selected--;
							while (selected > 0 && origText[selected - 1] != ' ' && origText[selected - 1] != '\t' && origText[selected - 1] != '\n')
								selected--;
							if (selected != CaretIndex)
							{
								if ((input.Modifiers & FNKeyModifiers.Shift) != 0)
								{
									if (!AnySelected)
										selStart = caret;
									selEnd = GetPosition(selected);
									FireSelectionChanged();
								}
								SetCaret(GetPosition(selected));
								selChanged = true;
							}
							input.Handled = true;
						}
						else if (input.Modifiers == 0 || input.Modifiers == FNKeyModifiers.Shift)
						{
							if (input.Modifiers == 0)
								selChanged = ClearSelected();
							// Steps back within the line, then to the end of the previous wrapped
							// line, then to the end of the previous block's last line; at the very
							// start nothing moves.
							if (caret.Block != blocks.First || caret.Line > 0 || caret.Index > 0)
							{
								if (input.Modifiers == FNKeyModifiers.Shift && !AnySelected)
									selStart = caret;
								if (caret.Index > 0)
									SetCaret(caret.Index - 1);
								else if (caret.Line > 0)
								{
									caret.Line -= 1;
									SetCaret(caret.Line, caret.Block.GetLineLength(caret.Line));
								}
								else
								{
									caret.Block = blocks[blocks.IndexOf(caret.Block) - 1];
									caret.Line = caret.Block.NumLines - 1;
									SetCaret(caret.Block.GetLineLength(caret.Line));
								}
								if (input.Modifiers == FNKeyModifiers.Shift)
								{
									selEnd = caret;
									FireSelectionChanged();
								}
								selChanged = true;
							}
							input.Handled = true;
						}
						break;
					case FNKeyCode.Right:
						if ((input.Modifiers & FNKeyModifiers.Control) != 0)		// Control-Right = next word
						{
							if ((input.Modifiers & FNKeyModifiers.Shift) == 0)
								selChanged = ClearSelected();
							int selected = CaretIndex;
							// Skips the rest of the word and then the whitespace after it to the
							// start of the next word: in "one two" from 0, the caret moves to 3
							// and then to 4.
							while (selected < origText.Length && origText[selected] != ' ' && origText[selected] != '\t' && origText[selected] != '\n')
								selected++;
							while (selected < origText.Length && (origText[selected] == ' ' || origText[selected] == '\t' || origText[selected] == '\n'))
								selected++;
							if (selected != CaretIndex)
							{
								if ((input.Modifiers & FNKeyModifiers.Shift) != 0)
								{
									if (!AnySelected)
										selStart = caret;
									selEnd = GetPosition(selected);
									FireSelectionChanged();
								}
								SetCaret(GetPosition(selected));
								selChanged = true;
							}
							input.Handled = true;
						}
						else if (input.Modifiers == 0 || input.Modifiers == FNKeyModifiers.Shift)
						{
							if (input.Modifiers == 0)
								selChanged = ClearSelected();
							// Mirror of Left: steps forward within the line, then to the next
							// wrapped line's start, then to the next block's start; at the very
							// end nothing moves.
							if (caret.Block != blocks.Last || caret.Line < caret.Block.NumLines - 1 || caret.Index < caret.Block.GetLineLength(caret.Line))
							{
								if (input.Modifiers == FNKeyModifiers.Shift && !AnySelected)
									selStart = caret;
								if (caret.Index < caret.Block.GetLineLength(caret.Line))
									SetCaret(caret.Index + 1);
								else if (caret.Line < caret.Block.NumLines - 1)
									SetCaret(caret.Line + 1, 0);
								else
								{
									caret.Block = blocks[blocks.IndexOf(caret.Block) + 1];
									caret.Line = 0;
									SetCaret(0);
								}
								if (input.Modifiers == FNKeyModifiers.Shift)
								{
									selEnd = caret;
									FireSelectionChanged();
								}
								selChanged = true;
							}
							input.Handled = true;
						}
						break;
					case FNKeyCode.Up:
						if (multiLine && (input.Modifiers == 0 || input.Modifiers == FNKeyModifiers.Shift))
						{
							if (input.Modifiers == FNKeyModifiers.Shift)
							{
								if (!AnySelected)
									selStart = caret;
							}
							else
								selChanged = ClearSelected();
							if (caret.Block != blocks.First || caret.Line > 0)
							{
								// The column is taken once from GetLocation, which is
								// block-relative, so it is matched against the target line with
								// zero padding.
								Point point = caret.Block.GetLocation(caret.Line, caret.Index);
								if (upDownX == -1)
									upDownX = point.X;
								if (caret.Line > 0)
									caret.Line--;
								else
								{
									caret.Block = blocks[blocks.IndexOf(caret.Block) - 1];
									caret.Line = caret.Block.NumLines - 1;
								}
								SetCaret(caret.Block.GetCaretIndex(caret.Line, upDownX, 0));
								selChanged = true;
							}
							// With Shift, selEnd follows the caret even when the caret could not
							// move.
							if (input.Modifiers == FNKeyModifiers.Shift)
							{
								selEnd = caret;
								FireSelectionChanged();
							}
							input.Handled = true;
						}
						break;
					case FNKeyCode.Down:
						if (multiLine && (input.Modifiers == 0 || input.Modifiers == FNKeyModifiers.Shift))
						{
							if (input.Modifiers == FNKeyModifiers.Shift)
							{
								if (!AnySelected)
									selStart = caret;
							}
							else
								selChanged = ClearSelected();
							if (caret.Block != blocks.Last || caret.Line < caret.Block.NumLines - 1)
							{
								Point point = caret.Block.GetLocation(caret.Line, caret.Index);
								if (upDownX == -1)
									upDownX = point.X;
								if (caret.Line < caret.Block.NumLines - 1)
									caret.Line++;
								else
								{
									caret.Block = blocks[blocks.IndexOf(caret.Block) + 1];
									caret.Line = 0;
								}
								SetCaret(caret.Block.GetCaretIndex(caret.Line, upDownX, 0));
								selChanged = true;
							}
							if (input.Modifiers == FNKeyModifiers.Shift)
							{
								selEnd = caret;
								FireSelectionChanged();
							}
							input.Handled = true;
						}
						break;
					// Ctrl+Home in a multi-line field goes to the start of the text; plain Home
					// keeps the block and line and goes to index 0 of the current wrapped line.
					case FNKeyCode.Home:
						if (multiLine && (input.Modifiers & FNKeyModifiers.Control) != 0)
						{
							if ((input.Modifiers & FNKeyModifiers.Shift) == 0)
								ClearSelected();
							else
							{
								if (!AnySelected)
									selStart = caret;
								selEnd.Set(blocks.First, 0, 0);
								FireSelectionChanged();
							}
							SetCaret(blocks.First, 0, 0);
							selChanged = true;
							input.Handled = true;
						}
						else if (input.Modifiers == 0 || input.Modifiers == FNKeyModifiers.Shift)
						{
							if (input.Modifiers == FNKeyModifiers.Shift && !AnySelected)
								selStart = caret;
							SetCaret(0);
							if (input.Modifiers == FNKeyModifiers.Shift)
							{
								selEnd = caret;
								FireSelectionChanged();
							}
							else
								ClearSelected();
							selChanged = true;
							input.Handled = true;
						}
						break;
					// Ctrl+End in a multi-line field goes to LastPosition; plain End goes to the
					// end of the current wrapped line.
					case FNKeyCode.End:
						if (multiLine && (input.Modifiers & FNKeyModifiers.Control) != 0)
						{
							if ((input.Modifiers & FNKeyModifiers.Shift) == 0)
								ClearSelected();
							else
							{
								if (!AnySelected)
									selStart = caret;
								selEnd = LastPosition;
								FireSelectionChanged();
							}
							SetCaret(LastPosition);
							selChanged = true;
							input.Handled = true;
						}
						else if (input.Modifiers == 0 || input.Modifiers == FNKeyModifiers.Shift)
						{
							if (input.Modifiers == FNKeyModifiers.Shift && !AnySelected)
								selStart = caret;
							SetCaret(caret.Block.GetLineLength(caret.Line));
							if (input.Modifiers == FNKeyModifiers.Shift)
							{
								selEnd = caret;
								FireSelectionChanged();
							}
							else
								ClearSelected();
							selChanged = true;
							input.Handled = true;
						}
						break;
				}
				if (selChanged)
					SetNeedsRefresh();
				// Any text change ends the clear-text display of the last typed character and
				// raises ValueChanged.
				if (textChanged)
				{
					SetClearTextCharacterIndex(-1);
					FireValueChanged();
				}
			}
		}

		public override bool HasFocus
		{
			get { return base.HasFocus; }
			// Gaining focus hides the hint (which clears the text) before the caret takes the text
			// colour. Losing focus with an empty field and a non-empty hint shows the hint again,
			// with the caret anchor controller's copy/paste visibility taken into account.
			set
			{
				if (!readOnly)
				{
					bool copyPasteVisible = false;
					if (base.HasFocus && !value && string.IsNullOrEmpty(Text) && !string.IsNullOrEmpty(hint))
						copyPasteVisible = canvas.SoftInput.CaretAnchorController.UpdateCopyPasteVisibility();
					if (!base.HasFocus && value)
					{
						if (isDisplayingHint)
							HideHint();
						CaretRect.Color = TextColor;
						AdjustCaret();
					}
					else if (base.HasFocus && !value && !string.IsNullOrEmpty(hint) && string.IsNullOrEmpty(Text) != copyPasteVisible)
						ShowHint();
					if (!value)
						SetClearTextCharacterIndex(-1);
					// Read before base.HasFocus changes, so it still reflects the old state.
					bool focusChanging = value != HasFocus;
					base.HasFocus = value;
					// Elsewhere, Editing follows focus; on touch screens losing focus leaves
					// Editing as it is.
					if (!canvas.IsTouchScreen || value)
						Editing = value;
					// The caret blinks only while editing.
					CaretRect.Blink = Editing;
					if (focusChanging && AnySelected)
						SetNeedsRefresh();
				}
				else
					base.HasFocus = value;
			}
		}

		public SoftInputChangeHandler SoftInputChange
		{
			get { return softInputChangeHandler; }
			set { softInputChangeHandler = value; }
		}

		public override bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				if (value != Enabled)
				{
					base.Enabled = value;
					// parms tracks the enabled state too, so the blocks use the disabled colours.
					parms.Enabled = value;
					SetNeedsRefresh();
				}
			}
		}

		protected void HandleFocusChanged(object sender, EventArgs e)
		{
			if (Wrap == FNWrapType.Ellipsis)
				focusChanged = true;
		}

		private void HandleFontAtlasResized(object sender, EventArgs e)
		{
			SetNeedsRefresh();
		}

		/// <summary>
		/// Scrolling moves the caret overlay, so AdjustCaret re-applies the offset; automation
		/// clients are notified only when they are listening.
		/// </summary>
		private void HandleVerticalScrollBarPositionChanged(object sender, EventArgs e)
		{
			AdjustCaret();
			if (AutomationProvider != null && AutomationInteropProvider.ClientsAreListening)
			{
				if (AnySelected)
					((FNTextInputAutoProv)AutomationProvider).RaiseTextSelectionChangedEvent();
				AutomationProvider.RaiseLayoutInvalidatedEvent();
			}
		}
	}
	#endregion

	#region Properties

	public partial class FNTextInput : FNScrollArea
	{
		#region Private methods

		/// <summary>
		/// Visible width minus padding on both sides; it is used as the wrap width, the overflow
		/// limit and the horizontal scroll margin.
		/// </summary>
		private int BlockWidth
		{
			get { return VisibleContentSize.Width - DefaultPadding * 2; }
		}
		/// <summary>
		/// Flat index of the first character of block n, summing each earlier block's length plus
		/// one newline: for blocks "ab", "cde", "f", block 2 starts at 3+4=7.
		/// </summary>
		private int GetBlockIndex(int block)
		{
			int bsctr = 0;
			for (int index = 0; index < block; index++)
			{
				FNTextBlock fnt = blocks[index];
				bsctr += fnt.Text.Length + 1;
			}
			return bsctr;
		}

		internal int GetBlockIndex(FNTextBlock block)
		{
			return GetBlockIndex(blocks.IndexOf(block));
		}

		/// <summary>
		/// Orders positions by block index, then line, then index. A null block counts as -1, so a
		/// cleared position sorts before any real one, and two cleared positions compare equal.
		/// </summary>
		private int ComparePositions(TextPosition pos1, TextPosition pos2)
		{
			int block1 = pos1.Block != null ? blocks.IndexOf(pos1.Block) : -1;
			int block2 = pos2.Block != null ? blocks.IndexOf(pos2.Block) : -1;
			if (block1 < block2)
				return -1;
			if (block1 > block2)
				return 1;
			if (block1 == -1 && block2 == -1)
				return 0;
			if (pos1.Line < pos2.Line)
				return -1;
			if (pos1.Line > pos2.Line)
				return 1;
			if (pos1.Index < pos2.Index)
				return -1;
			if (pos1.Index > pos2.Index)
				return 1;
			return 0;
		}

		/// <summary>
		/// Flat index = block start + line start within the block + index; a position with no block
		/// gives 0.
		/// </summary>
		internal int GetIndex(TextPosition pos)
		{
			if (pos.Block == null)
				return 0;
			else
				return GetBlockIndex(pos.Block) + pos.Block.GetLineIndex(pos.Line) + pos.Index;
		}

		public int GetIndex(Point location)
		{
			return GetIndex(GetTouchPosition(location));
		}

		/// <summary>
		/// Inverse of GetIndex. It walks the blocks subtracting each length plus one, and an index
		/// equal to a block's length maps to the end of that block rather than the start of the
		/// next. For "ab\ncd", index 3 becomes block "cd", index 0; an index past the end leaves
		/// Block null.
		/// </summary>
		internal TextPosition GetPosition(int index)
		{
			TextPosition pos = new TextPosition();
			foreach (FNTextBlock block in blocks)
			{
				int length = block.Text.Length;
				if (index <= length)
				{
					pos.Block = block;
					break;
				}
				index -= length + 1;
			}
			if (pos.Block != null)
			{
				// Turns the block-relative index into a line number and rewrites index in place as
				// the offset within that line.
				pos.Line = pos.Block.GetIndexLine(ref index);
				pos.Index = index;
			}
			return pos;
		}

		private Point GetLocation(int index)
		{
			return GetLocation(GetPosition(index));
		}

		/// <summary>
		/// Adds the block's offset to its block-relative location, giving content coordinates; a
		/// position with no block gives Point.Empty.
		/// </summary>
		private Point GetLocation(TextPosition pos)
		{
			Point location = Point.Empty;
			if (pos.Block != null)
			{
				location = pos.Block.GetLocation(pos.Line, pos.Index);
				location.X += pos.Block.X;
				location.Y += pos.Block.Y;
			}
			return location;
		}

		/// <summary>
		/// The end of the last line of the last block.
		/// </summary>
		private TextPosition LastPosition
		{
			get
			{
				TextPosition pos = new TextPosition();
				pos.Block = blocks.Last;
				pos.Line = pos.Block.NumLines - 1;
				pos.Index = pos.Block.GetLineLength(pos.Line);
				return pos;
			}
		}
		#endregion

		#region Public properties

		public Point CaretPoint1
		{
			get { return caretPoint1; }
		}

		public Point CaretPoint2
		{
			get { return caretPoint2; }
		}

		/// <summary>
		/// Creates the shared caret on first use with this field's text colour, already blinking.
		/// </summary>
		private CaretRectangle CaretRect
		{
			get
			{
				if (caretRect == null)
				{
					caretRect = new CaretRectangle(canvas, parms.TextColor);
					caretRect.Blink = true;
				}
				return caretRect;
			}
		}

		public int CaretIndex
		{
			get { return GetIndex(caret); }
			// Same walk as GetPosition, but an index past the end clamps to the end of the last
			// block, so the caret never ends up without a block: for "ab\ncd", 10 becomes the end
			// of "cd".
			set
			{
				FNTextBlock block = null;
				int index = value;
				foreach (FNTextBlock fnt in blocks)
				{
					int length = fnt.Text.Length;
					if (index <= length)
					{
						block = fnt;
						break;
					}
					index -= length + 1;
				}
				if (block == null)
				{
					block = blocks.Last;
					index = block.Text.Length;
				}
				int line = block.GetIndexLine(ref index);
				SetCaret(block, line, index);
			}
		}

		/// <summary>
		/// The bottom corner is one caret width to the right and one font height down, less one
		/// pixel.
		/// </summary>
		private void SetCaretPoints()
		{
			if (caret.Block != null)
			{
				caretPoint1 = caret.Block.GetLocation(caret.Line, caret.Index);
				caretPoint1.X += caret.Block.X;
				caretPoint1.Y += caret.Block.Y;
				caretPoint2.X = caretPoint1.X + CaretRect.Width;
				caretPoint2.Y = caretPoint1.Y + parms.Font.Height - 1;
			}
		}

		/// <summary>
		/// A null block or negative line is ignored, and a negative index means the end of the
		/// line. Order: store the position, compute the points, move the overlay and request a
		/// redraw when focused or anchored, scroll to the caret, then update the anchors.
		/// </summary>
		private void SetCaret(FNTextBlock block, int line, int index)
		{
			if (block != null && line >= 0)
			{
				if (index < 0)
					index = block != null ? block.GetLineLength(line) : 0;
				caret.Set(block, line, index);
				lastCaret.Set(block, line, index);
				if (caret.Block != null)
					SetCaretPoints();
				if (HasFocus || canvas.SoftInput.CaretAnchorController.TextInput == this)
				{
					AdjustCaret();
					canvas.IsDirty = true;
				}
				ScrollToCaret();
				canvas.SoftInput.CaretAnchorController.Update(this);

				UpdatePlatformSpecific();
			}
		}

		private void SetCaret(TextPosition pos)
		{
			SetCaret(pos.Block, pos.Line, pos.Index);
		}

		private void SetCaret(int line, int index)
		{
			SetCaret(caret.Block, line, index);
		}

		private void SetCaret(int index)
		{
			SetCaret(caret.Block, caret.Line, index);
		}

		/// <summary>
		/// Skipped until the first layout gives a content width. Horizontally, a caret left of the
		/// view becomes the left edge, and one beyond BlockWidth is brought near the right edge.
		/// Vertically, the view scrolls by the least amount that shows the whole caret: with offset
		/// 0, visible height 20 and caretPoint2.Y 33, the offset becomes 13. Offsets within the
		/// padding snap to 0.
		/// </summary>
		internal void ScrollToCaret()
		{
			if (ContentSize.Width != 0)
			{
				Point newContentOffset = ContentOffset;
				if (caretPoint1.X < ContentOffset.X)
					newContentOffset.X = caretPoint1.X;
				else if (caretPoint1.X > ContentOffset.X + BlockWidth)
					newContentOffset.X = caretPoint1.X - BlockWidth - DefaultPadding;
				if (newContentOffset.X <= DefaultPadding)
					newContentOffset.X = 0;

				if (caretPoint1.Y < ContentOffset.Y)
					newContentOffset.Y -= ContentOffset.Y - caretPoint1.Y;
				else if (caretPoint2.Y > ContentOffset.Y + VisibleContentSize.Height)
					newContentOffset.Y += caretPoint2.Y - (ContentOffset.Y + VisibleContentSize.Height);
				if (newContentOffset.Y <= DefaultPadding)
					newContentOffset.Y = 0;

				ContentOffset = newContentOffset;
				AdjustCaret();
			}
		}

		/// <summary>
		/// Converts the content-coordinate caret corners to the viewport by subtracting
		/// ContentOffset, then restarts the steady-visible period.
		/// </summary>
		private void AdjustCaret()
		{
			if (HasFocus || canvas.SoftInput.CaretAnchorController.TextInput == this)
			{
				Point topPoint = caretPoint1;
				Point bottomPoint = caretPoint2;
				topPoint.X -= ContentOffset.X;
				topPoint.Y -= ContentOffset.Y;
				bottomPoint.X -= ContentOffset.X;
				bottomPoint.Y -= ContentOffset.Y;
				CaretRect.SetPoints(topPoint, bottomPoint);
				CaretRect.MakeVisible();
			}
		}

		protected void FireValueChanged()
		{
			ValueChanged?.Invoke(this, EventArgs.Empty);
			if (AutomationProvider != null)
				((FNTextInputAutoProv)AutomationProvider).RaiseTextChangedEvent();
		}

		/// <summary>
		/// Reports only to automation; there is no public selection event.
		/// </summary>
		protected void FireSelectionChanged()
		{
			if (AutomationProvider != null)
				((FNTextInputAutoProv)AutomationProvider).RaiseTextSelectionChangedEvent();
		}

		/// <summary>
		/// The wrap, password character and colour are cached and replaced while the flag is still
		/// false, so the setters write to parms; the flag is set last, after Text has been given
		/// the hint, so Text reads empty from then on.
		/// </summary>
		protected void ShowHint()
		{
			if (!isDisplayingHint)
			{
				cachedWrap = Wrap;
				cachedPasswordChar = PasswordChar;
				cachedTextColor = TextColor;
				TextColor = DefaultHintColor;
				Wrap = FNWrapType.Word;
				PasswordChar = FNTextBlock.NoPasswordChar;
				Text = Hint;
				isDisplayingHint = true;
			}
		}

		/// <summary>
		/// The flag is cleared first, so the text clear and the restoring setters act on parms; the
		/// Text setter passes false because real text is about to replace the hint.
		/// </summary>
		protected void HideHint(bool clearText = true)
		{
			if (isDisplayingHint)
			{
				isDisplayingHint = false;
				if (clearText)
					Text = "";
				Wrap = cachedWrap;
				PasswordChar = cachedPasswordChar;
				TextColor = cachedTextColor;
			}
		}

		public string Hint
		{
			get { return hint; }
			set
			{
				// An empty hint removes any displayed hint; a new hint is shown only while the
				// field is unfocused and empty.
				if (value != hint)
				{
					hint = value;
					if (String.IsNullOrEmpty(hint))
					{
						HideHint();
					}
					else if (!HasFocus && String.IsNullOrEmpty(Text))
					{
						ShowHint();
					}
				}
			}
		}

		public virtual string Text
		{
			get
			{
				// Joins the blocks with '\n'; it returns an empty string while the hint is
				// displayed.
				string text = "";
				if (!isDisplayingHint && blocks != null)
				{
					for (int index = 0; index < blocks.Count; index++)
					{
						if (index > 0)
							text += '\n';
						text += blocks[index].Text;
					}
				}
				return text;
			}
			set
			{
				// Null becomes empty, and with a limit set the text is cut to it ("abcdefg" with
				// limit 5 becomes "abcde"). Blocks are rebuilt only when the text differs or none
				// exist, with scrolling reset and the caret at the end, and ValueChanged fires
				// only when the text actually changed.
				if (blocks != null)
				{
					string origText = Text;
					string newText = value ?? "";
					if (maxLength != 0 && newText.Length > maxLength)
						newText = newText.Remove(maxLength);
					if (newText != Text || blocks.Count == 0)
					{
						if (newText != "")
							HideHint(false);
						CreateBlocks(newText);
						ContentOffset = Point.Empty;
						SetCaret(LastPosition);
						SetNeedsRefresh();
					}
					if (!origText.Equals(newText))
					{
						if (Wrap == FNWrapType.Ellipsis)
							UpdateBlocks();
						FireValueChanged();
					}
				}
			}
		}

		// Just the text blocks - not ellipsis block(s)
		private Size CreateBlocks(string text)
		{
			// A multi-line field, or one without exactly one block, is rebuilt through the block
			// list: the blocks are re-added and the selection and caret are cleared, so the caller
			// must set the caret again. A single-line field reuses its only block and refreshes
			// the ellipsis copy.
			if (multiLine || blocks.Count != 1)
			{
				blocks.Text = text;
				blocks.AddToControl(this);
				ClearSelected();
				caret.Clear();
			}
			else
			{
				blocks[0].Text = text;

				if (Wrap == FNWrapType.Ellipsis)
					CalculateOverflowText();
			}
			// Sets the wrap width before layout so the lines break at the visible width.
			blocks.BlockWidth = BlockWidth;
			Size size = PositionTextBlocks(blocks);
			blocks.Refresh();

			return size;
		}

		// Create a blank block set, then populate from the ellipse calculation, or just the text blocks depending on state.
		public void UpdateBlocks()
		{
			// Clear out all blocks
			if (blocks != null)
			{
				for(int i = blocks.Count - 1; i >=0; --i)
				{
					FNTextBlock fnt = blocks[i];
					if (fnt.Parent != null)
						fnt.Parent.Remove(fnt);
				}
			}
			if (overflowBlocks != null)
			{
				for (int i = overflowBlocks.Count - 1; i >= 0; --i)
				{
					FNTextBlock fnt = overflowBlocks[i];
					if (fnt.Parent != null)
						fnt.Parent.Remove(fnt);
				}
			}

			if (Overflow && !HasFocus)
			{
				overflowBlocks.AddToControl(this);
				ContentOffset = Point.Empty;
			}
			else
				blocks.AddToControl(this);
		}

		/// <summary>
		/// Uses only the first block; the value returned for BlockWidth is used as the number of
		/// leading characters kept before the ellipsis string resource is appended.
		/// </summary>
		private void CalculateOverflowText()
		{
			if (blocks != null && overflowBlocks != null)
			{
				int textWidth = blocks[0].CalculateOverflowTextWidth(BlockWidth);
				overflowBlocks[0].Text = blocks[0].Text.Substring(0, textWidth) + FNRes.Str.Ellipsis;
			}
		}

		/// <summary>
		/// True only in ellipsis mode when the first block's glyphs, measured with padding, are
		/// wider than BlockWidth.
		/// </summary>
		private bool Overflow
		{
			get
			{
				bool overflow = false;
				if (Wrap == FNWrapType.Ellipsis && blocks != null)
					overflow = FNUtils.GetTextWidth(blocks[0].Glyphs, 0, blocks[0].Glyphs.Count, DefaultPadding) > BlockWidth;
				return overflow;
			}
		}

		public FNFont Font
		{
			get { return parms.Font; }
			set
			{
				// A null font is ignored; the atlas handler moves from the old font to the new
				// one.
				if (value != null)
				{
					parms.Font.AtlasResized -= HandleFontAtlasResized;
					parms.Font = value;
					parms.Font.AtlasResized += HandleFontAtlasResized;
					SetNeedsRefresh();
				}
			}
		}

		public Color TextColor
		{
			// While the hint is shown, the getter and setter use the cached colour, so the hint
			// keeps its gray; otherwise the caret is recoloured too.
			get { return isDisplayingHint ? cachedTextColor : parms.TextColor; }
			set
			{
				if (isDisplayingHint)
				{
					cachedTextColor = value;
				}
				else if (value != parms.TextColor)
				{
					parms.TextColor = value;
					if (CaretRect != null)
						CaretRect.Color = value;
					if (enabled)
						SetNeedsRefresh();
				}
			}
		}

		public override Color BackgroundColor
		{
			get
			{
				return base.BackgroundColor;
			}
			set
			{
				base.BackgroundColor = value;
				SetNeedsRefresh();
			}
		}

		/// <summary>
		/// The disabled and selected colour setters request a refresh only when that colour is
		/// currently in use.
		/// </summary>
		public Color DisabledTextColor
		{
			get { return parms.DisabledTextColor; }
			set
			{
				if (value != parms.DisabledTextColor)
				{
					parms.DisabledTextColor = value;
					if (!enabled)
						SetNeedsRefresh();
				}
			}
		}

		public Color SelectedTextColor
		{
			get { return parms.SelectedTextColor; }
			set
			{
				parms.SelectedTextColor = value;
				if (enabled)
					SetNeedsRefresh();
			}
		}

		public Color DisabledSelectedTextColor
		{
			get { return parms.DisabledSelectedTextColor; }
			set
			{
				parms.DisabledSelectedTextColor = value;
				if (!enabled)
					SetNeedsRefresh();
			}
		}

		public Color SelectedBackgroundColor
		{
			get { return parms.SelectedBackgroundColor; }
			set
			{
				parms.SelectedBackgroundColor = value;
				if (enabled)
					SetNeedsRefresh();
			}
		}

		public Color DisabledSelectedBackgroundColor
		{
			get { return parms.DisabledSelectedBackgroundColor; }
			set
			{
				parms.DisabledSelectedBackgroundColor = value;
				if (!enabled)
					SetNeedsRefresh();
			}
		}

		public int MaxLength
		{
			get { return maxLength; }
			set
			{
				// Values below 1 are stored as 0, meaning no limit; otherwise text longer than the
				// new value is cut and the caret pulled back within it.
				if (value != maxLength)
				{
					maxLength = value > 0 ? value : 0;
					string text = Text;
					if (maxLength > 0 && text.Length > maxLength)
					{
						Text = text.Remove(maxLength);
						if (CaretIndex > maxLength)
							CaretIndex = maxLength;
					}
					SetNeedsRefresh();
				}
			}
		}

		public char PasswordChar
		{
			// While the hint is shown, the cached character is used. Otherwise a forced refresh
			// re-lays out the masked glyphs and the caret points are recomputed, since the glyph
			// widths change; automation is told when masking turns on or off.
			get { return isDisplayingHint ? cachedPasswordChar : parms.PasswordChar; }
			set
			{
				if (isDisplayingHint)
				{
					cachedPasswordChar = value;
				}
				else if (value != parms.PasswordChar)
				{
					bool wasPassword = parms.PasswordChar != FNTextBlock.NoPasswordChar;
					parms.PasswordChar = value;
					Refresh(true);
					SetCaretPoints();

					if (AutomationProvider != null)
					{
						bool isPassword = parms.PasswordChar != FNTextBlock.NoPasswordChar;
						((FNTextInputAutoProv)automationProvider).RaiseIsPasswordChange(wasPassword,isPassword);
					}
				}
			}
		}

		public bool ShowLastCharacterClearText
		{
			get { return showLastCharacterClearText; }
			set { showLastCharacterClearText = value; }
		}

		/// <summary>
		/// In seconds; a value of zero or less keeps the clear-text display from timing out.
		/// </summary>
		public double ShowLastCharacterClearTimeoutSec
		{
			get { return lastCharacterClearTimer.Interval; }
			set { lastCharacterClearTimer.Interval = value; }
		}

		/// <summary>
		/// -1 means no clear-text character. The timer is always stopped, the blocks are marked
		/// dirty only when the index changes, and the timer restarts only in a masked field with
		/// text or index 0, a non-negative index and a positive interval.
		/// </summary>
		protected void SetClearTextCharacterIndex(int clearCharacterIndex)
		{
			if (parms != null && blocks != null)
			{
				bool needsRefresh = parms.ClearTextCharacterIndex != clearCharacterIndex;
				parms.ClearTextCharacterIndex = clearCharacterIndex;

				lastCharacterClearTimer.Stop();
				if (needsRefresh)
					blocks.SetNeedsRefresh();

				if (PasswordChar != FNTextBlock.NoPasswordChar)
				{
					if (!string.IsNullOrEmpty(Text) || parms.ClearTextCharacterIndex == 0)
					{
						if (clearCharacterIndex > -1 && lastCharacterClearTimer.Interval > 0)
							lastCharacterClearTimer.Start();
					}
				}
			}
		}

		public bool ReadOnly
		{
			get { return readOnly; }
			// Rebuilds the recognizers so that a read-only field has only the pan recognizer,
			// which it lets drop touch focus.
			set
			{
				readOnly = value;
				panRecognizer.RemoveTouchFocus = readOnly;
				recognizers.Clear();
				if (readOnly)
					recognizers.Add(panRecognizer);
			}
		}

		internal FNTextBlockList Blocks
		{
			get { return blocks; }
		}

		public FNTextInputType InputType
		{
			get { return inputType; }
		}

		public FNTextInputKeyboardType KeyboardType
		{
			get { return keyboardType; }
			set { keyboardType = value; }
		}

		public bool MultiLine
		{
			get { return multiLine; }
			set
			{
				// Leaving multi-line mode turns word wrapping off, keeping None and Ellipsis; the
				// blocks are rebuilt and the caret restored by flat index.
				if (value != multiLine)
				{
					int selected = CaretIndex;
					if (!value && parms.Wrap != FNWrapType.None && parms.Wrap != FNWrapType.Ellipsis)
						parms.Wrap = FNWrapType.None;
					multiLine = value;
					CreateBlocks(Text);
					SetNeedsRefresh();
					CaretIndex = selected;
				}
			}
		}

		public FNWrapType Wrap
		{
			get { return isDisplayingHint ? cachedWrap : parms.Wrap; }
			// While the hint is shown, only the cached value changes; otherwise the blocks are
			// rebuilt with the caret kept at the same flat index.
			set
			{
				if (isDisplayingHint)
				{
					cachedWrap = value;
				}
				else if (value != parms.Wrap)
				{
					int selected = CaretIndex;
					parms.Wrap = value;
					CreateBlocks(Text);
					SetNeedsRefresh();
					CaretIndex = selected;
				}
			}
		}

		public string SelectedText
		{
			get
			{
				int selStart;
				int selLength;
				return GetSelectedPosition(out selStart, out selLength) ? Text.Substring(selStart, selLength) : "";
			}
		}
		/// <summary>
		/// Requests outside the text are ignored; the ends are updated and automation notified only
		/// when one of them differs, and the caret is not moved.
		/// </summary>
		public void SetSelected(int start, int length)
		{
			int end = start + length;
			if (start >= 0 && end <= Text.Length)
			{
				TextPosition startPosition = GetPosition(start);
				TextPosition endPosition = GetPosition(end);
				if (ComparePositions(selStart, startPosition) != 0 || ComparePositions(selEnd, endPosition) != 0)
				{
					selStart = startPosition;
					selEnd = endPosition;
					SetNeedsRefresh();
					FireSelectionChanged();
				}
			}
		}

		/// <summary>
		/// Flat indexes and content locations of the two selection ends, in anchor order rather
		/// than sorted.
		/// </summary>
		public int SelectStartIndex { get { return GetIndex(selStart); } }
		public int SelectEndIndex { get { return GetIndex(selEnd); } }
		public Point SelectStartLocation { get { return GetLocation(selStart); } }
		public Point SelectEndLocation { get { return GetLocation(selEnd); } }

		/// <summary>
		/// Walks back to whitespace and forward to whitespace, then puts the caret at the word end.
		/// In "one two" from index 5, start stops at the space at 3 and steps to 4, end reaches 7,
		/// and "two" is selected. Masked fields select everything instead.
		/// </summary>
		public void SelectCurrentWord(int index)
		{
			if (PasswordChar == FNTextBlock.NoPasswordChar)
			{
				int start = index;
				int end = start;
				string text = Text;
				while (start > 0 && (start >= Text.Length || !Char.IsWhiteSpace(text[start])))
					start--;
				if (start != 0 && start != index)
					start++;
				while (end < Text.Length && !Char.IsWhiteSpace(text[end]))
					end++;
				CaretIndex = end;
				SetSelected(start, end - start);
			}
			else
				SelectAll();
		}

		public void SelectAll(bool moveCaretToEnd = false)
		{
			// Does nothing when everything is already selected; the caret moves to the end only on
			// request.
			if (!AllSelected)
			{
				string text = Text;
				selStart = GetPosition(0);
				selEnd = GetPosition(text.Length);
				if (moveCaretToEnd)
					caret = selEnd;
				SetNeedsRefresh();
				FireSelectionChanged();
			}
		}

		public bool AllSelected
		{
			get
			{
				int selStart;
				int selLength;
				string text = Text;
				// Empty text never counts as fully selected.
				return text.Length != 0 && GetSelectedPosition(out selStart, out selLength) && selLength == text.Length;
			}
		}

		public bool AnySelected
		{
			get
			{
				string text = Text;
				// Empty text never counts as having a selection, even if the stored ends differ.
				return text.Length != 0 && ComparePositions(selStart, selEnd) != 0;
			}
		}

		public virtual bool Editing
		{
			get { return editing; }
			// On touch screens a change of editing state clears the selection, and EditingChanged
			// fires only on a change. Each time it is set to true, it re-attaches the soft input,
			// shows the keyboard and the centre anchor, and blinks the caret only when nothing is
			// selected.
			set
			{
				if (editing != value)
				{
					if (canvas.IsTouchScreen)
						ClearSelected();
					editing = value;
					EditingChanged?.Invoke(this, EventArgs.Empty);
				}
				if (editing)
				{
					if (!canvas.IsTouchScreen)
						recognizers.Add(panRecognizer);
					CaretRect.Color = TextColor;
					AdjustCaret();
					canvas.SoftInput.Attach(this);
					canvas.SoftInput.ShowKeyboard(this);
					canvas.SoftInput.CaretAnchorController.ShowCenterAnchor(this);
					CaretRect.Blink = !AnySelected;
				}
				else
				{
					recognizers.Clear();
				}
			}
		}

		/// <summary>
		/// True when this control is last in the canvas's list of input focus controls.
		/// </summary>
		private bool IsLastInputControl
		{
			get
			{
				int controlIndex = -1;
				FNControlList inputControls = canvas.GetInputFocusControls(out controlIndex);
				return controlIndex == inputControls.Count - 1;
			}
		}

		/// <summary>
		/// Moves to the next input focus control, unwrapping settings items to their inner input;
		/// when there is none, the keyboard is detached and hidden.
		/// </summary>
		private void FocusNextTextInputControl()
		{
			int controlIndex = -1;
			FNControlList inputControls = canvas.GetInputFocusControls(out controlIndex);
			FNTextInput next = null;
			if (++controlIndex < inputControls.Count)
			{
				next = inputControls[controlIndex] as FNTextInput;
				if (next == null && inputControls[controlIndex] is Settings.FNTextInputItem)
					next = (inputControls[controlIndex] as Settings.FNTextInputItem).TextInput;
				else if (next == null && inputControls[controlIndex] is Settings.FNIntInputItem)
					next = (inputControls[controlIndex] as Settings.FNIntInputItem).IntInput;
				else if (next == null && inputControls[controlIndex] is Settings.FNUIntInputItem)
					next = (inputControls[controlIndex] as Settings.FNUIntInputItem).UIntInput;
			}
			
			if (next != null)
			{
				next.HasFocus = true;
				next.Editing = true;
				canvas.SoftInput.Attach(next);
				canvas.SoftInput.ShowKeyboard(next);
			}
			else
				canvas.SoftInput.DetachAndHideKeyboard(this);
		}
		#endregion

		#region Text selection

		/// <summary>
		/// Returns the lower end and the length whatever the drag direction, and false when the
		/// ends are equal (length 0).
		/// </summary>
		public bool GetSelectedPosition(out int start, out int length)
		{
			int comparison = ComparePositions(selStart, selEnd);
			if (comparison < 0)
			{
				start = GetIndex(selStart);
				length = GetIndex(selEnd) - start;
				return true;
			}
			if (comparison > 0)
			{
				start = GetIndex(selEnd);
				length = GetIndex(selStart) - start;
				return true;
			}
			start = GetIndex(selStart);
			length = GetIndex(selEnd) - start;
			return false;
		}

		/// <summary>
		/// Resets both ends to the cleared state and removes every block highlight; the result says
		/// whether a selection existed, and automation hears of it only then.
		/// </summary>
		public bool ClearSelected()
		{
			bool selChanged = AnySelected;
			selStart.Clear();
			selEnd.Clear();
			foreach (FNTextBlock block in blocks)
				block.SetSelection(0, 0);
			if (selChanged)
				FireSelectionChanged();
			return selChanged;
		}

		/// <summary>
		/// Rebuilds the text without the selected range. The earlier end and its block number are
		/// kept, because CreateBlocks replaces the block objects, and the caret returns to the same
		/// line and index in the rebuilt block at that number: deleting 5..11 of "hello world"
		/// leaves "hello" with the caret at 5.
		/// </summary>
		private bool DeleteSelected()
		{
			int selStart;
			int selLength;
			bool sel = GetSelectedPosition(out selStart, out selLength);
			if (sel)
			{
				string text = Text;
				string newText = "";
				if (selStart > 0)
					newText += text.Substring(0, selStart);
				int selEnd = selStart + selLength;
				if (selEnd < text.Length)
					newText += text.Substring(selEnd);
				TextPosition selPos = (ComparePositions(this.selStart, this.selEnd) < 0) ? this.selStart : this.selEnd;
				int blockNumber = blocks.IndexOf(selPos.Block);
				CreateBlocks(newText);
				ClearSelected();
				caret = selPos;
				caret.Block = blocks[blockNumber];
				SetCaret(caret.Index);
			}
			return sel;
		}
		#endregion
	}
	#endregion
}
