using IxlaRel.OpenGL.UI.Controls;
using System;
using System.Linq;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// A base class for a <see cref="FNItem"/> containing an <see cref="FNMultiSwitch"/> on the right.
	/// </summary>
	public class FNMultiSwitchItem : FNItem
	{
		// MARK: FNMultiSwitchItem variables

		protected FNMultiSwitch swich;


		// MARK: FNMultiSwitchItem constructor

		public FNMultiSwitchItem(
			FNCanvas canvas,		// required
			string name,			// required
			string title,			// required
			string[] titles,		// required
			int fixedWidth)			// used if > 0
			: base(canvas, name, title)
		{
			this.swich = new FNMultiSwitch(canvas, "multiSwitch", titles, fixedWidth);
			this.swich.IndexChanged += HandleIndexChanged;
			this.RightControl = this.swich;
		}

		public FNMultiSwitchItem(
			FNCanvas canvas,		// required
			string name,			// required
			string title,			// required
			string[] titles)		// required
			: this(canvas, name, title, titles, 0)
		{
		}


		// MARK: FNMultiSwitchItem properties

		/// <summary>
		/// Gets or sets the selected index of the switch.
		/// </summary>
		public virtual int Value
		{
			get { return this.swich.Index; }
			set
			{
				if (value != this.swich.Index)
					this.swich.Index = value;
			}
		}

		/// <summary>
		/// Gets or sets the selected index of the switch.
		/// </summary>
		public virtual int Index
		{
			get { return this.Value; }
			set { this.Value = value; }
		}


		/// <summary>
		/// Gets the switch.
		/// </summary>
		public FNMultiSwitch Switch
		{
			get { return (FNMultiSwitch)this.RightControl; }
		}


		// MARK: FNMultiSwitchItem eventhandlers

		private void HandleIndexChanged(object sender, EventArgs e)
		{
			this.FireValueChanged();
		}
	}
}
