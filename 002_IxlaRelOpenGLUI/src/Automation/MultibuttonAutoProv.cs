/*
 * Exposes one segment of a multi-switch to UI Automation as a radio button with the SelectionItem
 * pattern, on top of the button provider. Invoking it replays a touch down and a touch up at the
 * segment's canvas location through the canvas's touch handling, so the switch reacts as it would
 * to a real tap. Select and AddToSelection both go through Invoke, and the selection container is
 * the parent's provider.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNMultiButton, one segment of an FNMultiSwitch. Selecting it
	/// touches it, as the multi-switch picks its index when a segment is touched down.
	/// </summary>
	class MultibuttonAutoProv : FNButtonAutoProv, ISelectionItemProvider
	{
		private FNMultiButton multiButton;

		public MultibuttonAutoProv(FNMultiButton control)
			: base(control, ControlType.RadioButton)
		{
			multiButton = control;
		}

		#region Property and pattern support

		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id)
				return true;
			return base.GetPropertyValue(propertyId);
		}

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == SelectionItemPatternIdentifiers.Pattern.Id)
				return this;
			return base.GetPatternProvider(patternId);
		}

		#endregion

		#region Invoke

		public override void Invoke()
		{
			// No fail method is given, so invoking a segment that is not on a canvas throws
			// ElementNotAvailableException.
			RunOnCanvas(() => {
				FNCanvas canvas = multiButton.Canvas;
				// The down event is where the switch picks the index; the up event completes the
				// tap at the same point.
				canvas.HandleTouchInput(new FNTouchInput(FNInputAction.Down, canvas.CanvasLocation(multiButton)));
				canvas.HandleTouchInput(new FNTouchInput(FNInputAction.Up, canvas.CanvasLocation(multiButton)));
			});
		}

		#endregion

		#region ISelectionItemProvider

		public bool IsSelected
		{
			get { return multiButton.Selected; }
		}

		public IRawElementProviderSimple SelectionContainer
		{
			// Null when the segment has no parent.
			get { return multiButton.Parent?.AutomationProvider; }
		}

		public void Select()
		{
			Invoke();
		}

		public void AddToSelection()
		{
			Invoke();
		}

		public void RemoveFromSelection()
		{
			// Removing the selected segment throws InvalidOperationException; for a segment that
			// is not selected the call does nothing.
			if (IsSelected)
				throw new System.InvalidOperationException();
		}

		#endregion
	}
}
