/*
 * Narrows a text input to signed whole numbers by filtering typed characters and parsing the text
 * when Value is read.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
    using System;

    /// <summary>
    /// An input control for choosing integer (-2147483648 to 2147483647) values.
    /// </summary>
    public class FNIntInput : FNTextInput
    {
        /// <summary>
        /// Constructor for creating the input control for choosing integer values.
        /// </summary>
        /// <param name="canvas">The name of the canvas where the control will be displayed.</param>
        /// <param name="name">The name of the control itself.</param>
        /// <param name="value">The initial value.</param>
        public FNIntInput(FNCanvas canvas, string name, int value = 0) : base(canvas, name, FNTextInputType.SignedInt, value.ToString())
        {
        }

        /// <summary>
        /// Gets or sets the integer value displayed in the control.
        /// </summary>
        public int Value
        {
            get
            {
                // Text that is empty, a lone minus sign, or outside the Int32 range reads as 0.
                return Int32.TryParse(Text, out int n) ? n : 0;
            }
            set
            {
                Text = value.ToString();
            }
        }

        public override void HandleCharInput(FNCharInput input)
        {
            string text = Text;
            // A maxLength of 0 means no limit; once the limit is reached, every character is
            // dropped.
            if (text.Length < maxLength || maxLength == 0)
            {
                // A minus sign is accepted only at the start of text that does not already begin
                // with one.
                if (input.Chr == '-')
                {
                    if (CaretIndex == 0 && (text.Length == 0 || text[0] != '-'))
                    {
                        base.HandleCharInput(input);
                    }
                }
                else if (input.Chr >= '0' && input.Chr <= '9')
                {
                    // Digits may go anywhere except in front of an existing leading minus sign.
                    if (CaretIndex > 0 || text.Length == 0 || text[0] != '-')
                    {
                        base.HandleCharInput(input);
                    }
                }
            }
            // The input is marked as handled even when rejected, so filtered characters are
            // consumed rather than passed on.
            input.Handled = true;
        }
    }
}
