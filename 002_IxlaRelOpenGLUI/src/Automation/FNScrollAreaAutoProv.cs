/*
 * Lets UI Automation clients read and drive a scroll area's two scroll bars. Reads work out
 * percentages and view sizes from the bars and the content sizes. Scroll replays arrow and page
 * keys through the area's key handling, and SetScrollPercent writes bar positions directly; both
 * run on the canvas through RunOnCanvas and fire a position-changed notification afterwards. The
 * constructor subscribes to each bar's PositionChanged, and the handlers raise an automation
 * scroll event with the previous and current position, keeping the last seen position per bar
 * until Dispose unsubscribes.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNScrollAreaAutoProv : FNControlAutoProv, IScrollProvider
	{
		private FNScrollArea scrollArea;
		/// <summary>
		/// These are the last positions already reported, used as the old value of the next scroll
		/// event; the constructor seeds them so the first event has a real starting point.
		/// </summary>
		private double lastVertScrollbarPosition;
		private double lastHorzScrollbarPosition;

		public FNScrollAreaAutoProv(FNScrollArea control, ControlType type)
			: base(control, type, true, true)
		{
			scrollArea = control;
			lastVertScrollbarPosition = control.VerticalScrollBar.Position;
			lastHorzScrollbarPosition = control.HorizontalScrollBar.Position;
			control.HorizontalScrollBar.PositionChanged += HandleHorzScrollbarPositionChanged;
			control.VerticalScrollBar.PositionChanged += HandleVertScrollbarPositionChanged;
		}

		/// <summary>
		/// The handlers are unhooked on the canvas; when the empty fallback runs instead, nothing
		/// is unhooked.
		/// </summary>
		public override void Dispose(bool disposing)
		{
			RunOnCanvas(() => {
				if (scrollArea != null) {
					scrollArea.HorizontalScrollBar.PositionChanged -= HandleHorzScrollbarPositionChanged;
					scrollArea.VerticalScrollBar.PositionChanged -= HandleVertScrollbarPositionChanged;
				}
			}, () => { });
			base.Dispose(disposing);
		}

		#region Property and pattern support

		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.IsScrollPatternAvailableProperty.Id)
				return true;
			return base.GetPropertyValue(propertyId);
		}

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == ScrollPatternIdentifiers.Pattern.Id)
				return this;
			return base.GetPatternProvider(patternId);
		}

		#endregion

		#region IScrollProvider

		public double HorizontalScrollPercent
		{
			get
			{
				return ScrollPercent(scrollArea.HorizontalScrollBar);
			}
		}

		public double VerticalScrollPercent
		{
			get
			{
				return ScrollPercent(scrollArea.VerticalScrollBar);
			}
		}

		// The inverse of SetScrollPercent: the position's share of the bar's range, 0 for no bar or no range.
		static double ScrollPercent(FNScrollBar scrollBar)
		{
			// Taking the Min of the two ends picks the lower bound whatever the bar's direction;
			// for example Min 0, Max 200 and Position 50 give 100*50/200 = 25.
			return (scrollBar != null && scrollBar.MaxPosition != scrollBar.MinPosition) ? (100.0f * (scrollBar.Position - Math.Min(scrollBar.MaxPosition, scrollBar.MinPosition))) / Math.Abs(scrollBar.MaxPosition - scrollBar.MinPosition) : 0;
		}

		public double HorizontalViewSize
		{
			get
			{
				// This is the visible share of the content width, capped at 100: 300 visible out
				// of 1200 gives 25.
				return Math.Min(100, (scrollArea.VisibleContentSize.Width * 100.0) / scrollArea.ContentSize.Width);
			}
		}

		public double VerticalViewSize
		{
			get
			{
				return Math.Min(100, (scrollArea.VisibleContentSize.Height * 100.0) / scrollArea.ContentSize.Height);
			}
		}

		public bool HorizontallyScrollable
		{
			get
			{
				return true;
			}
		}

		public bool VerticallyScrollable
		{
			get
			{
				return true;
			}
		}

		public void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
		{
			RunOnCanvas(() => {
				// Only small horizontal steps are handled, and a large horizontal amount reaches
				// the default case and throws ArgumentException inside the canvas action. Vertical
				// amounts map all four steps to arrow and page keys.
				switch (horizontalAmount) {
					default:
						throw new ArgumentException();
					case ScrollAmount.SmallDecrement:
						scrollArea.HandleKeyInput(new FNKeyInput(FNKeyCode.Left, FNKeyModifiers.None));
						// The key is handled first, so the notification announces the position the
						// key produced.
						scrollArea.FirePositionChanged();
						break;
					case ScrollAmount.SmallIncrement:
						scrollArea.HandleKeyInput(new FNKeyInput(FNKeyCode.Right, FNKeyModifiers.None));
						scrollArea.FirePositionChanged();
						break;
					case ScrollAmount.NoAmount:
						break;
				}
				switch (verticalAmount) {
					default:
						break;
					case ScrollAmount.LargeDecrement:
						scrollArea.HandleKeyInput(new FNKeyInput(FNKeyCode.PageUp, FNKeyModifiers.None));
						scrollArea.FirePositionChanged();
						break;
					case ScrollAmount.SmallDecrement:
						scrollArea.HandleKeyInput(new FNKeyInput(FNKeyCode.Up, FNKeyModifiers.None));
						scrollArea.FirePositionChanged();
						break;
					case ScrollAmount.SmallIncrement:
						scrollArea.HandleKeyInput(new FNKeyInput(FNKeyCode.Down, FNKeyModifiers.None));
						scrollArea.FirePositionChanged();
						break;
					case ScrollAmount.LargeIncrement:
						scrollArea.HandleKeyInput(new FNKeyInput(FNKeyCode.PageDown, FNKeyModifiers.None));
						scrollArea.FirePositionChanged();
						break;
					case ScrollAmount.NoAmount:
						break;
				}
			}, () => { });
		}

		public void SetScrollPercent(double horizontalPercent, double verticalPercent)
		{
			// NaN or -1 means leave that axis as it is, so a call with both returns early before
			// any range check.
			bool horzChange = (double.IsNaN(horizontalPercent) || horizontalPercent == -1.0) ? false : true;
			bool vertChange = (double.IsNaN(verticalPercent) || verticalPercent == -1.0) ? false : true;
			if (!horzChange && !vertChange)
				return;
			// Any remaining value must lie between 0 and 100; -1 passes this test because it is
			// only the no-change marker.
			if (horizontalPercent > 100.0 || (horizontalPercent < 0.0 && horizontalPercent != -1.0) ||
					verticalPercent > 100.0 || (verticalPercent < 0.0 && verticalPercent != -1.0))
				throw new ArgumentOutOfRangeException();
			RunOnCanvas(() => {
				if (horzChange) {
					FNScrollBar scrollBar = scrollArea.HorizontalScrollBar;
					// This is the inverse of ScrollPercent, the lower bound plus that share of the
					// range; 25 with bounds 0 and 200 gives 50.
					scrollBar.Position = Math.Min(scrollBar.MaxPosition, scrollBar.MinPosition) +
						((float)horizontalPercent / 100.0f) * Math.Abs(scrollBar.MaxPosition - scrollBar.MinPosition);
					scrollBar.FirePositionChanged();
				}
				if (vertChange) {
					FNScrollBar scrollBar = scrollArea.VerticalScrollBar;
					scrollBar.Position = Math.Min(scrollBar.MaxPosition, scrollBar.MinPosition) +
						((float)verticalPercent / 100.0f) * Math.Abs(scrollBar.MaxPosition - scrollBar.MinPosition);
					scrollBar.FirePositionChanged();
				}
			}, () => { });
		}

		#endregion

		#region Event notification

		public void HandleVertScrollbarPositionChanged(object sender, EventArgs e)
		{
			RunOnCanvas(() => {
				// Passes the previous and current position, with false marking the vertical bar,
				// then stores the current one so the next event starts from it.
				FNAutoProvEventCreators.RaiseScrollChange(this, lastVertScrollbarPosition, scrollArea.VerticalScrollBar.Position, false);
				lastVertScrollbarPosition = scrollArea.VerticalScrollBar.Position;
			}, null);
		}

		public void HandleHorzScrollbarPositionChanged(object sender, EventArgs e)
		{
			RunOnCanvas(() => {
				FNAutoProvEventCreators.RaiseScrollChange(this, lastHorzScrollbarPosition, scrollArea.HorizontalScrollBar.Position, true);
				lastHorzScrollbarPosition = scrollArea.HorizontalScrollBar.Position;
			}, null);
		}

		#endregion
	}
}
