using System;

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Checkbox mark types.
	/// </summary>
	public enum FNCheckboxType
	{
		Check,
		Plus,
		X,
		WhiteCheck,
		WhitePlus,
		WhiteX,
		Custom
	}

	/// <summary>
	/// Horizontal content alignment.
	/// </summary>
	public enum FNContentAlignment
	{
		Left,
		Center,
		Right
	}

	/// <summary>
	/// Icon placement relative to the title.
	/// </summary>
	public enum FNIconAlignment
	{
		Above,
		Below,
		Left,
		Right,
		RightJustified,
		Center
	}

	/// <summary>
	/// When the selection in a list is shown.
	/// </summary>
	public enum FNListSelectionVisibility
	{
		Never,
		WhenFocused,
		Always
	}

	/// <summary>
	/// Buttons shown in a message box.
	/// </summary>
	public enum FNMessageButtons
	{
		OK,
		Cancel,
		OKCancel,
		YesNo,
		YesNoCancel
	}

	/// <summary>
	/// Side on which a popup arrow is drawn.
	/// </summary>
	public enum FNPopupArrowType
	{
		None,
		Top,
		Bottom,
		Left,
		Right
	}

	/// <summary>
	/// When scroll bars are shown.
	/// </summary>
	public enum FNScrollBarVisibility
	{
		Never,
		IfNecessary,
		Always
	}

	/// <summary>
	/// Text alignment flags.
	/// </summary>
	[Flags]
	public enum FNTextAlignment
	{
		Left = 0x0001,
		Center = 0x0002,
		Right = 0x0004,
		Top = 0x0010,
		Middle = 0x0020,
		Bottom = 0x0040,
		Horizontal = 0x000F,
		Vertical = 0x00F0,
		TopLeft = Top | Left,
		MiddleLeft = Middle | Left,
		BottomLeft = Bottom | Left,
		TopCenter = Top | Center,
		MiddleCenter = Middle | Center,
		BottomCenter = Bottom | Center,
		TopRight = Top | Right,
		MiddleRight = Middle | Right,
		BottomRight = Bottom | Right
	}

	/// <summary>
	/// Dimensions that are sized to fit the text.
	/// </summary>
	[Flags]
	public enum FNTextAutoSize
	{
		None = 0,
		Width = 0x0001,
		Height = 0x0002,
		WidthHeight = Width | Height
	}

	/// <summary>
	/// Text wrapping types.
	/// </summary>
	public enum FNWrapType
	{
		None,
		Ellipsis,
		Character,
		Word
	}
}
