using System;
using System.Collections.Generic;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	/// <summary>
	/// A group of settings items: an optional title above an item area, in which the items are
	/// stacked as wide as the group, optionally with lines between them. Controls added to the
	/// group go into the item area.
	/// </summary>
	public class FNGroup : FNControl
	{
		public static int DefaultTitleHeight = FNCanvas.Scale(36);

		#region Constructors

		/// <summary>
		/// Initialize this FNGroup with the specified canvas, name and title, with lines between the items.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the group.</param>
		/// <param name="title">The title of the group; null or empty for none.</param>
		public FNGroup(FNCanvas canvas, string name, string title) : this(canvas, name, title, true)
		{
		}

		/// <summary>
		/// Initialize this FNGroup with the specified canvas, name and title.
		/// </summary>
		/// <param name="canvas">The OpenGL canvas.</param>
		/// <param name="name">The name of the group.</param>
		/// <param name="title">The title of the group; null or empty for none.</param>
		/// <param name="showLines">Whether lines are drawn between the items.</param>
		public FNGroup(FNCanvas canvas, string name, string title, bool showLines) : base(canvas, name)
		{
			this.showLines = showLines;
			InputTypes = FNInputType.Key | FNInputType.Tab;

			titleLabel = FNUtils.CreateLabel(canvas, Name + "TitleLabel", title, FNTextAutoSize.Height);
			titleLabel.TextColor = FNItem.DefaultTextColor;
			titleLabel.Alignment = FNTextAlignment.MiddleLeft;
			base.Add(titleLabel);

			itemArea = new FNControl(canvas, Name + "ItemArea", Rectangle.Empty, FNCanvas.Scale(5), Color.White);
			itemArea.InputTypes = FNInputType.Key | FNInputType.Tab;
			base.Add(itemArea);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (lines != null)
				{
					foreach (FNRectangle line in lines)
						line.Dispose();
				}
			}
			lines = null;
			titleLabel = null;
			itemArea = null;

			base.Dispose(disposing);
		}

		#endregion

		#region Refresh

		/// <summary>
		/// Stacks the visible items at the group's width under the title and sizes the group to
		/// them. Without visible items the item area is hidden, or kept one item high when
		/// ShowEmptyItemArea is set.
		/// </summary>
		public override void Refresh(bool force = false)
		{
			if ((needsRefresh || force) && itemArea != null)
			{
				int y = 0;
				titleLabel.Visible = !String.IsNullOrEmpty(titleLabel.Text);
				if (titleLabel.Visible)
				{
					titleLabel.Width = Width - FNItem.DefaultPadding * 2;
					titleLabel.Refresh(force);
					titleLabel.Location = new Point(FNItem.DefaultPadding, (DefaultTitleHeight - titleLabel.Height) / 2);
					y = DefaultTitleHeight;
				}

				// the items, with a line under each but the last
				int itemsHeight = 0;
				numLines = 0;
				foreach (FNControl control in itemArea.Controls)
				{
					if (control.Visible)
					{
						if (itemsHeight > 0 && showLines)
						{
							if (numLines == lines.Count)
								lines.Add(new FNRectangle(0, Color.LightGray));
							lines[numLines++].Frame = new Rectangle(FNItem.DefaultPadding, y + itemsHeight, Width - FNItem.DefaultPadding, FNCanvas.Scale(1));
						}
						control.Width = Width;
						control.Refresh(force);
						control.Location = new Point(0, itemsHeight);
						itemsHeight += control.Height;
					}
				}
				if (itemsHeight == 0 && showEmptyItemArea)
					itemsHeight = FNItem.DefaultMinimumHeight;
				itemArea.Visible = (itemsHeight > 0);
				itemArea.Frame = new Rectangle(0, y, Width, itemsHeight);

				Height = y + itemsHeight;
				base.Refresh(force);
			}
		}

		public override void DrawOver(FNDrawState drawState)
		{
			base.DrawOver(drawState);
			for (int i = 0; i < numLines; i++)
				lines[i].Draw(canvas.ModelViewMatrix);
		}

		#endregion

		#region Items

		public override void Add(FNControl control)
		{
			Watch(control);
			itemArea.Add(control);
			SetNeedsRefresh();
		}

		public override void Insert(int index, FNControl control)
		{
			Watch(control);
			itemArea.Insert(index, control);
			SetNeedsRefresh();
		}

		public override bool Remove(FNControl control)
		{
			Unwatch(control);
			bool removed = itemArea.Remove(control);
			SetNeedsRefresh();
			return removed;
		}

		/// <summary>
		/// Removes all the items.
		/// </summary>
		public virtual void RemoveAll()
		{
			for (int i = itemArea.Controls.Count - 1; i >= 0; i--)
			{
				FNControl control = itemArea.Controls[i];
				Unwatch(control);
				itemArea.Remove(control);
			}
			SetNeedsRefresh();
		}

		// an item that changes its size or is shown or hidden moves the items after it
		private void Watch(FNControl control)
		{
			control.Resized += HandleItemChanged;
			control.VisibleChanged += HandleItemChanged;
		}

		private void Unwatch(FNControl control)
		{
			control.Resized -= HandleItemChanged;
			control.VisibleChanged -= HandleItemChanged;
		}

		private void HandleItemChanged(object sender, EventArgs e)
		{
			SetNeedsRefresh();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the title's label.
		/// </summary>
		public FNLabel TitleLabel
		{
			get { return titleLabel; }
		}

		/// <summary>
		/// Gets the control the items are in.
		/// </summary>
		public FNControl ItemArea
		{
			get { return itemArea; }
		}

		/// <summary>
		/// Gets or sets whether the item area is shown when the group has no visible items.
		/// </summary>
		public bool ShowEmptyItemArea
		{
			get { return showEmptyItemArea; }
			set { if (value != showEmptyItemArea) { showEmptyItemArea = value; SetNeedsRefresh(); } }
		}

		#endregion

		#region Protected - Member variables

		protected FNLabel titleLabel;
		protected FNControl itemArea;
		protected bool showEmptyItemArea = true;
		protected bool showLines;
		protected List<FNRectangle> lines = new List<FNRectangle>();
		protected int numLines = 0;

		#endregion
	}
}
