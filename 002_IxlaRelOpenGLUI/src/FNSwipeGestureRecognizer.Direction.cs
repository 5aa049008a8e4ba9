/*
 * Stores this recognizer's swipe direction in a plain field behind a property; it starts at Left
 * and accepts any value unchecked.
 */
using System;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI
{
	public partial class FNSwipeGestureRecognizer
	{
		// ---------- object variables ----------

		private FNSwipeDirection direction = FNSwipeDirection.Left;

		// ---------- object properties ----------

		public FNSwipeDirection Direction
		{
			get { return direction; }
			set { direction = value; }
		}
	}
}
