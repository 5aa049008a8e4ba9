namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Logging level.
	/// </summary>
	public enum FNLoggingLevel
	{
		/// <summary>
		/// Fatal errors.
		/// </summary>
		Fatal,

		/// <summary>
		/// Errors that don't cause a crash.
		/// </summary>
		Error,

		/// <summary>
		/// Warnings.
		/// </summary>
		Warning,

		/// <summary>
		/// General information.
		/// </summary>
		Info,

		/// <summary>
		/// Debugging information.
		/// </summary>
		Debug,

		/// <summary>
		/// Verbose output.
		/// </summary>
		Verbose
	}
}
