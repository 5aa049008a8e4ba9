/*
 * Base provider for menu controls: it forwards the control type and content flag, and always
 * passes true as the last base flag.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;

using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNMenuAutoProv : FNControlAutoProv
	{
		public FNMenuAutoProv(FNMenu control, ControlType type, bool hasContent = false) : base(control, type, hasContent, true) { }
	}
}
