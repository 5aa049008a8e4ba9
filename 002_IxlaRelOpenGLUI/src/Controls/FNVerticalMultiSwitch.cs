using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using IxlaRel.OpenGL.Res;

#if __MonoCS__
	#if __IOS__
using UIKit;
	#else
using AppKit;
using Foundation;
	#endif
#else
using System.Windows.Forms;
#endif

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNVerticalMultiSwitch : FNImageButton
	{
		internal class ButtonsScrollArea : FNScrollArea
		{
			#region Fields

			private int index = -1;
			private int buttonWidth;
			private int maxWidth;
			private int maxHeight;
			internal FNVerticalMultiSwitch vmSwitch;
			private FNMultiButton[] buttons;
			private EventHandler buttonTappedHandler;
			private EventHandler canvasResizedHandler;

			private FNBitmap onBitmap;
			private FNBitmap onDisabledBitmap;
			private FNBitmap onTopBitmap;
			private FNBitmap onTopDisabledBitmap;
			private FNBitmap onMiddleBitmap;
			private FNBitmap onMiddleDisabledBitmap;
			private FNBitmap onBottomBitmap;
			private FNBitmap onBottomDisabledBitmap;
			private FNBitmap offBitmap;
			private FNBitmap offDisabledBitmap;
			private FNBitmap offTopBitmap;
			private FNBitmap offTopDisabledBitmap;
			private FNBitmap offMiddleBitmap;
			private FNBitmap offMiddleDisabledBitmap;
			private FNBitmap offBottomBitmap;
			private FNBitmap offBottomDisabledBitmap;

			private Color backgroundColor;
			private Color onTextColor;
			private Color onTextDisabledColor;
			private Color offTextColor;
			private Color offTextDisabledColor;
			private int topBottomTextOffset;

			private bool settingLocation = false;

			#endregion


			#region Constructors and disposer

			public ButtonsScrollArea(FNVerticalMultiSwitch vmSwitch, string name, EventHandler buttonTappedHandler, int maxWidth = 0, int maxHeight = 0) : base(vmSwitch.Canvas, name)
			{
				this.ContainerInfo.DisposeOnClose = false;
				this.vmSwitch = vmSwitch;
				this.buttonTappedHandler = buttonTappedHandler;
				this.canvasResizedHandler = new EventHandler(HandleCanvasResized);
				this.Visible = false;
				this.maxWidth = maxWidth;
				this.maxHeight = maxHeight;
				this.CleanupAutomationObjects();
				if (Canvas.AutomationEnabled)
				{
					this.automationProvider = new Automation.FNButtonsScrollAreaAutoProv(this);
				}
			}

			protected override void Dispose(bool disposing)
			{
				if (canvas != null)
					canvas.Resized -= canvasResizedHandler;
				base.Dispose(disposing);
			}

			#endregion


			#region Refreshing

			public override void Refresh(bool force = false)
			{
				if ((needsRefresh || force) && buttons != null)
				{
					base.Refresh(force);
					this.BackgroundColor = (this.VerticalScrollBar.Visible ? this.backgroundColor : Color.Transparent);
					Point locInCanvas = canvas.CanvasLocation(vmSwitch);
					int margin = FNCanvas.Scale(10);
					int spaceBelow = canvas.Height - locInCanvas.Y - vmSwitch.Height - margin;
					if (this.ContentSize.Height <= spaceBelow || spaceBelow >= FNVerticalMultiSwitch.DefaultMinSpaceBelow)
					{
						// there is enough space below to show the contents
						spaceBelow = Math.Min(spaceBelow, this.ContentSize.Height);
					}
					else
					{
						// there is not enough space below to show the contents, so show the scroll area above instead
						spaceBelow = Math.Min(locInCanvas.Y - margin, this.ContentSize.Height);
					}
					if (maxHeight > 0)
						spaceBelow = Math.Min(spaceBelow, maxHeight);
					this.Size = new Size(this.buttonWidth + (this.VerticalScrollBar.Visible ? this.VerticalScrollBarWidth + FNCanvas.Scale(4) : 0), spaceBelow);
				}
			}

			#endregion


			#region Configuration

			public void Configure(Color backgroundColor, Color onTextColor, Color onTextDisabledColor, Color offTextColor, Color offTextDisabledColor, FNBitmap onBitmap, FNBitmap onDisabledBitmap, FNBitmap onTopBitmap, FNBitmap onTopDisabledBitmap, FNBitmap onMiddleBitmap, FNBitmap onMiddleDisabledBitmap, FNBitmap onBottomBitmap, FNBitmap onBottomDisabledBitmap, FNBitmap offBitmap, FNBitmap offDisabledBitmap, FNBitmap offTopBitmap, FNBitmap offTopDisabledBitmap, FNBitmap offMiddleBitmap, FNBitmap offMiddleDisabledBitmap, FNBitmap offBottomBitmap, FNBitmap offBottomDisabledBitmap, int topBottomTextOffset)
			{
				this.backgroundColor = backgroundColor;
				this.onTextColor = onTextColor;
				this.onTextDisabledColor = onTextDisabledColor;
				this.offTextColor = offTextColor;
				this.offTextDisabledColor = offTextDisabledColor;
				this.onBitmap = onBitmap;
				this.onDisabledBitmap = onDisabledBitmap;
				this.onTopBitmap = onTopBitmap;
				this.onTopDisabledBitmap = onTopDisabledBitmap;
				this.onMiddleBitmap = onMiddleBitmap;
				this.onMiddleDisabledBitmap = onMiddleDisabledBitmap;
				this.onBottomBitmap = onBottomBitmap;
				this.onBottomDisabledBitmap = onBottomDisabledBitmap;
				this.offBitmap = offBitmap;
				this.offDisabledBitmap = offDisabledBitmap;
				this.offTopBitmap = offTopBitmap;
				this.offTopDisabledBitmap = offTopDisabledBitmap;
				this.offMiddleBitmap = offMiddleBitmap;
				this.offMiddleDisabledBitmap = offMiddleDisabledBitmap;
				this.offBottomBitmap = offBottomBitmap;
				this.offBottomDisabledBitmap = offBottomDisabledBitmap;
				this.topBottomTextOffset = topBottomTextOffset;
				this.Titles = Titles;
			}

			#endregion


			#region Events

			private void HandleCanvasResized(object sender, EventArgs e)
			{
				SetLocation();
			}

			#endregion


			#region Properties

			public void SetLocation()
			{
				if (vmSwitch != null && buttons != null && !settingLocation)
				{
					settingLocation = true;
					Point locInCanvas = canvas.CanvasLocation(vmSwitch);
					int spaceBelow = canvas.Height - locInCanvas.Y - vmSwitch.Height - FNCanvas.Scale(10);
					if (this.ContentSize.Height <= spaceBelow || spaceBelow >= FNVerticalMultiSwitch.DefaultMinSpaceBelow)
					{
						// there is enough space below to show the contents
						locInCanvas.Y += vmSwitch.Height;
					}
					else
					{
						// there is not enough space below to show the contents, so show the scroll area above instead
						locInCanvas.Y -= this.Height;
					}
					this.Location = locInCanvas;
					settingLocation = false;
				}
			}

			public override Rectangle Frame
			{
				get
				{
					return base.Frame;
				}
				set
				{
					base.Frame = value;
					SetLocation();
				}
			}

			public override bool Visible
			{
				get
				{
					return base.Visible;
				}
				set
				{
					if (value != base.Visible)
					{
						if (value)
							ScrollTo(SelectedButton);
						base.Visible = value;
					}
				}
			}

			#endregion


			#region Input handling

			public override void HandleKeyInput(FNKeyInput input)
			{
				FNKeyCode key = input.Key;

				switch (key)
				{
					case FNKeyCode.Up:
						if (this.index > 0)
							this.Index = this.index - 1;
						input.Handled = true;
						break;
					case FNKeyCode.Down:
						if (this.index < this.buttons.Length - 1)
							this.Index = this.index + 1;
						input.Handled = true;
						break;
					case FNKeyCode.Home:
						if (this.index > 0)
							this.Index = 0;
						input.Handled = true;
						break;
					case FNKeyCode.End:
						if (this.index < this.buttons.Length - 1)
							this.Index = this.buttons.Length - 1;
						input.Handled = true;
						break;
					case FNKeyCode.Enter:
						this.buttonTappedHandler(buttons[this.index], EventArgs.Empty);
						input.Handled = true;
						break;
					case FNKeyCode.Escape:
						canvas.HideModal(this);
						input.Handled = true;
						break;
				}

				if (!input.Handled)
				{
					base.HandleKeyInput(input);
				}
			}

			#endregion


			#region Other public methods

			public string[] Titles
			{
				get
				{
					if (this.buttons != null && this.buttons.Length > 0)
					{
						string[] titles = new string[this.buttons.Length];

						for (int i = 0; i < this.buttons.Length; i++)
						{
							titles[i] = this.buttons[i].Title;
							this.buttons[i].Name = this.Name + titles[i];
						}

						return titles;
					}

					return new string[0];
				}

				set
				{
					if (this.buttons != null)
					{
						foreach (var button in this.buttons)
						{
							this.Remove(button);
							button.Dispose();
						}
					}

					this.buttons = new FNMultiButton[value.Length];
					this.buttonWidth = 0;
					if (value.Length == 1)
					{
						var button = new FNMultiButton(canvas, "vmultiButton0", 0, this.offBitmap, this.onBitmap, this.offDisabledBitmap, this.onBitmap, this.onDisabledBitmap, value[0], this.onTextColor, this.onTextDisabledColor, this.offTextColor, this.offTextDisabledColor, FNMultiSwitch.DefaultMultiButtonTextOffsets);
						this.buttonWidth = button.TitleLabel.Width;
						this.buttons[0] = button;
					}
					else
					{
						for (int i = 0; i < value.Length; i++)
						{
							FNMultiButton button;
							string name = "vmultiButton" + i.ToString();
							if (i == 0)
							{
								button = new FNMultiButton(canvas, name, i, this.offTopBitmap, this.onTopBitmap, this.offTopDisabledBitmap, this.onTopBitmap, this.onTopDisabledBitmap, value[i], this.onTextColor, this.onTextDisabledColor, this.offTextColor, this.offTextDisabledColor, FNMultiSwitch.DefaultMultiButtonTextOffsets);
								button.TitleOffsets = new Point(0, this.topBottomTextOffset);
							}
							else if (i == value.Length - 1)
							{
								button = new FNMultiButton(canvas, name, i, this.offBottomBitmap, this.onBottomBitmap, this.offBottomDisabledBitmap, this.onBottomBitmap, this.onBottomDisabledBitmap, value[i], this.onTextColor, this.onTextDisabledColor, this.offTextColor, this.offTextDisabledColor, FNMultiSwitch.DefaultMultiButtonTextOffsets);
								button.TitleOffsets = new Point(0, -this.topBottomTextOffset);
							}
							else
							{
								button = new FNMultiButton(canvas, name, i, this.offMiddleBitmap, this.onMiddleBitmap, this.offMiddleDisabledBitmap, this.onMiddleBitmap, this.onMiddleDisabledBitmap, value[i], this.onTextColor, this.onTextDisabledColor, this.offTextColor, this.offTextDisabledColor, FNMultiSwitch.DefaultMultiButtonTextOffsets);
							}
							button.TitleLabel.Font = canvas.GetFont(FNFont.DefaultFontSize, false, false, false, true);
							button.Refresh(true);
							if (button.TitleLabel.Width > this.buttonWidth)
								this.buttonWidth = button.TitleLabel.Width;
							this.buttons[i] = button;
						}
					}

					this.buttonWidth += vmSwitch.PopupIndicator.Width + vmSwitch.IconTitleSpacing + FNVerticalMultiSwitch.DefaultPadding * 2;
					if (maxWidth > 0 && buttonWidth > maxWidth)
						buttonWidth = maxWidth;

					int vPos = 0;
					foreach (var button in this.buttons)
					{
						button.TitleAlignment = FNContentAlignment.Left;
						button.TitleLabel.ShortenTextWithEllipses(this.buttonWidth - FNVerticalMultiSwitch.DefaultPadding * 2);
						this.Add(button);
						button.UseImageSizeInsets = true;
						button.Tapped += this.buttonTappedHandler;
						button.Y = vPos;
						button.Width = this.buttonWidth;
						vPos += button.Height;
					}
					this.SetContentSize(new Size(this.buttonWidth, vPos));
				}
			}

			public int NumTitles
			{
				get
				{
					if (this.buttons == null)
						return 0;
					return this.buttons.Length;
				}
			}

			public int Index
			{
				get
				{
					return this.index;
				}
				set
				{
					this.index = value;
					for (int i = 0; i < this.buttons.Length; i++)
					{
						this.buttons[i].Selected = (i == this.index);
						if (this.buttons[i].Selected)
						{
							if (this == canvas.ModalControl)
							{
								this.buttons[i].HasFocus = true;
							}
							else
							{
								this.DefaultFocusControl = this.buttons[i];
							}
							this.ScrollTo(this.buttons[i]);
						}
					}
				}
			}

			public string Title
			{
				get
				{
					if (this.index >= 0 && this.index < this.buttons.Length)
						return this.buttons[this.index].Title;
					return "";
				}
			}

			public void Show()
			{
				SetLocation();
				canvas.Resized += canvasResizedHandler;
				canvas.ShowModal(this, Color.Transparent, true, true, false, (s, e) =>
					{
						canvas.Resized -= canvasResizedHandler;
					}, false);
			}

			public int ButtonWidth
			{
				get
				{
					return this.buttonWidth;
				}
				set
				{
					this.buttonWidth = value;
				}
			}

			public void Hide()
			{
				canvas.HideModal(this);
			}

			#endregion


			#region Internal properties

			internal FNMultiButton SelectedButton
			{
				get
				{
					if (this.buttons == null)
						throw new NullReferenceException();

					if (this.index >= 0 && this.index < this.buttons.Length)
						return this.buttons[this.index];
					return this.buttons[0];	// needs to return a non-nil value
				}
			}

			#endregion
		}


		public static Color DefaultPopupBackgroundColor = Color.FromArgb(93, 93, 93);
		public static FNBitmap DefaultButton = FNRes.Image.ButtonBlue;
		public static FNBitmap DefaultButtonDisabled = FNRes.Image.ButtonDisabled;
		public static FNBitmap DefaultButtonPressed = FNRes.Image.ButtonBluePressed;
		public static FNBitmap DefaultPopupIndicator = FNRes.Icon.UpDown;
		public static FNBitmap DefaultPopupIndicatorDisabled = FNRes.Icon.UpDownDisabled;

		public static FNBitmap DefaultOn = FNRes.Image.SegmentOn;
		public static FNBitmap DefaultOnDisabled = FNRes.Image.SegmentOnDisabled;
		public static FNBitmap DefaultOnTop = FNRes.Image.VerticalSegmentOnTop;
		public static FNBitmap DefaultOnTopDisabled = FNRes.Image.VerticalSegmentOnTopDisabled;
		public static FNBitmap DefaultOnMiddle = FNRes.Image.VerticalSegmentOnMiddle;
		public static FNBitmap DefaultOnMiddleDisabled = FNRes.Image.VerticalSegmentOnMiddleDisabled;
		public static FNBitmap DefaultOnBottom = FNRes.Image.VerticalSegmentOnBottom;
		public static FNBitmap DefaultOnBottomDisabled = FNRes.Image.VerticalSegmentOnBottomDisabled;
		public static Color DefaultOnTextColor = Color.White;
		public static Color DefaultOnTextColorDisabled = Color.WhiteSmoke;

		public static FNBitmap DefaultOff = FNRes.Image.SegmentOff;
		public static FNBitmap DefaultOffDisabled = FNRes.Image.SegmentOffDisabled;
		public static FNBitmap DefaultOffTop = FNRes.Image.VerticalSegmentOffTop;
		public static FNBitmap DefaultOffTopDisabled = FNRes.Image.VerticalSegmentOffTopDisabled;
		public static FNBitmap DefaultOffMiddle = FNRes.Image.VerticalSegmentOffMiddle;
		public static FNBitmap DefaultOffMiddleDisabled = FNRes.Image.VerticalSegmentOffMiddleDisabled;
		public static FNBitmap DefaultOffBottom = FNRes.Image.VerticalSegmentOffBottom;
		public static FNBitmap DefaultOffBottomDisabled = FNRes.Image.VerticalSegmentOffBottomDisabled;
		public static Color DefaultOffTextColor = Color.FromArgb(96, 96, 96);
		public static Color DefaultOffTextDisabledColor = Color.DarkGray;

		public static int DefaultPadding = FNCanvas.Scale(10);
		public static int DefaultTextOffset = 0;
		public static int DefaultIconOffset = 0;
		public static int DefaultTopBottomTextOffset = 0;
		public static int DefaultMinSpaceBelow = FNCanvas.Scale(100);

		protected int index = -1;
		internal ButtonsScrollArea popupScrollArea = null;
		protected Color onTextColor;
		protected Color onTextDisabledColor;
		protected Color offTextColor;
		protected Color offTextDisabledColor;


		#region Constructors and disposer

		public FNVerticalMultiSwitch(FNCanvas canvas, string name, string[] titles, int maxWidth = 0, int maxHeight = 0) : base(canvas, name, FNVerticalMultiSwitch.DefaultButton, FNVerticalMultiSwitch.DefaultButtonPressed, FNVerticalMultiSwitch.DefaultButtonDisabled)
		{
			this.UseImageSizeInsets = true;
			this.TitleLabel.Alignment = FNTextAlignment.Left;
			this.TitleLabel.Font = canvas.GetFont(FNButton.DefaultFontSize, false, false, false, true);
			this.TitleAlignment = FNContentAlignment.Left;
			this.IconAlignment = FNIconAlignment.RightJustified;
			this.IconTitleSpacing = FNCanvas.Scale(10);

			this.popupScrollArea = new ButtonsScrollArea(this, name + "ButtonsScrollArea", HandleButtonTapped, maxWidth, maxHeight);

			this.Configure(FNVerticalMultiSwitch.DefaultPopupBackgroundColor, FNVerticalMultiSwitch.DefaultOnTextColor, FNVerticalMultiSwitch.DefaultOnTextColorDisabled, FNVerticalMultiSwitch.DefaultOffTextColor, FNVerticalMultiSwitch.DefaultOffTextDisabledColor, FNVerticalMultiSwitch.DefaultButton, FNVerticalMultiSwitch.DefaultButtonDisabled, FNVerticalMultiSwitch.DefaultButtonPressed, FNVerticalMultiSwitch.DefaultPopupIndicator, FNVerticalMultiSwitch.DefaultPopupIndicatorDisabled, FNVerticalMultiSwitch.DefaultOn, FNVerticalMultiSwitch.DefaultOnDisabled, FNVerticalMultiSwitch.DefaultOnTop, FNVerticalMultiSwitch.DefaultOnTopDisabled, FNVerticalMultiSwitch.DefaultOnMiddle, FNVerticalMultiSwitch.DefaultOnMiddleDisabled, FNVerticalMultiSwitch.DefaultOnBottom, FNVerticalMultiSwitch.DefaultOnBottomDisabled, FNVerticalMultiSwitch.DefaultOff, FNVerticalMultiSwitch.DefaultOffDisabled, FNVerticalMultiSwitch.DefaultOffTop, FNVerticalMultiSwitch.DefaultOffTopDisabled, FNVerticalMultiSwitch.DefaultOffMiddle, FNVerticalMultiSwitch.DefaultOffMiddleDisabled, FNVerticalMultiSwitch.DefaultOffBottom, FNVerticalMultiSwitch.DefaultOffBottomDisabled, FNVerticalMultiSwitch.DefaultTextOffset, FNVerticalMultiSwitch.DefaultIconOffset, FNVerticalMultiSwitch.DefaultTopBottomTextOffset);

			this.CleanupAutomationObjects();
			if (Canvas.AutomationEnabled)
			{
				this.Add(this.popupScrollArea);
				this.automationProvider = new Automation.FNVerticalMultiSwitchAutoProv(this);
				this.titleLabel.Visible = false;
			}

			this.Titles = titles;
			this.Index = 0;
		}

		public FNVerticalMultiSwitch(FNCanvas canvas, string name, string[] titles) : this(canvas, name, titles, 0, 0)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.popupScrollArea != null)
					this.popupScrollArea.Dispose();
			}
			this.popupScrollArea = null;
			base.Dispose(disposing);
		}

		#endregion


		#region Refreshing

		public override void Refresh(bool force = false)
		{
			if ((this.needsRefresh || force) && this.popupScrollArea != null)
			{
				this.popupScrollArea.Refresh(force);
				this.Width = this.popupScrollArea.ButtonWidth;
				this.popupScrollArea.SetLocation();
				base.Refresh(force);
			}
		}

		#endregion


		#region Configuration Code

		public void Configure(Color backgroundColor, Color onTextColor, Color onTextDisabledColor, Color offTextColor, Color offTextDisabledColor, FNBitmap buttonBitmap, FNBitmap buttonDisabledBitmap, FNBitmap buttonPressedBitmap, FNBitmap popupIndicatorBitmap, FNBitmap popupIndicatorDisabledBitmap, FNBitmap onBitmap, FNBitmap onDisabledBitmap, FNBitmap onTopBitmap, FNBitmap onTopDisabledBitmap, FNBitmap onMiddleBitmap, FNBitmap onMiddleDisabledBitmap, FNBitmap onBottomBitmap, FNBitmap onBottomDisabledBitmap, FNBitmap offBitmap, FNBitmap offDisabledBitmap, FNBitmap offTopBitmap, FNBitmap offTopDisabledBitmap, FNBitmap offMiddleBitmap, FNBitmap offMiddleDisabledBitmap, FNBitmap offBottomBitmap, FNBitmap offBottomDisabledBitmap, int textOffset, int iconOffset, int topBottomTextOffset)
		{
			this.PopupIndicator = popupIndicatorBitmap;
			this.SetImages(buttonBitmap, buttonPressedBitmap, buttonDisabledBitmap);
			this.SetIcons(popupIndicatorBitmap, popupIndicatorDisabledBitmap);
			this.popupScrollArea.Configure(backgroundColor, onTextColor, onTextDisabledColor, offTextColor, offTextDisabledColor, onBitmap, onDisabledBitmap, onTopBitmap, onTopDisabledBitmap, onMiddleBitmap, onMiddleDisabledBitmap, onBottomBitmap, onBottomDisabledBitmap, offBitmap, offDisabledBitmap, offTopBitmap, offTopDisabledBitmap, offMiddleBitmap, offMiddleDisabledBitmap, offBottomBitmap, offBottomDisabledBitmap, topBottomTextOffset);
			this.TitleOffsets = new Point(0, textOffset);
			this.IconOffsets = new Point(0, iconOffset);
			this.TextColor = onTextColor;
			this.PressedTextColor = onTextColor;
			this.DisabledTextColor = onTextDisabledColor;
		}

		#endregion


		#region Properties

		public FNBitmap PopupIndicator
		{
			private set;
			get;
		}

		public override int Width
		{
			set
			{
				this.popupScrollArea.ButtonWidth = value;
				base.Width = value;
			}
		}

		public string[] Titles
		{
			get
			{
				return this.popupScrollArea.Titles;
			}
			set
			{
				this.popupScrollArea.Titles = value;
				int newIndex = (this.index >= 0 && this.index < this.popupScrollArea.NumTitles) ? this.index : 0;
				this.index = -1;
				this.Index = newIndex;
				this.SetNeedsRefresh();
			}
		}

		public int Index
		{
			get
			{
				return this.index;
			}
			set
			{
				if (value >= 0 && value < this.popupScrollArea.NumTitles)
				{
					this.index = value;
					popupScrollArea.Index = value;
					this.Title = popupScrollArea.Titles[this.index];
				}
			}
		}

		internal bool PopupVisible
		{
			get
			{
				return this.popupScrollArea.Visible;
			}
		}

		#endregion


		#region Public methods

		internal void Collapse()
		{
			this.popupScrollArea.Hide();
		}

		internal void Expand()
		{
			if (this.popupScrollArea.NumTitles > 1)
				this.popupScrollArea.Show();
		}

		#endregion


		#region Input handling

		protected override void FireTapped()
		{
			base.FireTapped();
			if (this.popupScrollArea.NumTitles > 1)
			{
				this.popupScrollArea.Index = this.index;
				this.popupScrollArea.Show();
				this.automationProvider?.RaiseVisibilityChange(false, true);
			}
		}

		private void HandleButtonTapped(object sender, EventArgs e)
		{
			int index = ((FNMultiButton)sender).Tag;
			bool changed = (index != this.index);
			this.Index = index;
			if (changed)
				this.FireIndexChanged();
			this.popupScrollArea.Hide();
			this.popupScrollArea.Parent = this;
			this.automationProvider?.RaiseVisibilityChange(true, false);
		}

		#endregion


		#region Events

		public event EventHandler IndexChanged;

		protected void FireIndexChanged()
		{
			if (this.IndexChanged != null)
			{
				this.IndexChanged(this, EventArgs.Empty);
			}
			if (this.automationProvider != null)
				Automation.FNAutoProvEventCreators.RaiseSingleSelectedChange(this.automationProvider);
		}

		#endregion
	}
}
