/*
 * Splits a string into one text block per line, stacks the blocks vertically from a padding
 * offset, and keeps them sized, refreshed, attached to a parent and disposed together. Each block
 * is built from one shared parameter object that holds font, wrap mode, padding, colours and
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNTextBlockList : List<FNTextBlock>
	{
		public FNTextBlockList(FNCanvas canvas, FNTextBlockParams parms, int blockWidth = Int32.MaxValue)
		{
			this.canvas = canvas;
			this.parms = parms;
			this.blockWidth = blockWidth;
		}

		public void Refresh(bool force = false)
		{
			foreach (FNTextBlock block in this)
			{
				// The list's current width is pushed to each block before it refreshes, so Refresh
				// also applies widths that the BlockWidth setter skipped.
				block.Width = blockWidth;
				block.Refresh(force);
			}
		}
		
		public void SetNeedsRefresh()
		{
			foreach (FNTextBlock block in this)
			{
				block.SetNeedsRefresh();
			}
		}
		
		public void AddToControl(FNControl parent)
		{
			foreach (FNTextBlock block in this)
			{
				parent.Add(block);
			}
		}

		public void Destroy()
		{
			// Walking backwards keeps the remaining indices valid while RemoveAt shrinks the list.
			// Each block is detached from its parent before it is disposed.
			for (int i = Count - 1; i >= 0; --i)
			{
				FNTextBlock block = this[i];
				if (block.Parent != null) block.Parent.Remove(block);
				RemoveAt(i);
				block.Dispose();
			}
		}

		public int BlockWidth
		{
			get { return blockWidth; }

			set
			{
				if (value != blockWidth)
				{
					blockWidth = value;
					// Block widths change here only for wrap modes other than None and Ellipsis.
					// In other modes the new width reaches the blocks on the next Refresh.
					if (parms.Wrap != FNWrapType.None && parms.Wrap != FNWrapType.Ellipsis)
					{
						foreach (FNTextBlock block in this)
						{
							block.Width = blockWidth;
						}
					}
				}
			}
		}

		public FNTextBlock First { get { return (Count > 0 ? this[0] : null); } }
		public FNTextBlock Last { get { return (Count > 0 ? this[Count - 1] : null); } }

		public string Text
		{
			get
			{
				bool first = true;
				string text = "";
				foreach (FNTextBlock block in this)
				{
					// Lines are joined with "\n" only, so a "\r\n" given to the setter comes back
					// as "\n".
					if (!first) text += "\n";
					else first = false;
					text += block.Text;
				}
				return text;
			}

			set
			{
				// The first block sits at the padding offset, and each later block is placed below
				// the previous one by that block's height.
				Point pt = new Point(parms.Padding, parms.Padding);
				Destroy();
				int start = 0;
				while (start < value.Length)
				{
					int endOfLine = value.IndexOf("\n", start);
					int skipCount = 1;
					if (endOfLine == -1)
					{
						endOfLine = value.Length;
					}
					else if (endOfLine > 0 && value[endOfLine - 1] == '\r')
					{
						--endOfLine;
						++skipCount;
					}
					FNTextBlock textBlock = new FNTextBlock(canvas, "textBlock", parms, value.Substring(start, endOfLine - start), blockWidth);
					textBlock.Location = pt;
					pt.Y += textBlock.Height;
					Add(textBlock);
					start = endOfLine + skipCount;
				}
				// An empty string or a trailing "\n" adds one empty block. For example, "ab\n"
				// yields the blocks "ab" and "".
				if (value.Length == 0 || (value.Length > 0 && value[value.Length - 1] == '\n'))
				{
					FNTextBlock textBlock = new FNTextBlock(canvas, "textBlock", parms, "", blockWidth);
					textBlock.Location = pt;
					Add(textBlock);
				}
			}
		}

		protected FNCanvas canvas;
		protected FNTextBlockParams parms;
		protected int blockWidth;
	}
	
	public class FNTextBlockParams
	{
		public Color TextColor = FNTextBlock.DefaultTextColor;
		public Color BackgroundColor = FNTextBlock.DefaultBackgroundColor;
		public Color DisabledTextColor = FNTextBlock.DefaultDisabledTextColor;
		public Color SelectedTextColor = FNTextBlock.DefaultSelectedTextColor;
		public Color SelectedBackgroundColor = FNTextBlock.DefaultSelectedBackgroundColor;
		public Color DisabledSelectedTextColor = FNTextBlock.DefaultDisabledSelectedTextColor;
		public Color DisabledSelectedBackgroundColor = FNTextBlock.DefaultDisabledSelectedBackgroundColor;
		public FNFont Font;
		public FNWrapType Wrap;
		public int Padding;
		
		public char PasswordChar = FNTextBlock.NoPasswordChar;
		public int ClearTextCharacterIndex = -1;
		
		public FNTextAlignment Alignment = FNTextAlignment.Left;
		public bool UseParentClipping = false;
		public bool TouchEnabled = true;
		public bool Enabled = true;
		
		public FNTextBlockParams(FNFont font, FNWrapType wrap = FNWrapType.None, int padding = 0)
		{
			this.Font = font;
			this.Wrap = wrap;
			this.Padding = padding;
		}
	}

	public class FNTextLine
	{
		public FNArrays arrays;

		public FNTextLine()
		{
		}
	}
}
