using System;
using OpenTK;
using OpenTK.Graphics.ES20;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Keyboard selection modifiers.
	/// </summary>
	[Flags]
	public enum FNKeyModifiers
	{
		/// <summary>
		/// No modifiers specified.
		/// </summary>
		None = 0,

		/// <summary>
		/// Shift key modifier.
		/// </summary>
		Shift = 0x0001,

		/// <summary>
		/// Control key modifier.
		/// </summary>
		Control = 0x0002,

		/// <summary>
		/// Alt (or option) key modifier.
		/// </summary>
		Alt = 0x0004
	}

	/// <summary>
	/// Keyboard key codes.
	/// </summary>
	public enum FNKeyCode
	{
		/// <summary>
		/// No key code specified.
		/// </summary>
		None,

		/// <summary>
		/// Delete forward character key.
		/// </summary>
		Delete,

		/// <summary>
		/// Delete backward character key.
		/// </summary>
		Back,

		/// <summary>
		/// Left-arrow key.
		/// </summary>
		Left,

		/// <summary>
		/// Right-arrow key.
		/// </summary>
		Right,

		/// <summary>
		/// Up-arrow key.
		/// </summary>
		Up,

		/// <summary>
		/// Down-arrow key.
		/// </summary>
		Down,

		/// <summary>
		/// Page up key.
		/// </summary>
		PageUp,

		/// <summary>
		/// Page down key.
		/// </summary>
		PageDown,

		/// <summary>
		/// Home key.
		/// </summary>
		Home,

		/// <summary>
		/// End key.
		/// </summary>
		End,

		/// <summary>
		/// Enter key.
		/// </summary>
		Enter,

		/// <summary>
		/// Tab key.
		/// </summary>
		Tab,

		/// <summary>
		/// Escape key.
		/// </summary>
		Escape
	}
}
