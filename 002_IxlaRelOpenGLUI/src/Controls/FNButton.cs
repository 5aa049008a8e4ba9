/*
 * A push button that shows a child title label, an icon image created only when first needed, and
 * a focus outline, all laid out inside its own rectangle. Property setters only store values and
 * call SetNeedsRefresh. Refresh later picks the background colours, text colours and icon from the
 * enabled, selected and pressed-inside state, places the children and rebuilds the focus line. The
 * touch, character, key and press-and-tap handlers share inputLock and the enableInput flag. A
 * touch Down clears enableInput, and any other touch action, or Touching turning false, sets it
 * again. Pressed and disabled shades are derived again whenever TopColor or BottomColor change.
 */
using System;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNButton : FNControl
	{
		/// <summary>
		/// Default sizes and metrics pass through FNCanvas.Scale once, when these statics are first
		/// initialised.
		/// </summary>
		public static Size	DefaultSize = new Size(FNCanvas.Scale(100), FNCanvas.Scale(40));
		public static Size	DefaultSmallSize = new Size(FNCanvas.Scale(70), FNCanvas.Scale(28));

		public static Color	DefaultTextColor = Color.White;
		public static Color	DefaultPressedTextColor = Color.Black;
		public static Color	DefaultDisabledTextColor = Color.Gray;
		public static Color	DefaultSelectedTextColor = Color.Black;
		public static Color	DefaultSelectedDisabledTextColor = Color.DarkGray;

		/// <summary>
		/// Instance fields copy these statics when a button is constructed, so later changes reach
		/// only new buttons, except DefaultContentMargin, which Refresh reads every time. All
		/// buttons also start out sharing the same DefaultFocusLineInsets instance.
		/// </summary>
		public static int	DefaultFontSize = FNCanvas.Scale(12);
		public static int	DefaultSmallFontSize = FNCanvas.Scale(10);
		public static int	DefaultIconTitleSpacing = FNCanvas.Scale(3);
		public static FNRectangleInsets	DefaultFocusLineInsets = new FNRectangleInsets(FNCanvas.Scale(3));
		public static int	DefaultContentMargin = FNCanvas.Scale(10);

		protected FNBitmap	normalIcon = null;				// normal icon
		protected FNBitmap	disabledIcon = null;			// icon when button disabled
		protected FNBitmap	selectedIcon = null;			// icon when button selected
		protected FNBitmap	disabledSelectedIcon = null;	// icon when button selected and disabled

		/// <summary>
		/// Created by the first Refresh that finds an icon to show, then kept. When no icon applies
		/// it is hidden rather than removed, so IconImage stays null until an icon has been shown
		/// once.
		/// </summary>
		protected FNImage	iconImage = null;
		protected FNLabel	titleLabel = null;

		protected FNFocusLine	focusLine = null;
		protected FNRectangleInsets	focusLineInsets = DefaultFocusLineInsets;

		/// <summary>
		/// Normal background gradient. The TopColor and BottomColor setters recompute the pressed
		/// and disabled pairs below from these, overwriting any custom values set earlier.
		/// </summary>
		protected Color		topColor;
		protected Color		bottomColor;
		protected Color		textColor = DefaultTextColor;

		protected Color		topPressedColor;
		protected Color		bottomPressedColor;
		protected Color		pressedTextColor = DefaultPressedTextColor;

		protected Color		topDisabledColor;
		protected Color		bottomDisabledColor;
		protected Color		disabledTextColor = DefaultDisabledTextColor;

		protected Color		selectedTextColor = DefaultSelectedTextColor;
		protected Color		selectedDisabledTextColor = DefaultSelectedDisabledTextColor;

		protected int		iconTitleSpacing = DefaultIconTitleSpacing;
		protected FNIconAlignment	iconAlignment = FNIconAlignment.Left;
		protected FNContentAlignment	titleAlignment = FNContentAlignment.Center;

		protected Point		iconOffsets = Point.Empty;
		protected Point		titleOffsets = Point.Empty;

		/// <summary>
		/// Refresh shows a selected button at rest with the pressed gradient and the selected text
		/// colours.
		/// </summary>
		protected bool		selected = false;

		/// <summary>
		/// True when the latest touch location seen by HandleTouchInput lies inside the button's
		/// bounds. Refresh shows the pressed look only while both this and Touching are true, so
		/// dragging out of the button brings back the normal look.
		/// </summary>
		protected bool		inputInside;
		/// <summary>
		/// Serialises the touch, character, key and press-and-tap handlers, which all read or write
		/// enableInput.
		/// </summary>
		protected object	inputLock = new object();

		protected bool		enterHandler = false;
		protected bool		escapeHandler = false;

		/// <summary>
		/// Cleared by a touch Down and set again by any later Up, Move or Cancel, or when Touching
		/// becomes false. While it is false, further Down events, characters and keys are marked
		/// handled and otherwise ignored.
		/// </summary>
		protected bool					enableInput;
		protected FNPressAndTapGestureRecognizer	pressAndTapRecognizer;

		public event EventHandler	PressedAndTapped;
		public event EventHandler	SelectedStateChanged;

		/// <summary>
		/// Creates a button control.
		/// </summary>
		/// <param name="canvas">Canvas the control belongs to.</param>
		/// <param name="name">Name of the control.</param>
		/// <param name="frame">Frame of the button.</param>
		/// <param name="cornerRadius">Corner radius of the rectangle.</param>
		/// <param name="topColor">Top color of the background.</param>
		/// <param name="bottomColor">Bottom color of the background.</param>
		/// <param name="title">Text to display in the button.</param>
		public FNButton(FNCanvas canvas, string name, Rectangle frame, int cornerRadius, Color topColor, Color bottomColor, string title = null) : base(canvas, name, frame, cornerRadius, topColor, bottomColor)
		{
			// Drops any automation objects made by the base constructor. A button-specific
			// provider then replaces them, but only when the canvas has automation enabled.
			CleanupAutomationObjects();
			if (Canvas.AutomationEnabled)
				automationProvider = new FNButtonAutoProv(this, System.Windows.Automation.ControlType.Button);

			CanFocus = true;

			// The label must exist before Title is assigned, because the Title setter does nothing
			// while titleLabel is null.
			titleLabel = FNUtils.CreateLabel(canvas, name + "TitleLabel", DefaultFontSize, true);
			titleLabel.Alignment = FNTextAlignment.MiddleCenter;
			Add(titleLabel);
			Title = title;

			// Assigned through the properties rather than the fields so that the pressed and
			// disabled shades get derived.
			TopColor = topColor;
			BottomColor = bottomColor;

			focusLine = new FNFocusLine(canvas);

			enableInput = true;
			// The recognizer reports back through HandlePressAndTap, which raises
			// PressedAndTapped.
			pressAndTapRecognizer = new FNPressAndTapGestureRecognizer(this, HandlePressAndTap);
		}

		public FNButton(FNCanvas canvas, string name, Rectangle frame, Color topColor, Color bottomColor, string title = null) : this(canvas, name, frame, FNRectangle.DefaultCornerRadius, topColor, bottomColor, title)
		{
		}

		public FNButton(FNCanvas canvas, string name, Rectangle frame, Color color, string title = null) : this(canvas, name, frame, FNRectangle.DefaultCornerRadius, color, color, title)
		{
		}

		public FNButton(FNCanvas canvas, string name, Rectangle frame, string title = null) : this(canvas, name, frame, FNRectangle.DefaultCornerRadius, FNRectangle.DefaultTopColor, FNRectangle.DefaultBottomColor, title)
		{
		}

		/// <summary>
		/// Creates a button control centered in the canvas.
		/// </summary>
		/// <param name="canvas">Canvas the control belongs to.</param>
		/// <param name="name">Name of the control.</param>
		/// <param name="size">Size of the button.</param>
		/// <param name="title">Text to display in the button.</param>
		public FNButton(FNCanvas canvas, string name, Size size, string title = null) : this(canvas, name, new Rectangle(Point.Empty, size), title)
		{
		}

		/// <summary>
		/// Creates a button control centered in the canvas using the default size.
		/// </summary>
		/// <param name="canvas">Canvas the control belongs to.</param>
		/// <param name="name">Name of the control.</param>
		/// <param name="title">Text to display in the button.</param>
		public FNButton(FNCanvas canvas, string name, string title = null) : this(canvas, name, DefaultSize, title)
		{
		}

		protected override void Dispose(bool disposing)
		{
			// The focus line is the only object disposed here. Every reference is cleared whether
			// or not disposing is true, and since Refresh checks titleLabel for null, a disposed
			// button skips all its refresh work.
			if (disposing)
			{
				if (focusLine != null)
					focusLine.Dispose();
			}
			normalIcon = null;
			disabledIcon = null;
			selectedIcon = null;
			disabledSelectedIcon = null;
			iconImage = null;
			titleLabel = null;
			focusLine = null;
			focusLineInsets = null;

			base.Dispose(disposing);
		}

		public override void Refresh(bool force = false)
		{
			// Runs only after something has called SetNeedsRefresh, or when the caller forces it.
			if (needsRefresh || force)
			{
				if (titleLabel != null)
				{
					// set the background colors
					if (!Enabled)
						background.SetColors(topDisabledColor, bottomDisabledColor);
					else if (Touching && inputInside)
					{
						// Disabled wins over every other state. Pressing a selected button shows
						// the normal gradient and pressing an unselected one shows the pressed
						// gradient, so a press previews the opposite state.
						if (selected)
							background.SetColors(topColor, bottomColor);
						else
							background.SetColors(topPressedColor, bottomPressedColor);
					}
					else if (selected)
					{
						background.SetColors(topPressedColor, bottomPressedColor);
					}
					else
						background.SetColors(topColor, bottomColor);
	
					// set the title's text color
					if (Touching && inputInside)
					{
						// Text follows the same inversion: a selected button being pressed gets
						// the normal text colour, an unselected one gets pressedTextColor.
						titleLabel.TextColor = selected ? textColor : pressedTextColor;
						titleLabel.DisabledTextColor = disabledTextColor;
					}
					else if (selected)
					{
						titleLabel.TextColor = selectedTextColor;
						titleLabel.DisabledTextColor = selectedDisabledTextColor;
					}
					else
					{
						titleLabel.TextColor = textColor;
						titleLabel.DisabledTextColor = disabledTextColor;
					}
	
					// make sure the title is visible if there's text
					titleLabel.Visible = (titleLabel.Text != null && titleLabel.Text.Length > 0);
					titleLabel.Refresh(force);
	
					// determine which icon image to use
					FNBitmap	icon = null;
					// The press-time icon swap applies only when a selected icon exists. While
					// enabled, an unselected button then shows selectedIcon and a selected one
					// shows normalIcon. Disabled states fall back along the ?? chains; for
					// example, a disabled unselected button with no disabledIcon keeps normalIcon.
					// The icon stays null only when every candidate is null.
					if (Touching && inputInside && selectedIcon != null)
						icon = Enabled ? (selected ? normalIcon : selectedIcon) : (disabledSelectedIcon ?? disabledIcon);
					else if (selected && selectedIcon != null)
						icon = Enabled ? selectedIcon : (disabledSelectedIcon ?? selectedIcon);
					else
						icon = Enabled ? normalIcon : (disabledIcon ?? normalIcon);
					if (icon != null)
					{
						if (iconImage == null)
						{
							iconImage = new FNImage(canvas, "iconImage");
							// Inserted at the title label's index so the icon sits just before the
							// title in the child list.
							Insert(controls.IndexOf(titleLabel), iconImage);
						}
						iconImage.Image = icon;
						// The image takes the bitmap's own size, and the layout below centres it
						// without scaling.
						iconImage.Size = icon.Size;
					}
					if (iconImage != null)
					{
						// Hidden rather than removed when no icon applies, so the same image
						// control is reused on the next refresh.
						iconImage.Visible = (icon != null);
						iconImage.Refresh(force);
					}

					// position the icon and title labels
					if (iconImage != null && iconImage.Visible)
					{
						// we have both
						if (titleLabel.Visible)
						{
							int width = titleLabel.Width;
							int height = titleLabel.Height;
							// Left and Right add the icon beside the title, and Above and Below
							// add it to the height. RightJustified and Center add nothing, so the
							// group keeps the title's own size. Example: a 100x40 button with a
							// 40x16 title, a 16x16 icon, spacing 3 and Left alignment gives width
							// 59, x = (100-59)/2 = 20 and y = (40-16)/2 = 12. The icon lands at
							// (20,12) and the title at (39,12).
							if (iconAlignment == FNIconAlignment.Left || iconAlignment == FNIconAlignment.Right)
								width += iconImage.Width + iconTitleSpacing;
							else if (iconAlignment == FNIconAlignment.Above || iconAlignment == FNIconAlignment.Below)
								height += iconImage.Height + iconTitleSpacing;
							int x = (Width - width) / 2;
							int y = (Height - height) / 2;
							// Left and Right title alignment change only the horizontal start,
							// placing the whole icon-and-title group DefaultContentMargin from
							// that edge.
							if (titleAlignment == FNContentAlignment.Left)
								x = DefaultContentMargin;
							else if (titleAlignment == FNContentAlignment.Right)
								x = Width - width - DefaultContentMargin;
							Point	iconLoc = Point.Empty, titleLoc = Point.Empty;
							switch (iconAlignment)
							{
								case FNIconAlignment.Left:
									iconLoc = new Point(x, (Height - iconImage.Height) / 2);
									titleLoc = new Point(x + iconImage.Width + iconTitleSpacing, y);
									break;
								case FNIconAlignment.Right:
									iconLoc = new Point(x + titleLabel.Width + iconTitleSpacing, (Height - iconImage.Height) / 2);
									titleLoc = new Point(x, y);
									break;
								// RightJustified pins the icon to the right margin regardless of
								// x, and the title is centred vertically on its own height.
								case FNIconAlignment.RightJustified:
									iconLoc = new Point(Width - iconImage.Width - DefaultContentMargin, (Height - iconImage.Height) / 2);
									titleLoc = new Point(x, (Height - titleLabel.Height) / 2);
									break;
								case FNIconAlignment.Above:
									iconLoc = new Point(x + (titleLabel.Width - iconImage.Width) / 2, y);
									titleLoc = new Point(x, y + iconImage.Height + iconTitleSpacing);
									break;
								case FNIconAlignment.Below:
									iconLoc = new Point(x + (titleLabel.Width - iconImage.Width) / 2, y + titleLabel.Height + iconTitleSpacing);
									titleLoc = new Point(x, y);
									break;
								// Center overlaps the two, centring the icon horizontally over the
								// title's width and vertically in the button.
								case FNIconAlignment.Center:
									iconLoc = new Point(x + (titleLabel.Width - iconImage.Width) / 2, (Height - iconImage.Height) / 2);
									titleLoc = new Point(x, y);
									break;
							}
							// Offsets are added after layout, so each one nudges its own child
							// without moving the other.
							iconImage.Location = new Point(iconLoc.X + iconOffsets.X, iconLoc.Y + iconOffsets.Y);
							titleLabel.Location = new Point(titleLoc.X + titleOffsets.X, titleLoc.Y + titleOffsets.Y);
						}
						else	// icon image only
						{
							// With no title, the icon is simply centred and titleAlignment is
							// ignored.
							int x = (Width - iconImage.Width) / 2;
							int y = (Height - iconImage.Height) / 2;
							iconImage.Location = new Point(x + iconOffsets.X, y + iconOffsets.Y);
						}
					}
					else if (titleLabel.Visible)	// title label only
					{
						// Title-only layout applies the same margin rule as the combined case.
						int x = (Width - titleLabel.Width) / 2;
						int y = (Height - titleLabel.Height) / 2;
						if (titleAlignment == FNContentAlignment.Left)
							x = DefaultContentMargin;
						else if (titleAlignment == FNContentAlignment.Right)
							x = Width - titleLabel.Width - DefaultContentMargin;
						titleLabel.Location = new Point(x + titleOffsets.X, y + titleOffsets.Y);
					}

					// refresh the focus line
					focusLine.Clear();
					focusLine.AddInside(this, focusLineInsets);
					focusLine.Color = titleLabel.TextColor;

					// refresh the rest
					base.Refresh(force);
				}
			}
		}

		/// <summary>
		/// Internal, so other classes in the assembly can read or replace the automation provider.
		/// </summary>
		internal FNControlAutoProv AutomationProvider
		{
			get { return automationProvider; }
			set { automationProvider = value; }
		}

		/// <summary>
		/// Draws the control.
		/// </summary>
		/// <param name="drawState">Current drawing state.</param>
		public override void DrawOver(FNDrawState drawState)
		{
			base.DrawOver(drawState);
			// Drawn over the button's content, and only while the canvas shows focus and this
			// button holds it.
			if (canvas.ShowFocus && HasFocus)
				focusLine.Draw(canvas.ModelViewMatrix);
		}

		/// <summary>
		/// Handles input into the control.
		/// Subclasses must call the base class at the beginning of their implementation if they're going to handle the event.
		/// If they handle the event, they should set input.Handled to true, which means no other controls will handle the event.
		/// If they don't handle the event, they shouldn't set input.Handled, that way other controls have a chance to handle the event.
		/// </summary>
		/// <param name="input">Input value.</param>
		public override void HandleTouchInput(FNTouchInput input)
		{
			lock (inputLock)
			{
				// A Down arriving while enableInput is false, such as a second press before any
				// other action, is swallowed here and never reaches the base class. Every other
				// action passes through.
				if (enableInput || input.Action != FNInputAction.Down)
				{
					// The test uses the button's own coordinates with origin 0,0. For example, a
					// Move to (-5,10) makes inputInside false, and the next refresh drops the
					// pressed look.
					inputInside = new Rectangle(0, 0, Width, Height).Contains(input.Location);
					base.HandleTouchInput(input);
					if (input.Action == FNInputAction.Down || input.Action == FNInputAction.Up || input.Action == FNInputAction.Move || input.Action == FNInputAction.Cancel)
					{
						SetNeedsRefresh();
						input.Handled = true;
						// All four actions mark the input handled and request a refresh. Only Down
						// leaves input disabled, so a Move, Up or Cancel enables it again.
						enableInput = input.Action != FNInputAction.Down;
					}
				}
				else
				{
					input.Handled = true;
				}
			}
		}

		public override void HandleCharInput(FNCharInput input)
		{
			lock (inputLock)
			{
				if (enableInput)
				{
					// Space acts like Enter and calls Tap. Any other character goes to the base
					// class.
					if (input.Chr == ' ')
					{
						Tap();
						input.Handled = true;
					}
					else
					{
						base.HandleCharInput(input);
					}
				}
				else
				{
					input.Handled = true;
				}
			}
		}

		public override void HandleKeyInput(FNKeyInput input)
		{
			lock (inputLock)
			{
				if (enableInput)
				{
					switch (input.Key)
					{
						// Enter calls Tap and is consumed. Other keys go to the base class.
						case FNKeyCode.Enter:
							Tap();
							input.Handled = true;
							break;
						default:
							base.HandleKeyInput(input);
							break;
					}
				}
				else
				{
					input.Handled = true;
				}
			}
		}

		public void HandlePressAndTap(object sender, EventArgs e)
		{
			lock (inputLock)
			{
				// The event fires only when the recognizer's state is Ended and input is enabled.
				if (enableInput && pressAndTapRecognizer.State == FNGestureState.Ended)
					PressedAndTapped?.Invoke(this, EventArgs.Empty);
			}
		}

		#region Properties
		/// <summary>
		/// Gets or sets whether the control is touched.
		/// </summary>
		public override bool Touching
		{
			get { return base.Touching; }
			set
			{
				// Ending the touch always enables input again, so a press whose Up, Move or Cancel
				// never reaches HandleTouchInput does not leave the button ignoring input.
				base.Touching = value;
				if (!Touching)
					enableInput = true;
			}
		}

		/// <summary>
		/// Gets or sets the button's background color.
		/// </summary>
		public override Color BackgroundColor
		{
			// Reads back only the top colour. Setting it assigns both ends, giving a flat fill.
			get { return TopColor; }
			set { TopColor = value; BottomColor = value; }
		}

		/// <summary>
		/// Gets or sets the top color.
		/// </summary>
		public override Color TopColor
		{
			get { return topColor; }
			set
			{
				if (value != topColor)
				{
					topColor = value;
					// Transparent stays transparent in every state instead of being lightened or
					// greyed. Any other colour regenerates the pressed and disabled shades, so
					// custom TopPressedColor or TopDisabledColor values must be set after
					// TopColor.
					if (topColor != Color.Transparent)
					{
						topPressedColor = FNUtils.Lighten(topColor);
						topDisabledColor = FNUtils.Gray(topColor);
					}
					else
					{
						topPressedColor = Color.Transparent;
						topDisabledColor = Color.Transparent;
					}
					SetNeedsRefresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets the bottom color.
		/// </summary>
		public override Color BottomColor
		{
			get { return bottomColor; }
			set
			{
				if (value != bottomColor)
				{
					bottomColor = value;
					// Mirrors the TopColor rule for the bottom of the gradient, with the same
					// ordering requirement for custom shades.
					if (bottomColor != Color.Transparent)
					{
						bottomPressedColor = FNUtils.Lighten(bottomColor);
						bottomDisabledColor = FNUtils.Gray(bottomColor);
					}
					else
					{
						bottomPressedColor = Color.Transparent;
						bottomDisabledColor = Color.Transparent;
					}
					SetNeedsRefresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color to draw when the button's pressed.
		/// </summary>
		public Color PressedColor
		{
			get { return topPressedColor; }
			// Sets both ends when either one differs. The getter reports only the top.
			set { if (value != topPressedColor || value != bottomPressedColor) { topPressedColor = value; bottomPressedColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the top color to draw when the button's pressed.
		/// </summary>
		public Color TopPressedColor
		{
			get { return topPressedColor; }
			set { if (value != topPressedColor) { topPressedColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the bottom color to draw when the button's pressed.
		/// </summary>
		public Color BottomPressedColor
		{
			get { return bottomPressedColor; }
			set { if (value != bottomPressedColor) { bottomPressedColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the color to draw when the button's disabled.
		/// </summary>
		public Color DisabledColor
		{
			get { return topDisabledColor; }
			// Same rule as PressedColor: both ends are written, and only the top is read back.
			set { if (value != topDisabledColor || value != bottomDisabledColor) { topDisabledColor = value; bottomDisabledColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the top color to draw when the button's disabled.
		/// </summary>
		public Color TopDisabledColor
		{
			get { return topDisabledColor; }
			set { if (value != topDisabledColor) { topDisabledColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the bottom color to draw when the button's disabled.
		/// </summary>
		public Color BottomDisabledColor
		{
			get { return bottomDisabledColor; }
			set { if (value != bottomDisabledColor) { bottomDisabledColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the title's normal text color.
		/// </summary>
		public virtual Color TextColor
		{
			get { return textColor; }
			set { if (value != textColor) { textColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the title's pressed text color.
		/// </summary>
		public Color PressedTextColor
		{
			get { return pressedTextColor; }
			set { if (value != pressedTextColor) { pressedTextColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the title's disabled text color.
		/// </summary>
		public virtual Color DisabledTextColor
		{
			get { return disabledTextColor; }
			set { if (value != disabledTextColor) { disabledTextColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the title's selected text color.
		/// </summary>
		public Color SelectedTextColor
		{
			get { return selectedTextColor; }
			set { if (value != selectedTextColor) { selectedTextColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the title's selected disabled text color.
		/// </summary>
		public Color SelectedDisabledTextColor
		{
			get { return selectedDisabledTextColor; }
			set { if (value != selectedDisabledTextColor) { selectedDisabledTextColor = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets whether the button is selected.
		/// </summary>
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (value != selected)
				{
					selected = value;
					// Raised only on an actual change, and before the refresh is requested.
					SelectedStateChanged?.Invoke(this, EventArgs.Empty);
					SetNeedsRefresh();
				}
			}
		}

		public bool EnterHandler
		{
			get { return enterHandler; }
			set { enterHandler = value; }
		}

		public bool EscapeHandler
		{
			get { return escapeHandler; }
			set { escapeHandler = value; }
		}
		#endregion

		#region Labels and icons
		/// <summary>
		/// Gets the title's label.
		/// </summary>
		public FNLabel TitleLabel
		{
			get { return titleLabel; }
		}

		/// <summary>
		/// Gets the icon's image.
		/// </summary>
		public FNImage IconImage
		{
			get { return iconImage; }
		}

		/// <summary>
		/// Gets or sets the button title.
		/// </summary>
		public virtual string Title
		{
			// Returns an empty string once Dispose has cleared the label.
			get { return (titleLabel != null) ? titleLabel.Text : ""; }
			set
			{
				if (titleLabel != null)
				{
					// Null is stored as an empty string, which Refresh treats as no title and so
					// hides the label. The text is also copied to ContainerInfo.Title.
					string	title = value ?? "";
					if (title != titleLabel.Text)
					{
						titleLabel.Text = title;
						ContainerInfo.Title = title;
						SetNeedsRefresh();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the offsets to use when positioning the title.
		/// </summary>
		public Point TitleOffsets
		{
			get { return titleOffsets; }
			set { if (!value.Equals(titleOffsets)) { titleOffsets = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the offsets to use when positioning the icon.
		/// </summary>
		public Point IconOffsets
		{
			get { return iconOffsets; }
			set { if (!value.Equals(iconOffsets)) { iconOffsets = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the title's alignment.
		/// </summary>
		public virtual FNContentAlignment TitleAlignment
		{
			get { return titleAlignment; }
			set { if (value != titleAlignment) { titleAlignment = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the icon's alignment.
		/// </summary>
		public virtual FNIconAlignment IconAlignment
		{
			get { return iconAlignment; }
			set { if (value != iconAlignment) { iconAlignment = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the number of pixels between the icon and title.
		/// </summary>
		public int IconTitleSpacing
		{
			get { return iconTitleSpacing; }
			set { if (value != iconTitleSpacing) { iconTitleSpacing = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the normal icon.
		/// </summary>
		public FNBitmap Icon
		{
			get { return normalIcon; }
			set { if (value != normalIcon) { normalIcon = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the disabled icon.
		/// </summary>
		public FNBitmap DisabledIcon
		{
			get { return disabledIcon; }
			set { if (value != disabledIcon) { disabledIcon = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the selected icon.
		/// </summary>
		public FNBitmap SelectedIcon
		{
			get { return selectedIcon; }
			set { if (value != selectedIcon) { selectedIcon = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the selected disabled icon.
		/// </summary>
		public FNBitmap DisabledSelectedIcon
		{
			get { return disabledSelectedIcon; }
			set { if (value != disabledSelectedIcon) { disabledSelectedIcon = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Sets the icons.
		/// </summary>
		/// <param name="icon">Normal icon.</param>
		/// <param name="iconDisabled">Disabled icon.</param>
		public void SetIcons(FNBitmap icon, FNBitmap iconDisabled)
		{
			// Replaces both icons together and requests a single refresh when either one differs.
			if (icon != normalIcon || iconDisabled != disabledIcon)
			{
				normalIcon = icon;
				disabledIcon = iconDisabled;
				SetNeedsRefresh();
			}
		}

		/// <summary>
		/// Sets the selected icons.
		/// </summary>
		/// <param name="iconSelected">Selected icon.</param>
		/// <param name="iconSelectedDisabled">Selected disabled icon.</param>
		public void SetSelectedIcons(FNBitmap iconSelected, FNBitmap iconSelectedDisabled)
		{
			if (iconSelected != selectedIcon || iconSelectedDisabled != disabledSelectedIcon)
			{
				selectedIcon = iconSelected;
				disabledSelectedIcon = iconSelectedDisabled;
				SetNeedsRefresh();
			}
		}
		#endregion

		#region Focus line
		/// <summary>
		/// Gets or sets the insets for the focus line.  A positive value makes the line smaller.
		/// </summary>
		public FNRectangleInsets FocusLineInsets
		{
			get { return focusLineInsets; }
			set
			{
				if (value != focusLineInsets)
				{
					// Takes effect on the next Refresh, when the focus line is rebuilt inside the
					// new insets.
					focusLineInsets = value;
					SetNeedsRefresh();
				}
			}
		}
		#endregion
	}
}
