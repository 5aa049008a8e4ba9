/*
 * Lays text out into font vertex arrays, one array per line, masks it with a password character if
 * asked, and draws selection rectangles beneath it. Refresh rebuilds everything: the font turns
 * the display text into glyph quads, which either stay on one line with the control taking the
 * text's size, or are cut into lines by character or by word and aligned within the fixed width,
 * so that only the height changes. The per-line arrays then back every query, and glyph indexes,
 * line numbers, caret positions and selection rects all count characters by walking the lines'
 * rect counts.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNTextBlock : FNControl
	{
		/// <summary>
		/// A space means no masking, so a space can't serve as the mask character.
		/// </summary>
		public static char NoPasswordChar = ' ';
		public static Color DefaultTextColor = Color.White;
		public static Color DefaultBackgroundColor = Color.Transparent;
		public static Color DefaultDisabledTextColor = Color.Gray;
		public static Color DefaultSelectedTextColor = Color.Yellow;
		public static Color DefaultSelectedBackgroundColor = Color.FromArgb(25, 89, 191);
		public static Color DefaultDisabledSelectedTextColor = Color.Gold;
		public static Color DefaultDisabledSelectedBackgroundColor = Color.DarkBlue;

		protected string text = "";
		/// <summary>
		/// Absolute character indexes over the whole text; they take effect on the next refresh.
		/// </summary>
		protected int selStart;
		protected int selLength;
		protected FNTextBlockParams parms;

		/// <summary>
		/// One entry per laid-out line; the line queries treat each entry's NumRects as that line's
		/// character count.
		/// </summary>
		protected FNArraysList arrays = new FNArraysList();
		// Underline and strike-through arrays, kept apart from the line arrays.
		protected FNArraysList decorArrays = new FNArraysList();
		protected FNFontGlyphList glyphs = new FNFontGlyphList();
		protected List<FNRectangle> rects = new List<FNRectangle>();

		// constructors, destructors

		public FNTextBlock(FNCanvas canvas, string name, FNTextBlockParams parms, string text, int width) : base(canvas, name, new Rectangle(0, 0, width, 10))
		{
			this.parms = parms;
			this.text = text;
			this.useParentClipping = parms.UseParentClipping;
			this.BackgroundColor = parms.BackgroundColor;
			this.TouchEnabled = parms.TouchEnabled;
		}

		protected override void Dispose(bool disposing)
		{
			// dispose of managed resources
			if (disposing) {
				if (arrays != null) {
					arrays.Destroy();
				}
				if (decorArrays != null) {
					decorArrays.Destroy();
				}
				if (glyphs != null) {
					glyphs.Clear();
				}
			}
			text = null;
			arrays = null;
			glyphs = null;

			// let the base class do it's thing
			base.Dispose(disposing);
		}

		// refreshing

		public override void Refresh(bool force = false)
		{
			if ((needsRefresh | force) && parms != null) {
				// create the text arrays
				arrays.Destroy();
				decorArrays.Destroy();
				string displayText = text;
				// Masked text keeps the original length. Example: "abc" with mask '*' and
				// ClearTextCharacterIndex 2 shows "**c"; an index out of range shows only mask
				// characters.
				if (parms.PasswordChar != NoPasswordChar) {
					displayText = new string(parms.PasswordChar, text.Length);
					if (parms.ClearTextCharacterIndex > -1 && parms.ClearTextCharacterIndex < text.Length) {
						StringBuilder sb = new StringBuilder(displayText);
						sb[parms.ClearTextCharacterIndex] = text[parms.ClearTextCharacterIndex];
						displayText = sb.ToString();
					}
				}
				FNMultiAtlasArrays textArrays = FNMultiAtlasArrays.Create(FNShader.TextShader, PrimitiveType.Triangles, 64);
				// A second array for underline or strike-through lines exists only when the font
				// uses them.
				FNArrays lineArrays = (parms.Font.Underline || parms.Font.StrikeThrough ? FNArrays.Create(FNShader.ColorShader, PrimitiveType.Triangles, 64) : null);
				int posDescender;
				SizeF size = parms.Font.GetArrays(textArrays, lineArrays, displayText, parms.Enabled ? parms.TextColor : parms.DisabledTextColor, out glyphs, out posDescender);

				// adjust the control's size
				if (parms.Wrap == FNWrapType.None || parms.Wrap == FNWrapType.Ellipsis) {
					// Unwrapped and ellipsis text keeps the arrays as produced, and the control is
					// resized to fit them.
					arrays.Add(textArrays);
					if (lineArrays != null) {
						decorArrays.Add(lineArrays);
					}
					Size = size.ToSize();
				} else {
					// line wrap arrays
					int index = 0;
					float width = 0;
					float height = 0;
					FNFontGlyph prevGlyph = null;
					// Glyphs are added while they fit; the width > 0 test lets every line take at
					// least one glyph, even one wider than the control.
					for (int i = 0; i < glyphs.Count; ) {
						FNFontGlyph glyph = glyphs[i];
						float advance = glyph.advance.Width + (prevGlyph == null ? 0 : glyph.GetKerning(prevGlyph.unicode));
						if (width > 0 && width + advance > Width) {
							// Word wrap looks back to the line start for a space, tab or newline
							// and breaks just after it, leaving the blank at the end of the line;
							// with none found it breaks at the overflowing glyph. Newlines are
							// only break points and don't force a break.
							if (parms.Wrap == FNWrapType.Word) {
								int breakIndex;
								for (breakIndex = i - 1; breakIndex >= index && (displayText[breakIndex] != ' ' && displayText[breakIndex] != '\t' && displayText[breakIndex] != '\n'); breakIndex--) { }
								if (breakIndex >= index) {
									i = breakIndex + 1;
								}
							}
							// Ensures progress when the break point falls on the line start.
							if (i == index) {
								i++;
							}
							// The line's glyph quads are copied out, moved to x 0, then shifted
							// right by the alignment offset and down by one font height for each
							// earlier line.
							FNArrays lineArrs = FNMultiAtlasArrays.Copy(textArrays, index, i - index);
							lineArrs.TranslateXTo(0);
							float x = GetGlyphsX(glyphs, index, i - index);
							lineArrs.OffsetVertices(new PointF(x, height));
							arrays.Add(lineArrs);
							if (lineArrays != null) {
								AddDecorLine(displayText.Substring(index, i - index), new PointF(x, height));
							}
							height += parms.Font.Height;
							index = i;
							width = 0;
							prevGlyph = null;
						} else {
							width += advance;
							prevGlyph = glyph;
							i++;
						}
					}
					// The remaining glyphs form the last line; empty text still yields one empty
					// line, so NumLines is at least 1.
					if (width > 0 || arrays.Count == 0) {
						FNArrays lineArrs = FNMultiAtlasArrays.Copy(textArrays, index, glyphs.Count - index);
						lineArrs.TranslateXTo(0);
						float x = GetGlyphsX(glyphs, index, glyphs.Count - index);
						lineArrs.OffsetVertices(new PointF(x, height));
						arrays.Add(lineArrs);
						if (lineArrays != null) {
							AddDecorLine(displayText.Substring(index), new PointF(x, height));
						}
						height += parms.Font.Height;
					}
					// Only the height follows the wrapped text; the width stays as given. The
					// lines hold copies and their own decorations, so the full-text arrays are
					// disposed below.
					Height = (int)Math.Ceiling(height > 0 ? height : parms.Font.Height);

					// cleanup
					textArrays.Dispose();
					if (lineArrays != null) {
						lineArrays.Dispose();
					}
				}

				// recreate the selection arrays and rects
				for (int i = 0; i < rects.Count; i++) {
					rects[i].Dispose();
				}
				// Selection rects are rebuilt after the lines exist because they depend on the
				// line layout.
				rects.Clear();
				CreateBackgroundRects(rects, selStart, selLength, true);

				// let the base class do it's thing
				base.Refresh(force);
			}
		}

		public void CreateBackgroundRects(List<FNRectangle> rectsLocal, int selStartLocal, int selLengthLocal, bool updateArrays)
		{
			int end = selStartLocal + selLengthLocal;
			if (selLengthLocal > 0 && selStartLocal >= 0 && end <= text.Length) {
				int y = 0;
				int i = 0;
				foreach (FNArrays arrs in arrays) {
					if (i < end && i + arrs.NumRects > selStartLocal) {
						// get the start and length of the selection on this line
						int start = (selStartLocal > i ? selStartLocal - i : 0);
						int length = selLengthLocal;
						if (selStartLocal < i) {
							length -= i - selStartLocal;
						}
						if (start + length > arrs.NumRects) {
							length = (int)arrs.NumRects - start;
						}

						// set the text color for the selected characters
						arrs.SetRectColors(parms.SelectedTextColor, (uint)start, (uint)length);

						// we'll draw a rect from the "left side" of the character in the (zero-indexed) start position, to the right side of the last character
						// get the y position and height
						float x1, y1, x2, y2;
						arrs.GetRectVertices(start, out x1, out y1, out x2, out y2);
						Rectangle rect = new Rectangle((int)x1, y, 10, parms.Font.Height);

						// if we're not highlighting all the characters to the end of the line, grab the last rect
						if (start + length < arrs.NumRects) {
							// When the selection stops inside the line, the right edge is the left
							// of the first unselected glyph; otherwise it is the measured width of
							// the whole line.
							arrs.GetRectVertices(start + length, out x1, out y1, out x2, out y2);
							rect.Width = (int)x1 - rect.X;
						} else {
							float lineX = (parms.Wrap == FNWrapType.None || parms.Wrap == FNWrapType.Ellipsis ? 0 : GetGlyphsX(glyphs, GetLineIndex(arrs), (int)arrs.NumRects));
							rect.Width = (int)(lineX + FNUtils.GetTextWidth(glyphs, GetLineIndex(arrs), (int)arrs.NumRects, 0)) - rect.X;
						}

						// create and add the rect
						FNRectangle textRect = new FNRectangle(rect, 0, parms.SelectedBackgroundColor);
						rectsLocal.Add(textRect);
					}
					// Line tops advance by one font height, matching GetLineLocation.
					y += parms.Font.Height;
					i += (int)arrs.NumRects;
				}
			}
		}

		// drawing

		public override void DrawUnder(FNDrawState drawState)
		{
			// let the base class do it's thing
			base.DrawUnder(drawState);

			// text and selection
			if (parms != null && parms.Font != null && parms.Font.Atlas != null) {
				// Rects are drawn first so the highlight sits behind the glyphs.
				foreach (FNRectangle textRect in rects) {
					textRect.Draw(canvas.ModelViewMatrix);
				}
				arrays.Draw(canvas.ModelViewMatrix);
				decorArrays.Draw(canvas.ModelViewMatrix);
			}
		}

		public FNTextBlockParams Parms
		{
			get { return parms; }
			set {
				// Compared by reference, so changing fields inside the same params object does not
				// trigger this refresh.
				if (!ReferenceEquals(value, parms)) {
					parms = value;
					Refresh(true);
				}
			}
		}

		public string Text {
			get { return text; }
			set {
				// Text changes refresh at once, while SetSelection only schedules a refresh.
				if (value != text) {
					text = value;
					Refresh(true);
				}
			}
		}

		public FNFontGlyphList Glyphs
		{
			get { return glyphs; }
		}

		public int NumLines
		{
			get { return arrays.Count; }
		}

		public void SetSelection(int start, int length)
		{
			// Out-of-range values are stored as given; CreateBackgroundRects ignores them.
			if (start != selStart || length != selLength) {
				selStart = start;
				selLength = length;
				SetNeedsRefresh();
			}
		}

		public int SelStart
		{
			get { return selStart; }
		}

		public int SelLength
		{
			get { return selLength; }
		}

		public int GetLineLength(int line)
		{
			// Lines out of range report 0.
			return (line < 0 || line >= arrays.Count) ? 0 : (int)arrays[line].NumRects;
		}

		public Point GetLineLocation(int line)
		{
			// Only the vertical position is computed; X stays 0 whatever the alignment.
			Point p = Point.Empty;
			for (int i = 0; i < line; i++) {
				p.Y += parms.Font.Height;
			}
			return p;
		}

		public Point GetLocation(int line, int numChars)
		{
			Point p = GetLineLocation(line);
			int index = GetLineIndex(line);
			float width = 0;
			FNFontGlyph prevGlyph = null;
			// Sums the advances and kerning of the first numChars glyphs of the line, stopping at
			// the last glyph, and rounds up.
			for (int i = 0; i < numChars && index + i < glyphs.Count; i++) {
				FNFontGlyph glyph = glyphs[index + i];
				width += glyph.advance.Width + (prevGlyph == null ? 0 : glyph.GetKerning(prevGlyph.unicode));
				prevGlyph = glyph;
			}
			p.X = (int)Math.Ceiling(width);
			return p;
		}

		public Rectangle GetFrame(int line, int numChars)
		{
			Point p = GetLineLocation(line);
			int index = GetLineIndex(line);
			float width = 0;
			FNFontGlyph prevGlyph = null;
			for (int i = 0; i < numChars && index + i < glyphs.Count; i++) {
				FNFontGlyph glyph = glyphs[index + i];
				width += glyph.advance.Width + (prevGlyph == null ? 0 : glyph.GetKerning(prevGlyph.unicode));
				prevGlyph = glyph;
			}
			// Needs a glyph at index + numChars: the frame is that next glyph's box, starting at
			// the rounded-down left edge and as tall as the whole control.
			FNFontGlyph nextGlyph = glyphs[index + numChars];
			int nextWidth = (int)Math.Floor(nextGlyph.advance.Width + (prevGlyph == null ? 0 : nextGlyph.GetKerning(prevGlyph.unicode)));
			return new Rectangle((int)Math.Floor(width), p.Y, nextWidth, Height);
		}

		public int GetIndexLine(ref int index)
		{
			if (arrays != null && arrays.Count > 0) {
				for (int i = 0; i < arrays.Count; i++) {
					FNArrays arrs = this.arrays[i];
					if (index < arrs.NumRects) {
						return i;
					}
					index -= (int)arrs.NumRects;
				}
				index = (int)(arrays[arrays.Count - 1].NumRects);
				return arrays.Count - 1;
			}
			return -1;
		}

		public int GetLineIndex(int line)
		{
			int index = 0;
			// Lines beyond the last are clamped, so the result never exceeds the total character
			// count.
			for (int i = 0; i < line && i < arrays.Count; i++) {
				index += (int)arrays[i].NumRects;
			}
			return index;
		}

		public int GetLineIndex(FNArrays arr)
		{
			// An array not in the list gives IndexOf -1, which yields 0.
			return GetLineIndex(arrays.IndexOf(arr));
		}

		public int GetCaretIndex(int line, int width, int padding)
		{
			FNArrays arrs = this.arrays[line];
			int index = GetLineIndex(line);
			int i = 0;
			float prevWidth = 0;
			float thisWidth = 0;
			// Grows i until the measured width reaches the target, then steps back one if the
			// earlier boundary is nearer. Example: widths 0, 8, 17 and width 12 give i = 2, then
			// 12 - 8 = 4 < 17 - 12 = 5, so the result is 1; width 13 keeps 2.
			while (i < arrs.NumRects && thisWidth < width) {
				i += 1;
				prevWidth = thisWidth;
				thisWidth = FNUtils.GetTextWidth(glyphs, index, i, padding);
			}
			if (thisWidth > width && width - prevWidth < thisWidth - width) {
				i -= 1;
			}
			return i;
		}

		/// <summary>
		/// Adds the underline and strike-through of one wrapped line, as the font draws them for the line's text alone.
		/// </summary>
		private void AddDecorLine(string lineText, PointF location)
		{
			FNMultiAtlasArrays lineTextArrays = FNMultiAtlasArrays.Create(FNShader.TextShader, PrimitiveType.Triangles, 64);
			FNArrays lineDecorArrays = FNArrays.Create(FNShader.ColorShader, PrimitiveType.Triangles, 64);
			parms.Font.GetArrays(lineTextArrays, lineDecorArrays, lineText, parms.Enabled ? parms.TextColor : parms.DisabledTextColor);
			lineTextArrays.Dispose();
			lineDecorArrays.OffsetVertices(location);
			decorArrays.Add(lineDecorArrays);
		}

		// text offset calculation methods

		private float GetGlyphsX(FNFontGlyphList glyphs, int start, int count)
		{
			// get the width of the glyphs
			FNFontGlyphList lineGlyphs = new FNFontGlyphList();
			for (int i = 0; i < count; i++) {
				lineGlyphs.Add(glyphs[start + i]);
			}
			int posDescender;
			Size size = parms.Font.StringSize(lineGlyphs, out posDescender);

			// get the x location
			return ((parms.Alignment & FNTextAlignment.Left) != 0 ? 0 : ((parms.Alignment & FNTextAlignment.Right) != 0 ? Width - size.Width : (Width - size.Width)/2));
		}

		public int CalculateOverflowTextWidth(int maxWidth)
		{
			float width = 0.0f;
			FNFontGlyph prevGlyph = null;
			FNFontGlyph period = parms.Font.GetGlyph('.');
			// Room kept for an ellipsis: three period advances plus two period-to-period kerns.
			float periodWidth = 3.0f * period.advance.Width + 2.0f * period.GetKerning(period.unicode);
			int index = 0;
			while (index < glyphs.Count) {
				FNFontGlyph glyph = glyphs[index];
				float advance = glyph.advance.Width + (prevGlyph != null ? glyph.GetKerning(prevGlyph.unicode) : 0);
				float kern = period.GetKerning(glyph.unicode) + periodWidth;
				// The result is a glyph count, not a width, and the first glyph is always counted.
				// Example: maxWidth 50, ellipsis room 12, glyphs 10 wide: the fourth would reach
				// 40 > 38, so 3 is returned.
				if (width > 0 && width + advance > maxWidth - kern) {
					break;
				}
				width += advance;
				prevGlyph = glyph;
				index += 1;
			}
			return index;
		}
	}
}
