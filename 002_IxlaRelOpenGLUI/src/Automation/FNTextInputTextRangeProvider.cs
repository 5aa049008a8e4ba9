using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Text;
using System.Windows.Forms;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNTextInputTextRangeProvider : ITextRangeProvider
	{
		#region Class data

		FNTextInputAutoProv textInputAutomationProvider;

		private delegate void ScrollIntoViewDelegate(bool alignToTop);
		ScrollIntoViewDelegate scrollIntoView;

		private delegate void SelectDelegate();
		SelectDelegate select;

		#endregion

		#region Properties

		public FNTextInput TextInput { get; private set; }

		public int RangeStart { get; set; }
		public int RangeEnd { get; set; }

		#endregion

		#region Init

		public FNTextInputTextRangeProvider(FNTextInput inputField, FNTextInputAutoProv autoProv)
		{
			// Remember the parameters
			TextInput = inputField;
			textInputAutomationProvider = autoProv;
		}

		public FNTextInputTextRangeProvider(FNTextInput inputField, FNTextInputAutoProv autoProv, int ss, int se)
			: this(inputField, autoProv)
		{
			RangeStart = ss;
			RangeEnd = se;
		}

		#endregion

		#region Implementation of the ITextRangeProvider interface

		private bool TextControlNoLongerValid
		{
			get
			{
				// This tests to see if the FNTextInput object has been disposed of, in which case it's no longer valid
				try
				{
					if (textInputAutomationProvider == null || TextInput == null || TextInput.AutomationProvider == null)
						return true;
				}
				catch { return true; }
				return false;
			}
		}

		public void AddToSelection()
		{
			throw new InvalidOperationException();
		}

		public ITextRangeProvider Clone()
		{
			return new FNTextInputTextRangeProvider(TextInput, textInputAutomationProvider, RangeStart, RangeEnd);
		}

		public bool Compare(ITextRangeProvider range)
		{
			FNTextInputTextRangeProvider rtrp = range as FNTextInputTextRangeProvider;
			if (rtrp == null || TextInput != rtrp.TextInput)
				throw new ArgumentException();
			return RangeStart == rtrp.RangeStart && RangeEnd == rtrp.RangeEnd;
		}

		public int CompareEndpoints(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint)
		{
			FNTextInputTextRangeProvider rtrp = targetRange as FNTextInputTextRangeProvider;
			if (rtrp == null || TextInput != rtrp.TextInput)
				throw new ArgumentException();

			int thisIndex = (targetEndpoint == TextPatternRangeEndpoint.Start ? rtrp.RangeStart : rtrp.RangeEnd);
			int targetIndex = (endpoint == TextPatternRangeEndpoint.Start ? RangeStart : RangeEnd);

			int result = 0;
			if (targetIndex == thisIndex)
				result = 0;
			else if (targetIndex < thisIndex)
				result = -1;
			else
				result = 1;
			return result;
		}

		public void ExpandToEnclosingUnit(TextUnit unit)
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return;

			// Update the range based on the text unit
			int textLength = TextInput.Text.Length;
			switch (unit)
			{
				case TextUnit.Character:
					if (RangeStart < textLength)
						RangeEnd = RangeStart + 1;
					break;
				case TextUnit.Document:
					RangeStart = 0;
					RangeEnd = TextInput.Text.Length;
					break;
				case TextUnit.Line:
				{
					// Find the index of the first text input block and the last
					FNTextInput.TextPosition pos1 = TextInput.GetPosition(RangeStart);
					FNTextInput.TextPosition pos2 = pos1;
					pos1.Index = 0;
					pos2.Index = pos2.Block.GetLineLength(pos2.Line);
					int j = TextInput.Blocks.IndexOf(pos2.Block);
					if (pos2.Line == pos2.Block.NumLines - 1 && j < TextInput.Blocks.Count - 1)
						pos2.Index++; // Account for the ending newline

					// Update the current range
					RangeStart = TextInput.GetIndex(pos1);
					RangeEnd = TextInput.GetIndex(pos2);
					break;
				}
				case TextUnit.Paragraph:
				case TextUnit.Page:
				{
					// Find the index of the block the current range start is in
					FNTextInput.TextPosition tipStart = TextInput.GetPosition(RangeStart);
					FNTextInput.TextPosition tipEnd = tipStart;
					tipStart.Line = 0;
					tipStart.Index = 0;
					tipEnd.Line = tipEnd.Block.NumLines - 1;
					int j = TextInput.Blocks.IndexOf(tipEnd.Block);
					tipEnd.Index = tipEnd.Block.GetLineLength(tipEnd.Line) + (j < TextInput.Blocks.Count - 1 ? 1 : 0); // Account for the ending newline

					// Update the current range
					RangeStart = TextInput.GetIndex(tipStart);
					RangeEnd = TextInput.GetIndex(tipEnd);
					break;
				}
				case TextUnit.Word:
				{
					// Find the index of the beginning of the current word
					string text = TextInput.Text;
					int wordStart = RangeStart;
					if (RangeStart < text.Length)
					{
						for (wordStart = RangeStart; wordStart < text.Length && Char.IsWhiteSpace(text[wordStart]); wordStart++) { }
						if (wordStart == text.Length) break;
						while (wordStart >= 0)
						{
							if (Char.IsWhiteSpace(text[wordStart])) break;
							wordStart--;
						}
						if (wordStart >= -1 && wordStart < text.Length - 1)
							wordStart++;

						// Find the end of the current word
						int wordEnd = wordStart + 1;
						while (wordEnd < text.Length)
						{
							if (Char.IsWhiteSpace(text[wordEnd]))
								break;
							wordEnd++;
						}

						// Update the current range
						RangeStart = wordStart;
						RangeEnd = wordEnd;
					}
					break;
				}
			}
		}

		public ITextRangeProvider FindAttribute(int attribute, object value, bool backward)
		{
			// Attribute searches are not supported
			return null;
		}

		public ITextRangeProvider FindText(string text, bool backward, bool ignoreCase)
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return null;

			string doText = TextInput.Text;
			FNTextInputTextRangeProvider range = null;
			if (!String.IsNullOrEmpty(text) && !String.IsNullOrEmpty(doText))
			{
				doText = (ignoreCase ? doText.ToLower() : doText);
				string searchText = (ignoreCase ? text.ToLower() : text);
				int index = 0;
				if (backward)
					index = (RangeEnd > RangeStart ? doText.LastIndexOf(searchText, RangeEnd - 1, RangeEnd - RangeStart) : -1);
				else
					index = doText.IndexOf(searchText, RangeStart, RangeEnd - RangeStart);
				range = (index != -1 ? new FNTextInputTextRangeProvider(TextInput, textInputAutomationProvider, index, index + searchText.Length) : null);
			}
			return range;
		}

		public object GetAttributeValue(int attribute)
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return null;

			if (attribute == TextPatternIdentifiers.FontNameAttribute.Id)
				return TextInput.Font.FaceName;
			else if (attribute == TextPatternIdentifiers.FontSizeAttribute.Id)
				return TextInput.Font.Size;
			else if (attribute == TextPatternIdentifiers.ForegroundColorAttribute.Id)
				return TextInput.TextColor;
			else if (attribute == TextPatternIdentifiers.BackgroundColorAttribute.Id)
				return TextInput.BackgroundColor;
			return System.Windows.Automation.AutomationElementIdentifiers.NotSupported;
		}

		public double[] GetBoundingRectangles()
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return null;

			// Handle an empty range
			if (RangeStart >= RangeEnd)
				return new double[] { };

			// Get the bounding rectangle for the range of text
			System.Collections.Generic.List<FNRectangle> rects = new System.Collections.Generic.List<FNRectangle>();
			textInputAutomationProvider.GetBoundingRectangles(rects, RangeStart, RangeEnd);
			System.Drawing.Rectangle curs = textInputAutomationProvider.FrameInScreenCoordinates;
			Rect[] rectArray = new Rect[rects.Count];
			for (int i = 0; i < rects.Count; i++)
				rectArray[i] = new Rect(rects[i].Frame.Left + curs.Left, rects[i].Frame.Top + curs.Top,
										rects[i].Frame.Width, rects[i].Frame.Height);
			return RectArrayToDoubleArray(rectArray);
		}

		internal static double[] RectArrayToDoubleArray(Rect[] rectArray)
		{
			if (rectArray == null)
				return null;
			double[] doubleArray = new double[rectArray.Length * 4];
			int ubound = 0;
			for (int i = 0; i < rectArray.Length; i++)
			{
				doubleArray[ubound++] = rectArray[i].X;
				doubleArray[ubound++] = rectArray[i].Y;
				doubleArray[ubound++] = rectArray[i].Width;
				doubleArray[ubound++] = rectArray[i].Height;
			}
			return doubleArray;
		}

		public IRawElementProviderSimple[] GetChildren()
		{
			return new IRawElementProviderSimple[] { };
		}

		public IRawElementProviderSimple GetEnclosingElement()
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return null;

			return TextInput.AutomationProvider;
		}

		public string GetText(int maxLength)
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return null;

			if (maxLength < -1)
				throw new ArgumentOutOfRangeException();

			if (RangeStart < 0 || RangeEnd < 0)
				return "";

			string fullText = TextInput.Text;
			int end = Math.Min(RangeEnd, fullText.Length);
			int start = Math.Min(RangeStart, end);
			string result = fullText.Substring(start, end - start);
			return (maxLength > -1 && result.Length > maxLength ? result.Substring(0, maxLength) : result);
		}

		public int Move(TextUnit unit, int count)
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return 0;

			// Update the range based on the text unit
			int moved = 0;
			if (count == Int32.MinValue)
				count += 1;

			// If we need to move
			if (count != 0)
			{
				// Expand to full unit and then collapse to start
				ExpandToEnclosingUnit(unit);
				RangeEnd = RangeStart;
			}

			if (count > 0)
			{
				// Get the current text
				string text = TextInput.Text;

				// What unit are we moving by?
				switch (unit)
				{
					case TextUnit.Character:
					{
						// Only one unit is possible here (don't allow a move to the end of the string)
						int amt = Math.Max(0, Math.Min(count, text.Length - 1 - RangeStart));
						RangeStart += amt;
						RangeEnd = Math.Min(RangeStart + 1, text.Length);
						moved = amt;
						break;
					}
					case TextUnit.Word:
					case TextUnit.Format:
					{
						for (int i = RangeStart; i < text.Length && moved < count; i++)
						{
							// Update the current range
							if (Char.IsWhiteSpace(text[i]))
							{
								i++;
								while (i < text.Length && Char.IsWhiteSpace(text[i])) i++;
								if (i < text.Length)
								{
									RangeStart = i;
									RangeEnd = RangeStart;
									moved++;
								}
							}
						}
						ExpandToEnclosingUnit(unit);
						break;
					}
					case TextUnit.Line:
					{
						FNTextInput.TextPosition tip = TextInput.GetPosition(RangeStart);
						bool stop = false;
						while (moved < count && !stop)
						{
							if (tip.Line < tip.Block.NumLines - 1)
							{
								// Just go to the next line
								int amt = Math.Min(count - moved, tip.Block.NumLines - 1 - tip.Line);
								tip.Line += amt;
								moved += amt;
							}
							else
							{
								// Get the next block
								int curBlock = TextInput.Blocks.IndexOf(tip.Block);
								if (curBlock != -1 && curBlock < TextInput.Blocks.Count - 1)
								{
									tip.Block = TextInput.Blocks[curBlock + 1];
									tip.Line = 0;
									tip.Index = 0;
									moved++;
								}
								else
									stop = true;
							}
						}
						RangeStart = TextInput.GetIndex(tip);
						RangeEnd = RangeStart;
						ExpandToEnclosingUnit(unit);
						break;
					}
					case TextUnit.Paragraph:
					{
						// Find the index of the block the current range start is in
						FNTextInput.TextPosition tip = TextInput.GetPosition(RangeStart);
						int curBlock = TextInput.Blocks.IndexOf(tip.Block);
						if (curBlock == -1) break;

						// Move forward to the next block
						int amt = Math.Min(count, TextInput.Blocks.Count - 1 - curBlock);
						if (amt <= 0) break;
						tip.Block = TextInput.Blocks[curBlock + amt];
						tip.Line = 0;
						tip.Index = 0;
						RangeStart = TextInput.GetIndex(tip);
						ExpandToEnclosingUnit(unit);
						moved = amt;
						break;
					}
					case TextUnit.Page:
					case TextUnit.Document:
						// Check the range
						if (RangeStart != 0 || RangeEnd != TextInput.Text.Length)
						{
							ExpandToEnclosingUnit(TextUnit.Document);
							moved = 1;
						}
						break;
				}
			}
			else if (count < 0)
			{
				// Get the current text
				string text = TextInput.Text;

				// What unit are we moving by?
				switch (unit)
				{
					case TextUnit.Character:
					{
						// Only one unit is possible here (don't allow a move to before the start of the string)
						int amt = Math.Min(Math.Abs(count), RangeStart);
						RangeStart -= amt;
						RangeEnd = RangeStart + 1;
						moved -= amt;
						break;
					}
					case TextUnit.Word:
					case TextUnit.Format:
					{
						for (int i = Math.Min(RangeStart, text.Length - 1); i >= 0 && moved > count; i--)
						{
							// Update the current range
							if (Char.IsWhiteSpace(text[i]))
							{
								i--;
								while (i >= 0 && Char.IsWhiteSpace(text[i])) i--;
								if (i >= 0)
								{
									RangeStart = i;
									RangeEnd = RangeStart;
									moved--;
								}
							}
						}
						ExpandToEnclosingUnit(unit);
						break;
					}
					case TextUnit.Line:
					{
						FNTextInput.TextPosition tip = TextInput.GetPosition(RangeStart);
						bool stop = false;
						while (moved > count && !stop)
						{
							if (tip.Line > 0)
							{
								// Just go to the previous line
								int amt = Math.Min(Math.Abs(count) - Math.Abs(moved), tip.Line);
								tip.Line -= amt;
								moved -= amt;
							}
							else
							{
								// Get the previous block
								int curBlock = TextInput.Blocks.IndexOf(tip.Block);
								if (curBlock != -1 && curBlock > 0)
								{
									tip.Block = TextInput.Blocks[curBlock - 1];
									tip.Line = tip.Block.NumLines - 1;
									tip.Index = 0;
									moved--;
								}
								else
								{
									stop = true;
								}
							}
						}
						RangeStart = TextInput.GetIndex(tip);
						RangeEnd = RangeStart;
						ExpandToEnclosingUnit(unit);
						break;
					}
					case TextUnit.Paragraph:
					{
						// Find the index of the block the current range start is in
						FNTextInput.TextPosition tip = TextInput.GetPosition(RangeStart);
						int curBlock = TextInput.Blocks.IndexOf(tip.Block);
						if (curBlock == -1) break;

						// Move backward to the previous block
						int amt = Math.Min(Math.Abs(count), curBlock);
						if (amt <= 0) break;
						tip.Block = TextInput.Blocks[curBlock - amt];
						tip.Line = 0;
						tip.Index = 0;
						RangeStart = TextInput.GetIndex(tip);
						ExpandToEnclosingUnit(unit);
						moved -= amt;
						break;
					}
					case TextUnit.Page:
					case TextUnit.Document:
						// Check the range
						if (RangeStart != 0 || RangeEnd != TextInput.Text.Length)
						{
							ExpandToEnclosingUnit(TextUnit.Document);
							moved = -1;
						}
						break;
				}
			}
			return moved;
		}

		public void MoveEndpointByRange(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint)
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return;

			FNTextInputTextRangeProvider rangeProvider = targetRange as FNTextInputTextRangeProvider;
			if (rangeProvider != null)
			{
				if (endpoint == TextPatternRangeEndpoint.Start)
				{
					RangeStart = (targetEndpoint == TextPatternRangeEndpoint.Start ? rangeProvider.RangeStart : rangeProvider.RangeEnd);
					if (RangeStart > RangeEnd)
						RangeEnd = RangeStart;
				}
				else
				{
					RangeEnd = (targetEndpoint == TextPatternRangeEndpoint.Start ? rangeProvider.RangeStart : rangeProvider.RangeEnd);
					if (RangeEnd < RangeStart)
						RangeStart = RangeEnd;
				}
			}
		}

		public int MoveEndpointByUnit(TextPatternRangeEndpoint endpoint, TextUnit unit, int count)
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return 0;

			// Only caret range supported
			int moved = 0;
			FNTextInputTextRangeProvider cloneRange = (FNTextInputTextRangeProvider)Clone();
			if (cloneRange != null)
			{
				// Move the specified end point
				if (endpoint == TextPatternRangeEndpoint.Start)
				{
					cloneRange.ExpandToEnclosingUnit(unit);
					moved = cloneRange.Move(unit, count);
					RangeStart = cloneRange.RangeStart;
					if (RangeStart >= RangeEnd)
					{
						RangeEnd = RangeStart;
						ExpandToEnclosingUnit(unit);
					}
				}
				else
				{
					cloneRange.RangeStart = (cloneRange.RangeEnd > 0 ? cloneRange.RangeEnd - 1 : cloneRange.RangeEnd);
					cloneRange.ExpandToEnclosingUnit(unit);
					moved = cloneRange.Move(unit, count);
					RangeEnd = cloneRange.RangeEnd;
					if (RangeEnd <= RangeStart)
					{
						RangeStart = (RangeEnd > 1 ? RangeEnd - 1 : RangeEnd);
						ExpandToEnclosingUnit(unit);
					}
				}
			}
			return moved;
		}

		public void RemoveFromSelection()
		{
			throw new InvalidOperationException();
		}

		public void ScrollIntoView(bool alignToTop)
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return;

			// Is the invocation on the main thread?
			if (TextInput.Canvas.InvokeRequired)
			{
				// Use the main thread
				if (scrollIntoView == null)
					scrollIntoView = ScrollIntoView;
				TextInput.Canvas.Invoke(scrollIntoView, alignToTop);
			}
			else
			{
				if (RangeStart < TextInput.Text.Length)
				{
					TextInput.CaretIndex = RangeStart;
					TextInput.ScrollToCaret();
				}
			}
		}

		public void Select()
		{
			// Make sure the text control is still valid
			if (TextControlNoLongerValid)
				return;

			// Is the invocation on the main thread?
			if (TextInput.Canvas.InvokeRequired)
			{
				// Use the main thread
				if (select == null)
					select = Select;
				TextInput.Canvas.Invoke(select);
			}
			else
			{
				int textLength = TextInput.Text.Length;
				if (RangeStart == RangeEnd)
				{
					// Only move to the range start if it isn't beyond the end of the text
					if (RangeStart < textLength)
					{
						TextInput.CaretIndex = RangeStart;
						return;
					}
				}
				else
				{
					// Adjust the current range
					if (RangeStart < textLength)
					{
						if (RangeEnd > textLength)
							RangeEnd = textLength;
						TextInput.SetSelected(RangeStart, RangeEnd-RangeStart);
					}
				}
			}
		}

		#endregion
	}
}
