namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// A key pressed on the keyboard.
	/// </summary>
	public class FNKeyInput : FNInput
	{
		public FNKeyInput(FNKeyCode key, FNKeyModifiers modifiers)
		{
			Key = key;
			Modifiers = modifiers;
		}

		/// <summary>
		/// The key pressed.
		/// </summary>
		public FNKeyCode Key { get; }

		/// <summary>
		/// The modifier keys held down.
		/// </summary>
		public FNKeyModifiers Modifiers { get; }
	}
}
