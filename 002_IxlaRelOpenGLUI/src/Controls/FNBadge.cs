using System.Drawing;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// Badge (number/text on blue background with outline).
    /// </summary>
    public class FNBadge : FNLabel
    {
        public static int DefaultPadding = FNCanvas.Scale(16);
        public static Color DefaultTextColor = Color.White;

        /// <summary>
        /// Initializes a new instance of the FNBadge class.
        /// </summary>
        public FNBadge(FNCanvas canvas, string name, string text) : base(canvas, name, text)
        {
            BackgroundImage = FNRes.Image.Badge;
            BackgroundImageControl.Insets = new FNRectangleInsets(FNRes.Image.Badge.Size);
            Font = canvas.GetFont(FNFont.DefaultSmallFontSize, true, false, false, true);
            Alignment = FNTextAlignment.MiddleCenter;
            TextColor = DefaultTextColor;
        }

        /// <summary>
        /// Does any processing that needs to be done before the contained controls are drawn.
        /// </summary>
        public override void Refresh(bool force = false)
        {
            if ((needsRefresh || force) && parms != null)
            {
                Size size = Font.StringSize(Text.Length > 0 ? Text : "0");
                int width = size.Width + DefaultPadding;
                if (width < FNRes.Image.Badge.Width) width = FNRes.Image.Badge.Width;
                Size = new Size(width, FNRes.Image.Badge.Width);
                base.Refresh(force);
            }
        }
    }
}
