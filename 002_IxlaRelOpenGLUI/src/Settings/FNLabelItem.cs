using IxlaRel.OpenGL.UI.Controls;
using System;
using System.Drawing;
using System.Linq;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// A simple item containing an <see cref="FNLabel"/>.
	/// </summary>
	public class FNLabelItem : FNItem
	{
		// MARK: FNLabelItem variables

		protected FNLabel label = null;


		// MARK: FNLabelItem constructor

		public FNLabelItem(
			FNCanvas canvas,		// required
			string name,			// required
			string text = null,		// default: no text
			int fontSize = 0,		// default: current font size
			bool bold = false)		// default: current font bold
			: base(canvas, name, null)
		{
			// create the label
			this.label = FNUtils.CreateLabel(canvas, name, text, fontSize, FNTextAutoSize.Height, bold, false, false);
			this.label.Alignment = FNTextAlignment.MiddleCenter;
			this.label.Wrap = FNWrapType.Word;
			this.Add(this.label);
		}


		// MARK: FNLabelItem implementation

		/// <summary>
		/// Refreshes the item's size.
		/// </summary>
		public override void Refresh(bool force = false)
		{
			if ((this.needsRefresh || force) && this.label != null)
			{
				// call our parent
				base.Refresh(force);

				// calculate the label area
				int labelLeft = 0;
				if (!string.IsNullOrEmpty(this.titleLabel.Text))
					labelLeft = this.titleLabel.X + this.titleLabel.Font.StringSize(this.titleLabel.Text).Width;
				int labelRight = this.Width;
				foreach (FNAccessory accessory in this.accessories)
				{
					if (accessory.Visible && accessory.X < labelRight)
						labelRight = accessory.X;
				}

				// set the label width
				this.label.Width = labelRight - labelLeft - FNItem.DefaultPadding * 2;
				this.label.Refresh(force);
				int normalHeight = this.label.Height + FNItem.DefaultPadding * 2;
				this.MinimumHeight = Math.Max(normalHeight, FNItem.DefaultMinimumHeight);

				// position the label
				this.label.Location = new Point(labelLeft + FNItem.DefaultPadding, (this.MinimumHeight - this.label.Height) / 2);

				// call our parent again to redo the other controls
				base.Refresh(force);
			}
		}


		// MARK: FNLabelItem properties

		public FNLabel Label
		{
			get { return this.label; }
		}

		public override string Text
		{
			get { return this.label.Text; }
			set
			{
				this.label.Text = value;
				this.SetNeedsRefresh();
			}
		}
	}
}
