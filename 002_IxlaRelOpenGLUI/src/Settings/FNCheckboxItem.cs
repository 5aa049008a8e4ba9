using System;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// Settings item containing a checkbox.
	/// </summary>
	public class FNCheckboxItem : FNItem
	{
		#region Constructors

		/// <summary>
		/// Initialize this FNCheckboxItem with the specified canvas, name, title, and checkbox type.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the checkbox item.</param>
		/// <param name="title">The title of the checkbox item.</param>
		/// <param name="type">The type of the checkbox.</param>
		public FNCheckboxItem(FNCanvas canvas, string name, string title = "", FNCheckboxType type = FNCheckboxType.Check) : base(canvas, name, title, false, false)
		{
			checkbox = new FNCheckbox(canvas, name + "Checkbox", "", type);
			checkbox.ValueChanged += HandleValueChanged;
			RightControl = checkbox;
			Tapped += HandleTapped;
		}

		/// <summary>
		/// Initialize this FNCheckboxItem with the specified canvas, name, title, and default check type.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the checkbox item.</param>
		/// <param name="title">The title of the checkbox item.</param>
		public FNCheckboxItem(FNCanvas canvas, string name, string title) : this(canvas, name, title, FNCheckboxType.Check)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// Get or set whether the checkbox is checked.
		/// </summary>
		public virtual bool Value
		{
			get
			{
				return checkbox.Checked;
			}
			set
			{
				checkbox.Checked = value;
			}
		}

		/// <summary>
		/// Get or set whether the checkbox is checked.
		/// </summary>
		public virtual bool Checked
		{
			get
			{
				return Value;
			}
			set
			{
				Value = value;
			}
		}
		#endregion

		#region Private - Event handlers

		/// <summary>
		/// Called when the item has been tapped by the user.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void HandleTapped(object sender, EventArgs e)
		{
			Value = !Value;
			FireValueChanged();
		}

		/// <summary>
		/// Called when the checkbox value has changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void HandleValueChanged(object sender, EventArgs e)
		{
			FireValueChanged();
		}
		#endregion

		#region Public - Properties

		/// <summary>
		/// The checkbox.
		/// </summary>
		public FNCheckbox Checkbox
		{
			get { return checkbox; }
		}
		#endregion

		#region Protected - Member variables

		/// <summary>
		/// The checkbox.
		/// </summary>
		protected FNCheckbox checkbox;
		#endregion
	}
}
