using OpenTK;
using OpenTK.Graphics.ES20;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// Types of zooming.
    /// </summary>
    public enum FNZoomType
	{
		/// <summary>
		/// Disables zooming.
		/// </summary>
		None,

		/// <summary>
		/// Only limits the zooming such that the content always fits the bounds.
		/// </summary>
		Fit,

		/// <summary>
		/// Only limits the zooming such that the content always fills the bounds.
		/// </summary>
		Fill
	}
}
