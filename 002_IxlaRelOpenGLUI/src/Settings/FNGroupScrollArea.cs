using System;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// A scroll area that stacks its groups from the top, each as wide as the visible content,
	/// with TopPadding above and Spacing below each one.
	/// </summary>
	public class FNGroupScrollArea : FNScrollArea
	{
		#region Constructors

		/// <summary>
		/// Initialize this FNGroupScrollArea with the specified canvas and name.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the scroll area.</param>
		public FNGroupScrollArea(FNCanvas canvas, string name) : base(canvas, name)
		{
		}

		#endregion

		#region Refresh

		/// <summary>
		/// Lays out the visible groups and makes the content as high as they are together. When
		/// the vertical scroll bar appears or goes, the groups are laid out again at the new width
		/// on the next refresh.
		/// </summary>
		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && vScrollBar != null)
			{
				bool scrollBarVisible = vScrollBar.Visible;
				int width = Width - (scrollBarVisible ? VerticalScrollBarWidth : 0);
				int y = 0;
				foreach (FNControl control in contentArea.Controls)
				{
					if (control.Visible)
					{
						y += topPadding;
						control.Width = width;
						control.Refresh(force);
						control.Location = new Point(0, y);
						y += control.Height + spacing;
					}
				}
				ContentSize = new Size(width, y);

				base.Refresh(force);
				if (vScrollBar.Visible != scrollBarVisible)
					SetNeedsRefresh();
			}
		}

		#endregion

		#region Groups

		public override void Add(FNControl control)
		{
			Watch(control);
			base.Add(control);
			SetNeedsRefresh();
		}

		public override void Insert(int index, FNControl control)
		{
			Watch(control);
			base.Insert(index, control);
			SetNeedsRefresh();
		}

		public override bool Remove(FNControl control)
		{
			control.Resized -= HandleGroupChanged;
			control.VisibleChanged -= HandleGroupChanged;
			bool removed = base.Remove(control);
			SetNeedsRefresh();
			return removed;
		}

		// a group that changes its height or is shown or hidden moves the groups after it
		private void Watch(FNControl control)
		{
			control.Resized += HandleGroupChanged;
			control.VisibleChanged += HandleGroupChanged;
		}

		private void HandleGroupChanged(object sender, EventArgs e)
		{
			SetNeedsRefresh();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the space above each group.
		/// </summary>
		public int TopPadding
		{
			get { return topPadding; }
			set { if (value != topPadding) { topPadding = value; SetNeedsRefresh(); } }
		}

		/// <summary>
		/// Gets or sets the space below each group.
		/// </summary>
		public int Spacing
		{
			get { return spacing; }
			set { if (value != spacing) { spacing = value; SetNeedsRefresh(); } }
		}

		#endregion

		#region Protected - Member variables

		protected int topPadding = FNItem.DefaultPadding;
		protected int spacing = FNItem.DefaultSpacing;

		#endregion
	}
}
