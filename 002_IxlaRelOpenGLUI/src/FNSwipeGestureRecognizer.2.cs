using System;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI
{
	public class FNSwipeGestureRecognizer : FNGestureRecognizer
	{
		// ---------- object variables ----------

		private FNSwipeDirection direction;

		// ---------- constructors ----------

		public FNSwipeGestureRecognizer(FNControl control, EventHandler gestureHandler) :
			base(control, gestureHandler)
		{
			direction = FNSwipeDirection.Left;
		}

		// ---------- object properties ----------

		public FNSwipeDirection Direction
		{
			get { return direction; }
			set { direction = value; }
		}
	}
}
