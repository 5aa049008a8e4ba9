using System;
using System.Collections.Generic;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
	//
	// Subclass of FNGroup for radio group controls.
	//

	public class FNRadioGroup : FNGroup
	{
		public FNRadioGroup(FNCanvas canvas, string name, string title = null, bool showLines = true)
			: base(canvas, name, title, showLines) { }

		public override void HandleKeyInput(FNKeyInput input)
		{
			// handle key up and down events, so they do the same thing as tapping on items

			if (input.Key == FNKeyCode.Up || input.Key == FNKeyCode.Down)
			{
				// get the checked item and the list of items

				int checkedIndex;
				FNItemList items;
				GetItems(out items, out checkedIndex);

				// handle the up or down key

				if (items.Count > 1)
				{
					if (input.Key == FNKeyCode.Down)
					{
						// select the next item in the list

						if (checkedIndex < items.Count - 1)
						{
							checkedIndex++;
						}
					}
					else
					{
						// select the previous item in the list

						if (checkedIndex > 0)
						{
							checkedIndex--;
						}
					}

					// with no item checked yet, start at the first one

					if (checkedIndex < 0)
					{
						checkedIndex = 0;
					}

					// update the checked item and give it focus

					CheckedItemIndex = checkedIndex;
					items[checkedIndex].HasFocus = true;

					// mark the input as handled

					input.Handled = true;
				}
			}

			// if the input hasn't been handled, call base

			if (!input.Handled)
			{
				base.HandleKeyInput(input);
			}
		}

		//
		// Need to listen for taps on items, in which case we need to turn off the checks in any other items.
		//

		public override void Add(FNControl control)
		{
			control.Tapped += HandleTapped;
			base.Add(control);
		}

		public override void Insert(int index, FNControl control)
		{
			control.Tapped += HandleTapped;
			base.Insert(index, control);
		}

		public override bool Remove(FNControl control)
		{
			control.Tapped -= HandleTapped;
			return base.Remove(control);
		}

		public override void RemoveAll()
		{
			foreach (FNControl control in itemArea.Controls)
			{
				control.Tapped -= HandleTapped;
			}
			base.RemoveAll();
		}

		//
		// Called when an item is tapped.
		//

		private void HandleTapped(object sender, EventArgs e)
		{
			// if the item tapped on isn't already checked, turn off the check in the other items and put in on this one

			FNItem item = sender as FNItem;
			if (item != null)
			{
				FNItemList items = GetItems();
				foreach (FNItem control in items)
				{
					control.AccessoryType = control == item ? FNAccessoryType.Check : FNAccessoryType.None;
				}
			}
		}

		//
		// Return the list of items in the group.
		//

		private void GetItems(out FNItemList items, out int checkedIndex)
		{
			// initialize the return values

			checkedIndex = -1;
			items = new FNItemList();

			// loop through all the group's controls and collect its items

			foreach (FNControl control in itemArea.Controls)
			{
				FNItem item = control as FNItem;
				if (item != null)
				{
					// check if the item has a check accessory

					if (item.AccessoryType == FNAccessoryType.Check)
					{
						checkedIndex = items.Count;
					}

					// add the item to the collection

					items.Add(item);
				}
			}
		}

		//
		// Return the list of items in the group.
		//

		private FNItemList GetItems()
		{
			int checkedIndex;
			FNItemList items;
			GetItems(out items, out checkedIndex);
			return items;
		}

		//
		// Get or set the checked item.  Returns null if no items are checked.
		//

		public FNItem CheckedItem
		{
			get
			{
				int checkedIndex;
				FNItemList items;
				GetItems(out items, out checkedIndex);
				return checkedIndex == -1 ? null : items[checkedIndex];
			}
			set
			{
				FNItemList items = GetItems();
				CheckedItemIndex = value == null ? -1 : items.IndexOf(value);
			}
		}

		//
		// Get or set the index of the item which is checked.
		// If the index is out of bounds, no item is checked.
		//

		public int CheckedItemIndex
		{
			get
			{
				// get the index of the item which is checked

				int checkedIndex;
				FNItemList items;
				GetItems(out items, out checkedIndex);
				return checkedIndex;
			}
			set
			{
				// get the list of items

				FNItemList items = GetItems();

				// if the given checked item index is out of bounds, no items should be checked

				int checkedIndex = value < 0 || value >= items.Count ? -1 : value;

				// loop through the items

				for (int index = 0; index < items.Count; index++)
				{
					// check or uncheck the item

					items[index].AccessoryType = index == checkedIndex ? FNAccessoryType.Check : FNAccessoryType.None;
				}
			}
		}
	}
}
