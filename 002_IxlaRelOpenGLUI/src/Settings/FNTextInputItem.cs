using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
    /// <summary>
    /// Settings item that contains a text input control.
    /// </summary>
    public class FNTextInputItem : FNInputItem
    {
        /// <summary>
        /// Initializes a new instance of the FNTextInputItem class.
        /// </summary>
        /// <param name="canvas">Canvas to add item to.</param>
        /// <param name="name">Name of item.</param>
        /// <param name="title">Title of item.</param>
        /// <param name="maxLength">Maximum number of characters that can be entered.</param>
        /// <param name="x">text input x loc if label width is not default width</param>
        public FNTextInputItem(FNCanvas canvas, string name, string title, int maxLength = 0, int x=0) : base(canvas, name, title, maxLength,x) { }
        public FNTextInputItem(FNCanvas canvas, string name, string title, FNWrapType wrap, FNTextInputKeyboardType keyboardType)
            : base(canvas, name, title, wrap)
        {
            input.KeyboardType = keyboardType;
        }
        public FNTextInputItem(FNCanvas canvas, string name, string title, FNWrapType wrap) : base(canvas, name, title, wrap) { }
        public FNTextInputItem(FNCanvas canvas, string name, string title) : base(canvas, name, title) { }
        public FNTextInputItem(FNCanvas canvas, string name, string title, FNTextInputKeyboardType keyboardType) : base(canvas, name, title)
        {
            input.KeyboardType = keyboardType;
        }

        public FNTextInputItem(FNCanvas canvas, string name, string title, int maxLength, FNWrapType wrap, FNTextInputKeyboardType keyboardType)
            : base(canvas, name, title, wrap)
        {
            input.KeyboardType = keyboardType;
            input.MaxLength = maxLength;
        }

        #region Get/Set

        /// <summary>
        /// Value of the text input.
        /// </summary>
        public virtual string Value
        {
            get { return input.Text; }
            set
            {
                string str = value != null ? value : "";
                if (str != input.Text)
                {
                    input.Text = str;
                    SetNeedsRefresh();
                }
            }
        }

        public FNTextInput TextInput { get { return input; } }

        #endregion Get/Set
    }
}
