/*
 * Carries an FNInput value to handlers of input events.
 */
using System;

namespace IxlaRel.OpenGL.UI.Controls
{
	// Event handling data for input events
	public class InputEventArgs : EventArgs
	{
		public FNInput Input;

		public InputEventArgs(FNInput input)
		{
			Input = input;
		}
	}
}
