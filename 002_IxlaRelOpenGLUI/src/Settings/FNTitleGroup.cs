using System.Linq;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;
using IxlaRel.OpenGL.UI;

namespace IxlaRel.OpenGL.UI.Settings
{
    /// <summary>
    /// Group to display a label by itself in a row with a different style from other groups.
    /// </summary>
    public class FNTitleGroup : FNGroup
    {
        public static Color DefaultTextColor = Color.Black;

        /// <summary>
        /// Initializes a new instance of the FNTitleGroup class.
        /// </summary>
        /// <param name="canvas">Canvas to add item to.</param>
        /// <param name="name">Name of item.</param>
        /// <param name="title">Title of item.</param>
        /// <param name="fontSize">Font size used for title text. If set to 0, then the default font size for group title text is used.</param>
        public FNTitleGroup(FNCanvas canvas, string name, string title, float fontSize = 0.0f) : base(canvas, name, title, true/*titleOnly*/)
        {
            ShowEmptyItemArea = false;
            TitleLabel.Font = canvas.GetFont(fontSize != 0 ? fontSize : FNFont.DefaultTitleFontSize, true, false, false, true);
            TitleLabel.TextColor = DefaultTextColor;
            TitleLabel.Alignment = FNTextAlignment.Center;
            Height = DefaultTitleHeight; 
        }
    }
}
