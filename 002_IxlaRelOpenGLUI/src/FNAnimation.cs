/*
 * Runs an animation on a control, measured in either elapsed time or ticks. The caller advances
 * currentTime or currentTicks, calls Animate each step until Expired, and then calls End. Begin
 * marks the animation started, may show the control, and fires the begin callback. Animate turns
 * progress into a fraction passed to the animate callback, and End may hide the control, fires the
 * end callback and sets complete. Progress follows a linear ramp or a decelerating curve whose
 * coefficients are recomputed when Duration or TotalTicks changes. FNControlAnimation adds frame
 * and alpha interpolation before delegating to these steps.
 */
namespace IxlaRel.OpenGL.UI
{
	using System;
	using System.Drawing;
	using IxlaRel.OpenGL.UI.Controls;

	public class FNAnimation
	{
		/// <summary>
		/// Shared counter, so ids start at 1 and rise by one per construction.
		/// </summary>
		private static int NextId;

		public int id;
		public float duration;
		public float currentTime;
		public int totalTicks;
		public int currentTicks;
		public FNControl control;
		public FNAnimationFlags flags;
		public FNAnimationBeginEnd begin;
		public FNAnimationBeginEnd end;
		public FNAnimationAnimate animate;
		public bool started;
		public bool complete;
		public bool trace;
		public bool useTickIncrements = true;
		public bool decelerate = true;
		public float v0;
		public float a;

		public FNAnimation(float duration, FNControl control, FNAnimationFlags flags, FNAnimationBeginEnd begin, FNAnimationAnimate animate, FNAnimationBeginEnd end)
		{
			id = ++NextId;
			this.duration = duration;
			this.control = control;
			this.flags = flags;
			this.begin = begin;
			this.animate = animate;
			this.end = end;
			OnDurationChange();
		}

		public bool Expired
		{
			// The comparison is strict, so the step where progress equals the total is still not
			// expired and gets a Percent of 1.
			get { return useTickIncrements ? currentTicks > totalTicks : currentTime > duration; }
		}

		public float Percent
		{
			// Evaluates v0·t + ½·a·t², capped at 1 but not floored. With deceleration and T = 10,
			// t = 5: 0.2·5 − 0.01·25 = 0.75.
			get { return (float)Math.Min(v0 * t + 0.5 * a * (float)Math.Pow(t, 2.0), 1.0); }
		}

		public float Duration
		{
			get { return duration; }
			set
			{
				duration = value;
				OnDurationChange();
			}
		}

		public float CurrentTime
		{
			get { return currentTime; }
			set { currentTime = value; }
		}

		public int TotalTicks
		{
			get { return totalTicks; }
			set
			{
				totalTicks = value;
				OnDurationChange();
			}
		}

		public int CurrentTicks
		{
			get { return currentTicks; }
			set { currentTicks = value; }
		}

		protected float T
		{
			// Total span, in ticks or seconds, chosen by useTickIncrements.
			get { return useTickIncrements ? totalTicks : duration; }
		}

		protected float t
		{
			// Progress so far, in the same unit as T.
			get { return useTickIncrements ? currentTicks : currentTime; }
		}

		protected void OnDurationChange()
		{
			// This local t is 1/T, not the t property.
			var t = 1.0f / T;
			// With deceleration, v0 = 2/T and a = −2/T², so progress reaches exactly 1 at t = T
			// with zero velocity. Changing useTickIncrements or decelerate directly does not rerun
			// this.
			if (decelerate)
			{
				v0 = 2.0f * t;
				a = -v0 / T;
			}
			else
			{
				v0 = t;
				a = 0.0f;
			}
		}

		public virtual void Begin()
		{
			// Runs once: a second call, or a call after End, does nothing.
			if (!started && !complete)
			{
				started = true;
				if (flags == FNAnimationFlags.Show)
				{
					control.Visible = true;
				}
				if (begin != null) begin(this);
			}
		}

		public virtual void Animate(float percent)
		{
			// The callback fires only between Begin and End.
			if (started && !complete && animate != null)
			{
				animate(this, percent);
			}
		}

		public void Animate()
		{
			Animate(Percent);
		}

		public virtual void End()
		{
			// Hide and the end callback happen only if Begin ran, but complete is set either way.
			if (started && !complete)
			{
				if (flags == FNAnimationFlags.Hide)
				{
					control.Visible = false;
				}
				if (end != null) end(this);
			}
			complete = true;
		}
	}

	public class FNControlAnimation : FNAnimation
	{
		public Rectangle fromFrame;
		public Rectangle toFrame;
		public float fromAlpha;
		public float toAlpha;

