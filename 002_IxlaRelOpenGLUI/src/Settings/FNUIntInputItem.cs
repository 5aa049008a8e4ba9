using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// Settings item containing an unsigned integer input field.
	/// </summary>
	public class FNUIntInputItem : FNInputItem
	{
		/// <summary>
		/// Initialize this FNUIntInputItem with the specified canvas, name, title, maximum length and input field indent.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the input item.</param>
		/// <param name="title">The title of the input item.</param>
		/// <param name="maxLength">The maximum length of the text.  Zero means no maximum.</param>
		/// <param name="x">Input field indent.</param>
		public FNUIntInputItem(FNCanvas canvas, string name, string title, int maxLength = 0, int x = 0) : base(canvas, name, title, maxLength, x)
		{
		}

		/// <summary>
		/// The unsigned integer input control.
		/// </summary>
		public FNUIntInput UIntInput
		{
			get { return input as FNUIntInput; }
		}

		/// <summary>
		/// Create the unsigned integer input control.
		/// </summary>
		/// <param name="name">The name of the input control.</param>
		/// <returns>The unsigned integer input control.</returns>
		protected override FNTextInput CreateInput(string name)
		{
			return new FNUIntInput(canvas, name);
		}
	}
}
