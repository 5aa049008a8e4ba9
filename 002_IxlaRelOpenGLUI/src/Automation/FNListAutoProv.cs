/*
 * Exposes an FNList to UI Automation as a list with the Selection and Scroll patterns, added on
 * top of the base control provider. Selection is read on the canvas thread and reports the
 * selected row's provider, or none. Scrolling works through the scroll bar's Position, a fraction
 * from 0 at the top to 1 at the bottom, shown to clients as a percentage. Each change is made on
 * the canvas thread and followed by FirePositionChanged so the list moves with the bar. Horizontal
 * scrolling is never offered.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNList: the selection of its rows and the vertical scrolling
	/// through its scroll bar, whose position is the fraction scrolled from the top.
	/// </summary>
	class FNListAutoProv : FNControlAutoProv, ISelectionProvider, IScrollProvider
	{
		private FNList list;
		private FNScrollBar scrollBar;

		public FNListAutoProv(FNList control, FNScrollBar scrollBar)
			: base(control, ControlType.List, true, true)
		{
			list = control;
			this.scrollBar = scrollBar;
		}

		#region Property and pattern support

		/// <summary>
		/// Both pattern-available properties answer true, matching the patterns GetPatternProvider
		/// returns.
		/// </summary>
		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id ||
				propertyId == AutomationElementIdentifiers.IsScrollPatternAvailableProperty.Id)
				return true;
			return base.GetPropertyValue(propertyId);
		}

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == SelectionPatternIdentifiers.Pattern.Id || patternId == ScrollPatternIdentifiers.Pattern.Id)
				return this;
			return base.GetPatternProvider(patternId);
		}

		#endregion

		#region ISelectionProvider

		public IRawElementProviderSimple[] GetSelection()
		{
			return RunOnCanvas(() => {
				FNControl row = list.SelectedRowControl;
				// At most one row is reported, because CanSelectMultiple is false; with no
				// selected row the array is empty.
				return row != null ? new IRawElementProviderSimple[] { row.AutomationProvider } : new IRawElementProviderSimple[0];
			}, () => {
				// A list that is not on a canvas reports an empty selection instead of throwing
				// ElementNotAvailableException.
				return new IRawElementProviderSimple[0];
			});
		}

		public bool CanSelectMultiple
		{
			get { return false; }
		}

		public bool IsSelectionRequired
		{
			get { return false; }
		}

		#endregion

		#region IScrollProvider

		public double HorizontalScrollPercent
		{
			// -1 is the UI Automation value for no horizontal scrolling.
			get { return -1; }
		}

		public double VerticalScrollPercent
		{
			// Position 0.5 is reported as 50.
			get { return 100.0 * scrollBar.Position; }
		}

		public double HorizontalViewSize
		{
			get { return 100; }
		}

		public double VerticalViewSize
		{
			// The visible share of the full row height, capped at 100. For example, 20 rows of 30
			// in a 150 high area give 150 * 100 / 600 = 25.
			get { return Math.Min(100, (list.ControlArea.Height * 100.0) / (list.NumRows * list.RowHeight)); }
		}

		public bool HorizontallyScrollable
		{
			get { return false; }
		}

		public bool VerticallyScrollable
		{
			get { return scrollBar.Visible; }
		}

		public void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
		{
			// The empty fail action makes the call do nothing when the list is off a canvas,
			// instead of throwing.
			RunOnCanvas(() => {
				// a small step is one row, a large step is the visible height, as a fraction of the scrollable height
				float range = list.NumRows * list.RowHeight - list.ControlArea.Height;
				switch (verticalAmount) {
					case ScrollAmount.SmallDecrement:
						scrollBar.Position -= list.RowHeight / range;
						break;
					case ScrollAmount.SmallIncrement:
						scrollBar.Position += list.RowHeight / range;
						break;
					case ScrollAmount.LargeDecrement:
						scrollBar.Position -= list.ControlArea.Height / range;
						break;
					case ScrollAmount.LargeIncrement:
						scrollBar.Position += list.ControlArea.Height / range;
						break;
					default:
						// NoScroll, and any other amount, returns before FirePositionChanged, so
						// nothing is announced.
						return;
				}
				scrollBar.FirePositionChanged();
			}, () => { });
		}

		public void SetScrollPercent(double horizontalPercent, double verticalPercent)
		{
			// NaN or -1 means the client leaves the vertical position unchanged; the horizontal
			// value is ignored.
			if (double.IsNaN(verticalPercent) || verticalPercent == -1.0)
				return;
			RunOnCanvas(() => {
				// A percentage of 25 becomes position 0.25.
				scrollBar.Position = (float)(verticalPercent / 100.0);
				scrollBar.FirePositionChanged();
			}, () => { });
		}

		#endregion
	}
}
