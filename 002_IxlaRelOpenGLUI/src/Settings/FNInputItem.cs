using System;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// Settings item containing a text input field.
	/// </summary>
	public class FNInputItem : FNItem
	{
		#region Constructors

		/// <summary>
		/// Initialize this FNInputItem with the specified canvas, name, title, maximum length, input field indent, and units.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the input item.</param>
		/// <param name="title">The title of the input item.</param>
		/// <param name="maxLength">The maximum length of the text.  Zero means no maximum.</param>
		/// <param name="x">Input field indent.</param>
		/// <param name="units">Optional units.</param>
		public FNInputItem(FNCanvas canvas, string name, string title, int maxLength = 0, int x = 0, string[] units = null) : base(canvas, name, title)
		{
			input = CreateInput(name + "Input");
			input.Font = canvas.GetFont(FNFont.DefaultFontSize, false, false, false, true);
			input.Height = DefaultMinimumHeight;
			input.TextColor = DefaultTextColor;
			input.MaxLength = maxLength;
			input.ValueChanged += HandleValueChanged;
			MiddleControl = input;

			if (units != null)
				unitsSwitch = new FNVerticalMultiSwitch(canvas, name + "MultiSwitch", units);
			RightControl = unitsSwitch;
			MiddleX = x;
		}

		/// <summary>
		/// Initialize this FNInputItem with the specified canvas, name, title, and wrap type.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the input item.</param>
		/// <param name="title">The title of the input item.</param>
		/// <param name="wrap">How the text should wrap.</param>
		public FNInputItem(FNCanvas canvas, string name, string title, FNWrapType wrap) : this(canvas, name, title, 0, 0, null)
		{
			input.Wrap = wrap;
		}

		/// <summary>
		/// Initialize this FNInputItem with the specified canvas, name, and title.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the input item.</param>
		/// <param name="title">The title of the input item.</param>
		public FNInputItem(FNCanvas canvas, string name, string title) : this(canvas, name, title, 0, 0, null)
		{
		}
		#endregion

		#region Refresh

		/// <summary>
		/// Refresh the control.
		/// </summary>
		/// <param name="force">Whether to force a refresh.</param>
		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && input != null)
			{
				input.Height = Height;
				base.Refresh(force);
			}
		}
		#endregion

		#region Public - Properties

		/// <summary>
		/// The text input control.
		/// </summary>
		public FNTextInput Input
		{
			get { return input; }
		}

		/// <summary>
		/// Get or set whether the input is read-only.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return input.ReadOnly;
			}
			set
			{
				input.ReadOnly = value;
			}
		}

		/// <summary>
		/// Get or set how the text wraps.
		/// </summary>
		public FNWrapType Wrap
		{
			get
			{
				return input.Wrap;
			}
			set
			{
				input.Wrap = value;
			}
		}
		#endregion

		#region Event handlers
		// Event handlers

		/// <summary>
		/// Called when the text has changed.
		/// </summary>
		/// <param name="sender">Object that fired the event.</param>
		/// <param name="e">Event arguments.</param>
		private void HandleValueChanged(object sender, EventArgs e)
		{
			FireValueChanged();
		}
		#endregion

		#region Public - Properties

		/// <summary>
		/// Get or set the name of the item.
		/// </summary>
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				base.Name = value;
				input.Name = value + "Input";
			}
		}

		/// <summary>
		/// The text for one of the units.
		/// </summary>
		public string Units
		{
			get
			{
				if (unitsSwitch == null)
					return "";
				return unitsSwitch.Titles[unitsSwitch.Index];
			}
			set
			{
				if (unitsSwitch != null)
				{
					for (int i = 0; i < unitsSwitch.Titles.Length; ++i)
					{
						if (unitsSwitch.Titles[i] == value)
						{
							unitsSwitch.Index = i;
							return;
						}
					}
				}
			}
		}
		#endregion

		#region Protected - Methods
		// Protected - Methods

		/// <summary>
		/// Create the text input control.
		/// </summary>
		/// <param name="name">The name of the text input control.</param>
		/// <returns>The text input control.</returns>
		protected virtual FNTextInput CreateInput(string name)
		{
			return new FNTextInput(canvas, name, (string)null);
		}
		#endregion

		#region Protected - Member variables
		// Protected - Member variables

		/// <summary>
		/// The text input control.
		/// </summary>
		protected FNTextInput input;

		/// <summary>
		/// The units control.
		/// </summary>
		protected FNVerticalMultiSwitch unitsSwitch;
		#endregion
	}
}
