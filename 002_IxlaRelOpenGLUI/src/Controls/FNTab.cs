/*
 * A tab made of a button that fills it, either image-based or colour-based, plus an optional count
 * badge and a border line drawn only while selected. It holds the control it belongs to and
 * disposes it along with its badge. The title can switch between its one-line form and a form
 * where every space becomes a line break, and a button tap is passed on as a tap of the tab.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNTab : FNControl
	{
		public static Color DefaultTextColor = Color.White;
		public static Color DefaultPressedTextColor = Color.Blue;
		public static Color DefaultDisabledTextColor = Color.LightGray;
		public static int DefaultFontSize = FNFont.DefaultFontSize;

		/// <summary>
		/// Read only for TabsOnTop, which decides which edge gets the selection border.
		/// </summary>
		protected FNTabContainer tabContainer;

		protected FNButton button;
		protected FNControl control;
		protected FNBadge badge;

		protected string originalTitle;
		protected string multiLineTitle;
		/// <summary>
		/// Created at zero size in Initialize; Refresh sets its frame and DrawOver draws it only
		/// while selected.
		/// </summary>
		protected FNRectangle bottomBorder;

		// constructors, destructors

		public FNTab(FNCanvas canvas, string name, FNTabContainer tabContainer, FNControl control, FNBitmap normalImage, FNBitmap pressedImage, FNBitmap disabledImage) : base(canvas, name)
		{
			this.tabContainer = tabContainer;

			// set up the tab button
			FNImageButton imageButton = new FNImageButton(canvas, name, normalImage, pressedImage, disabledImage);
			imageButton.UseImageSizeInsets = true;
			button = imageButton;

			Initialize(control);
		}

		public FNTab(FNCanvas canvas, string name, FNTabContainer tabContainer, FNControl control, Color normalColor, Color pressedColor, Color disabledColor) : base(canvas, name)
		{
			this.tabContainer = tabContainer;

			// set up the tab button
			button = new FNButton(canvas, name + "Button", null as string);
			button.CornerRadius = 0;
			button.TitleLabel.Font = canvas.GetFont(DefaultFontSize, true, false, false, true);
			button.BackgroundColor = normalColor;
			button.PressedColor = pressedColor;
			button.DisabledColor = disabledColor;

			Initialize(control);
		}

		private void Initialize(FNControl control)
		{
			// associated control and input types
			this.control = control;
			InputTypes = FNInputType.Key | FNInputType.Tab;

			// button properties
			button.TextColor = DefaultTextColor;
			button.PressedTextColor = DefaultPressedTextColor;
			button.DisabledTextColor = DefaultDisabledTextColor;
			// Selected tabs reuse the pressed text colour.
			button.SelectedTextColor = DefaultPressedTextColor;
			// Button taps are raised again as taps of the tab through HandleButtonTapped.
			button.Tapped += HandleButtonTapped;
			Add(button);

			// selected border
			bottomBorder = new FNRectangle(0, FNTabContainer.DefaultButtonBorderColor);
		}

		protected override void Dispose(bool disposing)
		{
			// dispose of managed resources
			if (disposing) {
				// The tab disposes its control and badge here; the button is not disposed here.
				if (control != null) {
					control.Dispose();
				}
				if (badge != null) {
					badge.Dispose();
				}
			}
			control = null;
			badge = null;

			// let the base class do it's thing
			base.Dispose(disposing);
		}

		// refreshing

		public override void Refresh(bool force = false)
		{
			// The border runs along the bottom edge when tabs are on top and along the top edge
			// otherwise, and the button always fills the whole tab.
			if ((needsRefresh | force) && bottomBorder != null) {
				// selection border
				bottomBorder.Frame = new Rectangle(0, tabContainer.TabsOnTop ? Height - FNTabContainer.DefaultButtonBorderWidth : 0, Width, FNTabContainer.DefaultButtonBorderWidth);

				// button frame
				button.Frame = new Rectangle(0, 0, Width, Height);

				// badge location
				if (badge != null) {
					// The badge sits 10 pixels in from the top-right corner.
					badge.Location = new Point(Width - badge.Width - 10, 10);
				}

				// let the base class do it's thing
				base.Refresh(force);
			}
		}

		public override void DrawOver(FNDrawState drawState)
		{
			// let the base class do it's thing
			base.DrawOver(drawState);

			// selected border
			if (Selected) {
				bottomBorder.Draw(canvas.ModelViewMatrix);
			}
		}

		// title methods

		public string Title {
			get { return button.Title; }
			set {
				// Value must not be null. Example: "  Recent Files " gives the original "Recent
				// Files" and the multi-line "Recent\nFiles"; a title without spaces gets no
				// multi-line form.
				originalTitle = value.Trim();
				multiLineTitle = originalTitle.Replace(' ', '\n');
				if (multiLineTitle == originalTitle) {
					multiLineTitle = null;
				}
				button.Title = originalTitle;
			}
		}

		public string OriginalTitle {
			get { return originalTitle; }
		}

		public string MultiLineTitle {
			get { return multiLineTitle; }
		}

		public bool HasMultiLineTitle {
			get { return multiLineTitle != null; }
		}

		public bool UseMultiLineTitle {
			// True only while the button currently shows the multi-line form.
			get { return multiLineTitle != null && Title == multiLineTitle; }
			set {
				// Does nothing for titles that have no multi-line form.
				if (HasMultiLineTitle) {
					button.Title = value ? multiLineTitle : originalTitle;
				}
			}
		}

		// other properties

		public bool Selected
		{
			get { return button.Selected; }
			set {
				if (value != button.Selected) {
					button.Selected = value;
					SetNeedsRefresh();
				}
			}
		}

		public FNButton Button
		{
			get { return button; }
		}

		public FNLabel TitleLabel
		{
			get { return button.TitleLabel; }
		}

		public FNControl Control
		{
			get { return control; }
			set { control = value; }
		}

		// badge methods

		public string BadgeText {
			// No badge reads as an empty string, so setting null or empty on a tab without a badge
			// does nothing. An empty value removes and disposes the badge; the first non-empty
			// value creates one and refreshes it before adding it.
			get { return badge == null ? "" : badge.Text; }
			set {
				if (value != BadgeText) {
					if (string.IsNullOrEmpty(value)) {
						if (badge != null) {
							Remove(badge);
							badge.Dispose();
							badge = null;
						}
					} else if (badge == null) {
						badge = new FNBadge(canvas, "badge", value);
						badge.Refresh(true);
						Add(badge);
					} else {
						badge.Text = value;
					}
					SetNeedsRefresh();
				}
			}
		}

		// button event handlers

		private void HandleButtonTapped(object sender, EventArgs e)
		{
			Tap();
		}
	}
}
