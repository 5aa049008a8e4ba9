/*
 * Exposes a menu bar as a MenuBar element with content. First and last child come from the bar's
 * own Controls list, and any other direction goes to the base provider. An empty bar yields null
 * for both child directions.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNMenuBarAutoProv : FNMenuAutoProv
	{
		FNMenuBar menuBar;
		public FNMenuBarAutoProv(FNMenuBar control) : base(control, ControlType.MenuBar, true) { menuBar = control; }

		public override IRawElementProviderFragment Navigate(NavigateDirection direction)
		{
			switch (direction)
			{
				case NavigateDirection.FirstChild:
					return menuBar.Controls.Count > 0 ? menuBar.Controls[0].AutomationProvider : null;
				case NavigateDirection.LastChild:
					return menuBar.Controls.Count > 0 ? menuBar.Controls[menuBar.Controls.Count - 1].AutomationProvider : null;
			}
			return base.Navigate(direction);
		}
	}
}
