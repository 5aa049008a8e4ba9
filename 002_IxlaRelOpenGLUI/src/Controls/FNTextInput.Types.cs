using OpenTK;
using OpenTK.Graphics.ES20;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Text;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Types of input a FNTextInput can receive and validate.
	/// </summary>
	public enum FNTextInputType
	{
		/// <summary>
		/// Text containing anything.
		/// </summary>
		Text,

		/// <summary>
		/// A signed integer.
		/// </summary>
		SignedInt,

		/// <summary>
		/// An unsigned integer (zero or greater - no negative values allowed).
		/// </summary>
		UnsignedInt
	}

	/// <summary>
	/// Keyboard types for a FNTextInput.
	/// </summary>
	public enum FNTextInputKeyboardType
	{
		/// <summary>
		/// Default keyboard.
		/// </summary>
		Default,

		/// <summary>
		/// E-mail keyboard.
		/// </summary>
		Email,

		/// <summary>
		/// Number keyboard.
		/// </summary>
		Number
	}
}
