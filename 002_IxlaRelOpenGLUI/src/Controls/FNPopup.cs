using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Settings;
#if __ANDROID__
using Point = System.Drawing.Point;
#else
using System.Drawing.Text;
using Matrix = OpenTK.Matrix4;
#endif

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Popups are containers that are shown over other controls with or without being tied to a specific location.
	/// </summary>
	public class FNPopup : FNControl
	{
		#region Protected variables

		protected FNBorder border;
		protected FNControl titleBackground;
		protected FNRectangle titleBorder;
		protected FNPopupArrow arrow;
		protected FNLabel titleLabel;
		protected FNImage titleImage;
		protected FNButton okButton;
		protected FNButton cancelButton;
		protected FNScrollArea scrollArea;
		protected EventHandler canvasResizedHandler;
		protected int fixedWidth;
		protected Point lastLocation;
		protected bool closeOnEscape;
		protected bool enableDrag = true;
		protected bool leftAlignTitle;
		protected FNTimer hideTimer;
		protected int maxHeight = DefaultMaxHeight;
		#endregion

		#region Global variables

		public static FNBitmap DefaultBackground = FNRes.Image.PopupBackground;
		public static Color DefaultBackgroundColor = Color.Transparent;
		public static Color DefaultBorderColor = Color.Transparent;
		public static Color DefaultTopTitleColor = Color.FromArgb(80, 139, 233);
		public static Color DefaultBottomTitleColor = Color.FromArgb(19, 86, 186);
		public static Color DefaultTitleBorderColor = Color.Transparent;
		public static int DefaultTitleHeight = FNCanvas.Scale(44);
		public static int DefaultTitlePadding = FNCanvas.Scale(10);
		public static int DefaultButtonPadding = FNCanvas.Scale(20);
		public static int DefaultPadding = FNCanvas.Scale(10);
		public static int DefaultCornerRadius = FNCanvas.Scale(5);
		public static int DefaultBorderWidth = FNCanvas.Scale(1);
		public static int DefaultMaxHeight = -95;
		public static Point DefaultTitleBarButtonOffsets = Point.Empty;
		public static Point DefaultTitleBarCloseButtonOffsets = Point.Empty;
		public static FNBitmap DefaultCloseButton = FNRes.Icon.WhiteX;
		public static FNBitmap DefaultCloseButtonDisabled = FNRes.Icon.XDisabled;
		public static bool DefaultUseButtonForOk = true;
		#endregion

		#region Life cycle

		public FNPopup(FNCanvas canvas, string name, string title, FNBitmap icon, int fixedWidth, FNPopupArrowType arrowType, int arrowTarget = 0, bool leftAlignTitle = false) :
			base(canvas, name, new Rectangle(0, 0, fixedWidth + (arrowType == FNPopupArrowType.Left || arrowType == FNPopupArrowType.Right ? FNPopupArrow.DefaultArrowSize.Height : 0), 1000))
		{
			this.fixedWidth = Width;
			this.leftAlignTitle = leftAlignTitle;

			// set popup's background
			if (DefaultBackground != null) {
				BackgroundImage = DefaultBackground;
				BackgroundImageControl.Insets = new FNRectangleInsets(BackgroundImage.Size);
			}
			else if (DefaultBackgroundColor != Color.Transparent) {
				BackgroundColor = DefaultBackgroundColor;
				if (DefaultBorderColor != Color.Transparent)
					border = new FNBorder(this, DefaultBorderWidth, DefaultBorderColor);
			}

			// popup receives key and tab inputs
			InputTypes = FNInputType.Key | FNInputType.Tab;

			// create title background control and add it to the popup
			titleBackground = new FNControl(canvas, "titleBackground", Rectangle.Empty, DefaultCornerRadius, DefaultTopTitleColor, DefaultBottomTitleColor);
			titleBackground.SetCornerRadii(DefaultCornerRadius, DefaultCornerRadius, 0, 0);
			titleBackground.TouchInput += new InputEventHandler(HandleTitleBackgroundTouchInput);
			titleBackground.InputTypes = FNInputType.Key | FNInputType.Tab;
			Add(titleBackground);

			if (DefaultTitleBorderColor != Color.Transparent)
				titleBorder = new FNRectangle(0, DefaultTitleBorderColor);

			// create title label and add it to the title background control
			titleLabel = FNUtils.CreateLabel(canvas, "titleLabel", FNFont.DefaultTitleFontSize, true);
			titleLabel.Alignment = FNTextAlignment.MiddleCenter;
			titleLabel.Visible = false;
			titleBackground.Add(titleLabel);
			Title = title;

			// create title image and add it to the title background control
			titleImage = new FNImage(canvas, "titleImage");
			titleImage.Visible = false;
			titleBackground.Add(titleImage);
			Icon = icon;

			// create scroll area and add it to the popup
			scrollArea = new FNScrollArea(canvas, "scrollArea");
			if (fixedWidth > 0)
				scrollArea.Width = fixedWidth - (DefaultPadding * 2);
			scrollArea.PositionChanged += new EventHandler(HandlePositionChanged);
			Add(scrollArea);

			// create arrow control and add it to the popup
			arrow = new FNPopupArrow(canvas);
			arrow.Visible = false;
			Add(arrow);
			ArrowType = arrowType;
			ArrowTarget = arrowTarget;

			EnableDrag = (arrowType == FNPopupArrowType.None);

			// create the resize event handler
			canvasResizedHandler = new EventHandler(HandleCanvasResized);
			canvas.Resized += canvasResizedHandler;

			Visible = false;
		}

		public FNPopup(FNCanvas canvas, string name, string title, FNBitmap icon, int fixedWidth) : this(canvas, name, title, icon, fixedWidth, FNPopupArrowType.None)
		{
		}

		public FNPopup(FNCanvas canvas, string name, string title, int fixedWidth) : this(canvas, name, title, null, fixedWidth)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				// remove event handler
				if (canvasResizedHandler != null)
					canvas.Resized -= canvasResizedHandler;
			}

			// clear instance variables
			enableDrag = false;
			titleBackground = null;
			arrow = null;
			titleLabel = null;
			titleImage = null;
			scrollArea = null;
			canvasResizedHandler = null;
			if (hideTimer != null) {
				hideTimer.Stop();
				hideTimer = null;
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Refresh

		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && scrollArea != null) {
				// adjust size
				Size = new Size(Width, CalculatedHeight);

				base.Refresh(force);

				// layout the title area
				Rectangle frame;
				if (BackgroundImageControl != null) {
					BackgroundImageControl.Frame = new Rectangle(Point.Empty, Size);
					int imageTarget = (arrow.Target >= 0 ? arrow.Target : (arrow.Type == FNPopupArrowType.Left || arrow.Type == FNPopupArrowType.Right ? Height + arrow.Target : Width + arrow.Target));
					imageTarget -= FNPopupArrow.DefaultArrowSize.Width / 2;
					switch (arrow.Type) {
						case FNPopupArrowType.Left: {
							BackgroundImageControl.X += FNPopupArrow.DefaultArrowSize.Height;
							BackgroundImageControl.Width -= FNPopupArrow.DefaultArrowSize.Height;
							arrow.Location = new Point(0, imageTarget);
							break;
						}
						case FNPopupArrowType.Right: {
							BackgroundImageControl.Width -= FNPopupArrow.DefaultArrowSize.Height;
							arrow.Location = new Point(Width - arrow.Width, imageTarget);
							break;
						}
						case FNPopupArrowType.Top: {
							BackgroundImageControl.Y += FNPopupArrow.DefaultArrowSize.Height;
							BackgroundImageControl.Height -= FNPopupArrow.DefaultArrowSize.Height;
							arrow.Location = new Point(imageTarget, 0);
							break;
						}
						case FNPopupArrowType.Bottom: {
							BackgroundImageControl.Height -= FNPopupArrow.DefaultArrowSize.Height;
							arrow.Location = new Point(imageTarget, Height - arrow.Height);
							break;
						}
					}
					BackgroundImageControl.Refresh(true);
					frame = BackgroundImageControl.Frame;
				}
				else
					frame = new Rectangle(Point.Empty, Size);
				titleBackground.Frame = new Rectangle(frame.X + DefaultTitlePadding, frame.Y + DefaultTitlePadding, frame.Width - DefaultTitlePadding * 2, DefaultTitleHeight);
				if (titleBorder != null) {
					titleBorder.Size = new Size(titleBackground.Width, DefaultBorderWidth);
					titleBorder.Y = DefaultTitleHeight;
				}

				int titleX = (leftAlignTitle ? DefaultPadding : (titleBackground.Width - (titleLabel.Visible ? titleLabel.Width : 0)) / 2);
				if (titleImage.Visible) {
					if (!leftAlignTitle)
						titleX -= (titleImage.Width + DefaultPadding) / 2;
					titleImage.Location = new Point(titleX, (DefaultTitleHeight - titleImage.Height) / 2);
					titleX += titleImage.Width + DefaultPadding;
				}
				if (titleLabel.Visible)
					titleLabel.Location = new Point(titleX, (DefaultTitleHeight - titleLabel.Height) / 2);
				titleBackground.Visible = (titleLabel.Visible || titleImage.Visible);
				int contentY = (titleBackground.Visible ? DefaultTitleHeight : 0);

				// calculate title bar button locations
				if (titleBackground.Visible && okButton != null && okButton.Parent == titleBackground) {
					if (cancelButton != null) {
						okButton.Location = new Point(titleBackground.Width - okButton.Width - DefaultPadding - DefaultTitleBarButtonOffsets.X, (titleBackground.Height - okButton.Height) / 2 + DefaultTitleBarButtonOffsets.Y);
						cancelButton.Location = new Point(DefaultPadding + DefaultTitleBarButtonOffsets.X, (titleBackground.Height - cancelButton.Height) / 2 + DefaultTitleBarButtonOffsets.Y);
					}
					else
						okButton.Location = new Point(titleBackground.Width - okButton.Width - DefaultPadding - DefaultTitleBarCloseButtonOffsets.X, (titleBackground.Height - okButton.Height) / 2 + DefaultTitleBarCloseButtonOffsets.Y);
				}

				// lay out containing area
				scrollArea.Frame = new Rectangle(frame.X + DefaultPadding, frame.Y + contentY + DefaultPadding, frame.Width - DefaultPadding * 2, CalculatedHeight - CalculatedNonContentHeight);
				scrollArea.ContentSize = new Size(scrollArea.Width - (scrollArea.VerticalScrollBar.Visible ? scrollArea.VerticalScrollBarWidth : 0), CalculatedContentHeight);
			}
		}
		#endregion

		#region Draw

		/// <summary>
		/// Draw the border over all.
		/// </summary>
		/// <param name="drawState">The current drawing state.</param>
		public override void DrawOver(FNDrawState drawState)
		{
			base.DrawOver(drawState);

			// draw the border over all other popup elements
			if (border != null)
				border.Draw(canvas.ModelViewMatrix);

			// draw the title border
			if (titleBorder != null && titleLabel.Visible)
				titleBorder.Draw(canvas.ModelViewMatrix);
		}
		#endregion

		#region Event handlers

		private void HandleCanvasResized(object sender, EventArgs e)
		{
			CanvasResized();
		}

		public virtual void CanvasResized()
		{
			SetNeedsRefresh();
		}

		public override bool Visible
		{
			get { return base.Visible; }
			set
			{
				if (value != Visible) {
					base.Visible = value;
					if (hideTimer != null) {
						hideTimer.Stop();
						if (value)
							hideTimer.Start();
					}
				}
			}
		}
		#endregion

		#region Input handling

		public override void HandleKeyInput(FNKeyInput input)
		{
			base.HandleKeyInput(input);

			if (!input.Handled) {
				// if user pressed escape key, hide the popup
				if (closeOnEscape && input.Key == FNKeyCode.Escape && input.Modifiers == 0) {
					Timeout = 0;
					canvas.HideModal(this);
					input.Handled = true;
				}
				else {
					var groupScrollArea = scrollArea as FNGroupScrollArea;
					if (groupScrollArea != null)
						groupScrollArea.HandleKeyInput(input);
				}
			}
			RestartTimer();
		}

		public override void HandleCharInput(FNCharInput input)
		{
			base.HandleCharInput(input);
			RestartTimer();
		}

		public override void HandleMouseInput(FNMouseInput input)
		{
			base.HandleMouseInput(input);
			if (input.Action != FNInputAction.Move)
				RestartTimer();
		}

		public override void HandleTouchInput(FNTouchInput input)
		{
			base.HandleTouchInput(input);
			RestartTimer();
		}

		private void HandlePositionChanged(object sender, EventArgs e)
		{
			RestartTimer();
		}

		protected void RestartTimer()
		{
			// restart the time used to hide popups
			if (Visible && hideTimer != null) {
				hideTimer.Stop();
				hideTimer.Start();
			}
		}

		private void HandleTitleBackgroundTouchInput(object sender, InputEventArgs e)
		{
			if (enableDrag) {
				Point loc;
				var touch = e.Input as FNTouchInput;
				switch (touch.Action) {
					case FNInputAction.Down:
					{
						loc = canvas.CanvasLocation(titleBackground);
						lastLocation.X = loc.X + touch.Location.X;
						lastLocation.Y = loc.Y + touch.Location.Y;
						break;
					}
					case FNInputAction.Move:
					{
						if (titleBackground.Touching) {
							loc = canvas.CanvasLocation(titleBackground);
							Point currLoc = new Point(loc.X + touch.Location.X, loc.Y + touch.Location.Y);
							int newX = X + currLoc.X - lastLocation.X;
							if (newX < 0)
								newX = 0;
							int rightEdge = canvas.Width;
							if (newX + Width > rightEdge)
								newX = rightEdge - Width;

							int newY = Y + currLoc.Y - lastLocation.Y;
							if (newY < 0)
								newY = 0;
							int bottomEdge = canvas.Height;
							if (newY + Height > bottomEdge)
								newY = bottomEdge - Height;
							Location = new Point(newX, newY);
							lastLocation = currLoc;
						}
						break;
					}
				}
			}
		}
		#endregion

		#region Popup info

		public FNPopupArrowType ArrowType
		{
			get { return arrow.Type; }
			set
			{
				arrow.Type = value;
				arrow.Visible = (arrow.Type != FNPopupArrowType.None);
				SetNeedsRefresh();
			}
		}

		public int ArrowTarget
		{
			get { return arrow.Target; }
			set
			{
				arrow.Target = value;
				SetNeedsRefresh();
			}
		}

		public string Title
		{
			get { return ContainerInfo.Title; }
			set
			{
				if (titleLabel != null && value != titleLabel.Text) {
					titleLabel.Text = value ?? "";
					titleLabel.Visible = !String.IsNullOrEmpty(value);
				}
				ContainerInfo.Title = value;
				SetNeedsRefresh();
			}
		}

		public FNBitmap Icon
		{
			get { return (titleImage == null ? null : titleImage.Image); }
			set
			{
				if (titleImage != null && value != titleImage.Image) {
					titleImage.Image = value;
					titleImage.Visible = (value != null);
					SetNeedsRefresh();
				}
			}
		}

		public virtual int FixedWidth
		{
			get { return fixedWidth; }
			set
			{
				if (value != fixedWidth) {
					fixedWidth = value;
					SetNeedsRefresh();
				}
			}
		}

		public virtual int MaxHeight
		{
			get { return maxHeight; }
			set
			{
				if (value != maxHeight) {
					maxHeight = value;
					SetNeedsRefresh();
				}
			}
		}
		#endregion

		#region Calculated values

		public virtual int CalculatedMaxHeight
		{
			get
			{
				if (maxHeight < 0 && canvas != null && canvas.Height != 0) {
					int perc = Math.Min(-maxHeight, 100);
					return canvas.Height * perc / 100;
				}
				return (maxHeight > 0 ? maxHeight : Int32.MaxValue);
			}
		}

		public virtual int CalculatedTitleWidth
		{
			get { return (titleLabel.Visible ? titleLabel.Width : 0) + (titleImage.Visible ? titleImage.Width : 0) + (titleLabel.Visible && titleImage.Visible ? DefaultPadding : 0); }
		}

		public virtual int TotalTitleWidth
		{
			get
			{
				int total = CalculatedTitleWidth;
				if (okButton != null)
					total += okButton.Width;
				if (cancelButton != null)
					total += cancelButton.Width;
				return total + (DefaultPadding * 4);
			}
		}

		public virtual int CalculatedContentHeight
		{
			get { return 0; }
		}

		public virtual int CalculatedNonContentHeight
		{
			get { return (titleLabel.Visible || titleImage.Visible ? DefaultTitleHeight : 0) + (DefaultPadding * 2) + (arrow.Type == FNPopupArrowType.Top || arrow.Type == FNPopupArrowType.Bottom ? FNPopupArrow.DefaultArrowSize.Height : 0); }
		}

		public virtual int CalculatedHeight
		{
			get { return CalculateHeight(CalculatedContentHeight); }
		}

		public int CalculateHeight(int contentHeight)
		{
			int nonContentHeight = CalculatedNonContentHeight;
			int maxContentHeight = Math.Max(CalculatedMaxHeight - nonContentHeight, 0);
			return (contentHeight < maxContentHeight ? contentHeight : maxContentHeight) + nonContentHeight;
		}

		public int CalculateWidth(int contentWidth)
		{
			return contentWidth + (DefaultPadding * 2);
		}

		public bool EnableDrag
		{
			get { return enableDrag; }
			set { enableDrag = value; }
		}

		public bool CloseOnEscape
		{
			get { return closeOnEscape; }
			set { closeOnEscape = value; }
		}
		#endregion

		#region Title bar buttons

		public void ShowOkButton()
		{
			ShowOkButton(new EventHandler(HandleHideTimer));
		}

		public void ShowOkButton(EventHandler okButtonTappedHandler)
		{
			if (DefaultUseButtonForOk) {
				okButton = FNUtils.CreateSmallSecondaryButton(canvas, "okButton", FNButton.DefaultSmallSize.Height, DefaultCloseButton, DefaultCloseButtonDisabled, okButtonTappedHandler);
				okButton.IconOffsets = new Point(0, -1);
			}
			else
				okButton = FNUtils.CreateSmallIconButton(canvas, "okButton", DefaultCloseButton, DefaultCloseButtonDisabled, okButtonTappedHandler);
			titleBackground.Add(okButton);
		}

		public void ShowOkCancelButtons(EventHandler okButtonTappedHandler, EventHandler cancelButtonTappedHandler, string ok = "", string cancel = "")
		{
			okButton = FNUtils.CreateSmallPrimaryButton(canvas, "okButton", (String.IsNullOrEmpty(ok) ? FNRes.Str.OK : ok), okButtonTappedHandler);
			okButton.EnterHandler = true;
			titleBackground.Add(okButton);

			cancelButton = FNUtils.CreateSmallSecondaryButton(canvas, "cancelButton", (String.IsNullOrEmpty(cancel) ? FNRes.Str.Cancel : cancel), cancelButtonTappedHandler);
			cancelButton.EscapeHandler = true;
			titleBackground.Add(cancelButton);

			FNUtils.AdjustButtonWidths(new FNButton[] { okButton, cancelButton }, 0, DefaultButtonPadding, false);
		}

		public void ShowYesNoButtons(EventHandler okButtonTappedHandler, EventHandler cancelButtonTappedHandler)
		{
			ShowOkCancelButtons(okButtonTappedHandler, cancelButtonTappedHandler, FNRes.Str.Yes, FNRes.Str.No);
		}

		public void HideOkCancelButtons()
		{
			if (okButton != null) {
				titleBackground.Remove(okButton);
				okButton.Dispose();
				okButton = null;
			}
			if (cancelButton != null) {
				titleBackground.Remove(cancelButton);
				cancelButton.Dispose();
				cancelButton = null;
			}
		}
		#endregion

		#region Timeout processing

		public double Timeout
		{
			get { return (hideTimer == null ? 0 : hideTimer.Interval); }
			set
			{
				double time = (value > 0 ? value : 0);
				if (time != Timeout) {
					if (time > 0) {
						if (hideTimer == null)
							hideTimer = new FNTimer(time, new EventHandler(HandleHideTimer), false);
						else {
							hideTimer.Stop();
							hideTimer.Interval = time;
						}
						hideTimer.Start();
					}
					else if (hideTimer != null) {
						hideTimer.Stop();
						hideTimer = null;
					}
				}
			}
		}

		private void HandleHideTimer(object sender, EventArgs e)
		{
			canvas.HideModal(this);
		}
		#endregion

		#region Scroll area

		public FNScrollArea ScrollArea
		{
			get { return scrollArea; }
		}
		#endregion
	}
}
