namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Base of the input events the canvas routes to controls.
	/// </summary>
	public abstract class FNInput
	{
		/// <summary>
		/// Set by the control that handles the input; the input stops going up the parents then.
		/// </summary>
		public bool Handled { get; set; }
	}
}
