using System;
using OpenTK;
using OpenTK.Graphics.ES20;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Back button tapped event handler.
	/// </summary>
	public delegate void FNBackButtonTappedEventHandler(object sender, FNBackButtonTappedEventArgs e);

    /// <summary>
    /// Flags used when creating a container.
    /// </summary>
    [Flags]
	public enum FNContainerFlags
	{
		/// <summary>
		/// Default.
		/// </summary>
		None = 0,

		/// <summary>
		/// Don't show the title bar.
		/// </summary>
		NoTitleBar = 0x0001,
		
		/// <summary>
		/// Don't show the back button in the title bar.
		/// </summary>
		NoBackButton = 0x0002,

		/// <summary>
		/// When the container is closed, dispose of it.
		/// </summary>
		DisposeOnClose = 0x0004
	}
}
