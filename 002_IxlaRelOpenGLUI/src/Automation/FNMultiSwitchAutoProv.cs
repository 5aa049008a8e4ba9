/*
 * Exposes an FNMultiSwitch to UI Automation as a group with the Selection pattern, where one
 * segment is selected and a selection is required. The selection is read on the canvas thread from
 * the switch's Index and mapped to the provider of the button at that index. The segments' own
 * providers handle selecting.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNMultiSwitch: its segments are the items, one of them selected.
	/// </summary>
	class FNMultiSwitchAutoProv : FNControlAutoProv, ISelectionProvider
	{
		private FNMultiSwitch multiSwitch;

		public FNMultiSwitchAutoProv(FNMultiSwitch control) : base(control, ControlType.Group, true, true)
		{
			multiSwitch = control;
		}

		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id)
				return true;
			return base.GetPropertyValue(propertyId);
		}

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == SelectionPatternIdentifiers.Pattern.Id)
				return this;
			return base.GetPatternProvider(patternId);
		}

		#region ISelectionProvider

		public bool CanSelectMultiple
		{
			get { return false; }
		}

		public bool IsSelectionRequired
		{
			get { return true; }
		}

		public IRawElementProviderSimple[] GetSelection()
		{
			return RunOnCanvas(() => {
				int index = multiSwitch.Index;
				// A negative Index means no segment is selected, which gives an empty array.
				return index >= 0 ? new IRawElementProviderSimple[] { multiSwitch.Buttons[index].AutomationProvider } : new IRawElementProviderSimple[0];
			}, () => {
				// A switch that is not on a canvas reports an empty selection instead of throwing.
				return new IRawElementProviderSimple[0];
			});
		}

		#endregion
	}
}
