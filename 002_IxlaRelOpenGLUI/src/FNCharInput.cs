namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// A character typed on the keyboard.
	/// </summary>
	public class FNCharInput : FNInput
	{
		public FNCharInput(char chr, FNKeyModifiers modifiers)
		{
			Chr = chr;
			Modifiers = modifiers;
		}

		/// <summary>
		/// The character typed.
		/// </summary>
		public char Chr { get; }

		/// <summary>
		/// The modifier keys held down.
		/// </summary>
		public FNKeyModifiers Modifiers { get; }
	}
}
