using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Positioning of the menu items within the menu.
	/// </summary>
	public enum FNMenuDirection
	{
		/// <summary>
		/// Positions menu items vertically, starting from the top.
		/// </summary>
		Up,

		/// <summary>
		/// Positions menu items vertically, starting from the bottom.
		/// </summary>
		Down,

		/// <summary>
		/// Positions menu items horizontally, starting from the right side.
		/// </summary>
		Left,

		/// <summary>
		/// Positions menu items horizontally, starting from the left side.
		/// </summary>
		Right
	}

	/// <summary>
	/// Side on which a menu is placed.
	/// </summary>
	public enum FNMenuSide
	{
		/// <summary>
		/// Top side.
		/// </summary>
		Top,

		/// <summary>
		/// Bottom side.
		/// </summary>
		Bottom,

		/// <summary>
		/// Left side.
		/// </summary>
		Left,

		/// <summary>
		/// Right side.
		/// </summary>
		Right
	}
}
