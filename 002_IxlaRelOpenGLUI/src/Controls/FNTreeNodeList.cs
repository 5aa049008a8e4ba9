/*
 * A List of FNTreeNode that keeps each member's Owner set to the list's owner node on insert and
 * clears it on removal. The members hide List methods with new, so this upkeep happens only
 * through an FNTreeNodeList-typed reference. Calls through a List or IList reference go to the
 * base methods.
 */
using System;
using System.Collections.Generic;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNTreeNodeList : List<FNTreeNode>
	{
		#region Constructors
		
		public FNTreeNodeList(FNTreeNode owner)
		{
			this.owner = owner;
		}
		
		#endregion
		
		
		#region Properties
		
		public FNTreeNode Owner { get { return owner; } }
		
		#endregion
		
		
		#region Add/remove/clear methods
		
		public new void Add(FNTreeNode node)
		{
			// Null nodes are silently ignored.
			if (node != null)
			{
				base.Add(node);
				node.Owner = owner;
			}
		}
		
		public new void AddRange(IEnumerable<FNTreeNode> collection)
		{
			if (collection != null)
			{
				// Copying first enumerates the source once, so the nodes given an Owner are
				// exactly the ones added.
				collection = new List<FNTreeNode>(collection);
				foreach (FNTreeNode node in collection)
				{
					node.Owner = owner;
				}
				base.AddRange(collection);
			}
		}
		
		public new void Insert(int index, FNTreeNode node)
		{
			if (node != null)
			{
				base.Insert(index, node);
				node.Owner = owner;
			}
		}
		
		public new void InsertRange(int index, IEnumerable<FNTreeNode> collection)
		{
			if (collection != null)
			{
				collection = new List<FNTreeNode>(collection);
				foreach (FNTreeNode node in collection)
				{
					node.Owner = owner;
				}
				base.InsertRange(index, collection);
			}
		}
		
		public new bool Remove(FNTreeNode node)
		{
			bool removed = false;
			// Only nodes already in the list lose their Owner; otherwise false is returned.
			if (node != null && Contains(node))
			{
				node.Owner = null;
				removed = base.Remove(node);
			}
			return removed;
		}
		
		public new void RemoveAt(int index)
		{
			// An out-of-range index is ignored rather than thrown.
			if (index >= 0 && index < Count)
			{
				this[index].Owner = null;
				base.RemoveAt(index);
			}
		}
		
		public new void RemoveRange(int index, int count)
		{
			// Owners are cleared only for in-range entries; base.RemoveRange still validates the
			// range as List does.
			for (int i = 0, j = index; j < Count && i < count; j++, i++)
			{
				this[j].Owner = null;
			}
			base.RemoveRange(index, count);
		}
		
		public new int RemoveAll(Predicate<FNTreeNode> match)
		{
			// The predicate runs twice per node, here and in base.RemoveAll, so it must give the
			// same answer both times.
			foreach (FNTreeNode node in this)
			{
				if (match(node))
				{
					node.Owner = null;
				}
			}
			return base.RemoveAll(match);
		}
		
		public new void Clear()
		{
			if (this.Count > 0)
			{
				foreach (FNTreeNode node in this)
				{
					node.Owner = null;
				}
				base.Clear();
			}
		}
		
		#endregion
		
		
		#region Z-order manipulation
		
		public virtual void BringToFront(FNTreeNode node)
		{
			int index = IndexOf(node);
			// The node moves to the end of the list, which FNTree lays out last. Example: [A,B,C]
			// with A becomes [B,C,A]. The Remove then Add sets Owner back to the same node.
			if (index != -1 && index != Count - 1)
			{
				Remove(node);
				Add(node);
			}
		}
		
		public virtual void SendToBack(FNTreeNode node)
		{
			int index = IndexOf(node);
			// The node moves to index 0; a node already first or absent is left alone.
			if (index > 0)
			{
				Remove(node);
				Insert(0, node);
			}
		}
		
		#endregion
		
		
		#region Variables
		
		private FNTreeNode owner;
		#endregion
	}
}
