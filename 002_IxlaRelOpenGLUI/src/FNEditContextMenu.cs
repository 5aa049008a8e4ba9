namespace IxlaRel.OpenGL.UI
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Collections.Generic;
	using OpenTK;
	using OpenTK.Graphics.OpenGL;
	using IxlaRel.OpenGL.UI.Controls;
	using IxlaRel.OpenGL.Res;

	/// <summary>
	/// Edit context menu class.
	/// </summary>
	/// <remarks>
	/// Warning: This is not the same as a context menu. It is used to create the select, select all, cut, copy, and paste
	/// buttons in the FNCaretAnchorController proxies. This class should therefore rarely be used by itself.
	/// </remarks>
	public class FNEditContextMenu : FNControl
	{
		/// <summary>
		/// Total number of buttons.
		/// </summary>
		const int BUTTON_INDEX_MAX = 5;
		const int BUTTON_INDEX_SELECT = 0;
		const int BUTTON_INDEX_SELECTALL = 1;
		const int BUTTON_INDEX_CUT = 2;
		const int BUTTON_INDEX_COPY = 3;
		const int BUTTON_INDEX_PASTE = 4;

		/// <summary>
		/// Total number of images.
		/// </summary>
		const int BUTTON_INDEX_IMAGE_MAX = 3;
		const int BUTTON_INDEX_IMAGE = 0;
		const int BUTTON_INDEX_IMAGE_PRESSED = 1;
		const int BUTTON_INDEX_IMAGE_DISABLED = 2;

		/// <summary>
		/// Default bitmap for the left button.
		/// </summary>
		public static FNBitmap DefaultLeftButton = FNRes.Image.HorizontalSegmentOnLeft;

		/// <summary>
		/// Default bitmap for the left button when it's tapped.
		/// </summary>
		public static FNBitmap DefaultLeftButtonPressed = FNRes.Image.HorizontalSegmentOffLeft;

		/// <summary>
		/// Default bitmap for the left button when it's disabled.
		/// </summary>
		public static FNBitmap DefaultLeftButtonDisabled = FNRes.Image.HorizontalSegmentOffLeftDisabled;

		/// <summary>
		/// Default bitmap for the middle buttons.
		/// </summary>
		public static FNBitmap DefaultMiddleButton = FNRes.Image.HorizontalSegmentOnMiddle;

		/// <summary>
		/// Default bitmap for the middle buttons when they are tapped.
		/// </summary>
		public static FNBitmap DefaultMiddleButtonPressed = FNRes.Image.HorizontalSegmentOffMiddle;

		/// <summary>
		/// Default bitmap for the middle buttons when they are disabled.
		/// </summary>
		public static FNBitmap DefaultMiddleButtonDisabled = FNRes.Image.HorizontalSegmentOffMiddleDisabled;

		/// <summary>
		/// Default bitmap for the right button.
		/// </summary>
		public static FNBitmap DefaultRightButton = FNRes.Image.HorizontalSegmentOnRight;

		/// <summary>
		/// Default bitmap for the right button when it's tapped.
		/// </summary>
		public static FNBitmap DefaultRightButtonPressed = FNRes.Image.HorizontalSegmentOffRight;

		/// <summary>
		/// Default bitmap for the right button when it's disabled.
		/// </summary>
		public static FNBitmap DefaultRightButtonDisabled = FNRes.Image.HorizontalSegmentOffRightDisabled;
		
		/// <summary>
		/// Default bitmap for a single button.
		/// </summary>
		public static FNBitmap DefaultSingleButton = FNRes.Image.HorizontalSegmentOnMiddle;

		/// <summary>
		/// Default bitmap for a single button when it's tapped.
		/// </summary>
		public static FNBitmap DefaultSingleButtonPressed = FNRes.Image.HorizontalSegmentOffMiddle;
		
		/// <summary>
		/// Default bitmap for a single button when it's disabled.
		/// </summary>
		public static FNBitmap DefaultSingleButtonDisabled = FNRes.Image.HorizontalSegmentOffMiddleDisabled;

		/// <summary>
		/// Default button font color.
		/// </summary>
		public static Color DefaultFontColor = Color.FromArgb(80, 139, 233);

		/// <summary>
		/// Default button font size.
		/// </summary>
		public static int DefaultFontSize = 20;

		/// <summary>
		/// Default padding between the menu and a caret anchor.
		/// </summary>
		public static int DefaultPadding = 10;

		/// <summary>
		/// Amount to round each corner.
		/// </summary>
		public static int DefaultCornerRadius = 5;

		private FNCaretAnchorController controller;
		private FNImageButton[] buttons = new FNImageButton[BUTTON_INDEX_MAX];
		private FNBitmap[] singleButtonImages = new FNBitmap[BUTTON_INDEX_IMAGE_MAX];
		private FNBitmap[] leftButtonImages = new FNBitmap[BUTTON_INDEX_IMAGE_MAX];
		private FNBitmap[] middleButtonImages = new FNBitmap[BUTTON_INDEX_IMAGE_MAX];
		private FNBitmap[] rightButtonImages = new FNBitmap[BUTTON_INDEX_IMAGE_MAX];
		internal bool isShowingCopyPasteButtons;
		private Point centerLocation = Point.Empty;

		/// <summary>
		/// Initializes a new instance of the IxlaRel.OpenGL.UI.FNEditContextMenu class.
		/// </summary>
		/// <param name="canvas">OpenGL control for the menu.</param>
		/// <param name="name">Name for this menu.</param>
		/// <param name="controller">Caret anchor controller to hold this menu.</param>
		public FNEditContextMenu(FNCanvas canvas, string name, FNCaretAnchorController controller) : base(canvas, name)
		{
			this.controller = controller;

			// buttons
			singleButtonImages[BUTTON_INDEX_IMAGE] = DefaultSingleButton;
			singleButtonImages[BUTTON_INDEX_IMAGE_PRESSED] = DefaultSingleButtonPressed;
			singleButtonImages[BUTTON_INDEX_IMAGE_DISABLED] = DefaultSingleButtonDisabled;
			leftButtonImages[BUTTON_INDEX_IMAGE] = DefaultLeftButton;
			leftButtonImages[BUTTON_INDEX_IMAGE_PRESSED] = DefaultLeftButtonPressed;
			leftButtonImages[BUTTON_INDEX_IMAGE_DISABLED] = DefaultLeftButtonDisabled;
			middleButtonImages[BUTTON_INDEX_IMAGE] = DefaultMiddleButton;
			middleButtonImages[BUTTON_INDEX_IMAGE_PRESSED] = DefaultMiddleButtonPressed;
			middleButtonImages[BUTTON_INDEX_IMAGE_DISABLED] = DefaultMiddleButtonDisabled;
			rightButtonImages[BUTTON_INDEX_IMAGE] = DefaultRightButton;
			rightButtonImages[BUTTON_INDEX_IMAGE_PRESSED] = DefaultRightButtonPressed;
			rightButtonImages[BUTTON_INDEX_IMAGE_DISABLED] = DefaultRightButtonDisabled;

			buttons[BUTTON_INDEX_SELECT] = FNUtils.CreateResizableImageButton(canvas, "selectButton", FNRes.Str.Select, FNButton.DefaultSmallSize.Width, leftButtonImages[BUTTON_INDEX_IMAGE], leftButtonImages[BUTTON_INDEX_IMAGE], leftButtonImages[BUTTON_INDEX_IMAGE], null, null, HandleSelectButtonTapped, 0f);
			Add(buttons[BUTTON_INDEX_SELECT]);

			buttons[BUTTON_INDEX_SELECTALL] = FNUtils.CreateResizableImageButton(canvas, "selectAllButton", FNRes.Str.SelectAll, FNButton.DefaultSize.Width, middleButtonImages[BUTTON_INDEX_IMAGE], middleButtonImages[BUTTON_INDEX_IMAGE], middleButtonImages[BUTTON_INDEX_IMAGE], null, null, HandleSelectAllButtonTapped, 0f);
			Add(buttons[BUTTON_INDEX_SELECTALL]);

			buttons[BUTTON_INDEX_CUT] = FNUtils.CreateResizableImageButton(canvas, "cutButton", FNRes.Str.Cut, FNButton.DefaultSmallSize.Width, middleButtonImages[BUTTON_INDEX_IMAGE], middleButtonImages[BUTTON_INDEX_IMAGE], middleButtonImages[BUTTON_INDEX_IMAGE], null, null, HandleCutButtonTapped, 0f);
			Add(buttons[BUTTON_INDEX_CUT]);

			buttons[BUTTON_INDEX_COPY] = FNUtils.CreateResizableImageButton(canvas, "copyButton", FNRes.Str.Copy, FNButton.DefaultSmallSize.Width, middleButtonImages[BUTTON_INDEX_IMAGE], middleButtonImages[BUTTON_INDEX_IMAGE], middleButtonImages[BUTTON_INDEX_IMAGE], null, null, HandleCopyButtonTapped, 0f);
			Add(buttons[BUTTON_INDEX_COPY]);

			buttons[BUTTON_INDEX_PASTE] = FNUtils.CreateResizableImageButton(canvas, "pasteButton", FNRes.Str.Paste, FNButton.DefaultSmallSize.Width, rightButtonImages[BUTTON_INDEX_IMAGE], rightButtonImages[BUTTON_INDEX_IMAGE], rightButtonImages[BUTTON_INDEX_IMAGE], null, null, HandlePasteButtonTapped, 0f);
			Add(buttons[BUTTON_INDEX_PASTE]);

			Visible = false;
		}
		
		/// <summary>
		/// Refreshes the control.
		/// </summary>
		/// <param name="force">Flag indicating whether to force a refresh.</param>
		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && buttons[BUTTON_INDEX_COPY] != null)
			{
				if (controller != null && controller.TextInput != null)
				{
					bool isPassword	= controller.TextInput.PasswordChar != FNTextBlock.NoPasswordChar;
					bool isEmpty = String.IsNullOrEmpty(controller.TextInput.Text);
					bool allSelected = controller.TextInput.AllSelected;
					bool anySelected = allSelected || controller.TextInput.AnySelected;
					bool hasPaste = controller.TextInput.HasPaste;
					buttons[BUTTON_INDEX_SELECT].Visible = !anySelected && !isPassword && !isEmpty;
					buttons[BUTTON_INDEX_SELECTALL].Visible = !allSelected && !isEmpty;
					buttons[BUTTON_INDEX_CUT].Visible = anySelected && !isPassword && !isEmpty;
					buttons[BUTTON_INDEX_COPY].Visible = anySelected && !isPassword && !isEmpty;
					buttons[BUTTON_INDEX_PASTE].Visible = hasPaste;
					Rectangle frame = new Rectangle(0, 0, 0, buttons[BUTTON_INDEX_COPY].Height);
					Point loc = Point.Empty;
					for (int i = 0; i < VisibleButtons.Count; i++)
					{
						if (VisibleButtons[i].Visible)
						{
							VisibleButtons[i].Location = loc;
							if (VisibleButtons.Count == 1)
								VisibleButtons[i].SetImages(singleButtonImages[BUTTON_INDEX_IMAGE], singleButtonImages[BUTTON_INDEX_IMAGE_PRESSED], singleButtonImages[BUTTON_INDEX_IMAGE_DISABLED]);
							else if (i == 0)
								VisibleButtons[i].SetImages(leftButtonImages[BUTTON_INDEX_IMAGE], leftButtonImages[BUTTON_INDEX_IMAGE_PRESSED], leftButtonImages[BUTTON_INDEX_IMAGE_DISABLED]);
							else if (i == VisibleButtons.Count - 1)
								VisibleButtons[i].SetImages(rightButtonImages[BUTTON_INDEX_IMAGE], rightButtonImages[BUTTON_INDEX_IMAGE_PRESSED], rightButtonImages[BUTTON_INDEX_IMAGE_DISABLED]);
							else
								VisibleButtons[i].SetImages(middleButtonImages[BUTTON_INDEX_IMAGE], middleButtonImages[BUTTON_INDEX_IMAGE_PRESSED], middleButtonImages[BUTTON_INDEX_IMAGE_DISABLED]);
							frame.Size = new Size(frame.Width + VisibleButtons[i].Width, frame.Height);
							loc.X += VisibleButtons[i].Width;
						}
					}
					frame.Location = new Point(centerLocation.X - frame.Width / 2, centerLocation.Y - frame.Height - DefaultPadding);
					if (frame.Right > canvas.Width - DefaultPadding)
						frame.Location = new Point(frame.X - (frame.Right - (canvas.Width - DefaultPadding)), frame.Y);
					else if (frame.Left < DefaultPadding)
						frame.Location = new Point(DefaultPadding, frame.Y);
					if (frame.Top < DefaultPadding)
						frame.Location = new Point(frame.X, centerLocation.Y + controller.CenterAnchor.Height + DefaultPadding);
					Frame = frame;
					isShowingCopyPasteButtons = VisibleButtons.Count > 0;
				}
				else
				{
					for (int i = 0; i < buttons.Length; i++)
						buttons[i].Visible = false;
					isShowingCopyPasteButtons = false;
				}

				base.Refresh(force);
			}
		}

		private List<FNImageButton> VisibleButtons
		{
			get
			{
				List<FNImageButton> visibleButtons = new List<FNImageButton>();
				foreach (FNImageButton button in buttons)
				{
					if (button.Visible)
						visibleButtons.Add(button);
				}
				return visibleButtons;
			}
		}

		/// <summary>
		/// Gets or sets the center location for this menu.
		/// </summary>
		/// <value>The center location.</value>
		public Point CenterLocation
		{
			get { return centerLocation; }
			set
			{
				if (!centerLocation.Equals(value))
				{
					centerLocation = value;
					SetNeedsRefresh();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this menu is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public override bool Visible
		{
			// hide on mouse pad platforms
			get { return base.Visible; }
			set { base.Visible = (canvas != null && canvas.IsTouchScreen) && value; }
		}
		
		/// <summary>
		/// Gets a value indicating whether one of our buttons has focus.
		/// </summary>
		/// <value><c>true</c> if one of our buttons has focus; otherwise, <c>false</c>.</value>
		public bool ChildHasFocus
		{
			get
			{
				foreach (FNImageButton button in buttons)
				{
					if (button.HasFocus)
						return true;
				}
				return false;
			}
		}

		// copy button tapped in the context menu
		private void HandleCopyButtonTapped(object sender, EventArgs e)
		{
			if (controller != null)
				controller.HandleCopyButtonTapped(sender, e);
			Visible = false;
		}

		// cut button tapped in the context menu
		private void HandleCutButtonTapped(object sender, EventArgs e)
		{
			if (controller != null)
				controller.HandleCutButtonTapped(sender, e);
			Visible = false;
		}

		// paste button tapped in the context menu
		private void HandlePasteButtonTapped(object sender, EventArgs e)
		{
			if (controller != null)
				controller.HandlePasteButtonTapped(sender, e);
			Visible = false;
		}
		
		// select button tapped in the context menu
		private void HandleSelectButtonTapped(object sender, EventArgs e)
		{
			if (controller != null)
			{
				controller.HandleSelectButtonTapped(sender, e);
				SetNeedsRefresh();
			}
			else
				Visible = false;
		}
			
		// select all button tapped in the context menu
		private void HandleSelectAllButtonTapped(object sender, EventArgs e)
		{
			if (controller != null)
			{
				controller.HandleSelectAllButtonTapped(sender, e);
				SetNeedsRefresh();
			}
			else
				Visible = false;
		}
	}
}
