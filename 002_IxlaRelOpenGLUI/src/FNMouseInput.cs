using System.Drawing;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// A mouse button, move or wheel event.
	/// </summary>
	public class FNMouseInput : FNInput
	{
		public FNMouseInput(FNInputAction action, FNMouseButton button, Point location, int clicks, int delta, FNKeyModifiers modifiers)
		{
			Action = action;
			Button = button;
			Location = location;
			Clicks = clicks;
			Delta = delta;
			Modifiers = modifiers;
		}

		/// <summary>
		/// What the mouse did.
		/// </summary>
		public FNInputAction Action { get; }

		/// <summary>
		/// The buttons pressed.
		/// </summary>
		public FNMouseButton Button { get; }

		/// <summary>
		/// The location of the mouse, in the coordinates of the control that gets the input.
		/// </summary>
		public Point Location { get; set; }

		/// <summary>
		/// The number of clicks (2 for a double click).
		/// </summary>
		public int Clicks { get; }

		/// <summary>
		/// The wheel movement, 120 per notch.
		/// </summary>
		public int Delta { get; }

		/// <summary>
		/// The modifier keys held down.
		/// </summary>
		public FNKeyModifiers Modifiers { get; }
	}
}
