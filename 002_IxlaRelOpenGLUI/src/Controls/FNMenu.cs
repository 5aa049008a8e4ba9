using System;
using System.Drawing;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// Base class for menu bars and menu pop-up buttons.
    /// </summary>
    public class FNMenu : FNControl
    {
        public static int DefaultHeight = FNCanvas.Scale(32);
        public static int DefaultPadding = FNCanvas.Scale(14);

        // default colors
        // standard menu colors
		public static Color DefaultBarBackgroundColor = Color.FromArgb(167, 167, 167);
		public static Color DefaultPopupBackgroundColor = Color.FromArgb(223, 223, 223);
        public static Color DefaultSelectedBackgroundColor = Color.FromArgb(81, 140, 234);
        public static Color DefaultIconBackgroundColor = Color.FromArgb(236, 236, 236);
        public static Color DefaultOverlayColor = Color.Transparent;
        public static Color DefaultBarTextColor = Color.Black;
        public static Color DefaultPopupTextColor = Color.Black;
        public static Color DefaultPopupSelectedTextColor = Color.White;
        public static Color DefaultLineColor = Color.FromArgb(195, 195, 195);
        public static Color DefaultBorderColor = Color.FromArgb(167, 167, 167);

        protected const string SUBMENU_NAME = "submenu";

        protected FNMenuItemList items;
        protected FNMenuPopup subMenu;

        protected FNControlList itemsControlsList;	// control list in which to add and remove menu items

        protected EventHandler canvasResizedHandler;

        protected EventHandler itemTappedHandler;

        //================================================================================
        // Construction methods
        //================================================================================

        /// <summary>
        /// Initializes a new instance of a menu.
        /// Normally called by inheriting class constructors, never by client code.
        /// </summary>
        /// <param name="canvas">Canvas in which to display the menu.</param>
        /// <param name="backgroundColor">Background color of the menu.</param>
        /// <param name="items">Initial set of menu items.</param>
        public FNMenu(FNCanvas canvas, string name, Color backgroundColor, FNMenuItemList items = null) : base(canvas, name)
        {
            BackgroundColor = backgroundColor;
            this.items = items ?? new FNMenuItemList();
            this.items.ListChanged += HandleListChanged;

            canvasResizedHandler = new EventHandler(HandleCanvasSizeChanged);
            canvas.Resized += canvasResizedHandler;

            CleanupAutomationObjects();
            if (Canvas.AutomationEnabled)
            {
                automationProvider = new Automation.FNMenuAutoProv(this, System.Windows.Automation.ControlType.Menu, false);
            }
        }

        /// <summary>
        /// Release menu resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && canvasResizedHandler != null)
            {
                canvas.Resized -= canvasResizedHandler;
            }

            if (disposing && items != null)
            {
                items.ListChanged -= HandleListChanged;
            }

            items = null;
            subMenu = null;
            itemsControlsList = null;
            canvasResizedHandler = null;
            itemTappedHandler = null;

            base.Dispose(disposing);
        }

        //================================================================================
        // Public properties
        //================================================================================

        /// <summary>
        /// The set of menu items.
        /// </summary>
        public FNMenuItemList Items
        {
            get { return items; }
        }

        /// <summary>
        /// Get or set the selected item index.
        /// If there is no selected item, getter returns -1.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (items != null)
                {
                    for (int row = 0; row < items.Count; ++row)
                    {
                        if (items[row].Selected)
                        {
                            return row;
                        }
                    }
                }
                return -1;
            }
            set
            {
                if (value >= 0 && value < items.Count)
                {
                    for (int row = 0; row < items.Count; ++row)
                    {
                        items[row].Selected = (row == value);
                    }
                }
            }
        }

        /// <summary>
        /// The current pop-up menu (could be nested)
        /// </summary>
        public FNMenuPopup SubMenu
        {
            get { return subMenu; }
            set { subMenu = value; }
        }

        //================================================================================
        // Public methods
        //================================================================================

        /// <summary>
        /// Called when the canvas size changes.
        /// </summary>
        protected void HandleCanvasSizeChanged(object sender, EventArgs e)
        {
            SetNeedsRefresh();
        }

        /// <summary>
        /// Called when the menu item list changes.
        /// </summary>
        protected void HandleListChanged(object sender, EventArgs e)
        {
            // reset the screen

            RemoveItems();
            AddItems();
            SetNeedsRefresh();
        }

        /// <summary>
        /// Adds the current set of items to the control list.
        /// </summary>
        protected void AddItems()
        {
            if (itemsControlsList != null)
            {
                foreach (FNMenuItem item in items)
                {
                    itemsControlsList.Add(item);
                    item.Menu = this;
                    item.Tapped += itemTappedHandler;
                }
            }
        }

        /// <summary>
        /// Removes current set of items from the control list.
        /// </summary>
        public void RemoveItems()
        {
            if (itemsControlsList != null)
            {
                for (int row = itemsControlsList.Count - 1; row >= 0; --row)
                {
                    FNMenuItem item = itemsControlsList[row] as FNMenuItem;
                    if (item != null)
                    {
                        itemsControlsList.Remove(item);
                        item.Menu = null;
                        item.Tapped -= itemTappedHandler;
                    }
                }
            }
        }

        /// <summary>
        /// Removes any submenu popups that came after this menu.
        /// </summary>
        protected void RemoveSubMenus()
        {
            if (canvas != null)
            {
                int thisIndex = canvas.RootControl.Controls.IndexOf(this);
                if (thisIndex != -1)
                {
                    for (int index = canvas.RootControl.Controls.Count - 1; index >= thisIndex + 1; --index)
                    {
                        FNMenuPopup subMenu = canvas.RootControl.Controls[index] as FNMenuPopup;
                        if (subMenu != null)
                        {
                            canvas.RootControl.Controls.RemoveAt(index);
                            foreach (FNMenuItem item in subMenu.Items)
                            {
                                item.Selected = false;
                            }
                            subMenu.Dispose();
                            SetNeedsRefresh();
                        }
                    }
                }
            }
            subMenu = null;
        }

        /// <summary>
        /// Called when a item in a menu is hovered with the mouse.
        /// Default method does nothing, overriding methods perform appropriate actions.
        /// </summary>
        /// <param name="item">Menu item being hovered.</param>
        public virtual void ItemHovered(FNMenuItem item)
        {
        }
    }
}
