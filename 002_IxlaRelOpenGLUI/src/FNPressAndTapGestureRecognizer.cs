namespace IxlaRel.OpenGL.UI
{
	using System;
	using System.Windows.Forms;
	using OpenTK.Graphics.OpenGL;
	using IxlaRel.OpenGL.UI.Controls;

	/// <summary>
	/// Press-and-tap gesture recognizer.
	/// </summary>
	public class FNPressAndTapGestureRecognizer : FNGestureRecognizer
	{
		/// <summary>
		/// Initializes a new instance of the IxlaRel.OpenGL.UI.FNPressAndTapGestureRecognizer class.
		/// </summary>
		/// <param name="control">Control to recognize gestures on.</param>
		/// <param name="recognizedHandler">Event handler to call after a successful recognition.</param>
		public FNPressAndTapGestureRecognizer(FNControl control, EventHandler recognizedHandler) : base(control, recognizedHandler) { }
	}
}
