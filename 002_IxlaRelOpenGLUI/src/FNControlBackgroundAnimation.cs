/*
 * Animates a control's background color together with the frame and alpha changes that
 * FNControlAnimation handles. Begin sets the start color, Animate blends each ARGB channel by
 * percent, and End sets the final color; each then calls the base class. None of them does
 * anything once complete is set, and all skip color work when the two colors are equal. The
 * shorter constructors chain to the full one with both alphas set to 1.0 and null for the begin,
 * animate or end callbacks they don't take.
 */
using System;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI
{
	//
	// Subclass of FNControlAnimation that animates the control's background color and other properties.
	//

	public class FNControlBackgroundAnimation : FNControlAnimation
	{
		public Color fromBackgroundColor;
		public Color toBackgroundColor;

		public FNControlBackgroundAnimation(float duration, FNControl control, FNAnimationFlags flags,
			FNAnimationBeginEnd begin, FNAnimationAnimate animate, FNAnimationBeginEnd end,
			Rectangle fromFrame, Rectangle toFrame, float fromAlpha, float toAlpha, Color fromBackgroundColor, Color toBackgroundColor)
			: base(duration, control, flags, begin, animate, end, fromFrame, toFrame, fromAlpha, toAlpha)
		{
			this.fromBackgroundColor = fromBackgroundColor;
			this.toBackgroundColor = toBackgroundColor;
		}

		public FNControlBackgroundAnimation(float duration, FNControl control, FNAnimationFlags flags,
			FNAnimationBeginEnd begin, FNAnimationAnimate animate, FNAnimationBeginEnd end,
			Rectangle fromFrame, Rectangle toFrame, Color fromBackgroundColor, Color toBackgroundColor)
			: this(duration, control, flags, begin, animate, end, fromFrame, toFrame, 1.0f, 1.0f, fromBackgroundColor, toBackgroundColor) { }

		public FNControlBackgroundAnimation(float duration, FNControl control, FNAnimationFlags flags,
			FNAnimationBeginEnd end, Rectangle fromFrame, Rectangle toFrame, Color fromBackgroundColor, 
			Color toBackgroundColor)
			: this(duration, control, flags, null, null, end, fromFrame, toFrame, 1.0f, 1.0f, fromBackgroundColor, toBackgroundColor) { }

		public FNControlBackgroundAnimation(float duration, FNControl control, FNAnimationFlags flags,
			Rectangle fromFrame, Rectangle toFrame, Color fromBackgroundColor, Color toBackgroundColor)
			: this(duration, control, flags, null, null, null, fromFrame, toFrame, 1.0f, 1.0f, fromBackgroundColor, toBackgroundColor) { }

		public override void Begin()
		{
			// Once the animation is complete, later calls leave the control's color and the base
			// state untouched.
			if (!complete)
			{
				// set the initial property values

				if (fromBackgroundColor != toBackgroundColor)
				{
					// The start color is applied before base.Begin, so it is in place before the
					// base class finishes beginning.
					control.BackgroundColor = fromBackgroundColor;
				}

				// call the base class to finish off the begin

				base.Begin();
			}
		}

		public override void Animate(float percent)
		{
			if (!complete)
			{
				// do the animation

				if (fromBackgroundColor != toBackgroundColor)
				{
					// Each channel is from + (to - from) * percent, rounded; for example A from 0
					// to 255 at percent 0.5 gives 127.5, which Math.Round makes 128. A percent
					// outside 0 to 1 can give a channel outside 0 to 255, and Color.FromArgb
					// throws on that.
					control.BackgroundColor = Color.FromArgb((int)Math.Round(fromBackgroundColor.A + (toBackgroundColor.A - fromBackgroundColor.A) * percent),
												(int)Math.Round(fromBackgroundColor.R + (toBackgroundColor.R - fromBackgroundColor.R) * percent),
												(int)Math.Round(fromBackgroundColor.G + (toBackgroundColor.G - fromBackgroundColor.G) * percent),
												(int)Math.Round(fromBackgroundColor.B + (toBackgroundColor.B - fromBackgroundColor.B) * percent));
				}

				// call the base class to finish off the animate

				base.Animate(percent);
			}
		}

		public override void End()
		{
			if (!complete)
			{
				// set the final property values

				if (fromBackgroundColor != toBackgroundColor)
				{
					// Setting toBackgroundColor directly leaves the exact target color, not a
					// rounded blend.
					control.BackgroundColor = toBackgroundColor;
				}

				// call the base class to finish off the end

				base.End();
			}
		}
	}
}
