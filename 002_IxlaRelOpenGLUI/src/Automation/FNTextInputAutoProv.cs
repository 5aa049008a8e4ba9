/*
 * Exposes a text input to UI Automation through the text and value patterns. Text ranges are
 * FNTextInputTextRangeProvider objects over character offsets, built for the whole text, the
 * selection or caret, the visible part, or a screen point. Work that touches layout runs through
 * RunOnCanvas, with a fallback for a control that is not on a canvas. The control reports itself
 * as Document or Edit according to its MultiLine flag, and the Raise methods tell clients about
 * password, text and selection changes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNTextInputAutoProv : FNControlAutoProv, ITextProvider, IValueProvider
	{
		private FNTextInput textInput;

		public FNTextInputAutoProv(FNTextInput control)
			: base(control, ControlType.Edit, true, false)
		{
			textInput = control;
		}

		#region Property and pattern support

		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
				return textInput.MultiLine ? ControlType.Document.Id : ControlType.Edit.Id;
			else if (propertyId == AutomationElementIdentifiers.IsPasswordProperty.Id)
				return (textInput.PasswordChar != FNTextBlock.NoPasswordChar);
			else
				return base.GetPropertyValue(propertyId);
		}

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == TextPatternIdentifiers.Pattern.Id || patternId == ValuePatternIdentifiers.Pattern.Id)
				return this;
			else
				return base.GetPatternProvider(patternId);
		}

		/// <summary>
		/// The event is raised only when the value really changes.
		/// </summary>
		public void RaiseIsPasswordChange(bool oldValue, bool newValue)
		{
			if (oldValue != newValue) {
				AutomationInteropProvider.RaiseAutomationPropertyChangedEvent(this,
					new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.IsPasswordProperty, oldValue, newValue));
			}
		}

		#endregion

		#region ITextProvider

		public ITextRangeProvider DocumentRange
		{
			get
			{
				return new FNTextInputTextRangeProvider(textInput, this, 0, textInput.Text.Length);
			}
		}

		public SupportedTextSelection SupportedTextSelection
		{
			get
			{
				return SupportedTextSelection.Single;
			}
		}

		public ITextRangeProvider[] GetSelection()
		{
			ITextRangeProvider[] ranges = null;
			// A selection gives one range from its start to start plus length, so start 3 with
			// length 4 gives 3 to 7. With no selection but focus, an empty range at 0 stands for
			// the caret; otherwise the result is null.
			if (textInput.AnySelected) {
				int start, length;
				textInput.GetSelectedPosition(out start, out length);
				ranges = new ITextRangeProvider[1];
				ranges[0] = new FNTextInputTextRangeProvider(textInput, this, start, start + length);
			} else if (textInput.HasFocus) {
				ranges = new ITextRangeProvider[1];
				ranges[0] = new FNTextInputTextRangeProvider(textInput, this, 0, 0);
			}
			return ranges;
		}

		public ITextRangeProvider[] GetVisibleRanges()
		{
			ITextRangeProvider[] ranges = null;

			ranges = new ITextRangeProvider[1];
			// Maps the top-left and bottom-right corners of the visible content to character
			// indices, so the range covers what is on screen.
			int start = textInput.GetIndex(textInput.GetTouchPosition(new Point(0, 0)));
			int end = textInput.GetIndex(textInput.GetTouchPosition(new Point(textInput.VisibleContentSize)));
			ranges[0] = new FNTextInputTextRangeProvider(textInput, this, start, end);

			return ranges;
		}

		public ITextRangeProvider RangeFromChild(IRawElementProviderSimple childElement)
		{
			return null;
		}

		public ITextRangeProvider RangeFromPoint(System.Windows.Point screenLocation)
		{
			return RunOnCanvas(() => {
				Point screenOrigin = textInput.GetCanvasScreenOrigin(), canvasLocation = textInput.Canvas.CanvasLocation(textInput);
				Rectangle controlCanvasRect = new Rectangle(screenOrigin.X + canvasLocation.X, screenOrigin.Y + canvasLocation.Y,
					textInput.Frame.Width, textInput.Frame.Height);
				// A point outside the control's screen rectangle gives null.
				if (!controlCanvasRect.Contains((int)screenLocation.X, (int)screenLocation.Y))
					return null;
				// Subtracting the canvas screen origin and then the control's canvas location
				// gives a control-local point: origin (100,50), location (20,10) and screen point
				// (130,70) give (10,10).
				Point controlLocation = new Point((int)screenLocation.X - screenOrigin.X, (int)screenLocation.Y - screenOrigin.Y);
				Point textLocation = new Point(controlLocation.X - canvasLocation.X, controlLocation.Y - canvasLocation.Y);
				int point = textInput.GetIndex(textInput.GetTouchPosition(textLocation));
				return new FNTextInputTextRangeProvider(textInput, this, point, point);
			}, () => {
				// control is not on a canvas
				return null;
			});
		}

		internal void GetBoundingRectangles(List<FNRectangle> rectList, int start, int end)
		{
			RunOnCanvas(() => {
				int index = 0;
				foreach (FNTextBlock textBlock in textInput.Blocks) {
					int textBlockEnd = index + textBlock.Text.Length;
					// Blocks are counted as if one separator character sits between them, which is
					// why index moves to the block end plus 1. With blocks abc and de, the second
					// block starts at 4, and range 2 to 5 takes offset 2 length 1 from the first
					// block and offset 0 length 1 from the second.
					if (start <= textBlockEnd && end > index) {
						int startRect = rectList.Count, textBlockStart = System.Math.Max(start - index, 0);
						int textBlockLength = (end > textBlockEnd ? textBlockEnd - index : end - index) - textBlockStart;
						textBlock.CreateBackgroundRects(rectList, textBlockStart, textBlockLength, false);
						// Only the rectangles just added are shifted from block coordinates into
						// control coordinates, by the block's frame minus the scroll offset.
						for (int i = startRect; i < rectList.Count; ++i) {
							rectList[i].Frame = new Rectangle(rectList[i].Frame.X + textBlock.Frame.X - textInput.ContentOffset.X,
								rectList[i].Frame.Y + textBlock.Frame.Y - textInput.ContentOffset.Y, rectList[i].Frame.Width, rectList[i].Frame.Height);
						}
					}
					index = textBlockEnd + 1;
				}
				// Walking backwards keeps RemoveAt from skipping entries, and rectangles lying
				// wholly above or below the control frame are dropped.
				for (int i = rectList.Count - 1; i >= 0; --i) {
					Rectangle frame = rectList[i].Frame;
					if ((frame.Y + frame.Height) < 0 || frame.Y > textInput.Frame.Height)
						rectList.RemoveAt(i);
				}
			}, () => {
				// control is not on a canvas
			});
		}

		internal Rectangle FrameInScreenCoordinates
		{
			get
			{
				return RunOnCanvas(() => {
					Point screenOrigin = textInput.GetCanvasScreenOrigin(), canvasLocation = textInput.Canvas.CanvasLocation(textInput);
					// The control's screen rectangle is the canvas screen origin plus its canvas
					// location, with the frame's size; off a canvas it is Rectangle.Empty.
					return new Rectangle(screenOrigin.X + canvasLocation.X, screenOrigin.Y + canvasLocation.Y, textInput.Frame.Width, textInput.Frame.Height);
				}, () => {
					// control is not on a canvas
					return Rectangle.Empty;
				});
			}
		}

		#endregion

		#region IValueProvider

		public virtual bool IsReadOnly
		{
			get
			{
				return textInput.ReadOnly;
			}
		}

		public virtual string Value
		{
			get
			{
				return textInput.Text;
			}
		}

		public virtual void SetValue(string value)
		{
			// Sets the text on the canvas; off a canvas the value is dropped.
			RunOnCanvas(() => {
				textInput.Text = value;
			}, () => { });
		}

		#endregion

		#region Events

		internal void RaiseTextChangedEvent()
		{
			// Event args are built only when some client is listening.
			if (AutomationInteropProvider.ClientsAreListening)
				AutomationInteropProvider.RaiseAutomationEvent(TextPatternIdentifiers.TextChangedEvent, this,
					new AutomationEventArgs(TextPatternIdentifiers.TextChangedEvent));
		}

		internal void RaiseTextSelectionChangedEvent()
		{
			if (AutomationInteropProvider.ClientsAreListening)
				AutomationInteropProvider.RaiseAutomationEvent(TextPatternIdentifiers.TextSelectionChangedEvent, this,
					new AutomationEventArgs(TextPatternIdentifiers.TextSelectionChangedEvent));
		}

		#endregion
	}
}
