/*
 * Draws an on/off switch from two track images, a sliding thumb and two text labels, and keeps its
 * On value in step with taps, drags, keys and an optional accessibility provider. SetImages and
 * SetText both end in SetSize, which fixes the control size and the label offsets. Refresh then
 * places the thumb either at the drag position in touchX or at the end chosen by On, and moves the
 * labels and the on-track width with it. Every user-driven change goes through the On setter
 * followed by FireValueChanged; setting On directly raises no event.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNSwitch : FNControl
	{
		/// <summary>
		/// Defaults read by the constructors, so changing them affects only switches created
		/// afterwards.
		/// </summary>
		public static FNBitmap DefaultOn = FNRes.Image.SwitchOn;
		public static FNBitmap DefaultOnDisabled = FNRes.Image.SwitchOnDisabled;
		public static Color DefaultOnTextColor = Color.White;
		public static Color DefaultOnDisabledTextColor = Color.WhiteSmoke;

		public static FNBitmap DefaultOff = FNRes.Image.SwitchOff;
		public static FNBitmap DefaultOffDisabled = FNRes.Image.SwitchOffDisabled;
		public static Color DefaultOffTextColor = Color.FromArgb(0x60, 0x60, 0x60);
		public static Color DefaultOffDisabledTextColor = Color.DarkGray;

		public static FNBitmap DefaultOnThumb = FNRes.Image.SwitchThumb;
		public static FNBitmap DefaultOnThumbDisabled = FNRes.Image.SwitchThumbDisabled;
		public static FNBitmap DefaultOffThumb = FNRes.Image.SwitchThumb;
		public static FNBitmap DefaultOffThumbDisabled = FNRes.Image.SwitchThumbDisabled;

		public static Color DefaultFocusLineColor = Color.Black;

		public static int DefaultPadding = FNCanvas.Scale(10);
		public static Point DefaultTextOffsets = new Point(FNCanvas.Scale(3), FNCanvas.Scale(1));

		public Color FocusLineColor { get; set; } = DefaultFocusLineColor;

		protected FNImage onTrack;
		protected FNImage offTrack;
		protected FNImage thumb;

		protected FNBitmap onThumbBitmap;
		protected FNBitmap onThumbDisabledBitmap;
		protected FNBitmap offThumbBitmap;
		protected FNBitmap offThumbDisabledBitmap;

		protected FNBitmap onBitmap;
		protected FNBitmap onDisabledBitmap;
		protected FNBitmap offBitmap;
		protected FNBitmap offDisabledBitmap;

		protected FNLabel onLabel;
		protected FNLabel offLabel;

		protected FNFocusLine focusLine;

		protected bool isOn;
		/// <summary>
		/// Minimum control width; when it is larger than the computed width the control and its
		/// tracks grow to it.
		/// </summary>
		protected int fixedWidth;

		/// <summary>
		/// Label positions relative to the thumb, set in SetSize; onOffset is negative, so the on
		/// label sits to the left of the thumb.
		/// </summary>
		protected int onOffset;
		protected int offOffset;

		/// <summary>
		/// The On value when the current touch or Tap began; HandleTapped toggles only if On still
		/// equals it, so a value already changed by the touch release is not flipped back.
		/// </summary>
		private bool initialTouchState;
		protected Point textOffsets = DefaultTextOffsets;
		/// <summary>
		/// Clamped x of an active drag, or -1 when no drag is under way; Refresh centres the thumb
		/// on it.
		/// </summary>
		protected int touchX = -1;

		public event EventHandler ValueChanged;

		// constructors, destructor

		public FNSwitch(FNCanvas canvas, string name, string onText, string offText, int fixedWidth = 0) : base(canvas, name)
		{
			// initialization
			this.CanFocus = true;
			this.fixedWidth = fixedWidth;

			// off track
			offTrack = new FNImage(canvas, "offTrackImage", DefaultOff, true);
			Add(offTrack);

			// off label
			offLabel = FNUtils.CreateLabel(canvas, "offLabel", offText, FNButton.DefaultFontSize, true);
			offLabel.TextColor = DefaultOffTextColor;
			offLabel.DisabledTextColor = DefaultOffDisabledTextColor;
			Add(offLabel);

			// on track
			onTrack = new FNImage(canvas, "onTrackImage", DefaultOn, true);
			Add(onTrack);

			// on label
			onLabel = FNUtils.CreateLabel(canvas, "onLabel", onText, FNButton.DefaultFontSize, true);
			onLabel.TextColor = DefaultOnTextColor;
			onLabel.DisabledTextColor = DefaultOnDisabledTextColor;
			Add(onLabel);

			// thumb
			thumb = new FNImage(canvas, "thumbImage", DefaultOnThumb);
			Add(thumb);

			// bitmaps and sizes
			SetImages(DefaultOn, DefaultOnDisabled, DefaultOff, DefaultOffDisabled, DefaultOnThumb, DefaultOnThumbDisabled, DefaultOffThumb, DefaultOffThumbDisabled);

			// create the focus line
			focusLine = new FNFocusLine(canvas);

			// set the tap response
			Tapped += HandleTapped;

			// set up the pan gesture recognizer
			new FNPanGestureRecognizer(this, null);

			// set up for automation
			CleanupAutomationObjects();
			// A provider is created only when the canvas has automation enabled; FireValueChanged
			// reports toggle changes through it when one exists.
			if (Canvas.AutomationEnabled) {
				automationProvider = new Automation.FNSwitchAutoProv(this);
			}
		}

		public FNSwitch(FNCanvas canvas, string name, string onText, string offText) : this(canvas, name, onText, offText, 0)
		{
		}

		public FNSwitch(FNCanvas canvas, string name, int fixedWidth = 0) : this(canvas, name, "", "", fixedWidth)
		{
		}

		public FNSwitch(FNCanvas canvas, string name) : this(canvas, name, 0)
		{
		}

		protected override void Dispose(bool disposing)
		{
			// dispose of managed resources
			if (disposing && focusLine != null) {
				focusLine.Dispose();
			}
			focusLine = null;

			// let the base class do it's thing
			base.Dispose(disposing);
		}

		// refreshing

		public override void Refresh(bool force = false)
		{
			// The thumb check skips layout until the child images have been created.
			if ((needsRefresh | force) && thumb != null) {
				// position of thumb and labels
				int thumbX = (touchX != -1 ? Math.Min(Math.Max(touchX - thumb.Width / 2, 0), Width - thumb.Width) : isOn ? Width - thumb.Width : 0);
				thumb.X = thumbX;
				offLabel.X = thumbX + thumb.Width + offOffset;
				// The on-track is stretched to end at the thumb's right edge, so it fills the left
				// side and the off-track shows to the right of the thumb; both labels move with
				// the thumb by the offsets from SetSize.
				onTrack.Width = thumbX + thumb.Width;
				onLabel.X = thumbX + onOffset;

				// focus line
				focusLine.Clear();
				// The focus outline is rebuilt on each refresh so it follows the current bounds
				// and colour.
				focusLine.AddInside(this, FNRectangleInsets.Empty);
				focusLine.Color = FocusLineColor;

				// let the base class do it's thing
				base.Refresh(force);
			}
		}

		public override void DrawOver(FNDrawState drawState)
		{
			// let the base class do it's thing
			base.DrawOver(drawState);

			// focus line
			if (canvas.ShowFocus && HasFocus) {
				focusLine.Draw(canvas.ModelViewMatrix);
			}
		}

		// user input

		public override void HandleCharInput(FNCharInput input)
		{
			// Space always toggles and always reports a change.
			if (input.Chr == ' ') {
				On = !On;
				FireValueChanged();
				input.Handled = true;
				return;
			}

			// let the base class do it's thing
			base.HandleCharInput(input);
		}

		public override void HandleKeyInput(FNKeyInput input)
		{
			// Left and Right set a fixed value and report only a real change, but are marked
			// handled even when nothing changed, so the base class never receives them; Enter
			// toggles like Space.
			switch (input.Key) {
				case FNKeyCode.Left:
					if (On) {
						On = false;
						FireValueChanged();
					}
					input.Handled = true;
					break;
				case FNKeyCode.Right:
					if (!On) {
						On = true;
						FireValueChanged();
					}
					input.Handled = true;
					break;
				case FNKeyCode.Enter:
					On = !On;
					FireValueChanged();
					input.Handled = true;
					break;
			}

			// let the base class do it's thing
			if (!input.Handled) {
				base.HandleKeyInput(input);
			}
		}

		// enabled methods

		public override bool Enabled
		{
			get { return base.Enabled; }
			set {
				// Track images follow the enabled state and the thumb image follows both enabled
				// and On; an unchanged value does nothing.
				if (value != Enabled) {
					base.Enabled = value;
					offTrack.Image = (Enabled ? offBitmap : offDisabledBitmap);
					onTrack.Image = (Enabled ? onBitmap : onDisabledBitmap);
					thumb.Image = (On ? (Enabled ? onThumbBitmap : onThumbDisabledBitmap) : (Enabled ? offThumbBitmap : offThumbDisabledBitmap));
				}
			}
		}

		// on methods

		public bool On {
			get { return isOn; }
			set {
				// Swaps the thumb image and schedules a refresh but raises no event; the input
				// handlers call FireValueChanged themselves.
				if (value != isOn) {
					isOn = value;
					thumb.Image = (On ? (Enabled ? onThumbBitmap : onThumbDisabledBitmap) : (Enabled ? offThumbBitmap : offThumbDisabledBitmap));
					SetNeedsRefresh();
				}
			}
		}

		public override void Tap()
		{
			// Recording the current value here makes a Tap() call count as a fresh toggle when
			// HandleTapped compares against it.
			initialTouchState = On;
			base.Tap();
		}

		public void SetImages(FNBitmap onBitmap, FNBitmap onDisabledBitmap, FNBitmap offBitmap, FNBitmap offDisabledBitmap, FNBitmap onThumbBitmap, FNBitmap onThumbDisabledBitmap, FNBitmap offThumbBitmap, FNBitmap offThumbDisabledBitmap)
		{
			this.onBitmap = onBitmap;
			this.onDisabledBitmap = onDisabledBitmap;
			this.offBitmap = offBitmap;
			this.offDisabledBitmap = offDisabledBitmap;
			this.onThumbBitmap = onThumbBitmap;
			this.onThumbDisabledBitmap = onThumbDisabledBitmap;
			this.offThumbBitmap = offThumbBitmap;
			this.offThumbDisabledBitmap = offThumbDisabledBitmap;

			// Track sizes and insets come from the normal bitmaps; the disabled bitmaps never
			// affect size.
			onTrack.Size = this.onBitmap.Size;
			onTrack.Image = (Enabled ? this.onBitmap : this.onDisabledBitmap);
			onTrack.Insets = new FNRectangleInsets(this.onBitmap.Size);
			offTrack.Size = this.offBitmap.Size;
			offTrack.Image = (Enabled ? this.offBitmap : this.offDisabledBitmap);
			offTrack.Insets = new FNRectangleInsets(this.offBitmap.Size);
			thumb.Image = (On ? (Enabled ? this.onThumbBitmap : this.onThumbDisabledBitmap) : (Enabled ? this.offThumbBitmap : this.offThumbDisabledBitmap));
			// The thumb size always comes from the on-thumb bitmap, whatever state is shown.
			thumb.Size = onThumbBitmap.Size;

			SetSize();
		}

		public void SetText(string onText, string offText)
		{
			onLabel.Text = onText;
			offLabel.Text = offText;
			SetSize();
		}

		private void SetSize()
		{
			// sizes
			int height = Math.Max(Math.Max(onTrack.Height, offTrack.Height), thumb.Height);
			int trackHeight = height;
			// Height is the tallest of the tracks and the thumb; width leaves room beside the
			// thumb for the wider label plus padding on both sides.
			int width = Math.Max(onLabel.Width, offLabel.Width) + DefaultPadding * 2 + thumb.Width;
			// With no on text the switch takes a compact size: width is five thirds of the thumb
			// width (a 30-pixel thumb gives 50), height is the thumb height, and the track is as
			// tall as the on bitmap.
			if (string.IsNullOrEmpty(onLabel.Text)) {
				// "no" switch
				width = onThumbBitmap.Width * 5 / 3;
				height = onThumbBitmap.Height;
				trackHeight = onBitmap.Height;
			}
			// fixedWidth widens the control, and the tracks below take the same width.
			width = fixedWidth > width ? fixedWidth : width;
			Size = new Size(width, height);

			onTrack.Size = new Size(width, trackHeight);
			onTrack.Y = (Height - trackHeight) / 2;

			// offsets
			width -= thumb.Width;
			// Width now holds the free space beside the thumb, and each label is centred in it,
			// nudged by textOffsets.X toward the thumb. Example: labels 30 and 40, padding 10,
			// thumb 40, offset 3 give width 100 and free space 60; onOffset = -30 - 15 + 3 = -42,
			// so with the thumb at 60 the on label starts at 18; offOffset = 10 - 3 = 7, so with
			// the thumb at 0 the off label starts at 47.
			onOffset = -onLabel.Width - (width - onLabel.Width) / 2 + textOffsets.X;
			onLabel.Y = (Height - onLabel.Height) / 2 + textOffsets.Y;
			offTrack.Size = onTrack.Size;
			offTrack.Y = (Height - trackHeight) / 2;
			offOffset = (width - offLabel.Width) / 2 - textOffsets.X;
			offLabel.Y = (Height - offLabel.Height) / 2 + textOffsets.Y;

			// refresh
			SetNeedsRefresh();
		}

		// tapping method

		public void HandleTapped(object sender, EventArgs e)
		{
			// Flips only if the touch release has not already changed the value since the touch or
			// Tap began.
			if (On == initialTouchState) {
				On = !initialTouchState;
				FireValueChanged();
			}
		}

		public override void HandleTouchInput(FNTouchInput input)
		{
			// drag handling
			if (input.Action == FNInputAction.Cancel) {
				// Cancel drops the drag so the next refresh snaps the thumb back to the end given
				// by On.
				touchX = -1;
				SetNeedsRefresh();
				input.Handled = true;
			} else if (input.NumTouches == 1 && input.Action == FNInputAction.Up) {
				// A single-touch release of an active touch picks the value by half: with Width
				// 100, X 50 turns it on and X 49 turns it off. If the value is unchanged, the
				// refresh still snaps the thumb back from its drag position.
				if (Touching) {
					touchX = -1;
					bool newOn = (input.Location.X >= Width / 2);
					if (newOn != On) {
						On = newOn;
						FireValueChanged();
					} else {
						SetNeedsRefresh();
					}
				}
				input.Handled = true;
			}

			// let the base class determine who gets the touch input
			base.HandleTouchInput(input);

			// track touch
			if (input.NumTouches == 1) {
				// Touch-down records the starting value for HandleTapped and starts a drag at the
				// touch x clamped to 0..Width; moves update it only while Touching.
				if (input.Action == FNInputAction.Down) {
					initialTouchState = On;
					touchX = input.Location.X < 0 ? 0 : (input.Location.X > Width ? Width : input.Location.X);
					SetNeedsRefresh();
					input.Handled = true;
				} else if (input.Action == FNInputAction.Move) {
					if (Touching) {
						touchX = input.Location.X < 0 ? 0 : (input.Location.X > Width ? Width : input.Location.X);
						SetNeedsRefresh();
					}
					input.Handled = true;
				}
			}
		}

		// misc methods

		protected void FireValueChanged()
		{
			// Called only after a change, so !On is the previous value reported to the
			// accessibility provider.
			ValueChanged?.Invoke(this, EventArgs.Empty);
			automationProvider?.RaiseToggleStateChange(!On, On);
		}
	}
}
