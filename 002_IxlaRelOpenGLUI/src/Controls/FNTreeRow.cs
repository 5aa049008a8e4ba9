/*
 * A reusable row control that shows whichever FNTreeNode FNTree assigns to it. Its expand button,
 * checkbox, icon and label are laid out left to right in Refresh. Expand taps and checkbox changes
 * are re-raised as the row's own events with the row as sender, so FNTree can find the node.
 */
using System;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNTreeRow : FNControl
	{
		#region Constructors
		
		public FNTreeRow(FNCanvas canvas, string name) : base(canvas, name)
		{
			// access
			CanFocus = true;
			
			// create the expand button
			expandButton = new FNImageButton(canvas, "expandButton",
				FNTree.DefaultCollapsedIcon, FNTree.DefaultCollapsedIcon, FNTree.DefaultCollapsedIconDisabled);
			expandButton.Tapped += HandleExpandButtonTapped;
			Add(expandButton);
			
			// create the icon image
			iconImage = new FNImage(canvas, "iconImage");
			Add(iconImage);
			
			// create the checkbox
			checkbox = new FNCheckbox(canvas, "checkbox", null, FNCheckboxType.Check);
			checkbox.ValueChanged += HandleCheckboxValueChanged;
			Add(checkbox);
			
			// create the text label
			textLabel = FNUtils.CreateLabel(canvas, "textLabel", false);
			Add(textLabel);
			
			// set the height
			Height = FNTree.DefaultHeight;
		}
		
		#endregion
		
		
		#region Refreshing
		
		public override void Refresh(bool force = false)
		{
			// Nothing is laid out until a node is assigned.
			if ((needsRefresh || force) && textLabel != null && node != null)
			{
				// clear needs refresh flag
				base.Refresh(force);
				
				// set the background color
				BackgroundColor = (node.Selected ? FNTree.DefaultSelectedBackgroundColor : FNTree.DefaultBackgroundColor);
				
				// start at the left at the right position
				int x = FNTree.DefaultSpacing;
				
				// set the expand button and space to the right
				expandButton.Visible = node.Nodes.Count > 0;
				// Only nodes with children show the button, but x advances past its width
				// regardless. That keeps leaf and parent text aligned at the same depth.
				if (expandButton.Visible)
				{
					// The button is centered vertically: a 16 px button in a 32 px row sits at y
					// 8.
					expandButton.Location = new Point(x, (FNTree.DefaultHeight - expandButton.Height) / 2);
					if (node.Expanded)
					{
						expandButton.SetImages(FNTree.DefaultExpandedIcon, FNTree.DefaultExpandedIcon, FNTree.DefaultExpandedIconDisabled);
					}
					else
					{
						expandButton.SetImages(FNTree.DefaultCollapsedIcon, FNTree.DefaultCollapsedIcon, FNTree.DefaultCollapsedIconDisabled);
					}
				}
				x += expandButton.Width + FNTree.DefaultSpacing;
				
				// set the checkbox and space to the right
				checkbox.Visible = IsCheckable;
				if (IsCheckable)
				{
					checkbox.Checked = node.IsChecked;
					checkbox.Location = new Point(x, (FNTree.DefaultHeight - checkbox.Height) / 2);
					x += checkbox.Width + FNTree.DefaultSpacing;
				}
				
				// set the icon
				iconImage.Image = (Enabled ? (node.Selected ? node.SelectedIcon : node.Icon) : node.DisabledIcon);
				// Without an icon no space is reserved for it.
				if (iconImage.Image != null)
				{
					iconImage.Location = new Point(x, (FNTree.DefaultHeight - iconImage.Height) / 2);
					x += iconImage.Width + FNTree.DefaultSpacing;
				}
				
				// set the text label
				textLabel.Text = node.Text;
				textLabel.TextColor = (Enabled ? (node.Selected ? FNTree.DefaultSelectedTextColor : FNTree.DefaultTextColor) : FNTree.DefaultDisabledTextColor);
				textLabel.Location = new Point(x, (FNTree.DefaultHeight - textLabel.Height) / 2);
			}
		}
		
		#endregion
		
		
		#region Properties
		
		public FNTreeNode Node
		{
			get { return node; }
			set
			{
				node = value;
				// Assigning a node only marks the row; the layout happens on the next Refresh.
				SetNeedsRefresh();
			}
		}
		
		/// <summary>
		/// Setting this does not refresh; FNTree forces a refresh after changing it.
		/// </summary>
		public bool IsCheckable { get; set; }
		
		public int TextWidth(string text)
		{
			// FNTree measures every node's width with the first pooled row's label font.
			return textLabel.Font.StringSize(text).Width;
		}
		
		public int CheckboxWidth()
		{
			return checkbox.Width;
		}
		
		#endregion
		
		
		#region Events
		
		public event EventHandler ExpandButtonTapped;
		
		private void HandleExpandButtonTapped(object sender, EventArgs e)
		{
			if (ExpandButtonTapped != null)
			{
				ExpandButtonTapped(this, EventArgs.Empty);
			}
		}
		
		public event EventHandler CheckValueChanged;
		
		private void HandleCheckboxValueChanged(object sender, EventArgs e)
		{
			// The node is updated before the event, so FNTree's handler reads the new IsChecked.
			Node.IsChecked = checkbox.Checked;
			if (CheckValueChanged != null)
			{
				CheckValueChanged(this, EventArgs.Empty);
			}
		}
		
		#endregion
		
		
		#region Variables
		
		private FNImageButton expandButton;
		private FNImage iconImage;
		private FNCheckbox checkbox;
		private FNLabel textLabel;
		private FNTreeNode node;
		#endregion
	}
}
