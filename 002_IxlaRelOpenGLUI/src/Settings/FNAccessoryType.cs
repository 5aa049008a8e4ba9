namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// Type of accessory shown on a settings item.
	/// </summary>
	public enum FNAccessoryType
	{
		/// <summary>
		/// No accessory.
		/// </summary>
		None,

		/// <summary>
		/// Check mark.
		/// </summary>
		Check,

		/// <summary>
		/// Chevron.
		/// </summary>
		Chevron,

		/// <summary>
		/// Delete accessory.
		/// </summary>
		Delete,

		/// <summary>
		/// Edit accessory.
		/// </summary>
		Edit,

		/// <summary>
		/// Settings accessory.
		/// </summary>
		Settings,

		/// <summary>
		/// Add accessory.
		/// </summary>
		Add,

		/// <summary>
		/// Copy accessory.
		/// </summary>
		Copy,

		/// <summary>
		/// Custom accessory.
		/// </summary>
		Custom
	}
}
