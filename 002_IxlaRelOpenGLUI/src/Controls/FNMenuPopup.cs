/*
 * Shows a popup menu that lays out its items vertically in a scroll area inside a border of
 * DefaultBorderWidth. It is shown either modally at a point or next to a control on a chosen side
 * and direction. Submenus are further FNMenuPopup instances built from an item's children and
 * shown non-modally in the canvas root control, chained through SubMenu. Key and character input
 * always go to the deepest open submenu. Arrow keys, Enter, Escape and quick-access letters move
 * the selection, open submenus or tap items. Hovering an item that has children starts a timer
 * that opens its submenu if the item is still selected when the timer fires.
 */
using System;
using System.Linq;
using Drawing = System.Drawing;
using Windows = System.Windows.Forms;

namespace IxlaRel.OpenGL.UI.Controls
{
    public class FNMenuPopup : FNMenu
    {
        public FNMenuPopup(FNCanvas canvas, string name, FNMenuItemList items = null, bool isContextMenu = false)
        : base(canvas, name, FNMenu.DefaultBorderColor, items)
        {
            this.CanFocus = true;

            // When automation is on, the provider made by the base constructor is replaced.
            // Context menus get a context-menu provider, other popups a plain popup provider.
            if (Canvas.AutomationEnabled)
            {
                CleanupAutomationObjects();
                if (isContextMenu)
                {
                    automationProvider = new Automation.FNContextMenuPopupAutoProv(this);
                }
                else
                {
                    automationProvider = new Automation.FNMenuPopupAutoProv(this);
                }
            }

            scrollArea = new FNScrollArea(Canvas, "scrollArea");
            scrollArea.BackgroundColor = FNMenu.DefaultPopupBackgroundColor;
            // The popup handles the arrow keys itself in HandleKeyInput, so the scroll area is
            // told not to use them.
            scrollArea.HandleMovementKeys = false;
            Add(scrollArea);
            itemTappedHandler = new EventHandler(HandleItemTapped);
            // The scroll area's content controls are assigned here, before AddItems runs.
            itemsControlsList = scrollArea.ContentArea.Controls;

            AddItems();

            // HoverTimeout (0.5) is the delay before a hovered item's submenu opens.
            hoverTimer = new FNTimer(HoverTimeout, new EventHandler(HandleHoverTimer), false);
        }

        /// <summary>
        /// Builds a submenu for an item from the item's own Items. The chained constructor passes
        /// isContextMenu false, so when automation is on its provider is cleaned up again and a
        /// context-menu provider is used instead.
        /// </summary>
        public FNMenuPopup(FNCanvas canvas, string name, FNMenuItem item)
        : this(canvas, name, item.Items)
        {
            parentItem = item;

            if (Canvas.AutomationEnabled)
            {
                CleanupAutomationObjects();
                automationProvider = new Automation.FNContextMenuPopupAutoProv(this);
            }
        }

        #region Layout and drawing

