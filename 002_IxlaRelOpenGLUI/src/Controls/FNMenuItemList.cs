/*
 * Keeps a list of menu items that raises ListChanged after each change made through its own
 * methods. A listener can rebuild its view from that single event instead of tracking each kind of
 * change. BringToFront and SendToBack reorder an item by removing it and inserting it again at the
 * last or first position.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
    public class FNMenuItemList : System.Collections.Generic.List<FNMenuItem>
    {
        public event System.EventHandler ListChanged;

        #region Overrides

        /// <summary>
        /// List&lt;T&gt; members are not virtual, so these methods hide them rather than override
        /// them. A call made through a List&lt;FNMenuItem&gt; or IList reference runs the base
        /// method and raises no ListChanged.
        /// </summary>
        public void Add(FNMenuItem control)
        {
            base.Add(control);
            FireListChanged();
        }

        public void AddRange(System.Collections.Generic.IEnumerable<FNMenuItem> collection)
        {
            base.AddRange(collection);
            FireListChanged();
        }

        public void Insert(int index, FNMenuItem control)
        {
            base.Insert(index, control);
            FireListChanged();
        }

        public void InsertRange(int index, System.Collections.Generic.IEnumerable<FNMenuItem> collection)
        {
            base.InsertRange(index, collection);
            FireListChanged();
        }

        public bool Remove(FNMenuItem control)
        {
            // The event fires only when an item was actually removed, so removing an item that is
            // not in the list is silent.
            bool result = base.Remove(control);
            if (result)
            {
                FireListChanged();
            }
            return result;
        }

        public void RemoveAt(int index)
        {
            base.RemoveAt(index);
            FireListChanged();
        }

        public void RemoveRange(int index, int count)
        {
            base.RemoveRange(index, count);
            FireListChanged();
        }

        public int RemoveAll(System.Predicate<FNMenuItem> match)
        {
            // RemoveAll returns the number of items removed; zero means nothing matched, and then
            // no event is raised.
            int result = base.RemoveAll(match);
            if (result > 0)
            {
                FireListChanged();
            }
            return result;
        }

        public void Clear()
        {
            // Clearing an empty list changes nothing and raises nothing.
            if (this.Count > 0)
            {
                base.Clear();
                FireListChanged();
            }
        }

        #endregion

        public virtual void BringToFront(FNMenuItem control)
        {
            int index = this.IndexOf(control);
            // Nothing happens when the item is absent (-1) or already last. For example, [a, b, c]
            // with b becomes [a, c, b].
            if (index != -1 && index != this.Count - 1)
            {
                this.Remove(control);
                this.Add(control);
                FireListChanged();
            }
        }

        public virtual void SendToBack(FNMenuItem control)
        {
            int index = this.IndexOf(control);
            // The test index > 0 skips both a missing item (-1) and one already at the front. For
            // example, [a, b, c] with c becomes [c, a, b].
            if (index > 0)
            {
                this.Remove(control);
                this.Insert(0, control);
                FireListChanged();
            }
        }

        private void FireListChanged()
        {
            ListChanged?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
