/*
 * Shows text as a list of text blocks, one per newline-separated line, which share one set of
 * text parameters: font, colours, wrapping and alignment. Refresh lays the blocks out under each
 * other, sizes the label to the text in the directions AutoSize names, and places the blocks in
 * the frame by the alignment. The setters that can change the text's size refresh at once, so
 * Width and Height are current as soon as Text, Font, Wrap or AutoSize has been assigned.
 */
using System;
using System.Drawing;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNLabel : FNControl
	{
		protected FNTextBlockParams parms;
		protected FNTextBlockList blocks;
		protected FNTextAutoSize autoSize = FNTextAutoSize.None;

		// constructors, destructors

		public FNLabel(FNCanvas canvas, string name, string text = null) : base(canvas, name)
		{
			// A label lets touches through to the control beneath it, such as the button it is
			// the title of, unless it is made touch enabled itself. Its blocks never take touches.
			TouchEnabled = false;

			parms = new FNTextBlockParams(canvas.GetFont(FNFont.DefaultFontSize, false, false, false, true));
			parms.TouchEnabled = false;
			if (parms.Font != null)
				parms.Font.AtlasResized += HandleFontAtlasResized;
			// Created before Text is assigned, because the Text setter does nothing while blocks
			// is null.
			blocks = new FNTextBlockList(canvas, parms);
			Text = text;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (blocks != null)
					blocks.Destroy();
			}
			if (parms != null && parms.Font != null)
				parms.Font.AtlasResized -= HandleFontAtlasResized;
			blocks = null;
			parms = null;
			base.Dispose(disposing);
		}

		// refreshing

		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && blocks != null && parms.Font != null)
			{
				// Wrapped text breaks at the label's width, unless the width follows the text.
				bool wrap = (parms.Wrap == FNWrapType.Character || parms.Wrap == FNWrapType.Word) && (autoSize & FNTextAutoSize.Width) == 0;
				blocks.BlockWidth = (wrap ? Width : Int32.MaxValue);
				blocks.Refresh(force);

				// the text's size
				Size textSize = Size.Empty;
				foreach (FNTextBlock block in blocks)
				{
					if (block.Width > textSize.Width)
						textSize.Width = block.Width;
					textSize.Height += block.Height;
				}

				// the frame follows the text in the auto-sized directions
				Size size = Size;
				if ((autoSize & FNTextAutoSize.Width) != 0)
					size.Width = textSize.Width;
				if ((autoSize & FNTextAutoSize.Height) != 0)
					size.Height = textSize.Height;
				Size = size;

				// Places the text in the frame: vertically as a whole, horizontally line by line.
				// Wrapped lines are as wide as the label and are aligned inside their block.
				int y = 0;
				if ((parms.Alignment & FNTextAlignment.Middle) != 0)
					y = (Height - textSize.Height) / 2;
				else if ((parms.Alignment & FNTextAlignment.Bottom) != 0)
					y = Height - textSize.Height;
				foreach (FNTextBlock block in blocks)
				{
					int x = 0;
					if ((parms.Alignment & FNTextAlignment.Right) != 0)
						x = Width - block.Width;
					else if ((parms.Alignment & FNTextAlignment.Center) != 0)
						x = (Width - block.Width) / 2;
					block.Location = new Point(x, y);
					y += block.Height;
				}

				base.Refresh(force);
			}
		}

		// Rebuilds the text now, so that the size is current when the setter returns.
		private void RefreshText()
		{
			if (blocks != null)
				blocks.SetNeedsRefresh();
			SetNeedsRefresh();
			Refresh();
		}

		private void HandleFontAtlasResized(object sender, EventArgs e)
		{
			// the glyphs moved in the atlas, so the text arrays are rebuilt
			if (blocks != null)
				blocks.SetNeedsRefresh();
			SetNeedsRefresh();
		}

		// text

		public virtual string Text
		{
			get { return (blocks != null ? blocks.Text : ""); }
			set
			{
				// Null becomes an empty string, which still makes one empty block.
				string text = value ?? "";
				if (blocks != null && (text != blocks.Text || blocks.Count == 0))
				{
					blocks.Text = text;
					blocks.AddToControl(this);
					RefreshText();
				}
			}
		}

		/// <summary>
		/// Cuts the first line so that it fits in maxWidth with the ellipsis string after it. Text
		/// that already fits is left as it is.
		/// </summary>
		public void ShortenTextWithEllipses(int maxWidth)
		{
			if (blocks != null && blocks.Count > 0 && parms.Font != null)
			{
				FNTextBlock block = blocks[0];
				if (parms.Font.StringSize(block.Text).Width > maxWidth)
				{
					int count = block.CalculateOverflowTextWidth(maxWidth);
					Text = block.Text.Substring(0, Math.Min(count, block.Text.Length)) + FNRes.Str.Ellipsis;
				}
			}
		}

		// text parameters

		public FNFont Font
		{
			get { return parms.Font; }
			set
			{
				// A null font is ignored; the atlas handler moves from the old font to the new one.
				if (value != null && value != parms.Font)
				{
					if (parms.Font != null)
						parms.Font.AtlasResized -= HandleFontAtlasResized;
					parms.Font = value;
					parms.Font.AtlasResized += HandleFontAtlasResized;
					RefreshText();
				}
			}
		}

		public Color TextColor
		{
			get { return parms.TextColor; }
			set
			{
				if (value != parms.TextColor)
				{
					parms.TextColor = value;
					blocks.SetNeedsRefresh();
					SetNeedsRefresh();
				}
			}
		}

		public Color DisabledTextColor
		{
			get { return parms.DisabledTextColor; }
			set
			{
				if (value != parms.DisabledTextColor)
				{
					parms.DisabledTextColor = value;
					blocks.SetNeedsRefresh();
					SetNeedsRefresh();
				}
			}
		}

		public FNTextAlignment Alignment
		{
			get { return parms.Alignment; }
			set
			{
				if (value != parms.Alignment)
				{
					parms.Alignment = value;
					blocks.SetNeedsRefresh();
					SetNeedsRefresh();
				}
			}
		}

		public FNTextAutoSize AutoSize
		{
			get { return autoSize; }
			set
			{
				if (value != autoSize)
				{
					autoSize = value;
					RefreshText();
				}
			}
		}

		public FNWrapType Wrap
		{
			get { return parms.Wrap; }
			set
			{
				if (value != parms.Wrap)
				{
					parms.Wrap = value;
					RefreshText();
				}
			}
		}

		public override bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				// The blocks take their colour from the shared parameters, which follow the label.
				base.Enabled = value;
				if (parms != null && parms.Enabled != value)
				{
					parms.Enabled = value;
					blocks.SetNeedsRefresh();
					SetNeedsRefresh();
				}
			}
		}
	}
}
