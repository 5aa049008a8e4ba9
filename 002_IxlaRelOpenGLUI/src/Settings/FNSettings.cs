/*
 * Provides FNAccessory, a transparent button whose enabled and disabled icons are chosen from
 * shared FNItem defaults by its accessory type, plus plain list types for items and accessories.
 * Construction sets the type through the Type property, so icon selection and any name rewrite
 * happen there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	#region Controls

	public class FNAccessory : FNButton
	{
		/// <summary>
		/// Scaled once by FNCanvas when the class is first used; later scale changes do not affect
		/// it.
		/// </summary>
		public static int DefaultHeight = FNCanvas.Scale(40);
		public static Color DefaultTextColor = Color.Black;

		#region Creation

		public FNAccessory(FNCanvas canvas, string name, FNAccessoryType type, Size size) : base(canvas, name, size, null)
		{
			TextColor = DefaultTextColor;
			BackgroundColor = Color.Transparent;
			// Because the field starts at the enum's zero value, passing that value skips the
			// setter's body and sets no icons.
			Type = type;
		}

		/// <summary>
		/// Builds a square accessory, for example height 40 gives a 40 by 40 size.
		/// </summary>
		public FNAccessory(FNCanvas canvas, string name, FNAccessoryType type, int height) : this(canvas, name, type, new Size(height, height))
		{
		}

		public FNAccessory(FNCanvas canvas, string name, FNAccessoryType type) : this(canvas, name, type, DefaultHeight)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the type of this accessory.
		/// </summary>
		public FNAccessoryType Type
		{
			get { return type; }
			set
			{
				// Reassigning the same type does nothing, so icons set by hand survive.
				if (value != type)
				{
					type = value;
					switch (type)
					{
						case FNAccessoryType.Check: SetIcons(FNItem.DefaultCheck, FNItem.DefaultCheckDisabled); break;
						case FNAccessoryType.Chevron: SetIcons(FNItem.DefaultChevron, FNItem.DefaultChevronDisabled); break;
						case FNAccessoryType.Delete: SetIcons(FNItem.DefaultTrash, FNItem.DefaultTrashDisabled); break;
						case FNAccessoryType.Edit: SetIcons(FNItem.DefaultEdit, FNItem.DefaultEditDisabled); break;
						case FNAccessoryType.Settings: SetIcons(FNItem.DefaultSettings, FNItem.DefaultSettingsDisabled); break;
						case FNAccessoryType.Add: SetIcons(FNItem.DefaultAdd, FNItem.DefaultAddDisabled); break;
						case FNAccessoryType.Copy: SetIcons(FNItem.DefaultCopy, FNItem.DefaultCopyDisabled); break;
						// Custom keeps whatever icons are already set.
						case FNAccessoryType.Custom: break;
						default: SetIcons(null, null); break;
					}
					// Drops the trailing "First" (5 characters) and appends the type name, so
					// "rowAccessoryFirst" set to Check becomes "rowAccessoryCheck".
					if (Name.EndsWith("AccessoryFirst")) { Name = Name.Substring(0, Name.Length - 5) + type.ToString(); }
				}
			}
		}

		#endregion

		#region Member variables

		private FNAccessoryType type;

		#endregion
	}

	#endregion

	#region Classes

	/// <summary>
	/// A list of <see cref="FNItem"/>s.
	/// </summary>
	public class FNItemList : List<FNItem>
	{
		/// <summary>
		/// Creates an item list.
		/// </summary>
		public FNItemList() : base() { }
	}

	/// <summary>
	/// A list of <see cref="FNAccessory"/>s.
	/// </summary>
	public class FNAccessoryList : List<FNAccessory>
	{
		/// <summary>
		/// Creates an accessory list.
		/// </summary>
		public FNAccessoryList() : base() { }
	}

	#endregion
}
