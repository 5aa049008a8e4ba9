/*
 * A slider used as a scroll bar: no fill image, not focusable, with its thumb length and Position
 * set by the owning scroll area. On touch screens the track is hidden and touch input is turned
 * off. There it appears only as a brief indicator, shown by pan recognizer events while it moves
 * and hidden by a one-shot timer HIDE_TIME_SECS after movement stops.
 */
using System;
using System.Drawing;
using IxlaRel.OpenGL.Res;
using OpenTK;
using IxlaRel.OpenGL.UI.Automation;
using System.Windows.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{

	// FNScrollBar class

	public class FNScrollBar : FNSlider
	{
		/// <summary>
		/// Padding added on both sides of the bar's thickness, scaled to the canvas.
		/// </summary>
		public static int DefaultPadding = FNCanvas.Scale(2);
		public static FNBitmap DefaultHorizontalThumb = FNRes.Image.HorizontalSliderFill;
		public static FNBitmap DefaultHorizontalThumbDisabled = FNRes.Image.HorizontalSliderFillDisabled;
		public static FNBitmap DefaultVerticalThumb = FNRes.Image.VerticalSliderFill;
		public static FNBitmap DefaultVerticalThumbDisabled = FNRes.Image.VerticalSliderFillDisabled;

		protected FNScrollBarVisibility visibility;

		// init

		public FNScrollBar(FNCanvas canvas, string name, FNPanGestureRecognizer recognizer, bool horizontal = true, FNScrollBarVisibility visibility = FNScrollBarVisibility.IfNecessary) : base(canvas, name, horizontal ? DefaultHorizontalThumb : DefaultVerticalThumb,
																																	  horizontal ? DefaultHorizontalThumbDisabled : DefaultVerticalThumbDisabled,
																																	  horizontal ? FNSlider.DefaultHorizontalTrack : FNSlider.DefaultVerticalTrack,
																																	  horizontal ? FNSlider.DefaultHorizontalTrackDisabled : FNSlider.DefaultVerticalTrackDisabled,
																																	  horizontal ? FNSlider.DefaultHorizontalTrack : FNSlider.DefaultVerticalTrack,
																																	  horizontal ? FNSlider.DefaultHorizontalTrackDisabled : FNSlider.DefaultVerticalTrackDisabled,
																																	  horizontal, horizontal ? 0 : 1, horizontal ? 1 : 0, 0, 1)
		{
			this.visibility = visibility;
			ThumbImageControl.Insets = new FNRectangleInsets(ThumbImageControl.Image.Size);
			FillImageControl.Visible = false;

			CanFocus = false;
			if (canvas.IsTouchScreen)
			{
				TrackImageControl.Visible = false;
				TouchEnabled = false;
				// The shared recognizer from the scroll area drives the indicator; this is wired
				// up only on touch screens.
				recognizer.Recognized += new EventHandler(HandlePan);
			}
		}

		// Dispose

		protected override void Dispose(bool disposing)
		{
			// Stops a pending hide timer so it cannot fire after the bar is disposed.
			if (disposing && hideTimer != null)
			{
				hideTimer.Stop();
				hideTimer = null;
			}
			base.Dispose(disposing);
		}

		// visibility

		public FNScrollBarVisibility Visibility
		{
			get { return visibility; }
			set { visibility = value; }
		}

		// for drawing horizontal scroll bar

		public int HorizontalHeight
		{
			// Thickness is the larger of the track and thumb bitmaps plus padding on both sides:
			// with heights 8 and 10 and padding 2, that is 14.
			get { return Math.Max(trackBitmap.Height, thumbBitmap.Height) + DefaultPadding * 2; }
		}

		// for drawing vertical scroll bar

		public int VerticalWidth
		{
			get { return Math.Max(trackBitmap.Width, thumbBitmap.Width) + DefaultPadding * 2; }
		}

		// drawing

		public override void DrawControls(FNDrawState drawState)
		{
			// On touch screens the bar draws nothing unless the pan indicator is showing.
			if (!canvas.IsTouchScreen || showIndicator)
				base.DrawControls(drawState);
		}

		// scrolling

		private FNTimer hideTimer = null;
		public const double HIDE_TIME_SECS = 1.0;

		private bool showIndicator = false;
		private float previousPosition;

		public void HandlePan(object sender, EventArgs e)
		{
			var rec = (FNPanGestureRecognizer)sender;
			// The indicator stays visible while the pan reports Moved, or while Position still
			// changes by at least 0.001, compared in whole thousandths. Otherwise a single hide
			// timer is started if none is pending.
			if (rec.State == FNGestureState.Moved || (int)(previousPosition * 1000) != (int)(Position * 1000))
			{
				showIndicator = true;
				if (hideTimer != null)
				{
					hideTimer.Stop();
					hideTimer = null;
				}
			}
			else if (hideTimer == null)
			{
				hideTimer = new FNTimer(HIDE_TIME_SECS, HandleHideTimer, false);
				hideTimer.Start();
			}
			// Kept for the next event, so motion that is still going, such as a fling, keeps the
			// indicator visible.
			previousPosition = Position;
		}

		public void HandleHideTimer(object sender, EventArgs e)
		{
			// Hides the indicator and asks for a redraw. Clearing the timer lets the next idle pan
			// event start a new one.
			showIndicator = false;
			SetNeedsRefresh();
			hideTimer = null;
		}
	}
}
