/*
 * A text input for unsigned integers: only digit characters reach the base handler, and Value
 * parses the text on each read.
 */
using IxlaRel.OpenGL.UI.Controls;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNUIntInput : FNTextInput
	{
		#region Constructors
		
		public FNUIntInput(FNCanvas canvas, string name, uint value = 0U) : base(canvas, name, FNTextInputType.UnsignedInt, value.ToString())
		{
		}
		
		#endregion
		
		#region Input
		
		public override void HandleCharInput(FNCharInput input)
		{
			if (input.Chr >= '0' && input.Chr <= '9')
			{
				base.HandleCharInput(input);
			}
			// Rejected characters are also marked handled, so they do not reach any other handler.
			input.Handled = true;
		}
		
		#endregion
		
		
		#region Properties
		
		public uint Value
		{
			get
			{
                uint value;
				// Empty text, or a value above uint.MaxValue, reads as 0.
				if (!uint.TryParse(Text, out value))
				{
					value = 0;
				}
				return value;
			}
			set
			{
				Text = value.ToString();
			}
		}
		
		#endregion
	}
}
