/*
 * A tree node holds text, three icons, state flags and an FNTreeNodeList whose entries point back
 * to it as Owner. An automation provider is created on construction. FNTree reads these flags
 * during layout and is the only caller of the internal Selected setter. Setting Expanded here
 * raises no events.
 */
using System;
using IxlaRel.OpenGL.UI.Automation;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNTreeNode
	{
		#region Constructors
		
		public FNTreeNode()
		{ 
			// Passing this makes every node added to Nodes get this node as Owner.
			nodes = new FNTreeNodeList(this);
			automationProvider = new FNTreeNodeAutoProv(this);
		}
		
		public FNTreeNode(string text, FNBitmap icon = null) : this()
		{
			Text = text;
			if (icon != null)
			{
				Icon = icon;
			}
		}
		
		#endregion
		
		
		#region Properties
		
		public virtual FNTreeNodeAutoProv AutomationProvider
		{
			get { return automationProvider; }
			set { automationProvider = value; }
		}
		
		public FNTreeNode Owner
		{
			get { return owner; }
			set { owner = value; }
		}
		
		public FNTreeNodeList Nodes { get { return nodes; } }
		
		public string Text
		{
			get { return text; }
			// Null text is stored as an empty string, so measuring and labels never see null.
			set { text = value ?? ""; }
		}
		
		public FNBitmap Icon
		{
			get { return icon; }
			// Selected and disabled icons that equal the old icon are reset to follow the new one;
			// distinct ones are kept. Example: after SetIcons(A), setting Icon to B makes all
			// three B.
			set { SetIcons(value, selectedIcon == icon ? null : selectedIcon, disabledIcon == icon ? null : disabledIcon); }
		}
		
		public FNBitmap SelectedIcon
		{
			get { return selectedIcon; }
			set { SetIcons(icon, value, disabledIcon); }
		}
		
		public FNBitmap DisabledIcon
		{
			get { return disabledIcon; }
			set { SetIcons(icon, selectedIcon, value); }
		}
		
		public void SetIcons(FNBitmap icon, FNBitmap selectedIcon = null, FNBitmap disabledIcon = null)
		{
			this.icon = icon ?? null;
			// A null selected or disabled icon falls back to the main icon.
			this.selectedIcon = selectedIcon ?? this.icon;
			this.disabledIcon = disabledIcon ?? this.icon;
		}
		
		public bool Expanded
		{
			get { return expanded; }
			set { expanded = value; }
		}
		
		public bool Collapsed
		{
			get { return !expanded; }
			// Collapsed is the inverse view of the same field.
			set { expanded = !value; }
		}
		
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}
		
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
		
		public bool Selected
		{
			get { return selected; }
			internal set { selected = value; }
		}
		
		public bool IsChecked
		{
			get { return isChecked; }
			set { isChecked = value; }
		}
		
		#endregion
		
		
		#region Utility methods
		
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

        /// <summary>
        /// The provider is released once; later calls find null and do nothing. Child nodes are not
        /// touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
		{
			if (automationProvider != null)
			{
				automationProvider.Dispose();
				automationProvider = null;
			}
		}
		
		#endregion
		
		
		#region Variables
		
		private FNTreeNode owner;
		private string text = "";
		private FNTreeNodeList nodes;
		private FNBitmap icon;
		private FNBitmap disabledIcon;
		private FNBitmap selectedIcon;
		/// <summary>
		/// New nodes start visible, enabled and collapsed.
		/// </summary>
		private bool visible = true;
		private bool enabled = true;
		private bool selected;
		private bool expanded;
		private bool isChecked;
		
		private FNTreeNodeAutoProv automationProvider;
		#endregion
	}
}
