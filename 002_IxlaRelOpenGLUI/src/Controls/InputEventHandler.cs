using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Input event handler.
	/// </summary>
	public delegate void InputEventHandler(object sender, InputEventArgs e);
}