		public FNControlAnimation(float duration, FNControl control, FNAnimationFlags flags, FNAnimationBeginEnd begin, FNAnimationAnimate animate, FNAnimationBeginEnd end, Rectangle fromFrame, Rectangle toFrame, float fromAlpha, float toAlpha)
			: base(duration, control, flags, begin, animate, end)
		{
			// The other overloads pass matching from and to values for whatever they don't
			// animate: alpha 1 to 1, or two empty rectangles. The equality checks below then leave
			// that property alone.
			this.fromFrame = fromFrame;
			this.toFrame = toFrame;
			this.fromAlpha = fromAlpha;
			this.toAlpha = toAlpha;
		}

		public FNControlAnimation(float duration, FNControl control, FNAnimationFlags flags, FNAnimationBeginEnd begin, FNAnimationAnimate animate, FNAnimationBeginEnd end, Rectangle fromFrame, Rectangle toFrame)
			: this(duration, control, flags, begin, animate, end, fromFrame, toFrame, 1.0f, 1.0f)
		{
		}

		public FNControlAnimation(float duration, FNControl control, FNAnimationFlags flags, FNAnimationBeginEnd begin, FNAnimationAnimate animate, FNAnimationBeginEnd end, float fromAlpha, float toAlpha)
			: this(duration, control, flags, begin, animate, end, Rectangle.Empty, Rectangle.Empty, fromAlpha, toAlpha)
		{
		}

		public FNControlAnimation(float duration, FNControl control, FNAnimationFlags flags, FNAnimationBeginEnd end, Rectangle fromFrame, Rectangle toFrame)
			: this(duration, control, flags, null, null, end, fromFrame, toFrame)
		{
		}

		public FNControlAnimation(float duration, FNControl control, FNAnimationFlags flags, FNAnimationBeginEnd end, float fromAlpha, float toAlpha)
			: this(duration, control, flags, null, null, end, Rectangle.Empty, Rectangle.Empty, fromAlpha, toAlpha)
		{
		}

		public FNControlAnimation(float duration, FNControl control, FNAnimationFlags flags, Rectangle fromFrame, Rectangle toFrame)
			: this(duration, control, flags, null, null, null, fromFrame, toFrame)
		{
		}

		public FNControlAnimation(float duration, FNControl control, FNAnimationFlags flags, float fromAlpha, float toAlpha)
			: this(duration, control, flags, null, null, null, Rectangle.Empty, Rectangle.Empty, fromAlpha, toAlpha)
		{
		}

		public override void Begin()
		{
			if (!complete)
			{
				if (fromFrame != toFrame)
				{
					control.Frame = fromFrame;
				}
				if (fromAlpha != toAlpha)
				{
					control.Alpha = fromAlpha;
					// Visibility becomes true only when the target alpha is exactly 1. base.Begin
					// runs afterwards, so a Show flag still forces the control visible.
					control.Visible = toAlpha == 1.0f;
				}
				base.Begin();
			}
		}

		public override void Animate(float percent)
		{
			if (!complete)
			{
				// Unlike the base, this runs even before Begin. Each changed component is
				// interpolated and rounded, for example X from 0 to 100 at 0.75 gives 75.
				if (fromFrame != toFrame)
				{
					control.Frame = new Rectangle(
						toFrame.X != fromFrame.X ? (int)Math.Round(fromFrame.X + (toFrame.X - fromFrame.X) * percent) : fromFrame.X, 
						toFrame.Y != fromFrame.Y ? (int)Math.Round(fromFrame.Y + (toFrame.Y - fromFrame.Y) * percent) : fromFrame.Y, 
						toFrame.Width != fromFrame.Width ? (int)Math.Round(fromFrame.Width + (toFrame.Width - fromFrame.Width) * percent) : fromFrame.Width, 
						toFrame.Height != fromFrame.Height ? (int)Math.Round(fromFrame.Height + (toFrame.Height - fromFrame.Height) * percent) : fromFrame.Height);
				}
				if (fromAlpha != toAlpha)
				{
					control.Alpha = fromAlpha + (toAlpha - fromAlpha) * percent;
				}
				base.Animate(percent);
			}
		}

		public override void End()
		{
			if (!complete)
			{
				// Snaps to the exact targets, whatever the last percent was.
				if (fromFrame != toFrame)
				{
					control.Frame = toFrame;
				}
				if (fromAlpha != toAlpha)
				{
					control.Alpha = toAlpha;
				}
				base.End();
			}
		}
	}
}
