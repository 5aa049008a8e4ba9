/*
 * Keeps a parent's child controls in order, where index 0 is the back and the last item is the
 * front, and keeps each control's Parent link in step with membership. Adding or inserting sets
 * Parent to the owner when there is one, and removing sets Parent to null. Every change that
 * succeeds raises ListChanged. These members hide the List<FNControl> ones rather than overriding
 * them, so they run only when called through an FNControlList reference.
 */
using System;
using System.Collections.Generic;

namespace IxlaRel.OpenGL.UI.Controls
{
    public class FNControlList : List<FNControl>
    {
        /// <summary>
        /// When null, adding leaves Parent untouched, but removing still sets it to null.
        /// </summary>
        private FNControl						owner;

        public event EventHandler				ListChanged;

        public FNControlList(FNControl owner = null)
        {
            this.owner = owner;
        }

        #region Adding to the control list

        /// <summary>
        /// A null control is still added, with no Parent set, and ListChanged still fires.
        /// </summary>
        public void Add(FNControl control)
        {
            if (control != null && owner != null)
                control.Parent = owner;
            base.Add(control);
            FireListChanged();
        }

        /// <summary>
        /// Parents are set before the items enter the list, and a single ListChanged covers the
        /// whole range, even an empty one.
        /// </summary>
        public void AddRange(IEnumerable<FNControl> collection)
        {
            collection = new List<FNControl>(collection);
            if (owner != null)
            {
                foreach (FNControl control in collection)
                {
                    if (control != null)
                        control.Parent = owner;
                }
            }
            base.AddRange(collection);
            FireListChanged();
        }

        public void Insert(int index, FNControl control)
        {
            if (control != null && owner != null)
                control.Parent = owner;
            base.Insert(index, control);
            FireListChanged();
        }
      
        public void InsertRange(int index, IEnumerable<FNControl> collection)
        {
            collection = new List<FNControl>(collection);
            if (owner != null)
            {
                foreach (FNControl control in collection)
                {
                    if (control != null)
                        control.Parent = owner;
                }
            }
            base.InsertRange(index, collection);
            FireListChanged();
        }
      
        #endregion



        #region Removing from the control list

        /// <summary>
        /// Parent is cleared and the event raised only if the control was actually in the list.
        /// </summary>
        public bool Remove(FNControl control)
        {
            bool removed = base.Remove(control);
            if (removed)
            {
                if (control != null)
                    control.Parent = null;
                FireListChanged();
            }
            return removed;
        }

        /// <summary>
        /// For an out-of-range index the Parent reset is skipped and base.RemoveAt throws, so no
        /// event is raised.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index >= 0 && index < Count && this[index] != null)
                this[index].Parent = null;
            base.RemoveAt(index);
            FireListChanged();
        }

        public void RemoveRange(int index, int count)
        {
            // Bounded by both Count and count, so a range that runs past the end clears only the
            // existing items before base.RemoveRange throws.
            for (int ctrlIndex = 0, tmpIndex = index; tmpIndex < Count && ctrlIndex < count; tmpIndex++, ctrlIndex++)
                if (this[tmpIndex] != null)
                    this[tmpIndex].Parent = null;
            base.RemoveRange(index, count);
            FireListChanged();
        }

        /// <summary>
        /// match is called twice for each element, once here and once inside base.RemoveAll, so it
        /// must give the same answer both times.
        /// </summary>
        public int RemoveAll(Predicate<FNControl> match)
        {
            foreach (var control in this)
            {
                if (match(control) && control != null)
                    control.Parent = null;
            }
            var removed = base.RemoveAll(match);
            if (removed > 0)
                FireListChanged();
            return removed;
        }

        /// <summary>
        /// An empty list raises no event.
        /// </summary>
        public void Clear()
        {
            if (Count > 0)
            {
                foreach (var control in this)
                    if (control != null)
                        control.Parent = null;
                base.Clear();
                FireListChanged();
            }
        }

        #endregion

        /// <summary>
        /// Remove and Add each raise ListChanged, so a move raises three events in all.
        /// </summary>
        public virtual void BringToFront(FNControl control)
        {
            int index = IndexOf(control);
            if (index != -1 && index != Count - 1)
            {
                Remove(control);
                Add(control);
                FireListChanged();
            }
        }

        /// <summary>
        /// A control already at index 0, or not in the list, is left alone.
        /// </summary>
        public virtual void SendToBack(FNControl control)
        {
            int index = IndexOf(control);
            if (index > 0)
            {
                Remove(control);
                Insert(0, control);
                FireListChanged();
            }
        }

        private void FireListChanged()
        {
            ListChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
