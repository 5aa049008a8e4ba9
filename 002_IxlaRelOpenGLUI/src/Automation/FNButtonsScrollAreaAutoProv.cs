/*
 * Exposes a vertical multi-switch's button scroll area as a Group element whose parent is the
 * owning switch and which is the last of its siblings.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{

	class FNButtonsScrollAreaAutoProv : FNScrollAreaAutoProv
	{
		FNVerticalMultiSwitch.ButtonsScrollArea scrollArea;

		public FNButtonsScrollAreaAutoProv(FNVerticalMultiSwitch.ButtonsScrollArea control) : base(control, ControlType.Group) {
			scrollArea = control;
		}

		public override IRawElementProviderFragment Navigate(NavigateDirection direction)
		{
			switch (direction)
			{
				case NavigateDirection.Parent: return scrollArea.vmSwitch.AutomationProvider;
				case NavigateDirection.NextSibling: return null;
				// The previous sibling is read from the switch's Controls at index 1, so the
				// switch must hold at least two controls.
				case NavigateDirection.PreviousSibling: return scrollArea.vmSwitch.Controls[1].AutomationProvider;
			}
			return base.Navigate(direction);
		}
	}

}
