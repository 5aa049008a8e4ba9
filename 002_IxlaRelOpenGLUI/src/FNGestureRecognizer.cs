//	==================
//	Gesture Recognizer Classes
//	==================
//
//	These classes recognize gestures to speed up touch screen use.

using System;
using System.Collections.Generic;
using System.Drawing;

using OpenTK;

using IxlaRel.OpenGL.UI.Controls;


namespace IxlaRel.OpenGL.UI
{
	//	===========================
	//	FNGestureRecognizer Class - A recognizer for a simple gesture.
	//	===========================
	
	public class FNGestureRecognizer
	{
		//	Public events
		
		public event EventHandler Recognized;
		
		//	Public instance properties
		
		public FNControl Control
		{
			get { return control; }
			set { control = value; }
		}
		
		public FNGestureState State
		{
			get { return state; }
			set { state = value; }
		}

		public Point StartLocation
		{
			get { return startLocation; }
			set { startLocation = value; }
		}
		
		public Point CurrentLocation
		{
			get { return currLocation; }
			set { currLocation = value; }
		}
		
		public Point PreviousLocation
		{
			get { return prevLocation; }
			set { prevLocation = value; }
		}
		
		//	Instance variables
		
		private FNControl control;
		/// <summary>
		/// Starts as Ended until gesture handling or a pan fling changes it.
		/// </summary>
		private FNGestureState state = FNGestureState.Ended;
		/// <summary>
		/// Locations are written from outside, and by the pan recognizer while it flings; handlers
		/// read them when Recognized fires.
		/// </summary>
		private Point startLocation, currLocation, prevLocation;
		
		//	Public initializers/finalizers
		
		public FNGestureRecognizer(FNControl control, EventHandler recognizedHandler)
		{
			// Registers itself in the control's recognizer list, so control must not be null.
			this.control = control;
			Recognized += recognizedHandler;
			control.Recognizers.Add(this);
		}
		
		//	Public instance methods
		
		public virtual void FireRecognized()
		{
			// Does nothing when no handler is attached.
			Recognized?.Invoke(this, EventArgs.Empty);
		}
	}
	
	
	//	===================
	//	FNGestureRecognizerList Class - A list of gesture recognizers.
	//	===================
	
	public class FNGestureRecognizerList : List<FNGestureRecognizer>
	{
		//	Public class methods
		
		public FNPinchGestureRecognizer FindPinch()
		{
			// Each Find method returns the first match in list order, or null when none is found.
			foreach (FNGestureRecognizer recognizer in this) {
				FNPinchGestureRecognizer pinchRecognizer = recognizer as FNPinchGestureRecognizer;
				if (pinchRecognizer != null) {
					return pinchRecognizer;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Zero matches any pan. A swipe recognizer is a pan with PointerCount 3, so FindPan() can
		/// return one if it is listed first, and FindPan(3) finds it.
		/// </summary>
		public FNPanGestureRecognizer FindPan(int numFingers = 0)
		{
			foreach (FNGestureRecognizer recognizer in this) {
				FNPanGestureRecognizer panRecognizer = recognizer as FNPanGestureRecognizer;
				if (panRecognizer != null && (numFingers == 0 || panRecognizer.PointerCount == numFingers)) {
					return panRecognizer;
				}
			}
			return null;
		}
		
		public FNSwipeGestureRecognizer FindSwipe()
		{
			foreach (FNGestureRecognizer recognizer in this) {
				FNSwipeGestureRecognizer swipeRecognizer = recognizer as FNSwipeGestureRecognizer;
				if (swipeRecognizer != null) {
					return swipeRecognizer;
				}
			}
			return null;
		}
		
		public FNPressAndTapGestureRecognizer FindPressAndTap()
		{
			foreach (FNGestureRecognizer recognizer in this) {
				FNPressAndTapGestureRecognizer pressAndTapRecognizer = recognizer as FNPressAndTapGestureRecognizer;
				if (pressAndTapRecognizer != null) {
					return pressAndTapRecognizer;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Hides List.Clear so that running fling timers are stopped before their recognizers are
		/// removed; calling Clear through a List&lt;FNGestureRecognizer&gt; reference skips this.
		/// </summary>
		public new void Clear()
		{
			foreach (FNGestureRecognizer recognizer in this) {
				(recognizer as FNPanGestureRecognizer)?.StopFling();
			}
			base.Clear();
		}
	}
}
