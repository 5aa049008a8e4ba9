/*
 * Exposes an image control as an Image automation element, passing false for both of the base
 * provider's flags.
 */
using System.Windows.Automation;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{

	/// <summary>
	/// IRawElementProviderSimple for automating images.
	/// </summary>
	public class FNImageAutoProv : FNControlAutoProv
	{
		public FNImageAutoProv(FNImage control) : base(control, ControlType.Image, false, false) { }
	}

}
