/*
 * Shows text that, when tapped, opens a target through the operating system shell, or runs a
 * caller-supplied handler instead. The constructor sets the font, color and auto-sizing, and
 * enables touch so that the label receives taps.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
    using System;
    using System.Drawing;
    using System.Diagnostics;

    /// <summary>
    /// Define a label control that can be tapped, which when tapped, will bring up a link in the user's web browser.
    /// </summary>
    public class FNLink : FNLabel
    {
        public static Color DefaultColor = Color.Blue;

        /// <summary>
        /// The link is read when the label is tapped, not at construction, so it can be changed at
        /// any time before the tap.
        /// </summary>
        public String Link { get; set; }

        /// <summary>
        /// Constructor for creating a new link control.
        /// </summary>
        /// <param name="canvas">Name of the <see cref="FNCanvas"/>in which the link will be placed.</param>
        /// <param name="name">Name of the link control.</param>
        /// <param name="text">Text that will be displayed as a link.</param>
        /// <param name="link">The URL which will be opened.</param>
        /// <param name="tappedHandler">Optional handler called instead of opening the link when tapped.</param>
        /// <param name="fontSize">The font size of the text.</param>
        public FNLink(FNCanvas canvas, string name, string text = "", string link = "",
                      EventHandler tappedHandler = null, int fontSize = 0) : this(canvas, name, DefaultColor, text, link, tappedHandler, fontSize)
        {
        }

        /// <summary>
        /// Constructor for creating a new link control.
        /// </summary>
        /// <param name="canvas">Name of the <see cref="FNCanvas"/>in which the link will be placed.</param>
        /// <param name="name">Name of the link control.</param>
        /// <param name="color">The color of the text.</param>
        /// <param name="text">Text that will be displayed as a link.</param>
        /// <param name="link">The URL which will be opened.</param>
        /// <param name="tappedHandler">Optional handler called instead of opening the link when tapped.</param>
        /// <param name="fontSize">The font size of the text.</param>
        public FNLink(FNCanvas canvas, string name, Color color, string text = "", string link = "",
                      EventHandler tappedHandler = null, int fontSize = 0) : base(canvas, name, text)
        {
            Link = link;
            Font = canvas.GetFont(fontSize, false, true, false, true);
            TextColor = color;
            // The label grows in both directions to fit its text.
            AutoSize = FNTextAutoSize.WidthHeight;
            TouchEnabled = true;
            // Exactly one handler is attached. A supplied tappedHandler replaces the link-opening
            // behavior entirely rather than adding to it.
            if (tappedHandler != null)
                Tapped += tappedHandler;
            else
                Tapped += HandleTapped;
        }

        /// <summary>
        /// Open the link when the control is tapped.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event args.</param>
        private void HandleTapped(object sender, EventArgs e)
        {
            try
            {
                // On .NET Framework, Process.Start with a single string goes through the shell, so
                // a web address opens in the default browser. Any failure, such as no application
                // associated with the target, is shown to the user as an error message instead of
                // propagating out of the tap event.
                Process.Start(Link);
            }
            catch (Exception ex)
            {
                // opening link in the browser failed for some reasons
                FNMessage.Error(canvas, ex.Message);
            }
        }
    }
}
