/*
 * Adds sibling navigation to the menu popup provider for context menus, taking siblings from the
 * popup parent's Controls list. Children are still the popup's menu items. The parent is the item
 * that opened the popup when there is one, else the popup's parent control.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNContextMenuPopupAutoProv : FNMenuPopupAutoProv
	{
		public FNContextMenuPopupAutoProv(FNMenuPopup control) : base(control) { }

		public override IRawElementProviderFragment Navigate(NavigateDirection direction)
		{
			int index = -1;
			switch (direction)
			{
				case NavigateDirection.Parent:
					return menuPopup?.ParentItem?.AutomationProvider ?? menuPopup?.Parent?.AutomationProvider;

				case NavigateDirection.FirstChild:
					return menuPopup.Items.Count > 0 ? menuPopup.Items[0].AutomationProvider : null;

				case NavigateDirection.LastChild:
					return menuPopup.Items.Count > 0 ? menuPopup.Items[menuPopup.Items.Count - 1].AutomationProvider : null;
				
				case NavigateDirection.NextSibling:
					// IndexOf gives -1 when the popup is not among its parent's controls, and both
					// sibling cases then return null. For example, with three controls and the
					// popup at index 2, there is no next sibling.
					index = menuPopup.Parent.Controls.IndexOf(menuPopup);
					return (index != -1 && index < menuPopup.Parent.Controls.Count - 1) ? menuPopup.Parent.Controls[index + 1].AutomationProvider : null;

				case NavigateDirection.PreviousSibling:
					index = menuPopup.Parent.Controls.IndexOf(menuPopup);
					return index > 0 ? menuPopup.Parent.Controls[index - 1].AutomationProvider : null;
			}
			
			return null;
		}
	}

}
