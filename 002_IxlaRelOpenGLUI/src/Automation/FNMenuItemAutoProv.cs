using System.Windows.Automation;
using System.Windows.Automation.Provider;

using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNMenuItem: named by its title, invoked by a tap, and with the
	/// submenu it has opened as its child.
	/// </summary>
	class FNMenuItemAutoProv : FNControlAutoProv
	{
		FNMenuItem menuItem;

		public FNMenuItemAutoProv(FNMenuItem control) : base(control, ControlType.MenuItem, true, false) { menuItem = control; }

		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
				return menuItem.Title;
			return base.GetPropertyValue(propertyId);
		}

		public override IRawElementProviderFragment Navigate(NavigateDirection direction)
		{
			switch (direction)
			{
				case NavigateDirection.FirstChild:
				case NavigateDirection.LastChild:
					FNMenuPopup subMenu = menuItem.Menu?.SubMenu;
					return subMenu != null && subMenu.ParentItem == menuItem ? subMenu.AutomationProvider : null;
			}
			return base.Navigate(direction);
		}
	}
}
