/*
 * Shows a menu label that treats the first '&' in its text as a quick-access marker. The Text
 * setter removes that '&' from the displayed text, records the uppercased character after it and
 * its position, and creates or discards an underline rectangle. Refresh finds that character in
 * the laid-out text blocks and moves the underline under it. DrawOver paints the underline on top
 * of the label. The text must be set before Refresh can place the underline, and Width must be
 * positive.
 */
using System;
using Drawing = System.Drawing;

namespace IxlaRel.OpenGL.UI.Controls
{
    public class FNMenuLabel : FNLabel
    {
        public FNMenuLabel(FNCanvas canvas, string name, string text = null)
            : base(canvas, name, text)
        {
            Font = canvas.GetFont(FNFont.DefaultFontSize, false, false, false, true);
            TextColor = FNMenu.DefaultPopupTextColor;
            AutoSize = FNTextAutoSize.WidthHeight;
        }

        public override void Refresh(bool force = false)
        {
            if (needsRefresh || force)
            {
                // The underline is placed only when there is a quick-access character and the
                // label has a width. Its colour is recomputed on each refresh so that it follows
                // Enabled.
                if (underline != null && Width > 0)
                {
                    blocks.Refresh(force);
                    underline.Color = Enabled ? TextColor : DisabledTextColor;
                    // Walk the blocks, subtracting each block's length until the index falls
                    // inside one. For example, blocks "File" and "Open" with index 5: 5 >= 4, so
                    // index becomes 1, which is the 'p' in the second block.
                    int index = quickAccessCharIndex;
                    int indexLine = 0;
                    foreach (FNTextBlock block in blocks)
                    {
                        if (index < block.Text.Length)
                        {
                            // GetIndexLine takes index by ref, so the value passed to GetFrame is
                            // whatever the block leaves in it for the returned line.
                            indexLine = block.GetIndexLine(ref index);
                            Drawing.Rectangle frame = block.GetFrame(indexLine, index);
                            // Same X and width as the character's frame, a strip
                            // DefaultUnderlineWidth high that sits on the frame's bottom edge.
                            underline.Frame = new Drawing.Rectangle(frame.X, frame.Bottom - DefaultUnderlineWidth, frame.Width, DefaultUnderlineWidth);
                            break;
                        }
                        index -= block.Text.Length;
                    }
                }

                // The base refresh runs after the underline is placed, inside the same
                // needsRefresh check.
                base.Refresh(force);
            }
        }

        public override void DrawOver(FNDrawState drawState)
        {
            base.DrawOver(drawState);
            if (underline != null)
            {
                underline.Draw(canvas.ModelViewMatrix);
            }
        }

        #region Properties

        /// <summary>
        /// The getter returns the displayed text with the '&amp;' removed. The raw text, with the
        /// marker, is kept in fullText.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // Null becomes "". The comparison is against the raw text, so setting the same
                // marked string again does nothing.
                string newFullText = value ?? "";
                if (newFullText != fullText)
                {
                    fullText = newFullText;
                    // Only the first '&' counts. For example, "&Open" gives index 0, quick-access
                    // character 'O' and displayed text "Open".
                    quickAccessCharIndex = fullText.IndexOf("&");
                    if (quickAccessCharIndex != -1 && quickAccessCharIndex < fullText.Length - 1)
                    {
                        quickAccessChar = Char.ToUpper(fullText[quickAccessCharIndex + 1]);
                        base.Text = fullText.Substring(0, quickAccessCharIndex) + fullText.Substring(quickAccessCharIndex + 1);
                        if (underline == null)
                        {
                            underline = new FNRectangle(0, (Enabled ? TextColor : DisabledTextColor));
                        }
                    }
                    else
                    {
                        // Reached when there is no '&' or when '&' is the last character. For
                        // "Save&", index 4 is not below 4, so there is no quick-access character,
                        // the underline is released, and "Save" is displayed.
                        quickAccessChar = '\0';
                        if (underline != null)
                        {
                            underline.Dispose();
                            underline = null;
                        }
                        base.Text = (quickAccessCharIndex != -1 ? fullText.Substring(0, quickAccessCharIndex) + fullText.Substring(quickAccessCharIndex + 1) : fullText);
                    }
                    SetNeedsRefresh();
                }
            }
        }

        public char QuickAccessChar  { get { return quickAccessChar; } }

        #endregion

        #region Instance variables

        /// <summary>
        /// The text as assigned, including the '&amp;'. It is compared on each set to detect a
        /// change.
        /// </summary>
        protected string fullText;
        protected char quickAccessChar;
        /// <summary>
        /// The position of the marked character in the displayed text. It is -1 when there is no
        /// '&amp;'.
        /// </summary>
        protected int quickAccessCharIndex = -1;
        /// <summary>
        /// Exists only while a quick-access character is present. The Text setter creates and
        /// disposes it.
        /// </summary>
        protected FNRectangle underline;

        #endregion

        #region Class constants and variables

        /// <summary>
        /// Underline thickness: one unit passed through FNCanvas.Scale.
        /// </summary>
        public static int DefaultUnderlineWidth = FNCanvas.Scale(1);

        #endregion
    }
}
