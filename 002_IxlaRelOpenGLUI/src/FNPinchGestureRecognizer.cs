//	==================
//	Gesture Recognizer Classes
//	==================
//
//	These classes recognize gestures to speed up touch screen use.

using System;

using OpenTK;

using IxlaRel.OpenGL.UI.Controls;


namespace IxlaRel.OpenGL.UI
{
	//	====================
	//	FNPinchGestureRecognizer Class - A recognizer for the pinch gesture.
	//	====================
	
	public class FNPinchGestureRecognizer : FNGestureRecognizer
	{
		//	Public instance properties
		
		public float StartZoom
		{
			// The recognizer computes none of these values; callers store the zoom and finger
			// distances here for handlers to read when Recognized fires.
			get { return startZoom; }
			set { startZoom = value; }
		}
		
		public float PreviousDistance
		{
			get { return prevDistance; }
			set { prevDistance = value; }
		}
		
		public float CurrDistance
		{
			get { return currDistance; }
			set { currDistance = value; }
		}

		//	Instance variables

		protected float startZoom;
		/// <summary>
		/// The previous and current distances let a handler scale by currDistance / prevDistance
		/// for each step.
		/// </summary>
		protected float prevDistance, currDistance;

		
		//	Public constructors/finalizers

		public FNPinchGestureRecognizer(FNControl control, EventHandler recognizedHandler) : base(control, recognizedHandler)
		{
		}
	}
}
