using System;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Whether a view needs to have its initialized and loaded methods called.
	/// </summary>
	[Flags]
	public enum FNInitFlags
	{
		/// <summary>
		/// Neither.
		/// </summary>
		None = 0,

		/// <summary>
		/// Loaded.
		/// </summary>
		Loaded = 0x0001,

		/// <summary>
		/// Initialized.
		/// </summary>
		Initialized = 0x0002,

		/// <summary>
		/// Loaded and initialized.
		/// </summary>
		All = Loaded | Initialized
	}
}
