/*
 * Implements a slider control built from three child images (track, fill and thumb) plus a focus
 * outline drawn around the thumb. Every constructor ends in Initialize, either directly with
 * bitmaps or through InitializeColors, which first builds solid bitmaps from colors. Position,
 * range and image changes only store values and flag a refresh, and Refresh later lays out the
 * three images from the position scaled to 0..1. Touch and key handlers turn pointer locations or
 * key steps into a new position and raise PositionChanging while dragging and PositionChanged once
 * a change is final. A range whose MinPosition is greater than its MaxPosition is allowed, and it
 * reverses which end of the track the fill grows from.
 */
using System;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls {

public class FNSlider : FNControl
{
	// constructors
	// ------------------------------------------------------------------------------------

	#region Constructors
	public FNSlider(FNCanvas canvas, string name, FNBitmap thumbBitmap, FNBitmap thumbDisabledBitmap,
					FNBitmap fillBitmap, FNBitmap fillDisabledBitmap, FNBitmap trackBitmap, FNBitmap trackDisabledBitmap,
					bool horizontal = true, float minPosition = 0.0f, float maxPosition = 1.0f, float position = 0.0f, float increment = 1.0f) : base(canvas, name)
	{
		Initialize(thumbBitmap, thumbDisabledBitmap, fillBitmap, fillDisabledBitmap, trackBitmap, trackDisabledBitmap,
					horizontal, minPosition, maxPosition, position, increment);
	}

	public FNSlider(FNCanvas canvas, string name, FNBitmap thumbBitmap, FNBitmap thumbDisabledBitmap,
					Color fillColor, Color fillDisabledColor, Color trackColor, Color trackDisabledColor,
					int thickness = 3, bool horizontal = true,
					float minPosition = 0.0f, float maxPosition = 1.0f, float position = 0.0f, float increment = 1.0f) : base(canvas, name)
	{
		// Only the fill and track are built from colors; the thumb still comes from the given
		// bitmaps.
		InitializeColors(thumbBitmap, thumbDisabledBitmap, fillColor, fillDisabledColor, trackColor, trackDisabledColor, thickness, horizontal,
							minPosition, maxPosition, position, increment);
	}

	public FNSlider(FNCanvas canvas, string name, bool horizontal = true, float minPosition = 0.0f, float maxPosition = 1.0f, float position = 0.0f, float increment = 1.0f) : base(canvas, name)
	{
		// Only DefaultFillColor decides between the color path and the bitmap path. The
		// thumbBitmap fields passed below are still null at this point, so SetThumbImages falls
		// back to DefaultThumb and DefaultThumbDisabled.
		if (DefaultFillColor != Color.Transparent)
		{
			InitializeColors(thumbBitmap, thumbDisabledBitmap,
							DefaultFillColor, DefaultFillDisabledColor, DefaultTrackColor, DefaultTrackDisabledColor, DefaultThickness,
							horizontal, minPosition, maxPosition, position, increment);
		}
		else
		{
			if (horizontal)
			{
				Initialize(DefaultThumb, DefaultThumbDisabled, DefaultHorizontalFill, DefaultHorizontalFillDisabled, DefaultHorizontalTrack, DefaultHorizontalTrackDisabled,
						horizontal, minPosition, maxPosition, position, increment);
			}
			else
			{
				Initialize(DefaultThumb, DefaultThumbDisabled, DefaultVerticalFill, DefaultVerticalFillDisabled, DefaultVerticalTrack, DefaultVerticalTrackDisabled,
						horizontal, minPosition, maxPosition, position, increment);
			}
		}
	}

	/// <summary>
	/// Gives a horizontal slider over 0..1 starting at 0, with increment 1, which turns off touch
	/// snapping.
	/// </summary>
	public FNSlider(FNCanvas canvas, string name) : this(canvas, name, true, 0, 1, 0, 1)
	{
	}
	#endregion


	// dispose methods
	// ------------------------------------------------------------------------------------

	#region Dispose methods
	protected override void Dispose(bool disposing)
	{
		// The focus line is not a child control, so it is disposed here and not by the base class.
		if (disposing && focusLine != null)
		{
			focusLine.Dispose();
		}
		focusLine = null;
		base.Dispose(disposing);
	}
	#endregion


	// refresh methods
	// ------------------------------------------------------------------------------------

	#region Refresh method
	public override void Refresh(bool force = false)
	{
		if (needsRefresh || force)
		{
			// Layout is skipped until Initialize has created the child images.
			if (thumbImage != null)
			{
				// calculate the values to use across the refresh
				int margin = FNCanvas.Scale(2);
				int sliderMargin = FNCanvas.Scale(4);
				// Scales the position to 0..1 from the lower bound, whatever the direction. For
				// min 0, max 10 and position 2.5 this gives 0.25, and for min 10, max 0 it also
				// gives 0.25; the reversed case is handled by anchoring the fill at the other end.
				float positionDelta = (position - Math.Min(minPosition, maxPosition)) / Math.Abs(maxPosition - minPosition);
				// EdgeOffset is in pixels and becomes a fraction of the track length here. With
				// edgeOffset 10, Width 104 and sliderMargin 4, edge is 0.1 and the next two lines
				// clamp positionDelta to 0.1..0.9.
				float edge = (float)edgeOffset / (float)((horizontal ? Width : Height) - sliderMargin);
				positionDelta = positionDelta < edge ? edge : positionDelta; 
				positionDelta = positionDelta > 1.0f - edge ? 1.0f - edge : positionDelta;

				// SetSize runs first so the cross-axis size used for centering below is current.
				SetSize();

				if (horizontal)
				{
					int trackWidth = Width - sliderMargin;
					trackImage.Frame = new Rectangle(margin, (Height - trackImage.Height) / 2, trackWidth, trackImage.Height);
					trackWidth -= thumbImage.Width;
					fillImage.Y = (Height - fillImage.Height) / 2;
					// The fill runs from the track start to the thumb center. With Width 104, a
					// thumb 20 wide, scale 1 and delta 0.5: trackWidth is 100, travel is 80, the
					// fill width is 10 + 40 = 50, fill X is 2 and its right edge is 52, so thumb X
					// is 42 and its center is 52.
					fillImage.Width = thumbImage.Width / 2 + (int)((float)trackWidth * positionDelta);
					if (minPosition <= maxPosition)
					{
						fillImage.X = trackImage.X;
						thumbImage.X = fillImage.Right - thumbImage.Width / 2;
					}
					else
					{
						// In a reversed range the fill grows leftward from the track's right end
						// and the thumb centers on the fill's left edge.
						fillImage.X = trackImage.Right - fillImage.Width;
						thumbImage.X = fillImage.X - thumbImage.Width / 2;
					}
					thumbImage.Y = (Height - thumbImage.Height) / 2;
				}
				else
				{
					int trackHeight = Height - sliderMargin;
					trackImage.Frame = new Rectangle((Width - trackImage.Width) / 2, margin, trackImage.Width, trackHeight);
					trackHeight -= thumbImage.Height;
					fillImage.X = (Width - fillImage.Width) / 2;
					fillImage.Height = thumbImage.Height / 2 + (int)((float)trackHeight * positionDelta);
					if (minPosition <= maxPosition)
					{
						// In a vertical slider the fill is anchored at the bottom, so larger
						// positions sit higher; in a reversed range it hangs from the top instead.
						fillImage.Y = trackImage.Bottom - fillImage.Height;
						thumbImage.Y = fillImage.Y - thumbImage.Height / 2;
					}
					else
					{
						fillImage.Y = trackImage.Y;
						thumbImage.Y = fillImage.Bottom - thumbImage.Height / 2;
					}
					thumbImage.X = (Width - thumbImage.Width) / 2;
				}

				// The outline is rebuilt around the thumb's new frame on every refresh so it
				// follows the thumb.
				focusLine.Clear();
				focusLine.AddOutside(thumbImage);

				base.Refresh(force);
			}
		}
	}
	#endregion


	// initialization methods
	// ------------------------------------------------------------------------------------

	#region Initialization methods
	private void Initialize(FNBitmap thumbBitmap, FNBitmap thumbDisabledBitmap, FNBitmap fillBitmap, FNBitmap fillDisabledBitmap,
							FNBitmap trackBitmap, FNBitmap trackDisabledBitmap, bool horizontal = true,
							float minPosition = 0.0f, float maxPosition = 1.0f, float position = 0.0f, float increment = 1.0f)
	{
		// horizontal must be stored before the Set*Images calls and SetSize, because they pick
		// defaults and axes from it.
		this.horizontal = horizontal;
		this.increment = increment;

		// create the controls
		trackImage = new FNImage(canvas, "trackImage");
		Add(trackImage);

		fillImage = new FNImage(canvas, "fillImage");
		Add(fillImage);
		
		thumbImage = new FNImage(canvas, "thumbImage");
		Add(thumbImage);

		// The focus line is not added as a child; DrawOver draws it separately.
		focusLine = new FNFocusLine(canvas, DefaultFocusColor);

		// set the main properties
		CanFocus = true;

		// initialize automation
		CleanupAutomationObjects();
		if (Canvas.AutomationEnabled)
		{
			automationProvider = new UI.Automation.FNSliderAutoProv(this);
		}

		// size the slider so the track thickness is appropriate
		if (horizontal)
		{
			// Only the length along the slider axis is set here; SetSize sets the cross-axis size
			// from the thumb and fill bitmaps.
			Width = FNCanvas.Scale(100);
		}
		else
		{
			Height = FNCanvas.Scale(100);
		}

		// set the parts and information
		SetThumbImages(thumbBitmap, thumbDisabledBitmap);
		// The images must be assigned before SetSize, which reads thumbBitmap and fillBitmap. The
		// range must be set before Position, whose setter clamps against it.
		SetFillImages(fillBitmap, fillDisabledBitmap);
		SetTrackImages(trackBitmap, trackDisabledBitmap);
		SetSize();
		SetPositionRange(minPosition, maxPosition);
		Position = position;

		// add the pan gesture recognizer
		new FNPanGestureRecognizer(this, null, false);
	}

	private void InitializeColors(FNBitmap thumbBitmap, FNBitmap thumbDisabledBitmap,
									Color fillColor, Color fillDisabledColor, Color trackColor, Color trackDisabledColor,
									int thickness = 3, bool horizontal = true,
									float minPosition = 0.0f, float maxPosition = 1.0f, float position = 0.0f, float increment = 1.0f)
	{
		Size size;
		FNBitmap fillBitmap, fillDisabledBitmap;
		FNBitmap trackBitmap, trackDisabledBitmap;

		// Thickness is raised to at least 3 pixels, so 1 becomes 3; with horizontal true the
		// bitmaps are then 16 by 3.
		if (thickness < 3)
		{
			thickness = 3;
		}
		
		// create the bitmaps
		if (horizontal)
		{
			size = new Size(16, thickness);
		}
		else
		{
			size = new Size(thickness, 16);
		}
		fillBitmap = new FNBitmap(size, fillColor, null);
		fillDisabledBitmap = new FNBitmap(size, fillDisabledColor, null);
		trackBitmap = new FNBitmap(size, trackColor, null);
		trackDisabledBitmap = new FNBitmap(size, trackDisabledColor, null);

		// initialize
		Initialize(thumbBitmap, thumbDisabledBitmap, fillBitmap, fillDisabledBitmap, trackBitmap, trackDisabledBitmap, horizontal,
					minPosition, maxPosition, position, increment);
	}
	#endregion


	// properties
	// ------------------------------------------------------------------------------------

	#region Properties
	public override bool Enabled
	{
		get { return base.Enabled; }

		set
		{
			// The enabled and disabled bitmaps of all three parts are swapped only on a real
			// change, before the base state updates.
			if (value != Enabled)
			{
				fillImage.Image = value ? fillBitmap : fillDisabledBitmap;
				trackImage.Image = value ? trackBitmap : trackDisabledBitmap;
				thumbImage.Image = value ? thumbBitmap : thumbDisabledBitmap;
				base.Enabled = value;
			}
		}
	}

	public bool EnableFill
	{
		get { return enableFill; }

		set
		{
			enableFill = value;
			// Hiding the fill does not change layout, because Refresh still sizes the fill to
			// place the thumb at its end.
			fillImage.Visible = enableFill;
			SetNeedsRefresh();

		}
	}

	protected bool enableFill = true;

	public int EdgeOffset
	{
		get { return edgeOffset; }

		set
		{
			edgeOffset = value;
			SetNeedsRefresh();
		}
	}
	#endregion


	// drawing methods
	// ------------------------------------------------------------------------------------

	#region Drawing methods
	public override void DrawControl(FNControl control, FNDrawState drawState)
	{
		base.DrawControl(control, drawState);
	}

	public override void DrawOver(FNDrawState drawState)
	{
		base.DrawOver(drawState);
		// The outline is drawn after the base content, and only while the canvas shows focus and
		// this slider has it.
		if (canvas.ShowFocus && HasFocus)
		{
			focusLine.Draw(canvas.ModelViewMatrix);
		}
	}
	#endregion


	// user interaction methods
	// ------------------------------------------------------------------------------------

	#region User interaction methods
	public override void HandleTouchInput(FNTouchInput input)
	{
		// handle touch up
		if (input.NumTouches == 1 && input.Action == FNInputAction.Up)
		{
			// Release is processed before the base call updates Touching, so a finished drag still
			// counts. It applies the final point with the grab offset and raises PositionChanged.
			if (Touching)
			{
				SetPosition(new Point(input.Location.X - touchOffset.X, input.Location.Y - touchOffset.Y), true);
				input.Handled = true;
			}
		}

		// let the base class set up the Touching property
		base.HandleTouchInput(input);

		// handle touch down and move
		if (input.NumTouches == 1 && input.Action == FNInputAction.Down)
		{
			// A press outside the thumb jumps the thumb to that point first. Because SetPosition
			// refreshes at once, the offset below is measured from the thumb's new center. A press
			// on the thumb keeps its offset, so the thumb does not jump.
			if (!thumbImage.Frame.Contains(input.Location))
			{
				SetPosition(input.Location, false);
			}
			touchOffset = new Point(input.Location.X - thumbImage.Center.X, input.Location.Y - thumbImage.Center.Y);
			input.Handled = true;
		}
		else if (input.NumTouches == 1 && input.Action == FNInputAction.Move && Touching)
		{
			// Subtracting the grab offset keeps the same point of the thumb under the finger while
			// dragging.
			SetPosition(new Point(input.Location.X - touchOffset.X, input.Location.Y - touchOffset.Y), false);
			input.Handled = true;
		}
	}

	public override void HandleKeyInput(FNKeyInput input)
	{
		float oldPosition = Position;

		switch (input.Key)
		{
			case FNKeyCode.Left:
				// Arrow keys act only along the slider's axis and step by 1% of the range. The
				// sign flips for reversed ranges so the thumb always moves in the arrow's screen
				// direction. Key steps are not snapped to Increment.
				if (horizontal)
				{
					float delta = Math.Abs(maxPosition - minPosition) / 100.0f;
					if (minPosition < maxPosition)
					{
						Position -= delta;
					}
					else
					{
						Position += delta;
					}
					input.Handled = true;
				}
				break;

			case FNKeyCode.Right:
				if (horizontal)
				{
					float delta = Math.Abs(maxPosition - minPosition) / 100.0f;
					if (minPosition < maxPosition)
					{
						Position += delta;
					}
					else
					{
						Position -= delta;
					}
					input.Handled = true;
				}
				break;

			case FNKeyCode.Up:
				if (!horizontal)
				{
					float delta = Math.Abs(maxPosition - minPosition) / 100.0f;
					if (minPosition < maxPosition)
					{
						Position += delta;
					}
					else
					{
						Position -= delta;
					}
					input.Handled = true;
				}
				break;

			case FNKeyCode.Down:
				if (!horizontal)
				{
					float delta = Math.Abs(maxPosition - minPosition) / 100.0f;
					if (minPosition < maxPosition)
					{
						Position -= delta;
					}
					else
					{
						Position += delta;
					}
					input.Handled = true;
				}
				break;

			case FNKeyCode.PageUp:
			{
				// Page keys step by 10% of the range. PageUp moves the thumb left on a horizontal
				// slider and up on a vertical one. For range 0..10 horizontal, delta becomes -1
				// and position 5 becomes 4.
				float delta = Math.Abs(maxPosition - minPosition) / 10.0f;
				if (!horizontal)
				{
					delta = -delta;
				}
				if (minPosition < maxPosition)
				{
					delta = -delta;
				}
				Position += delta;
				input.Handled = true;
				break;
			}
			
			case FNKeyCode.PageDown:
			{
				float delta = Math.Abs(maxPosition - minPosition) / 10.0f;
				if (!horizontal)
				{
					delta = -delta;
				}
				if (minPosition < maxPosition)
				{
					delta = -delta;
				}
				Position -= delta;
				input.Handled = true;
				input.Handled = true;
				break;
			}

			case FNKeyCode.Home:
				// Home and End go to MinPosition and MaxPosition as given, even when the range is
				// reversed.
				Position = MinPosition;
				input.Handled = true;
				break;

			case FNKeyCode.End:
				Position = MaxPosition;
				input.Handled = true;
				break;
		}

		// Unhandled keys go to the base class. Handled keys raise PositionChanged only if the
		// clamped position actually changed, so pressing Home at the minimum raises nothing.
		if (!input.Handled)
		{
			base.HandleKeyInput(input);
		}
		else if (position != oldPosition)
		{
			FirePositionChanged();
		}
	}

	public void FirePositionChanging()
	{
		// Nothing is raised when no handler is attached.
		if (PositionChanging != null)
		{
			PositionChanging(this, EventArgs.Empty);
		}
	}

	public void FirePositionChanged()
	{
		if (PositionChanged != null)
		{
			PositionChanged(this, EventArgs.Empty);
		}
	}
	#endregion


	// update methods
	// ------------------------------------------------------------------------------------

	#region Update methods
	private void SetSize()
	{
		int margin = FNCanvas.Scale(4);

		if (horizontal)
		{
			// The cross-axis size is the thumb bitmap plus a scaled 4-pixel margin, but at least
			// the fill bitmap's size. A 20-high thumb gives 24, unless the fill is 30 high, which
			// gives 30.
			int height = thumbBitmap.Height + margin;
			if (height < fillBitmap.Height)
			{
				height = fillBitmap.Height;
			}
			Height = height;
		}
		else
		{
			int width = thumbBitmap.Width + margin;
			if (width < fillBitmap.Width)
			{
				width = fillBitmap.Width;
			}
			Width = width;
		}
	}

	/// <summary>
	/// Writes the position field directly, bypassing the Position setter, which ignores assignments
	/// while Touching. `changed` chooses between raising PositionChanged and PositionChanging.
	/// </summary>
	private void SetPosition(Point touchLocation, bool changed)
	{
		if (horizontal)
		{
			int halfHigh = thumbImage.Width / 2;
			int highEdge = Width - thumbImage.Width + halfHigh;
			// The location is clamped to the span of possible thumb centers and then mapped
			// linearly onto the range. With Width 100, a thumb 20 wide, range 0..10 and x 55, the
			// result is (55 - 10) * 10 / 80 = 5.625.
			if (touchLocation.X < halfHigh)
			{
				touchLocation.X = halfHigh;
			}
			else if (touchLocation.X > highEdge)
			{
				touchLocation.X = highEdge;
			}

			double newPosition = (touchLocation.X - halfHigh) * Math.Abs(maxPosition - minPosition) / (Width - thumbImage.Width);
			if (minPosition < maxPosition)
			{
				newPosition = minPosition + newPosition;
				// Snapping applies only to values strictly inside the range, so the endpoints stay
				// exactly reachable. An Increment of exactly 1 turns snapping off. With increment
				// 0.5, 5.625 becomes Math.Round(11.25) * 0.5 = 5.5.
				if (increment != 1)
				{
					newPosition = ((newPosition > minPosition) && (newPosition < maxPosition)) ? Math.Round(newPosition / increment) * increment : newPosition;
				}
			}
			else
			{
				newPosition = minPosition - newPosition;
				if (increment != 1)
				{
					newPosition = ((newPosition < minPosition) && (newPosition > maxPosition)) ? Math.Round(newPosition / increment) * increment : newPosition;
				}
			}
			position = (float)newPosition;
		}
		else
		{
			int halfHigh = thumbImage.Height / 2;
			int highEdge = Height - thumbImage.Height + halfHigh;
			if (touchLocation.Y < halfHigh)
			{
				touchLocation.Y = halfHigh;
			}
			else if (touchLocation.Y > highEdge)
			{
				touchLocation.Y = highEdge;
			}

			float newPosition = (float)(touchLocation.Y - halfHigh) * Math.Abs(maxPosition - minPosition) / (Height - thumbImage.Height);
			// The top of a vertical slider maps to maxPosition, so the offset from the top is
			// subtracted in a normal range and added in a reversed one.
			position = minPosition < maxPosition ? maxPosition - newPosition : maxPosition + newPosition;
			if (increment != 1 && position > Math.Min(minPosition, maxPosition) && position < Math.Max(minPosition, maxPosition))
			{
				position = (float)(Math.Round(position / increment) * increment);
			}
		}

		// A forced refresh updates the thumb frame at once, which HandleTouchInput relies on when
		// it computes the grab offset.
		Refresh(true);
		if (changed)
		{
			FirePositionChanged();
		}
		else
		{
			FirePositionChanging();
		}
	}

	public void SetThumbImages(FNBitmap thumbBitmap, FNBitmap thumbDisabledBitmap = null)
	{
		this.thumbBitmap = thumbBitmap == null ? DefaultThumb : thumbBitmap;
		// A null disabled bitmap reuses the given enabled bitmap; only when both are null does it
		// use DefaultThumbDisabled.
		this.thumbDisabledBitmap = thumbDisabledBitmap == null ? (thumbBitmap == null ? DefaultThumbDisabled : thumbBitmap) : thumbDisabledBitmap;

		thumbImage.Image = Enabled ? this.thumbBitmap : this.thumbDisabledBitmap;
		thumbImage.Insets = new FNRectangleInsets(thumbImage.Image.Size);

		SetNeedsRefresh();
	}

	public void SetFillImages(FNBitmap fillBitmap, FNBitmap fillDisabledBitmap = null)
	{
		// Fill and track defaults depend on orientation, so these methods must run after
		// horizontal is set.
		this.fillBitmap = fillBitmap == null ? (horizontal ? DefaultHorizontalFill : DefaultVerticalFill) : fillBitmap;
		this.fillDisabledBitmap = fillDisabledBitmap == null ? (fillBitmap == null ? (horizontal ? DefaultHorizontalFillDisabled : DefaultVerticalFillDisabled) : fillBitmap) : fillDisabledBitmap;

		fillImage.Image = Enabled ? this.fillBitmap : this.fillDisabledBitmap;
		fillImage.Insets = new FNRectangleInsets(fillImage.Image.Size);

		SetNeedsRefresh();
	}

	public void SetTrackImages(FNBitmap trackBitmap, FNBitmap trackDisabledBitmap = null)
	{
		this.trackBitmap = trackBitmap == null ? (horizontal ? DefaultHorizontalTrack : DefaultVerticalTrack) : trackBitmap;
		this.trackDisabledBitmap = trackDisabledBitmap == null ? (trackBitmap == null ? (horizontal ? DefaultHorizontalTrackDisabled : DefaultVerticalTrackDisabled) : trackBitmap) : trackDisabledBitmap;

		trackImage.Image = Enabled ? this.trackBitmap : this.trackDisabledBitmap;
		trackImage.Insets = new FNRectangleInsets(trackImage.Image.Size);

		SetNeedsRefresh();
	}

	public float Position
	{
		get { return position; }

		set
		{
			// Assignments are ignored during a touch drag, so neither code nor keys override the
			// finger.
			if (!Touching)
			{
				if (minPosition < maxPosition)
				{
					// The value is clamped to the ordered bounds: with min 10 and max 0, a value
					// of 12 becomes 10.
					position = value < minPosition ? minPosition : (value > maxPosition ? maxPosition : value);
				}
				else
				{
					position = value < maxPosition ? maxPosition : (value > minPosition ? minPosition : value);
				}

				// A NaN passes both comparisons, which are false for NaN, so it is replaced here
				// by the lower bound.
				if (float.IsNaN(position))
				{
					position = Math.Min(minPosition, maxPosition);
				}

				SetNeedsRefresh();
			}
		}
	}

	public float MinPosition
	{
		get { return minPosition; }
		// Changing a bound does not re-clamp the current position; only the next Position
		// assignment does.
		set { minPosition = value; SetNeedsRefresh(); }
	}

	public float MaxPosition
	{
		get { return maxPosition; }
		set { maxPosition = value; SetNeedsRefresh(); }
	}

	public float Increment
	{
		get { return increment; }
		// No refresh is flagged, since Increment only affects snapping on later touch input.
		set { increment = value; }
	}

	public void SetPositionRange(float minPosition, float maxPosition)
	{
		this.minPosition = minPosition;
		this.maxPosition = maxPosition;
		SetNeedsRefresh();
	}

	public FNImage ThumbImageControl
	{
		get { return thumbImage; }
	}

	public FNImage FillImageControl
	{
		get { return fillImage; }
	}
	public FNImage TrackImageControl
	{
		get { return trackImage; }
	}

	public FNFocusLine FocusLine
	{
		get { return focusLine; }
	}
	#endregion


	// variables
	// ------------------------------------------------------------------------------------

	#region Variables
	protected FNImage thumbImage;
	protected FNImage fillImage;
	protected FNImage trackImage;
	protected FNBitmap thumbBitmap;
	protected FNBitmap thumbDisabledBitmap;
	protected FNBitmap fillBitmap;
	protected FNBitmap fillDisabledBitmap;
	protected FNBitmap trackBitmap;
	protected FNBitmap trackDisabledBitmap;
	protected FNFocusLine focusLine;

	/// <summary>
	/// Kept between the lower and upper bound by the Position setter and SetPosition, but not when
	/// the range changes afterwards.
	/// </summary>
	protected float position;
	protected float minPosition;
	protected float maxPosition;
	protected bool horizontal;
	/// <summary>
	/// The distance from the thumb center to the press point, kept for the whole drag.
	/// </summary>
	protected Point touchOffset;
	protected int edgeOffset;
	protected float increment;

	public event EventHandler PositionChanged;
	public event EventHandler PositionChanging;
	#endregion


	// class methods
	// ------------------------------------------------------------------------------------

	#region Class methods
	public static FNBitmap DefaultThumb = FNRes.Image.SliderThumb;
	public static FNBitmap DefaultThumbDisabled = FNRes.Image.SliderThumbDisabled;

	public static FNBitmap DefaultHorizontalFill = FNRes.Image.HorizontalSliderFill;
	public static FNBitmap DefaultHorizontalFillDisabled = FNRes.Image.HorizontalSliderFillDisabled;
	public static FNBitmap DefaultHorizontalTrack = FNRes.Image.HorizontalSliderTrack;
	public static FNBitmap DefaultHorizontalTrackDisabled = FNRes.Image.HorizontalSliderTrackDisabled;

	public static FNBitmap DefaultVerticalFill = FNRes.Image.VerticalSliderFill;
	public static FNBitmap DefaultVerticalFillDisabled = FNRes.Image.VerticalSliderFillDisabled;
	public static FNBitmap DefaultVerticalTrack = FNRes.Image.VerticalSliderTrack;
	public static FNBitmap DefaultVerticalTrackDisabled = FNRes.Image.VerticalSliderTrackDisabled;

	/// <summary>
	/// While this stays Transparent, the parameterless constructors use the bitmap defaults instead
	/// of building bitmaps from colors.
	/// </summary>
	public static Color DefaultFillColor = Color.Transparent;
	public static Color DefaultFillDisabledColor = Color.Transparent;
	public static Color DefaultTrackColor = Color.Transparent;
	public static Color DefaultTrackDisabledColor = Color.Transparent;
	public static Color DefaultFocusColor = Color.White;
	public static int DefaultThickness = 3;
	#endregion
}

}
