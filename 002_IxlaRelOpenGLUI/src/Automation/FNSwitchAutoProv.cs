/*
 * Exposes a switch as a CheckBox element with the Toggle pattern. Toggling simulates an Enter key
 * press on the canvas thread, so the switch's own key handling decides the new state. Setting
 * ToggleState toggles only when the requested state differs from On.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNSwitchAutoProv : FNControlAutoProv, IToggleProvider
	{
		FNSwitch switchControl;
		public FNSwitchAutoProv(FNSwitch control) : base(control, ControlType.CheckBox, true, false) { switchControl = control; }

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == TogglePatternIdentifiers.Pattern.Id)
                return this;
            
            // Every pattern other than Toggle returns null without consulting the base provider.
            return null;
		}

		public void Toggle()
		{
			RunOnCanvas(
				() => { switchControl.HandleKeyInput(new FNKeyInput(FNKeyCode.Enter, FNKeyModifiers.None)); },
				() => { }
			);
		}

		public ToggleState ToggleState
		{
			get => switchControl.On ? ToggleState.On : ToggleState.Off;

			set
			{
				bool boolVal = value == ToggleState.On ? true : false;
				if (switchControl.On != boolVal) Toggle();
			}
		}
	}
}
