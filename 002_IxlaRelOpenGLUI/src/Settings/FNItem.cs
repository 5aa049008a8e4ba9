using System;
using System.Drawing;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// A row of a settings group: a title on the left, an optional middle control (text input,
	/// slider) filling the space after it, and on the right the item's text, an optional right
	/// control (switch, checkbox, multi switch) and the accessory.
	/// </summary>
	public class FNItem : FNControl
	{
		#region Defaults

		public static FNBitmap DefaultCheck = FNRes.Icon.Check;
		public static FNBitmap DefaultCheckDisabled = FNRes.Icon.CheckDisabled;
		public static FNBitmap DefaultChevron = FNRes.Icon.Chevron;
		public static FNBitmap DefaultChevronDisabled = FNRes.Icon.ChevronDisabled;
		public static FNBitmap DefaultTrash = FNRes.Icon.Trash;
		public static FNBitmap DefaultTrashDisabled = FNRes.Icon.TrashDisabled;
		public static FNBitmap DefaultEdit = FNRes.Icon.Edit;
		public static FNBitmap DefaultEditDisabled = FNRes.Icon.EditDisabled;
		public static FNBitmap DefaultSettings = FNRes.Icon.Settings;
		public static FNBitmap DefaultSettingsDisabled = FNRes.Icon.SettingsDisabled;
		public static FNBitmap DefaultAdd = FNRes.Icon.Plus;
		public static FNBitmap DefaultAddDisabled = FNRes.Icon.PlusDisabled;
		public static FNBitmap DefaultCopy = FNRes.Icon.Copy;
		public static FNBitmap DefaultCopyDisabled = FNRes.Icon.CopyDisabled;

		public static int DefaultMinimumHeight = FNCanvas.Scale(44);
		public static int DefaultPadding = FNCanvas.Scale(10);
		public static int DefaultSpacing = FNCanvas.Scale(10);
		public static Color DefaultTextColor = Color.Black;

		#endregion

		#region Constructors

		/// <summary>
		/// Initialize this FNItem with the specified canvas, name and title. The item can take the
		/// focus and has an accessory, hidden until AccessoryType is set.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the item.</param>
		/// <param name="title">The title of the item; null or empty for none.</param>
		public FNItem(FNCanvas canvas, string name, string title) : this(canvas, name, title, true, true)
		{
		}

		/// <summary>
		/// Initialize this FNItem with the specified canvas, name and title.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the item.</param>
		/// <param name="title">The title of the item; null or empty for none.</param>
		/// <param name="canFocus">Whether the item itself takes the focus, rather than only its controls.</param>
		/// <param name="hasAccessory">Whether the item has an accessory.</param>
		public FNItem(FNCanvas canvas, string name, string title, bool canFocus, bool hasAccessory) : base(canvas, name)
		{
			// the item's controls take part in the tab loop
			InputTypes = FNInputType.Key | FNInputType.Tab;
			CanFocus = canFocus;

			titleLabel = FNUtils.CreateLabel(canvas, Name + "TitleLabel", title, false);
			titleLabel.TextColor = DefaultTextColor;
			Add(titleLabel);

			textLabel = FNUtils.CreateLabel(canvas, Name + "TextLabel", false);
			textLabel.TextColor = DefaultTextColor;
			Add(textLabel);

			// The accessory keeps the name ending in "AccessoryFirst" until its type is first set.
			if (hasAccessory)
			{
				FNAccessory accessory = new FNAccessory(canvas, Name + "AccessoryFirst", FNAccessoryType.None);
				accessory.Visible = false;
				accessories.Add(accessory);
				Add(accessory);
			}

			Height = minimumHeight;
		}

		protected override void Dispose(bool disposing)
		{
			titleLabel = null;
			textLabel = null;
			middleControl = null;
			rightControl = null;
			accessories = null;

			base.Dispose(disposing);
		}

		#endregion

		#region Refresh

		/// <summary>
		/// Sizes the item to its tallest control, at least MinimumHeight, and lays out the controls
		/// from both sides: the title from the left, then the accessories, the right control and
		/// the text from the right. The middle control fills what is between, starting at MiddleX
		/// when that is set.
		/// </summary>
		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && titleLabel != null)
			{
				titleLabel.Visible = !String.IsNullOrEmpty(titleLabel.Text);
				titleLabel.Refresh(force);
				textLabel.Visible = !String.IsNullOrEmpty(textLabel.Text);
				textLabel.Refresh(force);
				// the right control sizes itself
				if (rightControl != null)
					rightControl.Refresh(force);

				// the height
				int height = minimumHeight;
				foreach (FNControl control in new FNControl[] { titleLabel, textLabel, middleControl, rightControl })
				{
					if (control != null && control.Visible && control.Height > height)
						height = control.Height;
				}
				foreach (FNAccessory accessory in accessories)
				{
					if (accessory.Visible && accessory.Height > height)
						height = accessory.Height;
				}
				Height = height;

				// the right side, from the right
				int right = Width - DefaultPadding;
				foreach (FNAccessory accessory in accessories)
				{
					if (accessory.Visible)
					{
						accessory.Location = new Point(right - accessory.Width, (Height - accessory.Height) / 2);
						right = accessory.X - DefaultSpacing;
					}
				}
				if (rightControl != null && rightControl.Visible)
				{
					rightControl.Location = new Point(right - rightControl.Width, (Height - rightControl.Height) / 2);
					right = rightControl.X - DefaultSpacing;
				}
				if (textLabel.Visible)
				{
					// the text is right aligned in at least MinimumTextWidth
					textLabel.Location = new Point(right - textLabel.Width, (Height - textLabel.Height) / 2);
					right -= Math.Max(textLabel.Width, minimumTextWidth) + DefaultSpacing;
				}

				// the left side
				int left = DefaultPadding;
				if (titleLabel.Visible)
				{
					titleLabel.Location = new Point(left, (Height - titleLabel.Height) / 2);
					left = titleLabel.Right + DefaultSpacing;
				}
				if (middleControl != null && middleControl.Visible)
				{
					int x = (middleX > 0 ? middleX : left);
					middleControl.Frame = new Rectangle(x, (Height - middleControl.Height) / 2, Math.Max(right - x, 0), middleControl.Height);
				}

				base.Refresh(force);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the item's text, shown on the right.
		/// </summary>
		public virtual string Text
		{
			get { return textLabel.Text; }
			set
			{
				textLabel.Text = value;
				SetNeedsRefresh();
			}
		}

		/// <summary>
		/// Gets the first accessory, or null when the item has none.
		/// </summary>
		public FNAccessory Accessory
		{
			get { return (accessories != null && accessories.Count > 0 ? accessories[0] : null); }
		}

		/// <summary>
		/// Gets or sets the type of the first accessory; None hides it.
		/// </summary>
		public FNAccessoryType AccessoryType
		{
			get { return (Accessory != null ? Accessory.Type : FNAccessoryType.None); }
			set
			{
				if (Accessory != null)
				{
					Accessory.Type = value;
					Accessory.Visible = (value != FNAccessoryType.None);
					SetNeedsRefresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets the control between the title and the right side.
		/// </summary>
		public FNControl MiddleControl
		{
			get { return middleControl; }
			set { SetControl(ref middleControl, value); }
		}

		/// <summary>
		/// Gets or sets the left edge of the middle control; 0 places it after the title.
		/// </summary>
		public int MiddleX
		{
			get { return middleX; }
			set { if (value != middleX) { middleX = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the control on the right side, left of the accessories.
		/// </summary>
		public FNControl RightControl
		{
			get { return rightControl; }
			set { SetControl(ref rightControl, value); }
		}

		/// <summary>
		/// Gets or sets the smallest height of the item.
		/// </summary>
		public int MinimumHeight
		{
			get { return minimumHeight; }
			set { if (value != minimumHeight) { minimumHeight = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the smallest width kept for the text.
		/// </summary>
		public int MinimumTextWidth
		{
			get { return minimumTextWidth; }
			set { if (value != minimumTextWidth) { minimumTextWidth = value; SetNeedsRefresh(); } }
		}

		// replaces one of the item's controls
		private void SetControl(ref FNControl field, FNControl control)
		{
			if (control != field)
			{
				if (field != null)
					Remove(field);
				field = control;
				if (field != null)
					Add(field);
				SetNeedsRefresh();
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised when the item's value has been changed.
		/// </summary>
		public event EventHandler ValueChanged;

		protected void FireValueChanged()
		{
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Protected - Member variables

		protected FNLabel titleLabel;
		protected FNLabel textLabel;
		protected FNAccessoryList accessories = new FNAccessoryList();
		protected FNControl middleControl;
		protected FNControl rightControl;
		protected int middleX = 0;
		protected int minimumHeight = DefaultMinimumHeight;
		protected int minimumTextWidth = 0;

		#endregion
	}
}
