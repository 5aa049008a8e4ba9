using System;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// Settings item holding a row or a column of buttons, centred in the item.
	/// </summary>
	public class FNButtonsItem : FNItem
	{
		#region Constructors

		/// <summary>
		/// Initialize this FNButtonsItem with the specified canvas, name, array of buttons, and orientation.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the buttons item.</param>
		/// <param name="buttons">The buttons; null for none.</param>
		/// <param name="horizontal">Whether the buttons are placed side by side or under each other.</param>
		public FNButtonsItem(FNCanvas canvas, string name, FNButton[] buttons, bool horizontal) : base(canvas, name, null, false, false)
		{
			this.horizontal = horizontal;
			ButtonsArray = buttons;
		}

		#endregion

		#region Refresh

		/// <summary>
		/// Places the visible buttons, with DefaultSpacing between them, in the middle of the item,
		/// which is as high as they need with DefaultPadding above and below.
		/// </summary>
		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && buttons != null)
			{
				// the size of the buttons together
				int length = 0, breadth = 0;
				foreach (FNButton button in buttons)
				{
					if (button.Visible)
					{
						button.Refresh(force);
						if (length > 0)
							length += DefaultSpacing;
						length += (horizontal ? button.Width : button.Height);
						breadth = Math.Max(breadth, horizontal ? button.Height : button.Width);
					}
				}
				minimumHeight = (horizontal ? breadth : length) + DefaultPadding * 2;

				// place them
				int pos = (horizontal ? (Width - length) / 2 : DefaultPadding);
				foreach (FNButton button in buttons)
				{
					if (button.Visible)
					{
						if (horizontal)
						{
							button.Location = new Point(pos, DefaultPadding + (breadth - button.Height) / 2);
							pos += button.Width + DefaultSpacing;
						}
						else
						{
							button.Location = new Point((Width - button.Width) / 2, pos);
							pos += button.Height + DefaultSpacing;
						}
					}
				}

				base.Refresh(force);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// The list of buttons.
		/// </summary>
		public FNButtonList Buttons
		{
			get { return buttons; }
			set
			{
				if (buttons != null)
				{
					foreach (FNButton button in buttons)
						Remove(button);
				}
				buttons = value ?? new FNButtonList();
				foreach (FNButton button in buttons)
					Add(button);
				SetNeedsRefresh();
			}
		}

		/// <summary>
		/// The array of buttons.
		/// </summary>
		public FNButton[] ButtonsArray
		{
			get { return buttons.ToArray(); }
			set
			{
				FNButtonList list = new FNButtonList();
				if (value != null)
					list.AddRange(value);
				Buttons = list;
			}
		}

		#endregion

		#region Protected - Member variables

		protected FNButtonList buttons;
		protected bool horizontal;

		#endregion
	}
}
