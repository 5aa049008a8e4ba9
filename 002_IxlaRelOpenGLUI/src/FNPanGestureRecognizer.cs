//	==================
//	Gesture Recognizer Classes
//	==================
//
//	These classes recognize gestures to speed up touch screen use.

using System;
using System.Drawing;

using OpenTK;

using IxlaRel.OpenGL.UI.Controls;


namespace IxlaRel.OpenGL.UI
{
	//	=======================
	//	FNPanGestureRecognizer Class - A recognizer for the one or two fingers pan gesture.
	//	=======================
	
	public class FNPanGestureRecognizer : FNGestureRecognizer
	{
		//	Public properties
		
		public int PointerCount
		{
			get { return pointerCount; }
		}
		
		public bool RemoveTouchFocus
		{
			get { return removeTouchFocus; }
			set { removeTouchFocus = value; }
		}
		
		//	Instancce variables
		
		private int pointerCount = 1;
		private bool removeTouchFocus = true;

		/// <summary>
		/// Current fling velocity in pixels per second; the timer moves the location by v0 times
		/// the elapsed seconds.
		/// </summary>
		private PointF v0;
		/// <summary>
		/// Deceleration per axis, with its sign opposite to the starting velocity, or 0 where that velocity is 0.
		/// </summary>
		private PointF a;
		
		private FNTimer flingTimer;
		private DateTime flingLastTime;
		
		/// <summary>
		/// Deceleration is the canvas size times 15 per second squared; an 800-pixel-wide canvas
		/// gives 12000 on X.
		/// </summary>
		private const int ACCELERATION_FACTOR = 15;
		
		//	Public constructors/finalizers
		
		public FNPanGestureRecognizer(FNControl control, EventHandler recognizedHandler, int pointerCount = 1, bool removeTouchFocus = true) :
										this(control, recognizedHandler, removeTouchFocus)
		{
			// The chained constructor runs first, and the finger count is set afterwards.
			this.pointerCount = pointerCount;
		}
		
		public FNPanGestureRecognizer(FNControl control, EventHandler recognizedHandler, bool removeTouchFocus) : base(control, recognizedHandler)
		{
			this.removeTouchFocus = removeTouchFocus;
		}
		
		//	Public methods
		
		public override void FireRecognized()
		{
			// Fling ticks set State to Flung before firing, so only outside firings, such as a new
			// touch, stop the momentum.
			if (State != FNGestureState.Flung)
			{
				// In case the user taps to stop the pan fling
				StopFling();
			}
			
			base.FireRecognized();
		}
		
		public void StartFling(PointF v0)
		{
			// Makes sure only one fling timer ever runs.
			StopFling();
			
			State = FNGestureState.Flung;

			this.v0 = v0;
			flingLastTime = DateTime.Now;
			
			// Requires Control and its Canvas to be set.
			a = CalculateAcceleration(Control.Canvas.Size, v0);
			flingTimer = new FNTimer(FNCanvas.DefaultDrawTimerInterval*2, HandleFlingTimer, true);
			flingTimer.Start();
		}
		
		public void StopFling()
		{
			if (flingTimer != null) {
				flingTimer.Stop();
				flingTimer = null;
			}
		}
		
		private static PointF CalculateAcceleration(Size canvasSize, PointF v)
		{
			PointF a = new PointF(canvasSize.Width*ACCELERATION_FACTOR, canvasSize.Height*ACCELERATION_FACTOR);
			// Velocity below 0 gets a positive deceleration component; velocity 0 gets none.
			if (v.X > 0) {
				a.X = -a.X;
			} else if (v.X == 0) {
				a.X = 0;
			}
			if (v.Y > 0) {
				a.Y = -a.Y;
			} else if (v.Y == 0) {
				a.Y = 0;
			}
			return a;
		}
		
		private static float CalculateVelocity(float v0, float a, float t)
		{
			// With v0 = 1000, a = -12000 and t = 0.032 the result is 1000 - 384 = 616.
			return v0 + a*t;
		}
		
		private static PointF CalculateVelocity(PointF v0, PointF a, float t)
		{
			return new PointF(CalculateVelocity(v0.X, a.X, t), CalculateVelocity(v0.Y, a.Y, t));
		}
		
		private void HandleFlingTimer(object sender, EventArgs e)
		{
			DateTime time = DateTime.Now;
			
			// Seconds since the previous tick, or since StartFling on the first tick.
			float t = (float)((time - flingLastTime).TotalSeconds);
			// Truncated to whole pixels. When both components reach 0, for example 20 px/s × 0.03
			// s = 0.6 → 0, the fling ends.
			Point translation = new Point((int)(v0.X*t), (int)(v0.Y*t));
			
			if (translation.X != 0 || translation.Y != 0)
			{
				State = FNGestureState.Flung;
				
				// Handlers see the step as the difference between PreviousLocation and
				// CurrentLocation.
				PreviousLocation = CurrentLocation;
				CurrentLocation = new Point(PreviousLocation.X+translation.X, PreviousLocation.Y+translation.Y);
				
				FireRecognized();
				
				PointF v0t = CalculateVelocity(v0, a, t);
				
				//  Check for reversing the inertia.
				//  If, during the inertia period, the x translation has reversed direction, set x speed to zero.
				//  If, during the inertia period, the y translation has reversed direction, set y speed to zero.
				
				if ((v0t.X < 0) != (v0.X < 0)) {
					// When an axis changes sign, its velocity and deceleration are both zeroed, so
					// that axis stops instead of reversing.
					v0t.X = a.X = 0;
				}
				if ((v0t.Y < 0) != (v0.Y < 0)) {
					v0t.Y = a.Y = 0;
				}
				
				v0 = v0t;
			}
			else
			{
				// The final firing has PreviousLocation equal to CurrentLocation and State Ended,
				// which signals that the fling has finished.
				State = FNGestureState.Ended;
				
				PreviousLocation = CurrentLocation;
				
				FireRecognized();
				
				StopFling();
			}
			
			// Updated on every tick so that each step uses only the time since the last one.
			flingLastTime = time;
		}
	}
}
