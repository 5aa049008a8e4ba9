/*
 * A scrollable tree control that reuses a small pool of FNTreeRow controls instead of creating one
 * per node. AfterResize sizes the pool to the viewport. Refresh walks the node tree from a hidden
 * root and gives pooled rows only to nodes whose band overlaps the visible window; it also records
 * every laid-out node in visibleNodes for keyboard navigation. Scrollbar movement forces a Refresh
 * so rows are reassigned. Selection, expand and collapse raise cancelable Before events and then
 * After events, and checkbox changes spread down to descendants and up to ancestors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;
using IxlaRel.OpenGL.UI.Automation;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNTree : FNScrollArea
	{
		#region Constants
		
		/// <summary>
		/// These layout and style values are public static fields, not constants: changing one
		/// affects every tree and every FNTreeRow, which read them directly.
		/// </summary>
		public static int DefaultSpacing = FNCanvas.Scale(5);
		/// <summary>
		/// This is the fixed height of every row; the pool size, node Y positions, page size and
		/// scrolling all divide by or add multiples of it.
		/// </summary>
		public static int DefaultHeight = FNCanvas.Scale(32);
		public static Color DefaultTextColor = Color.Black;
		public static Color DefaultDisabledTextColor = Color.Gray;
		public static Color DefaultSelectedTextColor = Color.White;
		public static Color DefaultBackgroundColor = Color.White;
		public static Color DefaultSelectedBackgroundColor = Color.Blue;
		/// <summary>
		/// DefaultCollapsedIcon.Width also serves as the per-level indent and as the expand-button
		/// allowance in NodeWidth.
		/// </summary>
		public static FNBitmap DefaultExpandedIcon = FNRes.Icon.CheckboxMinus;
		public static FNBitmap DefaultExpandedIconDisabled = FNRes.Icon.CheckboxMinusDisabled;
		public static FNBitmap DefaultCollapsedIcon = FNRes.Icon.CheckboxPlus;
		public static FNBitmap DefaultCollapsedIconDisabled = FNRes.Icon.CheckboxPlusDisabled;
		
		#endregion
		
		
		#region Constructors
		
		public FNTree(FNCanvas canvas, string name) : base(canvas, name)
		{
			// access
			CanFocus = true;
			
			// set defaults
			BackgroundColor = DefaultBackgroundColor;
			
			// create automation objects
			CleanupAutomationObjects();
			if (Canvas.AutomationEnabled)
			{
				// An automation provider exists only when the canvas has automation enabled, so it
				// may be null.
				automationProvider = new FNTreeAutoProv(this);
			}
			
			// create the list of rows
			rows = new FNTreeRowList();
			
			// create the root node
			rootNode = new FNTreeNode();
			// The root is expanded so that its children are laid out; SetRowControls never gives
			// the root itself a row.
			rootNode.Expanded = true;
			
			// create the list of nodes that are currently visible
			visibleNodes = new List<FNTreeNode>();
			
			// respond to scrollbar events
			HorizontalScrollBar.PositionChanged += HandleScrollbarPositionChanged;
			// Both the Changing and Changed events force a refresh, so rows are reassigned while
			// the user drags as well as when the drag ends.
			HorizontalScrollBar.PositionChanging += HandleScrollbarPositionChanged;
			VerticalScrollBar.PositionChanged += HandleScrollbarPositionChanged;
			VerticalScrollBar.PositionChanging += HandleScrollbarPositionChanged;
		}
		
		#endregion
		
		
		#region Resizing
		
		public override void AfterResize()
		{
			// The pool needs one row more than fits, plus one more if a row only partly fits. A
			// partly scrolled offset exposes a partial row at each edge. Example: Height 100,
			// DefaultHeight 32 gives 100/32 = 3, plus 1, plus 1 for the remainder of 4, so 5 rows.
			// At least one row always exists for a non-negative height, which NodeWidth relies on.
			int numRowsNeeded = Height / DefaultHeight + 1;
			if (Height % DefaultHeight > 0)
			{
				numRowsNeeded += 1;
			}
			while (rows.Count > numRowsNeeded)
			{
				// Surplus rows are trimmed from the end: detached from this control, dropped from
				// the pool, then disposed.
				FNTreeRow row = rows[rows.Count - 1];
				Remove(row);
				rows.RemoveAt(rows.Count - 1);
				row.Dispose();
			}
			while (rows.Count < numRowsNeeded)
			{
				FNTreeRow row = CreateRow();
				// New rows are wired to the tree's handlers; the rows raise these events with
				// themselves as sender.
				row.ExpandButtonTapped += HandleExpandButtonTapped;
				row.CheckValueChanged += HandleCheckboxValueChanged;
				row.TouchInput += HandleTouchInput;
				rows.Add(row);
				Add(row);
			}
			
			base.AfterResize();
		}
		
		#endregion
		
		
		#region Properties
		
		internal FNTreeRowList Rows { get { return rows; } }
		
		#endregion
		
		
		#region Automation
		
		protected override void Dispose(bool disposing)
		{
			// Cleared whether or not disposing is true.
			automationProvider = null;
			if (disposing)
			{
				// Each direct child of the root is disposed, which releases its automation
				// provider. Clearing the list then resets their Owner.
				foreach (FNTreeNode node in rootNode.Nodes)
				{
					node.Dispose();
				}
				rootNode.Nodes.Clear();
			}
			base.Dispose(disposing);
		}
		
		#endregion
		
		
		#region Touch input
		
		private void HandleTouchInput(object sender, InputEventArgs e)
		{
			FNTreeRow row = sender as FNTreeRow;
			FNTouchInput input = e.Input as FNTouchInput;
			// Only a single-finger press on a row that holds a node selects it; other touches are
			// ignored here.
			if (row != null && row.Node != null && input != null && input.Action == FNInputAction.Down && input.NumTouches == 1)
			{
				SelectedNode = row.Node;
			}
		}
		
		#endregion
		
		
		#region Refreshing
		
		public override void Refresh(bool force = false)
		{
			// FastRefresh suppresses all relayout, and a zero width skips it too.
			if ((needsRefresh || force) && rootNode != null && Width > 0 && !fastRefresh)
			{
				// clear needs refresh flag
				base.Refresh(force);
				
				// starting at the root node, set up the controls
				int numRows = 0;
				Point loc = Point.Empty;
				visibleNodes.Clear();
				// numRows counts the pooled rows consumed during the walk, in screen order.
				Size contentSize = SetRowControls(rootNode, loc, ref numRows);
				// When content is taller than the control, the vertical scrollbar takes space, so
				// the minimum width is reduced by its width; otherwise the content is at least as
				// wide as the control.
				if (contentSize.Height > Height)
				{
					if (contentSize.Width < Width - VerticalScrollBarWidth)
					{
						contentSize.Width = Width - VerticalScrollBarWidth;
					}
				}
				else if (contentSize.Width < Width)
				{
					contentSize.Width = Width;
				}
				
				// adjust the width of the row controls
				for (int i = 0; i < numRows; i++)
				{
					// Each used row stretches from its indent to the content's right edge.
					rows[i].Width = contentSize.Width - rows[i].X;
				}
				// Pooled rows not needed for this offset are hidden; they keep their old Node.
				for (int i = numRows; i < rows.Count; i++)
				{
					rows[i].Visible = false;
				}
				
				// set the scrolling view's content size based on the scaled size
				ContentSize = contentSize;
			}
		}
		
		/// <summary>
		/// This is a recursive layout pass. loc is a Point passed by value, so a child's changes
		/// never leak back, and the caller advances loc.Y by each child's height. It returns the
		/// subtree's size: DefaultHeight per laid-out node, and the widest of the node's own width
		/// and each child's width plus indent.
		/// </summary>
		private Size SetRowControls(FNTreeNode node, Point loc, ref int numRows)
		{
			Size size = Size.Empty;
			if (node != rootNode)
			{
				// A row is assigned only if its band overlaps the window [ContentOffset.Y,
				// ContentOffset.Y + Height). Example: offset 40, Height 100, row height 32. The
				// row at y=0 is skipped because 32 is not greater than 40; rows at 32 through 128
				// are used; the row at 160 is skipped.
				if (loc.Y + DefaultHeight > ContentOffset.Y && loc.Y < ContentOffset.Y + Height)
				{
					// This relies on AfterResize having made the pool large enough for the window.
					FNTreeRow row = rows[numRows++];
					row.Node = node;
					row.Location = loc;
					row.Visible = true;
					row.Enabled = node.Enabled;
				}
				loc.Y += DefaultHeight;
				size.Width = NodeWidth(node);
				size.Height = DefaultHeight;
				// Every laid-out node is added, including ones scrolled out of view, in display
				// order; keyboard navigation indexes into this list.
				visibleNodes.Add(node);
				node.AutomationProvider.Initialize(this);
			}
			if (node.Expanded)
			{
				// Top-level nodes sit at X 0, and each deeper level adds the collapsed icon width
				// plus spacing. With a 16 px icon and 5 px spacing, that is 21 px per level.
				int indent = (node != rootNode ? DefaultCollapsedIcon.Width + DefaultSpacing : 0);
				loc.X += indent;
				foreach (FNTreeNode child in node.Nodes)
				{
					// Hidden nodes and their whole subtrees take no space and never enter
					// visibleNodes.
					if (child.Visible)
					{
						Size childSize = SetRowControls(child, loc, ref numRows);
						size.Height += childSize.Height;
						if (childSize.Width + indent > size.Width)
						{
							size.Width = childSize.Width + indent;
						}
						loc.Y += childSize.Height;
					}
				}
			}
			return size;
		}
		
		private int NodeWidth(FNTreeNode node)
		{
			// The total follows FNTreeRow.Refresh's left-to-right order: expand button, optional
			// checkbox, optional icon, then text, with spacing between them. Text is measured with
			// the first pooled row's font.
			int width = DefaultCollapsedIcon.Width + rows[0].TextWidth(node.Text) + DefaultSpacing * 3;
			if (node.Icon != null)
			{
				width += node.Icon.Width + DefaultSpacing;
			}
			if (IsCheckable)
			{
				width += rows[0].CheckboxWidth() + DefaultSpacing;
			}
			return width;
		}
		
		private void HandleScrollbarPositionChanged(object sender, EventArgs e)
		{
			Refresh(true);
		}
		
		#endregion
		
		
		#region Input
		
		public override void HandleKeyInput(FNKeyInput input)
		{
			if (input.Modifiers == FNKeyModifiers.None && visibleNodes.Count > 0)
			{
				int index;
				FNTreeNode selected = SelectedNode;
				switch (input.Key)
				{
					case FNKeyCode.Home:
						SelectEnabledNode(0, 1);
						ShowSelectedNode();
						input.Handled = true;
						break;
						
					case FNKeyCode.End:
						SelectEnabledNode(visibleNodes.Count - 1, -1);
						ShowSelectedNode();
						input.Handled = true;
						break;
						
					case FNKeyCode.PageDown:
						if (selected != null)
						{
							// A page is the number of whole rows that fit: with Height 100 and row
							// height 32 that is 3, so index 5 moves to 8. The index is clamped to
							// the last node, and the scan then searches forward for an enabled
							// node.
							index = visibleNodes.IndexOf(selected) + Height / DefaultHeight;
							if (index >= visibleNodes.Count)
							{
								index = visibleNodes.Count - 1;
							}
							SelectEnabledNode(index, 1);
						}
						else
						{
							SelectEnabledNode(0, 1);
						}
						ShowSelectedNode();
						input.Handled = true;
						break;
						
					case FNKeyCode.PageUp:
						if (selected != null)
						{
							// The page-up index is clamped to 0 and the scan searches backward, so
							// a disabled first node leaves the selection where it is.
							index = visibleNodes.IndexOf(selected) - Height / DefaultHeight;
							if (index < 0)
							{
								index = 0;
							}
							SelectEnabledNode(index, -1);
						}
						else
						{
							SelectEnabledNode(0, 1);
						}
						ShowSelectedNode();
						input.Handled = true;
						break;
						
					case FNKeyCode.Down:
						if (selected != null)
						{
							// If the selected node is not among visibleNodes, IndexOf returns -1
							// and Down selects the first enabled node.
							index = visibleNodes.IndexOf(selected);
							if (index < visibleNodes.Count - 1)
							{
								SelectEnabledNode(index + 1, 1);
							}
						}
						else
						{
							SelectEnabledNode(0, 1);
						}
						ShowSelectedNode();
						input.Handled = true;
						break;
						
					case FNKeyCode.Up:
						if (selected != null)
						{
							index = visibleNodes.IndexOf(selected);
							if (index > 0)
							{
								SelectEnabledNode(index - 1, -1);
							}
						}
						else
						{
							SelectEnabledNode(0, 1);
						}
						ShowSelectedNode();
						input.Handled = true;
						break;
						
					case FNKeyCode.Left:
						if (selected == null)
						{
							SelectEnabledNode(0, 1);
						}
						else if (selected.Expanded)
						{
							// Collapsing by key sets the flag directly, so BeforeCollapse and
							// AfterCollapse are not raised.
							selected.Expanded = false;
						}
						else if (selected.Owner != rootNode)
						{
							// At the top level the node stays selected, because the root is never
							// selectable.
							SelectedNode = selected.Owner;
						}
						ShowSelectedNode();
						input.Handled = true;
						break;
						
					case FNKeyCode.Right:
						if (selected == null)
						{
							SelectEnabledNode(0, 1);
						}
						else if (selected.Nodes.Count > 0)
						{
							if (selected.Expanded)
							{
								SelectedNode = selected.Nodes[0];
							}
							else
							{
								// Expanding goes through the expand-button path so the cancelable
								// events fire; that path needs the row currently showing the node.
								foreach (FNTreeRow row in rows)
								{
									if (row.Node == selected)
									{
										HandleExpandButtonTapped(row, EventArgs.Empty);
										break;
									}
								}
							}
						}
						ShowSelectedNode();
						input.Handled = true;
						break;
				}
			}
			if (!input.Handled)
			{
				base.HandleKeyInput(input);
			}
		}
		
		public override void HandleCharInput(FNCharInput input)
		{
			if (input.Modifiers == FNKeyModifiers.None)
			{
				// get the selected node
				FNTreeNode selected = SelectedNode;
				if (selected != null && selected.Nodes.Count > 0)
				{
					// '+' expands through the row path with events; '-' collapses directly without
					// events. Both are marked handled even when nothing changes.
					if (input.Chr == '+')
					{
						if (selected.Collapsed)
						{
							foreach (FNTreeRow row in rows)
							{
								if (row.Node == selected)
								{
									HandleExpandButtonTapped(row, EventArgs.Empty);
									break;
								}
							}
						}
						input.Handled = true;
					}
					else if (input.Chr == '-')
					{
						if (selected.Expanded)
						{
							selected.Expanded = false;
							SetNeedsRefresh();
						}
						input.Handled = true;
					}
				}
			}
			if (!input.Handled)
			{
				base.HandleCharInput(input);
			}
		}
		
		#endregion
		
		
		#region Properties
		
		public bool IsCheckable
		{
			get { return isCheckable; }
			set
			{
				// The new value is pushed to every pooled row and layout is forced, because node
				// widths include the checkbox.
				if (value != isCheckable)
				{
					isCheckable = value;
					foreach (FNTreeRow row in rows)
					{
						row.IsCheckable = isCheckable;
					}
					Refresh(true);
				}
			}
		}
		
		public bool FastRefresh
		{
			get { return fastRefresh; }
			set {
				// Setting the flag does not refresh; layout stays frozen until the flag is cleared
				// and a Refresh runs.
				fastRefresh = value;
			}
		}
		
		/// <summary>
		/// Nodes added here get the hidden root as Owner, which the ancestor walks use as their
		/// stopping point.
		/// </summary>
		public FNTreeNodeList Nodes { get { return rootNode.Nodes; } }
		
		/// <summary>
		/// The scan starts at index, which must be in range, and steps by increment until it finds
		/// an enabled node. If it runs off either end, the selection is left unchanged. Example:
		/// for [A disabled, B], SelectEnabledNode(0, 1) selects B.
		/// </summary>
		private void SelectEnabledNode(int index, int increment)
		{
			while (!visibleNodes[index].Enabled)
			{
				index += increment;
				if (index < 0 || index == visibleNodes.Count)
				{
					return;
				}
			}
			SelectedNode = visibleNodes[index];
		}
		
		public FNTreeNode SelectedNode
		{
			get { return selectedNode; }
			set {
				// settingSelected ignores nested sets made from BeforeSelect or AfterSelect
				// handlers. Null is accepted and clears the selection after BeforeSelect allows
				// it.
				if (value != selectedNode && !settingSelected)
				{
					settingSelected = true;
					// A canceled BeforeSelect leaves both the field and the nodes' Selected flags
					// untouched.
					if (!FireBeforeSelect(value))
					{
						if (selectedNode != null)
						{
							selectedNode.Selected = false;
						}
						selectedNode = value;
						if (selectedNode != null)
						{
							selectedNode.Selected = true;
						}
						FireAfterSelect(selectedNode);
					}
					settingSelected = false;
				}
			}
		}
		
		public void ShowSelectedNode()
		{
			if (selectedNode != null)
			{
				// Every ancestor is expanded without events. The walk stops only at this tree's
				// root, so the node must be attached under it.
				for (FNTreeNode parent = selectedNode.Owner; parent != rootNode; parent = parent.Owner)
				{
					parent.Expanded = true;
				}
				ScrollTo(selectedNode);
				SetNeedsRefresh();
			}
		}
		
		/// <summary>
		/// The offset is moved the least needed to bring the node's frame into view on each axis.
		/// Example: view height 100, row height 32, offset 0, frame Y 96. Since 96 + 32 &gt; 100,
		/// the new Y offset is 96 - 100 + 32 = 28.
		/// </summary>
		public void ScrollTo(FNTreeNode node)
		{
			if (node != null)
			{
				Rectangle frame = GetNodeFrame(node);
				Point newOffset = ContentOffset;
				if (frame.X < newOffset.X)
				{
					newOffset.X = frame.X;
				}
				else if (frame.X > newOffset.X && frame.X + frame.Width > newOffset.X + VisibleContentSize.Width)
				{
					// A frame wider than the view is aligned on its left edge; otherwise its right
					// edge is aligned with the view's right edge.
					newOffset.X = (frame.Width > VisibleContentSize.Width ? frame.X : frame.X - VisibleContentSize.Width + frame.Width);
				}
				if (frame.Y < newOffset.Y)
				{
					newOffset.Y = frame.Y;
				}
				else if (frame.Y > newOffset.Y && frame.Y + DefaultHeight > newOffset.Y + VisibleContentSize.Height)
				{
					newOffset.Y = (DefaultHeight > VisibleContentSize.Height ? frame.Y : frame.Y - VisibleContentSize.Height + DefaultHeight);
				}
				ContentOffset = newOffset;
			}
		}
		
		#endregion
		
		
		#region Utility methods
		
		protected virtual FNTreeRow CreateRow()
		{
			// Subclasses may supply their own row type; new rows take the tree's current
			// IsCheckable.
			return new FNTreeRow(canvas, "treeRow") { IsCheckable = IsCheckable };
		}
		
		/// <summary>
		/// The frame is computed from the node tree, not from the last Refresh. At each level it
		/// adds the heights of earlier visible siblings plus one row for the ancestor. Example:
		/// top-level A has children a1 and a2, both collapsed. a2's Y is height(a1) 32, plus 0 for
		/// A, plus 32 for A's row, giving 64. Ancestors are not checked for being expanded.
		/// </summary>
		private Rectangle GetNodeFrame(FNTreeNode node)
		{
			int indent = DefaultCollapsedIcon.Width + DefaultSpacing;
			FNTreeNodeList siblings = node.Owner.Nodes;
			Rectangle frame = new Rectangle(0, GetNodeY(siblings, node), Width, DefaultHeight);
			while (node.Owner != rootNode)
			{
				frame.X += indent;
				frame.Width -= indent;
				node = node.Owner;
				siblings = node.Owner.Nodes;
				frame.Y += GetNodeY(siblings, node) + DefaultHeight;
			}
			return frame;
		}
		
		private int GetNodeY(FNTreeNodeList nodes, FNTreeNode node)
		{
			int y = 0;
			// If the node is not in the list, the heights of all visible siblings are summed.
			for (int i = 0; i < nodes.Count && nodes[i] != node; i++)
			{
				y += nodes[i].Visible ? GetNodeHeight(nodes[i]) : 0;
			}
			return y;
		}
		
		/// <summary>
		/// This is the node's own row plus the visible descendants of expanded nodes, the same
		/// height SetRowControls produces.
		/// </summary>
		private int GetNodeHeight(FNTreeNode node)
		{
			int height = DefaultHeight;
			if (node.Expanded)
			{
				foreach (FNTreeNode child in node.Nodes)
				{
					height += child.Visible ? GetNodeHeight(child) : 0;
				}
			}
			return height;
		}
		
		#endregion
		
		
		#region Notifications
		
		// returns true to cancel
		public bool FireBeforeExpand(FNTreeNode node)
		{
			// The node is the sender. All subscribers share one CancelEventArgs, so the value left
			// after the last handler runs decides. With no subscribers the result is false.
			bool cancel = false;
			if (BeforeExpand != null)
			{
				System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
				BeforeExpand(node, e);
				cancel = e.Cancel;
			}
			return cancel;
		}
		
		public void FireAfterExpand(FNTreeNode node)
		{
			if (AfterExpand != null)
			{
				AfterExpand(node, EventArgs.Empty);
			}
		}
		
		// returns true to cancel
		public bool FireBeforeCollapse(FNTreeNode node)
		{
			bool cancel = false;
			if (BeforeCollapse != null)
			{
				System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
				BeforeCollapse(node, e);
				cancel = e.Cancel;
			}
			return cancel;
		}
		
		public void FireAfterCollapse(FNTreeNode node)
		{
			if (AfterCollapse != null)
			{
				AfterCollapse(node, EventArgs.Empty);
			}
		}
		
		// returns true to cancel
		public bool FireBeforeSelect(FNTreeNode node)
		{
			bool cancel = false;
			if (BeforeSelect != null)
			{
				System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
				BeforeSelect(node, e);
				cancel = e.Cancel;
			}
			return cancel;
		}
		
		public void FireAfterSelect(FNTreeNode node)
		{
			if (AfterSelect != null)
			{
				AfterSelect(node, EventArgs.Empty);
			}
			// Runs even with no handlers attached, so rows pick up the new selection colors.
			SetNeedsRefresh();
		}
		
		#endregion
		
		
		#region Events
		
		/// <summary>
		/// All six events are raised with the FNTreeNode as sender, not the tree.
		/// </summary>
		public event System.ComponentModel.CancelEventHandler BeforeExpand;
		public event EventHandler AfterExpand;
		
		public event System.ComponentModel.CancelEventHandler BeforeCollapse;
		public event EventHandler AfterCollapse;
		
		public event System.ComponentModel.CancelEventHandler BeforeSelect;
		public event EventHandler AfterSelect;
		
		#endregion
		
		
		#region Event handlers
		
		internal void HandleExpandButtonTapped(object sender, EventArgs e)
		{
			FNTreeRow row = sender as FNTreeRow;
			if (row != null && row.Node != null)
			{
				FNTreeNode node = row.Node;
				bool doIt = false;
				if (node.Expanded)
				{
					// doIt receives the cancel result, so a true value skips the toggle.
					doIt = FireBeforeCollapse(node);
				}
				else
				{
					doIt = FireBeforeExpand(node);
				}
				if (!doIt)
				{
					node.Expanded = !node.Expanded;
					// Layout is redone before the After event, so handlers see the updated rows.
					Refresh(true);
					if (node.Expanded)
					{
						FireAfterExpand(node);
					}
					else
					{
						FireAfterCollapse(node);
					}
				}
			}
		}
		
		private void HandleCheckboxValueChanged(object sender, EventArgs e)
		{
			FNTreeRow row = sender as FNTreeRow;
			if (row != null && row.Node != null)
			{
				FNTreeNode node = row.Node;
				// FNTreeRow has already written the checkbox value into the node. It is copied to
				// all descendants, then each ancestor is checked only if all its children are.
				// Example: P has c1 checked and c2 unchecked; checking c2 makes P checked.
				SetDescendentsChecked(node, node.IsChecked);
				SetAncestorsChecked(node);
				Refresh(true);
			}
		}
		
		private void SetDescendentsChecked(FNTreeNode parent, bool isChecked)
		{
			parent.IsChecked = isChecked;
			foreach (FNTreeNode child in parent.Nodes)
			{
				SetDescendentsChecked(child, isChecked);
			}
		}
		
		private void SetAncestorsChecked(FNTreeNode node)
		{
			FNTreeNode parent = node.Owner;
			if (parent != null)
			{
				// Hidden children count too. The walk continues through the hidden root, whose
				// Owner is null.
				parent.IsChecked = parent.Nodes.TrueForAll(delegate(FNTreeNode n) {
					return n.IsChecked;
				});
				SetAncestorsChecked(parent);
			}
		}
		
		#endregion
		
		
		#region Variables
		
		/// <summary>
		/// This is the pool of row controls; Refresh uses them in index order from the top of the
		/// window.
		/// </summary>
		protected FNTreeRowList rows;
		
		protected FNTreeNode rootNode;
		protected FNTreeNode selectedNode;
		
		protected List<FNTreeNode> visibleNodes;
		
		protected bool fastRefresh;
		/// <summary>
		/// This is a re-entry guard for the SelectedNode setter.
		/// </summary>
		protected bool settingSelected;
		protected bool isCheckable;
		#endregion
	}
}
