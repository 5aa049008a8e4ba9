using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// Settings group that contains one or more buttons.
	/// </summary>
	public class FNButtonsGroup : FNGroup
	{
		#region Constructors

		/// <summary>
		/// Initialize this FNButtonsGroup with the specified canvas, name, array of buttons, and orientation.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the button group.</param>
		/// <param name="buttons">The buttons in the button group.</param>
		/// <param name="horizontal">Whether the buttons should be arranged horizontally or vertically.</param>
		public FNButtonsGroup(FNCanvas canvas, string name, FNButton[] buttons, bool horizontal = true) : base(canvas, name, (string)null, true)
		{
			ItemArea.BackgroundColor = Color.Transparent;
			buttonsItem = new FNButtonsItem(canvas, "buttonsItem", buttons, horizontal);
			Add(buttonsItem);
		}

		/// <summary>
		/// Initialize this FNButtonsGroup with the specified canvas, name, array of buttons, and default horizontal orientation.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the button group.</param>
		/// <param name="buttons">The buttons in the button group.</param>
		public FNButtonsGroup(FNCanvas canvas, string name, FNButton[] buttons) : this(canvas, name, buttons, true)
		{
		}

		/// <summary>
		/// Initialize this FNButtonsGroup with the specified canvas, name, button, and orientation.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the button group.</param>
		/// <param name="button">The button in the button group.</param>
		/// <param name="horizontal">Whether the group should be horizontal or vertical.</param>
		public FNButtonsGroup(FNCanvas canvas, string name, FNButton button, bool horizontal = true) : this(canvas, name, (button == null ? null : new FNButton[] { button }), horizontal)
		{
		}

		/// <summary>
		/// Initialize this FNButtonsGroup with the specified canvas, name, button, and default horizontal orientation.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the button group.</param>
		/// <param name="button">The button in the button group.</param>
		public FNButtonsGroup(FNCanvas canvas, string name, FNButton button) : this(canvas, name, button, true)
		{
		}

		/// <summary>
		/// Initialize this FNButtonsGroup with the specified canvas, name, list of buttons, and orientation.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the button group.</param>
		/// <param name="buttons">The buttons in the button group.</param>
		/// <param name="horizontal">Whether the buttons should be arranged horizontally or vertically.</param>
		public FNButtonsGroup(FNCanvas canvas, string name, FNButtonList buttons, bool horizontal = true) : this(canvas, name, (buttons == null ? null : buttons.ToArray()), horizontal)
		{
		}

		/// <summary>
		/// Initialize this FNButtonsGroup with the specified canvas, name, array of buttons, and default horizontal orientation.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the button group.</param>
		/// <param name="buttons">The buttons in the button group.</param>
		public FNButtonsGroup(FNCanvas canvas, string name, FNButtonList buttons) : this(canvas, name, buttons, true)
		{
		}

		/// <summary>
		/// Initialize this FNButtonsGroup with the specified canvas and name, and no buttons.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the button group.</param>
		/// <param name="horizontal">Whether the group should be horizontal or vertical.</param>
		public FNButtonsGroup(FNCanvas canvas, string name, bool horizontal = true) : this(canvas, name, (FNButtonList)null, horizontal)
		{
		}

		/// <summary>
		/// Initialize this FNButtonsGroup with the specified canvas and name, and no buttons.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the button group.</param>
		public FNButtonsGroup(FNCanvas canvas, string name) : this(canvas, name, (FNButtonList)null, true)
		{
		}
		#endregion

		#region Properties

		/// <summary>
		/// The buttons item.
		/// </summary>
		public FNButtonsItem ButtonsItem
		{
			get { return buttonsItem; }
		}

		/// <summary>
		/// The list of buttons.
		/// </summary>
		public FNButtonList Buttons
		{
			get
			{
				return buttonsItem.Buttons;
			}
			set
			{
				buttonsItem.Buttons = value;
				SetNeedsRefresh();
			}
		}

		/// <summary>
		/// The array of buttons.
		/// </summary>
		public FNButton[] ButtonsArray
		{
			get
			{
				return buttonsItem.ButtonsArray;
			}
			set
			{
				buttonsItem.ButtonsArray = value;
				SetNeedsRefresh();
			}
		}
		#endregion

		#region Protected - Member variables

		/// <summary>
		/// The buttons item.
		/// </summary>
		protected FNButtonsItem buttonsItem;
		#endregion
	}
}