        public override void Refresh(bool force = false)
        {
            // scrollArea is null until the constructor creates it, so layout is skipped before
            // that point.
            if ((needsRefresh || force) && scrollArea != null)
            {
                // Get the list size and frame
                Drawing.Point origin = (menuControl != null ? canvas.CanvasLocation(menuControl) : menuLocation);
                origin.X += offset.X;
                origin.Y += offset.Y;
                Drawing.Size size = GetListSize();
                Drawing.Rectangle listFrame = new Drawing.Rectangle(origin, size);
                // fullWidth is the content width before the two borders are added. Items and the
                // scroll content use it, while the frame is two border widths wider and higher.
                int fullWidth = listFrame.Width;
                listFrame.Width += DefaultBorderWidth * 2;
                listFrame.Height += DefaultBorderWidth * 2;

                // Adjust the list frame to avoid overlapping the list's parent control
                if (menuControl != null)
                {
                    // Move the frame beside the control first, then clip it to the canvas height.
                    // For example, with Y 500, height 200 and canvas height 600, the bottom is
                    // 700, so height becomes 100 and a scroll bar's width is added.
                    listFrame = AdjustFramePosition(listFrame);
                    if (listFrame.Bottom > ((Windows.Control)canvas).Height)
                    {
                        listFrame.Width += scrollArea.VerticalScrollBarWidth;
                        listFrame.Height -= listFrame.Bottom - ((Windows.Control)canvas).Height;
                        // For the Top side, and for Bottom when the menu does not extend right,
                        // the frame is right-aligned with the control. The added scroll-bar width
                        // is therefore taken from the left so the right edge stays put.
                        if (menuSide == FNMenuSide.Top || (menuSide == FNMenuSide.Bottom && menuDirection != FNMenuDirection.Right))
                        {
                            listFrame.X -= scrollArea.VerticalScrollBarWidth;
                        }
                    }
                }
                else
                {
                    if (listFrame.Bottom > canvas.ClientControl.Height)
                    {
                        // Vertical overflow at a point. If the menu fits above the point it flips
                        // upward: Y 500, height 200, client height 600 gives Y 300. Otherwise it
                        // is pinned to the bottom if it fits. Otherwise it fills the full height
                        // from 0 and gains room for a scroll bar.
                        if (listFrame.Y > listFrame.Height)
                        {
                            listFrame.Y -= listFrame.Height;
                        }
                        else if (listFrame.Height <= canvas.ClientControl.Height)
                        {
                            listFrame.Y = canvas.ClientControl.Height - listFrame.Height;
                        }
                        else
                        {
                            listFrame.Y = 0;
                            listFrame.Height = canvas.ClientControl.Height;
                            listFrame.Width += scrollArea.VerticalScrollBarWidth;
                        }
                    }
                    // The same three cases apply horizontally, without any scroll-bar width.
                    if (listFrame.Right > canvas.ClientControl.Width)
                    {
                        if (listFrame.X > listFrame.Width)
                        {
                            listFrame.X -= listFrame.Width;
                        }
                        else if (listFrame.Width <= canvas.ClientControl.Width)
                        {
                            listFrame.X = canvas.ClientControl.Width - listFrame.Width;
                        }
                        else
                        {
                            listFrame.X = 0;
                            listFrame.Width = canvas.ClientControl.Width;
                        }
                    }
                }

                // Refresh and position the items
                int y = 0;
                // Visible items are stacked from y = 0 at the full content width. Hidden items
                // take no space.
                foreach (FNMenuItem item in items)
                {
                    if (item.Visible)
                    {
                        item.ShowIcon = showIcons;
                        item.Width = fullWidth;
                        item.Refresh(force);
                        item.Location = new Drawing.Point(0, y);
                        y += item.Height;
                    }
                }

                // Set the frames
                Frame = listFrame;
                // The scroll area is inset by one border width on every side of the frame.
                scrollArea.Frame = new Drawing.Rectangle(DefaultBorderWidth, DefaultBorderWidth, listFrame.Width - DefaultBorderWidth * 2, listFrame.Height - DefaultBorderWidth * 2);
                // The content height is the sum of the item heights. When the frame was shortened
                // to fit, this is taller than the scroll area and the list scrolls.
                scrollArea.ContentSize = new Drawing.Size(fullWidth, y);
            }

            base.Refresh(force);
        }

        #endregion

        #region Disposing

