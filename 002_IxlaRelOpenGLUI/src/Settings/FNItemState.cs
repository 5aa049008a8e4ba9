	namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// Normal, good or bad item state.
	/// </summary>
	public enum FNItemState
	{
		/// <summary>
		/// Normal state.
		/// </summary>
		Normal,

		/// <summary>
		/// Good state.
		/// </summary>
		Good,

		/// <summary>
		/// Bad state.
		/// </summary>
		Bad
	}
}
