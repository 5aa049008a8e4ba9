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
	//	=========================
	//	FNSwipeGestureRecognizer Class - A recognizer for the three finger swipe gesture.
	//	=========================
	
	public partial class FNSwipeGestureRecognizer : FNPanGestureRecognizer
	{
		//	Public constructors/finalizers

		public FNSwipeGestureRecognizer(FNControl control, EventHandler recognizedHandler) : base(control, recognizedHandler, 3)
		{
		}
	}
}
