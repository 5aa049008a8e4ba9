/*
 * Exposes a menu popup as a Menu element whose children are its Items rather than its controls.
 * The parent is the item that opened it, else its parent control. Siblings and other directions
 * return null here, and the context-menu subclass supplies siblings.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNMenuPopupAutoProv : FNMenuAutoProv
	{
		/// <summary>
		/// Protected so the context-menu subclass can navigate from the same popup.
		/// </summary>
		protected FNMenuPopup menuPopup;
		public FNMenuPopupAutoProv(FNMenuPopup control) : base(control, ControlType.Menu, false) { menuPopup = control; }
		
		public override IRawElementProviderFragment Navigate(NavigateDirection direction)
		{
			switch (direction)
			{
				case NavigateDirection.Parent:
					return menuPopup?.ParentItem?.AutomationProvider ?? menuPopup?.Parent?.AutomationProvider;
				
				case NavigateDirection.FirstChild:
					return menuPopup.Items.Count > 0 ? menuPopup.Items[0].AutomationProvider : null;
				
				case NavigateDirection.LastChild:
					return menuPopup.Items.Count > 0 ? menuPopup.Items[menuPopup.Items.Count - 1].AutomationProvider : null;
			}
			return null;
		}
	}
}
