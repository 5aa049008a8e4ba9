using System;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Input actions.
	/// </summary>
	public enum FNInputAction
	{
		/// <summary>
		/// No action.
		/// </summary>
		None,

		/// <summary>
		/// Pressed down.
		/// </summary>
		Down,

		/// <summary>
		/// Moved.
		/// </summary>
		Move,

		/// <summary>
		/// Released.
		/// </summary>
		Up,

		/// <summary>
		/// Wheel turned.
		/// </summary>
		Wheel,

		/// <summary>
		/// Cancelled.
		/// </summary>
		Cancel,

		/// <summary>
		/// Double tap.
		/// </summary>
		DoubleTap
	}

	/// <summary>
	/// Types of input.
	/// </summary>
	[Flags]
	public enum FNInputType
	{
		/// <summary>
		/// No input.
		/// </summary>
		None = 0,

		/// <summary>
		/// Touch input.
		/// </summary>
		Touch = 0x0001,

		/// <summary>
		/// Mouse input.
		/// </summary>
		Mouse = 0x0002,

		/// <summary>
		/// Character input.
		/// </summary>
		Char = 0x0004,

		/// <summary>
		/// Key input.
		/// </summary>
		Key = 0x0008,

		/// <summary>
		/// Tab input.
		/// </summary>
		Tab = 0x0010
	}

	/// <summary>
	/// Mouse buttons.
	/// </summary>
	[Flags]
	public enum FNMouseButton
	{
		/// <summary>
		/// No button.
		/// </summary>
		None = 0,

		/// <summary>
		/// Left button.
		/// </summary>
		Left = 0x0001,

		/// <summary>
		/// Middle button.
		/// </summary>
		Middle = 0x0002,

		/// <summary>
		/// Right button.
		/// </summary>
		Right = 0x0004
	}

	/// <summary>
	/// Swipe directions.
	/// </summary>
	public enum FNSwipeDirection
	{
		/// <summary>
		/// Swipe to the left.
		/// </summary>
		Left,

		/// <summary>
		/// Swipe up.
		/// </summary>
		Up,

		/// <summary>
		/// Swipe to the right.
		/// </summary>
		Right,

		/// <summary>
		/// Swipe down.
		/// </summary>
		Down
	}
}