        protected override void Dispose(bool disposing)
        {
            // Only a popup built for a parent item removes its items, which are that parent item's
            // Items. The timer is stopped and the references are cleared in every case.
            if (disposing && parentItem != null)
            {
                RemoveItems();
            }
            hoverTimer.Stop();
            menuControl = null;
            parentItem = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Input

        public override void HandleKeyInput(FNKeyInput input)
        {
            // Only unmodified keys are handled here; everything else goes to the base class.
            if (input.Modifiers == FNKeyModifiers.None)
            {
                FNMenuPopup lastSubMenu = this;
                // Follow the SubMenu chain to the deepest open submenu. Input belongs to that
                // menu, so a parent menu only forwards it.
                while (lastSubMenu.SubMenu != null)
                {
                    lastSubMenu = lastSubMenu.SubMenu;
                }
                if (lastSubMenu != this)
                {
                    lastSubMenu.HandleKeyInput(input);
                }
                else
                {
                    int index;
                    FNMenuPopup menu;
                    switch (input.Key)
                    {
                        case FNKeyCode.Down:
                            // Down and Up move the selection with wrap-around and scroll the new
                            // item into view. If there is nowhere to move, the key is still marked
                            // handled.
                            index = GetNextMenuItem(items, SelectedIndex);
                            if (index != -1)
                            {
                                scrollArea.ScrollTo(items[index]);
                            }
                            input.Handled = true;
                            break;
                        case FNKeyCode.Up:
                            index = GetPrevMenuItem(items, SelectedIndex);
                            if (index != -1)
                            {
                                scrollArea.ScrollTo(items[index]);
                            }
                            input.Handled = true;
                            break;
                        case FNKeyCode.Left:
                            // Left from a submenu closes it and returns focus to the parent popup.
                            // Under a menu bar it instead taps the previous bar item, which opens
                            // that item's popup, then selects the first usable entry of the popup.
                            if (parentItem != null)
                            {
                                if (parentItem.Menu is FNMenuPopup)
                                {
                                    FNMenuPopup parentMenu = parentItem.Menu as FNMenuPopup;
                                    parentMenu.RemoveSubMenus();
                                    parentMenu.HasFocus = true;
                                }
                                else
                                {
                                    FNMenuBar menuBar = parentItem.Menu as FNMenuBar;
                                    index = GetPrevMenuItem(menuBar.Items, menuBar.Items.IndexOf(parentItem));
                                    if (index != -1)
                                    {
                                        menuBar.Items[index].Tap();
                                        GetNextMenuItem(menuBar.SubMenu.Items, -1);
                                    }
                                }
                            }
                            input.Handled = true;
                            break;
                        case FNKeyCode.Right:
                            index = SelectedIndex;
                            // Right on an item with no children, or with no selection, climbs to
                            // the top-level popup and moves to the next menu-bar item. Right on an
                            // item with children opens its submenu with its first visible, enabled
                            // child preselected.
                            if (index == -1 || items[index].Items.Count == 0)
                            {
                                menu = this;
                                while (menu.parentItem != null && menu.parentItem.Menu is FNMenuPopup)
                                {
                                    menu = menu.parentItem.Menu as FNMenuPopup;
                                }
                                if (menu.parentItem != null)
                                {
                                    FNMenuBar menuBar = menu.parentItem.Menu as FNMenuBar;
                                    index = GetNextMenuItem(menuBar.Items, menuBar.SelectedIndex);
                                    if (index != -1)
                                    {
                                        menuBar.Items[index].Tap();
                                        GetNextMenuItem(menuBar.SubMenu.Items, -1);
                                    }
                                }
                            }
                            else
                            {
                                // The submenu is shown non-modally to the right of the item,
                                // growing down, and receives focus.
                                subMenu = new FNMenuPopup(canvas, SUBMENU_NAME, items[index]);
                                foreach (FNMenuItem item in items[index].Items)
                                {
                                    if (item.Visible && item.Enabled)
                                    {
                                        item.Selected = true;
                                        break;
                                    }
                                }
                                subMenu.Show(items[index], false, true, FNMenuSide.Right, FNMenuDirection.Down);
                            }
                            input.Handled = true;
                            break;
                        case FNKeyCode.Enter:
                            index = SelectedIndex;
                            if (index != -1)
                            {
                                // Enter on an item with no children clears the focus and then taps
                                // it. Enter on an item with children opens its submenu with the
                                // first usable entry selected.
                                if (items[index].Items.Count == 0)
                                {
                                    canvas.FocusControl = null;
                                    items[index].Tap();
                                }
                                else
                                {
                                    subMenu = new FNMenuPopup(canvas, SUBMENU_NAME, items[index]);
                                    GetNextMenuItem(subMenu.Items, -1);
                                    subMenu.Show(items[index], false, true, FNMenuSide.Right, FNMenuDirection.Down);
                                }
                            }
                            input.Handled = true;
                            break;
                        case FNKeyCode.Escape:
                            // Escape in a submenu closes only that level. Escape in the top menu
                            // records that the close came from the keyboard before hiding the
                            // modal, so HandleMenuDismissed refocuses the parent item instead of
                            // deselecting it.
                            if (parentItem != null && parentItem.Menu is FNMenuPopup)
                            {
                                FNMenuPopup parentMenu = parentItem.Menu as FNMenuPopup;
                                parentMenu.RemoveSubMenus();
                                parentMenu.HasFocus = true;
                            }
                            else
                            {
                                hideFromKeyboard = true;
                                canvas.HideModal(null);
                            }
                            input.Handled = true;
                            break;
                    }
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
                FNMenuPopup lastSubMenu = this;
                while (lastSubMenu.SubMenu != null)
                {
                    lastSubMenu = lastSubMenu.SubMenu;
                }
                if (lastSubMenu != this)
                {
                    lastSubMenu.HandleCharInput(input);
                }
                else
                {
                    // Only letters A to Z, after uppercasing, are quick-access keys. The first
                    // visible, enabled item whose QuickAccessChar matches is used.
                    char ch = Char.ToUpper(input.Chr);
                    if (ch >= 'A' && ch <= 'Z')
                    {
                        foreach (FNMenuItem item in items)
                        {
                            if (item.Visible && item.Enabled && item.QuickAccessChar == ch)
                            {
                                if (item.Items.Count == 0)
                                {
                                    canvas.FocusControl = null;
                                    item.Tap();
                                }
                                else
                                {
                                    // The previous selection is cleared explicitly here, because
                                    // this path does not go through GetNextMenuItem.
                                    int index = SelectedIndex;
                                    if (index != -1)
                                    {
                                        items[index].Selected = false;
                                    }

                                    item.Selected = true;
                                    subMenu = new FNMenuPopup(canvas, SUBMENU_NAME, item);
                                    GetNextMenuItem(subMenu.Items, -1);
                                    subMenu.Show(item, false, true, FNMenuSide.Right, FNMenuDirection.Down);
                                }
                                input.Handled = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (!input.Handled)
            {
                base.HandleCharInput(input);
            }
        }

        #endregion

        #region Layout and focusing

        public override void ItemHovered(FNMenuItem item)
        {
            // While a submenu is open, hovering switches it at once. Otherwise an item with
            // children waits for the hover timer.
            if (subMenu != null)
            {
                ShowSubMenu(item);
            }
            else if (item.Items.Count > 0)
            {
                hoverItem = item;
                hoverTimer.Start();
            }
        }

        private void HandleHoverTimer(object sender, EventArgs e)
        {
            int index = SelectedIndex;
            // Opens the submenu only if the hovered item is still the selected one when the timer
            // fires. Moving to another item in the meantime cancels the effect.
            if (index != -1 && items[index] == hoverItem)
            {
                ShowSubMenu(items[index]);
            }
        }

        /// <summary>
        /// Selects the next visible, enabled item after currIndex, wrapping round, and returns its
        /// index. For example, with 4 items, currIndex 3 and item 0 disabled, the search tries 0
        /// and then returns 1. It returns -1, leaving the current item selected, when no other item
        /// qualifies. A negative currIndex selects the first usable item.
        /// </summary>
        public int GetNextMenuItem(FNMenuItemList items, int currIndex)
        {
            if (currIndex >= 0)
            {
                for (int i = (currIndex + 1) % items.Count; i != currIndex; i = (i + 1) % items.Count)
                {
                    if (items[i].Enabled && items[i].Visible)
                    {
                        items[currIndex].Selected = false;
                        items[i].Selected = true;
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; ++i)
                {
                    if (items[i].Enabled && items[i].Visible)
                    {
                        items[i].Selected = true;
                        return i;
                    }
                }
            }
            return -1;
        }

        public int GetPrevMenuItem(FNMenuItemList items, int currIndex)
        {
            if (currIndex >= 0)
            {
                // Adding items.Count - 1 instead of subtracting 1 keeps the modulo non-negative.
                // For example, currIndex 0 with 4 items starts at 3.
                for (int i = (currIndex + items.Count - 1) % items.Count; i != currIndex; i = (i + items.Count - 1) % items.Count)
                {
                    if (items[i].Enabled && items[i].Visible)
                    {
                        items[currIndex].Selected = false;
                        items[i].Selected = true;
                        return i;
                    }
                }
            }
            else
            {
                // With no current selection, the last usable item is chosen.
                for (int i = items.Count - 1; i >= 0; --i)
                {
                    if (items[i].Enabled && items[i].Visible)
                    {
                        items[i].Selected = true;
                        return i;
                    }
                }
            }
            return -1;
        }

        #region Properties

        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                if (value != Visible)
                {
                    base.Visible = value;
                    // Hiding closes all submenus. When the container is set to dispose on close,
                    // the items are also removed.
                    if (!value)
                    {
                        RemoveSubMenus();
                        if (ContainerInfo.DisposeOnClose)
                        {
                            RemoveItems();
                        }
                    }
                }
            }
        }

        public void Show(Drawing.Point location)
        {
            // BeforeShow fires before layout, so changes made by its handlers are included in the
            // sizing.
            FireBeforeShow();
            menuLocation = location;
            // Clearing menuControl makes Refresh place the menu at menuLocation rather than next
            // to a control.
            menuControl = null;
            Refresh(true);
            canvas.ShowModal(this, FNMenu.DefaultOverlayColor, true, true, false, HandleMenuDismissed);
        }

        public void Show(FNControl relativeToControl, FNMenuSide side = FNMenuSide.Right, FNMenuDirection direction = FNMenuDirection.Down, bool overlayMenus = true)
        {
            Show(relativeToControl, true, overlayMenus, side, direction);
        }

        /// <summary>
        /// The modal form is used by the public Show methods. The non-modal form adds the menu to
        /// the canvas root control and focuses it, and is what submenus use.
        /// </summary>
        private void Show(FNControl relativeToControl, bool modal, bool overlayMenus = true, FNMenuSide side = FNMenuSide.Right, FNMenuDirection direction = FNMenuDirection.Down)
        {
            FireBeforeShow();
            menuControl = relativeToControl;
            menuSide = side;
            menuDirection = direction;
            Refresh(true);
            if (modal)
            {
                canvas.ShowModal(this, FNMenu.DefaultOverlayColor, overlayMenus, true, false, HandleMenuDismissed);
            }
            else
            {
                canvas.RootControl.Add(this);
                this.HasFocus = true;
            }
        }

        public FNMenuItem ParentItem
        {
            get { return parentItem; }
            set { parentItem = value; }
        }

        public bool ShowIcons
        {
            get { return showIcons; }
            set
            {
                if (value != showIcons)
                {
                    showIcons = value;
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Offset is added to the origin in Refresh, and changing it schedules a new layout.
        /// </summary>
        public Drawing.Point Offset
        {
            get { return offset; }
            set
            {
                if (value != offset)
                {
                    offset = value;
                    SetNeedsRefresh();
                }
            }
        }

        #endregion

        #region Events

        public event EventHandler BeforeShow;

        #endregion

        #region Event handling

        protected void HandleMenuDismissed(object sender, EventArgs e)
        {
            // Runs when a modal popup is dismissed. For a submenu, the parent item is refocused if
            // Escape closed it and deselected otherwise, and its menu's SubMenu link is cleared.
            // The keyboard flag is then reset for the next dismissal.
            FNMenuPopup menu = sender as FNMenuPopup;
            if (menu.ParentItem != null)
            {
                if (hideFromKeyboard)
                {
                    menu.ParentItem.HasFocus = true;
                }
                else
                {
                    menu.ParentItem.Selected = false;
                }
                menu.ParentItem.Menu.SubMenu = null;
            }
            hideFromKeyboard = false;
        }

        private void HandleItemTapped(object sender, EventArgs e)
        {
            FNMenuItem item = sender as FNMenuItem;
            // Tapping an item with children opens its submenu. Tapping an item with no children
            // climbs to the root popup, closes every submenu and hides that root's modal.
            if (item.Items.Count > 0)
            {
                ShowSubMenu(item);
            }
            else
            {
                if (canvas != null)
                {
                    FNCanvas c = canvas;
                    FNMenuPopup menu = this;
                    while (menu.parentItem != null && menu.parentItem.Menu is FNMenuPopup)
                    {
                        menu = menu.parentItem.Menu as FNMenuPopup;
                    }
                    menu.RemoveSubMenus();
                    c.HideModal(menu);
                }
                subMenu = null;
            }
        }

        private Drawing.Size GetListSize()
        {
            // Measures the widest title and widest shortcut among the visible items, and adds a
            // chevron column if any such item shows a chevron and has children. For example, if
            // the widest title is 60, DefaultSpacing 2, the icon 16 wide and the title spacing 10,
            // with no shortcut or chevron: titleWidth 68, shortcutX 96, width 96.
            int titleWidth = 0;
            int shortcutWidth = 0;
            bool showChevron = false;
            foreach (FNMenuItem item in items)
            {
                if (item.Visible)
                {
                    Drawing.Size s = item.TitleLabel.Font.StringSize(item.Title);
                    if (s.Width > titleWidth)
                    {
                        titleWidth = s.Width;
                    }
                    if (item.Shortcut.Exists)
                    {
                        s = item.TitleLabel.Font.StringSize(item.Shortcut.ToString());
                        if (s.Width > shortcutWidth)
                        {
                            shortcutWidth = s.Width;
                        }
                    }
                    showChevron |= (item.ShowChevron && item.Items.Count > 0);
                }
            }

            titleWidth += FNMenuItem.DefaultSpacing * 4;
            int shortcutX = (showIcons ? FNMenuItem.DefaultIconWidth : 0) + titleWidth + FNMenuItem.DefaultTitleSpacing + FNMenuItem.DefaultSpacing;
            int width = shortcutX + (shortcutWidth > 0 ? shortcutWidth + FNMenuItem.DefaultSpacing * 4 : 0) + (showChevron ? FNMenuItem.DefaultIconWidth + FNMenuItem.DefaultSpacing * 2 : 0);

            int height = 0;
            // Width and ShortcutX are assigned to every visible item before its height is read and
            // summed.
            foreach (FNMenuItem item in items)
            {
                if (item.Visible)
                {
                    item.Width = width;
                    item.ShortcutX = shortcutX;
                    height += item.Height;
                }
            }

            return new Drawing.Size(width, height);
        }

        /// <summary>
        /// The frame's origin is still the control's top-left corner when this runs. Top and Bottom
        /// place the menu above or below the control and right-align it unless the direction is
        /// Right. For example, a 150-wide menu on a 100-wide control moves 50 to the left. Left and
        /// Right place it beside the control and bottom-align it unless the direction is Down.
        /// </summary>
        private Drawing.Rectangle AdjustFramePosition(Drawing.Rectangle frame)
        {
            switch (menuSide)
            {
                case FNMenuSide.Top:
                    if (menuDirection != FNMenuDirection.Right)
                    {
                        frame.X -= frame.Width - menuControl.Width;
                    }
                    frame.Y -= frame.Height;
                    break;
                case FNMenuSide.Bottom:
                    if (menuDirection != FNMenuDirection.Right)
                    {
                        frame.X -= frame.Width - menuControl.Width;
                    }
                    frame.Y += menuControl.Height;
                    break;
                case FNMenuSide.Left:
                    frame.X -= frame.Width;
                    if (menuDirection != FNMenuDirection.Down)
                    {
                        frame.Y -= frame.Height - menuControl.Height;
                    }
                    break;
                case FNMenuSide.Right:
                    frame.X += menuControl.Width;
                    if (menuDirection != FNMenuDirection.Down)
                    {
                        frame.Y -= frame.Height - menuControl.Height;
                    }
                    break;
            }
            return frame;
        }

        private void ShowSubMenu(FNMenuItem item)
        {
            if (items != null)
            {
                foreach (FNMenuItem it in items)
                {
                    // Only the target item stays selected. All others are deselected before any
                    // submenu change.
                    it.Selected = (it == item);
                }
            }
            RemoveSubMenus();
            if (item.Items.Count > 0)
            {
                // Existing submenus are removed first. A new submenu is built unless the current
                // one already belongs to this item. An item with no children clears the link.
                if (subMenu == null || subMenu.parentItem != item)
                {
                    subMenu = new FNMenuPopup(canvas, SUBMENU_NAME, item);
                    subMenu.Show(item, false, true, FNMenuSide.Right, FNMenuDirection.Down);
                }
            }
            else
            {
                subMenu = null;
            }
        }

        private void FireBeforeShow()
        {
            BeforeShow?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #endregion

        #region Instance variables

        protected FNScrollArea scrollArea;
        protected FNMenuItem parentItem;

        protected bool showIcons = true;
        protected Drawing.Point menuLocation;
        protected FNControl menuControl;
        protected FNMenuSide menuSide;
        protected FNMenuDirection menuDirection;
        /// <summary>
        /// Set by Escape in the top menu and read and reset by HandleMenuDismissed.
        /// </summary>
        protected bool hideFromKeyboard;
        protected Drawing.Point offset = Drawing.Point.Empty;

        protected FNMenuItem hoverItem;
        /// <summary>
        /// Started by ItemHovered and stopped on Dispose.
        /// </summary>
        protected FNTimer hoverTimer;

        #endregion

        #region Class constants and variables

        /// <summary>
        /// Border thickness: one unit passed through FNCanvas.Scale. It is added on each side of
        /// the list frame.
        /// </summary>
        public static int DefaultBorderWidth = FNCanvas.Scale(1);
        private const double HoverTimeout = 0.5;

        #endregion
    }
}
