using System.Drawing;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// A touch (or the mouse emulating one): one location per finger.
	/// </summary>
	public class FNTouchInput : FNInput
	{
		public FNTouchInput(FNInputAction action, Point location)
		{
			Action = action;
			Locations = new Point[] { location };
		}

		/// <summary>
		/// What the touch did.
		/// </summary>
		public FNInputAction Action { get; }

		/// <summary>
		/// The location of each finger. The canvas changes the elements in place as the input goes
		/// from control to control.
		/// </summary>
		public Point[] Locations { get; }

		/// <summary>
		/// The location of the first finger.
		/// </summary>
		public Point Location
		{
			get { return Locations[0]; }
			set { Locations[0] = value; }
		}

		/// <summary>
		/// The number of fingers.
		/// </summary>
		public int NumTouches
		{
			get { return Locations.Length; }
		}
	}
}
