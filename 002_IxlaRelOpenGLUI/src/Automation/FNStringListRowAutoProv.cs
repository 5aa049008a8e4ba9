/*
 * Exposes one string-list row to UI Automation as a selectable list item. It reads selection from
 * the FNList two levels up and selects by tapping the row on the canvas.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNStringListRowAutoProv : FNControlAutoProv, ISelectionItemProvider
	{
		private FNStringListRow listRow;

		public FNStringListRowAutoProv(FNStringListRow control)
			: base(control, ControlType.ListItem, true, false)
		{
			listRow = control;
		}

		#region Property and pattern support

		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id)
				return true;
			return base.GetPropertyValue(propertyId);
		}

		public override object GetPatternProvider(Int32 patternId)
		{
			if (patternId == SelectionItemPatternIdentifiers.Pattern.Id)
				return this;
			return base.GetPatternProvider(patternId);
		}

		#endregion

		#region ISelectionItemProvider

		public bool IsSelected
		{
			get
			{
				// The row's grandparent is cast to FNList, and the row counts as selected when
				// that list's selected row control is this row.
				FNList list = listRow.Parent.Parent as FNList;
				return (list.SelectedRowControl == listRow);
			}
		}

		public IRawElementProviderSimple SelectionContainer
		{
			get
			{
				return listRow.Parent.Parent.AutomationProvider as FNListAutoProv;
			}
		}

		public void Select()
		{
			RunOnCanvas(() => {
				// Tapping goes through the row's own input handling, so AddToSelection behaves
				// exactly like Select.
				listRow.Tap();
			}, () => { });
		}

		public void AddToSelection()
		{
			Select();
		}

		public void RemoveFromSelection()
		{
			// A selected row cannot be deselected through this pattern and throws, while an
			// unselected row is left as it is.
			if (IsSelected)
				throw new InvalidOperationException();
		}

		#endregion
	}
}
