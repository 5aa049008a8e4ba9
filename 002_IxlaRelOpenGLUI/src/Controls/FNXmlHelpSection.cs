/*
 * Builds one help section from an XML node: optional name and title attributes, then child
 * elements p, ol, ul and a become text blocks, bullet images, number labels and tappable link
 * labels, all added as children with a fixed X indent. Element names other than those four are
 * skipped, and text nodes between elements are skipped too. Refresh later stacks the children top
 * to bottom in the order they were added, sets their Y and widths, and sizes the section to fit. A
 * list marker is added just before its text block and does not move the running Y, so it shares
 * the line of the block after it. Each link's target is stored in a dictionary keyed by its label
 * and looked up when the label is tapped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// The section relies on FNControl's child list keeping insertion order, because Refresh lays
    /// children out in that order.
    /// </summary>
    public class FNXmlHelpSection : FNControl
    {
        // MARK: Constructors

        public FNXmlHelpSection(FNXmlHelp help, System.Xml.XmlNode sectionNode, FNTextBlockParams parms, int space, string name = null)
            : base(help.Canvas, name)
        {
            this.help = help;
            this.sectionNode = sectionNode;
            this.parms = parms;
            this.space = space;

            // check to see it the section has a name
            if (sectionNode.Attributes.GetNamedItem("name") is System.Xml.XmlNode node)
            {
                // Left null when the node has no name attribute, so SectionName can return null.
                sectionName = node.Value;
            }

            // create the title label
            int x = 0;
            if (sectionNode.Attributes.GetNamedItem("title") is System.Xml.XmlNode titleNode)
            {
                // The title is the first child added, so it always sits at Y 0 above everything
                // else.
                titleLabel = FNUtils.CreateLabel(canvas, "titleLabel", titleNode.Value, FNFont.DefaultTitleFontSize, true);
                titleLabel.TextColor = help.TitleColor;
                titleLabel.X = x;
                Add(titleLabel);
            }

            // create the text blocks
            foreach (System.Xml.XmlNode node3 in sectionNode.ChildNodes)
            {
                // Each branch adds its controls immediately, so the vertical order matches the
                // order of the child elements in the document.
                if (node3.Name == "p")
                {
                    CreateBlocks(x, node3.InnerText);
                }
                else if (node3.Name == "ol")
                {
                    ProcessOrderedList(x, node3);
                }
                else if (node3.Name == "ul")
                {
                    ProcessList(x, node3);
                }
                else if (node3.Name == "a")
                {
                    ProcessHyperlink(x, node3);
                }
            }
        }

        // MARK: Refresh
        
        public override void Refresh(bool force = false)
        {
            // Layout needs a known width because text blocks wrap to Width minus their X. Until
            // the width is above zero, nothing is measured and Height keeps its old value.
            if (needsRefresh || force)
            {
                // make sure we have a width
                if (Width > 0)
                {
                    int y = 0;

                    // refresh the controls
                    foreach (FNControl control in Controls)
                    {
                        control.Y = y;
                        // The title and text blocks advance y by their height plus the spacing.
                        // Bullets and plain number labels keep the current y and do not advance
                        // it, so they line up with the next block.
                        if (control == titleLabel)
                        {
                            control.Refresh(force);
                            y += control.Height + space;
                        }
                        else if (control is FNTextBlock)
                        {
                            // Widths are set before Refresh so each block can wrap to the space
                            // right of its indent.
                            control.Width = Width - control.X;
                            control.Refresh(force);
                            y += control.Height + space;
                        }
                        else if (control is FNImage)
                        {
                            // center the bullet on the text line
                            control.Y += (parms.Font.Height - control.Height) / 2;
                        }
                        else if (control is FNLabel labelControl)
                        {
                            // refresh only the hyperlink labels
                            if (hyperlinks.ContainsKey(labelControl))
                            {
                                // Only link labels take part in the stacking; an ordered-list
                                // number label falls through here and keeps the y of the text
                                // beside it.
                                control.Width = Width - control.X;
                                control.Refresh(force);
                                y += control.Height + space;
                            }
                        }
                    }
                    // The section's height is the sum of the stacked heights, including one
                    // trailing spacing after the last item.
                    Height = y;
                    
                    base.Refresh(force);
                }
            }
        }

        // MARK: Sub-Control Update Routines

        public override void SetNeedsRefresh()
        {
            // Children are marked too, so a forced layout of the section also remeasures every
            // block and label.
            base.SetNeedsRefresh();
            foreach (FNControl control in Controls)
            {
                control.SetNeedsRefresh();
            }
        }

        // MARK: Private Member Functions

        private void ProcessList(int x, System.Xml.XmlNode listNode)
        {
            // Example with space 5, bullet width 8 and x 0: bullets go at X 5 and the item text at
            // X 18. A nested list is indented from 18.
            x += space;
            int x2 = x + FNRes.Image.Bullet.Width + space;
            foreach (System.Xml.XmlNode node in listNode.ChildNodes)
            {
                if (node.Name == "li")
                {
                    FNImage control = new FNImage(canvas, "bulletImage", FNRes.Image.Bullet);
                    control.X = x;
                    Add(control);
                    CreateBlocks(x2, node.InnerText);
                }
                else if (node.Name == "ol")
                {
                    ProcessOrderedList(x2, node);
                }
                else if (node.Name == "ul")
                {
                    ProcessList(x2, node);
                }
            }
        }

        /// <summary>
        /// The item numbers restart at 1 for each list, including nested ones.
        /// </summary>
        private void ProcessOrderedList(int x, System.Xml.XmlNode listNode)
        {
            x += space;
            // The first pass only creates and measures the number labels, so the text column can
            // start right of the widest one. With labels "1." to "10.", the column is set by
            // "10.".
            int num = 0;
            int width = 0;
            FNTextBlockList textBlockList = new FNTextBlockList(canvas, parms, int.MaxValue);

            // create the label controls and get the width of the widest label
            System.Xml.XmlNodeList nodeList = listNode.SelectNodes("li");
            List<FNLabel> list = new List<FNLabel>();
            foreach (System.Xml.XmlNode node in nodeList)
            {
                // label
                FNLabel label = FNUtils.CreateLabel(canvas, "nodeLabel", $"{++num}.", false);
                label.Font = parms.Font;
                label.TextColor = parms.TextColor;
                label.X = x;
                list.Add(label);
                if (label.Width > width)
                {
                    width = label.Width;
                }
            }

            // section offset
            x += width + space;
            // SelectNodes("li") returns the li children in document order, so re-counting from
            // zero here pairs each label with its item.
            num = 0;

            // create the nodes
            foreach (System.Xml.XmlNode node in listNode.ChildNodes)
            {
                if (node.Name == "li")
                {
                    // add the label and text block
                    Add(list[num++]);
                    // The label is added before the blocks, which lets Refresh put the number on
                    // the first line of the item.
                    FNTextBlockList itemBlocks = CreateBlocks(x, node.InnerText);
                    textBlockList.AddRange(itemBlocks);
                }
                else if (node.Name == "ol")
                {
                    // A nested list starts at this list's text column, so it is indented under the
                    // item text.
                    ProcessOrderedList(x, node);
                }
                else if (node.Name == "ul")
                {
                    ProcessList(x, node);
                }
            }
        }

        /// <summary>
        /// Link labels are kept in the hyperlinks map, which is also how Refresh tells them apart
        /// from number labels.
        /// </summary>
        private void ProcessHyperlink(int x, System.Xml.XmlNode urlNode)
        {
            // create the label
            FNLabel linkLabel = FNUtils.CreateLabel(
                canvas, "hyperlinkLabel", urlNode.InnerText, parms.Font.Size, FNTextAutoSize.WidthHeight, false, true, false
            );
            linkLabel.TextColor = parms.TextColor;
            linkLabel.X = x;
            linkLabel.TouchEnabled = true;
            linkLabel.Tapped += HyperlinkLabel_Tapped;
            Add(linkLabel);

            // create a dictionary entry for the events
            hyperlinks.Add(linkLabel, urlNode.Attributes["href"] != null ? urlNode.Attributes["href"].InnerText : "");
        }

        private void HyperlinkLabel_Tapped(object sender, EventArgs e)
        {
            // The sender is the tapped link label, which is always a key because only labels added
            // in ProcessHyperlink subscribe.
            canvas.OpenUri(hyperlinks[sender as FNLabel]);
        }

        private FNTextBlockList CreateBlocks(int x, string str)
        {
            // Runs of two or more whitespace characters, as left by indented markup, become one
            // space. The literal two-character sequence backslash n then becomes a real line
            // break. For example, "a    b\nc" with a literal backslash becomes "a b", a new line,
            // then "c".
            str = System.Text.RegularExpressions.Regex.Replace(str, "\\s{2,}", " ");
            if (str.Contains(@"\n"))
            {
                str = str.Replace(@"\n", "\n");
            }

            FNTextBlockList textBlockList = new FNTextBlockList(canvas, parms, int.MaxValue);
            textBlockList.Text = str;
            // The blocks become children of this section at this point, after any marker added
            // just before them.
            textBlockList.AddToControl(this);
            foreach (FNTextBlock textBlock in textBlockList)
            {
                textBlock.X = x;
            }
            return textBlockList;
        }

        // MARK: Properties
        
        public Color TitleColor
        {
            set
            {
                if (titleLabel != null)
                {
                    // The assignment only happens when the color actually differs.
                    if (value != titleLabel.TextColor)
                    {
                        titleLabel.TextColor = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the section has no title attribute.
        /// </summary>
        public string Title => titleLabel == null ? "" : titleLabel.Text;

        public string SectionName => sectionName;
        
        // MARK: Private Members
        
        private FNXmlHelp help;
        private System.Xml.XmlNode sectionNode;
        private FNTextBlockParams parms;
        private FNLabel titleLabel;
        private string sectionName;
        private int space;
        /// <summary>
        /// Maps each link label to its target string; filled by ProcessHyperlink and read on tap.
        /// </summary>
        private Dictionary<FNLabel, string> hyperlinks = new Dictionary<FNLabel, string>();
    }
}
