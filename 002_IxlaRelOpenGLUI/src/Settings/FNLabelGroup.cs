using System.Drawing;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// A simple group containing a <see cref="FNLabelItem"/>.
	/// </summary>
	public class FNLabelGroup : FNGroup
	{
		// MARK: FNLabelGroup variables

		private FNLabelItem labelItem;


		// MARK: FNLabelGroup constructors

		public FNLabelGroup(
			FNCanvas canvas,		// required
			string name,			// required
			string text,			// required
			int fontSize,			// 0: current font size
			bool bold = true)		// default: bold font
			: base(canvas, name, null)
		{
			this.ItemArea.BackgroundColor = Color.Transparent;
			this.labelItem = new FNLabelItem(canvas, "labelItem", text, fontSize, bold);
			this.Add(this.labelItem);
		}

		public FNLabelGroup(
			FNCanvas canvas,		// required
			string name,			// required
			string text,			// required
			bool bold = true)		// default: bold font
			: this(canvas, name, text, 0, bold)
		{
		}


		// MARK: FNLabelGroup properties

		public Color TextColor
		{
			get { return this.labelItem.Label.TextColor; }
			set { this.labelItem.Label.TextColor = value; }
		}

		public string Text
		{
			get { return this.labelItem.Text; }
			set { this.labelItem.Text = value; }
		}

		public FNLabelItem LabelItem
		{
			get { return this.labelItem; }
		}
	}
}
