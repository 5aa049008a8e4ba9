/*
 * Presents a vertical multi-switch to UI Automation as a combo box and answers value, selection
 * and expand-collapse pattern requests with this same object. Value reads and writes go through
 * the switch's titles and index, expand and collapse run on the canvas through RunOnCanvas and
 * then raise a structure-changed event, and Invoke expands.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Collections.Generic;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNVerticalMultiSwitchAutoProv : FNControlAutoProv, IValueProvider, IExpandCollapseProvider, ISelectionProvider
	{
		private FNVerticalMultiSwitch multiSwitch;

		public FNVerticalMultiSwitchAutoProv(FNVerticalMultiSwitch control) : base(control, ControlType.ComboBox, true, true)
		{
			multiSwitch = control;
		}

		public override object GetPropertyValue(int propertyId)
		{
			// Only the expand-collapse and value availability flags are answered here; every other
			// property is passed to the base provider.
			if (propertyId == AutomationElementIdentifiers.IsExpandCollapsePatternAvailableProperty.Id ||
				propertyId == AutomationElementIdentifiers.IsValuePatternAvailableProperty.Id)
				return true;
			return base.GetPropertyValue(propertyId);
		}

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == ValuePatternIdentifiers.Pattern.Id || patternId == SelectionPatternIdentifiers.Pattern.Id ||
				patternId == ExpandCollapsePatternIdentifiers.Pattern.Id)
				return this;
			return base.GetPatternProvider(patternId);
		}

		#region IExpandCollapseProvider, IValueProvider and ISelectionProvider

		public ExpandCollapseState ExpandCollapseState
		{
			get { return (multiSwitch.PopupVisible ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed); }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool CanSelectMultiple
		{
			get { return false; }
		}

		public bool IsSelectionRequired
		{
			get { return true; }
		}

		public string Value
		{
			get { return multiSwitch.Title; }
		}

		/// <summary>
		/// Copies Titles into a list so IndexOf can find the first title equal to value, compared
		/// case-sensitively; for titles A, B, C and value "B" the index becomes 1, and a value with
		/// no match changes nothing.
		/// </summary>
		public void SetValue(string value)
		{
			// Get the multi-switch's current titles in order and find the index matching the value
			List<string> titles = new List<string>(multiSwitch.Titles);
			int index = titles.IndexOf(value);

			// If we found it ...
			if (index >= 0 && index < multiSwitch.Titles.Length)
			{
				RunOnCanvas(() =>
				{
					multiSwitch.Index = index;
				},
				null);
			}
		}

		public void Collapse()
		{
			RunOnCanvas(() =>
			{
				multiSwitch.Collapse();
			},
			null);
			// The structure-changed event is raised after the collapse is handed to RunOnCanvas.
			FNAutoProvEventCreators.RaiseStructureChanged(this);
		}

		public void Expand()
		{
			RunOnCanvas(() =>
			{
				multiSwitch.Expand();
			},
			null);
			FNAutoProvEventCreators.RaiseStructureChanged(this);
		}

		public override void Invoke()
		{
			Expand();
		}

		public IRawElementProviderSimple[] GetSelection()
		{
			// The selection is always a single element, the selected button of the popup scroll
			// area, which matches CanSelectMultiple being false.
			return new IRawElementProviderSimple[] { (IRawElementProviderSimple)multiSwitch.popupScrollArea.SelectedButton.AutomationProvider };
		}

		#endregion
	}
}
