using System;
using System.Drawing;
using System.Windows.Forms;
using IxlaRel.OpenGL.Res;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// Canvas menu bar, normally placed at the top of the canvas.
    /// </summary>
    public class FNMenuBar : FNMenu
    {
        // default values for assets
        public static FNBitmap DefaultIcon = FNRes.Icon.UpDown;
        public static FNBitmap DefaultMinimizeButton = FNRes.Icon.Minus;
        public static FNBitmap DefaultMinimizeButtonDisabled = FNRes.Icon.MinusDisabled;
        public static FNBitmap DefaultMaximizeButton = FNRes.Icon.Plus;
        public static FNBitmap DefaultMaximizeButtonDisabled = FNRes.Icon.PlusDisabled;
        public static FNBitmap DefaultRestoreButton = FNRes.Icon.Minus;
        public static FNBitmap DefaultRestoreButtonDisabled = FNRes.Icon.MinusDisabled;
        public static FNBitmap DefaultFullScreenButton = FNRes.Icon.Plus;
        public static FNBitmap DefaultFullScreenButtonDisabled = FNRes.Icon.PlusDisabled;
        public static FNBitmap DefaultNotFullScreenButton = FNRes.Icon.Plus;
        public static FNBitmap DefaultNotFullScreenButtonDisabled = FNRes.Icon.PlusDisabled;
        public static FNBitmap DefaultCloseButton = FNRes.Icon.X;
        public static FNBitmap DefaultCloseButtonDisabled = FNRes.Icon.XDisabled;

        // default values
        public static int DefaultSpacing = FNCanvas.Scale(5);

        private FNImage iconImage;
        private FNLabel titleLabel;
        private FNLabel messageLabel;
        private FNButton minimizeButton;
        private FNButton maximizeButton;
        private FNButton fullScreenButton;
        private FNButton closeButton;

        private bool showMenu = true;
        private FNControlList rightControls = new FNControlList(null);

        /// <summary>
        /// Event that indicates the caption part of the menu bar was clicked.
        /// </summary>
        public event EventHandler CaptionClicked;

        /// <summary>
        /// Event that indicates the caption part of the menu bar was double clicked.
        /// </summary>
        public event EventHandler CaptionDoubleClicked;

        /// <summary>
        /// Initializes a new instance of a menu bar.
        /// </summary>
        /// <param name="canvas">Canvas in which to display the menu.</param>
        /// <param name="items">Initial set of menu items.</param>
        public FNMenuBar(FNCanvas canvas, string name, string title, 
            EventHandler handleMinimize = null, EventHandler handleMaximize = null, EventHandler handleFullScreen = null, EventHandler handleClose = null,
            FNMenuItemList items = null) : base(canvas, name, DefaultBarBackgroundColor, items)
        {
            // create the main icon
            iconImage = new FNImage(canvas, "iconImage", DefaultIcon);
            Add(iconImage);

            // create the title
            titleLabel = FNUtils.CreateLabel(canvas, "titleLabel", title, false);
            titleLabel.TextColor = DefaultBarTextColor;
            Add(titleLabel);

            // create the message
            messageLabel = FNUtils.CreateLabel(canvas, "messageLabel", FNTextAutoSize.None, false);
            messageLabel.TextColor = DefaultBarTextColor;
            messageLabel.Alignment = FNTextAlignment.MiddleRight;
            messageLabel.Wrap = FNWrapType.Word;
            Add(messageLabel);

            // create the minimize button
            minimizeButton = FNUtils.CreateSmallIconButton(canvas, "minimizeButton", DefaultMinimizeButton, DefaultMinimizeButtonDisabled, handleMinimize);
            Add(minimizeButton);

            // create the maximize button
            maximizeButton = FNUtils.CreateSmallIconButton(canvas, "maximizeButton", DefaultMaximizeButton, DefaultMaximizeButtonDisabled, handleMaximize);
            Add(maximizeButton);

            // create the full screen button
            fullScreenButton = FNUtils.CreateSmallIconButton(canvas, "fullScreenButton", DefaultFullScreenButton, DefaultFullScreenButtonDisabled, handleFullScreen);
            Add(fullScreenButton);

            // create the close button
            closeButton = FNUtils.CreateSmallIconButton(canvas, "closeButton", DefaultCloseButton, DefaultCloseButtonDisabled, handleClose);
            Add(closeButton);

            // add the menu items
            itemTappedHandler = HandleItemTapped;
            itemsControlsList = Controls;
            AddItems();

            // set item colors
            this.items.ListChanged += UpdateItemColors;
            UpdateItemColors(this, EventArgs.Empty);

            // update the controls on the right side whenever their list changes
            rightControls.ListChanged += UpdateRightControls;

            // height is fixed
            Height = DefaultHeight;

            CleanupAutomationObjects();
            if (Canvas.AutomationEnabled)
            {
                automationProvider = new Automation.FNMenuBarAutoProv(this);
            }
        }

        /// <summary>
        /// Sets member variables as a result of canvas being refreshed.
        /// </summary>
        /// <param name="force">True if refresh is forced by something, false if refresh is naturally part of the draw process.</param>
        public override void Refresh(bool force = false)
        {
            if (needsRefresh || force)
            {
                if (itemTappedHandler != null)
                {
                    int x = DefaultSpacing;

                    iconImage.Location = new Point(x, (Height - iconImage.Height) / 2);
                    x += iconImage.Width;

                    titleLabel.Visible = !string.IsNullOrEmpty(titleLabel.Text);
                    if (titleLabel.Visible)
                    {
                        x += DefaultSpacing;
                        titleLabel.Location = new Point(x, (Height - titleLabel.Height) / 2);
                        x += titleLabel.Width;
                    }

                    if (showMenu)
                    {
                        x += DefaultPadding;
                        foreach (FNMenuItem item in items)
                        {
                            if (item.Visible)
                            {
                                item.ShowIcon = false;
                                item.ShowChevron = false;
                                item.Width = item.TitleLabel.Font.StringSize(item.Title).Width + DefaultPadding;
                                item.Location = new Point(x, (Height - item.Height) / 2);
                                x += item.Width;
                            }
                        }
                    }

                    int itemsWidth = x + DefaultPadding;

                    x = Width - closeButton.Width;
                    closeButton.Location = new Point(x, (Height - closeButton.Height) / 2);

                    x -= fullScreenButton.Width;
                    fullScreenButton.Location = new Point(x, (Height - fullScreenButton.Height) / 2);

                    x -= maximizeButton.Width;
                    maximizeButton.Location = new Point(x, (Height - maximizeButton.Height) / 2);

                    x -= minimizeButton.Width;
                    minimizeButton.Location = new Point(x, (Height - minimizeButton.Height) / 2);

                    foreach (FNControl ctrl in rightControls)
                    {
                        if (ctrl.Visible)
                        {
                            x -= ctrl.Width + DefaultPadding;
                            ctrl.Location = new Point(x, (Height - ctrl.Height) / 2);
                        }
                    }

                    messageLabel.Frame = new Rectangle(itemsWidth, 0, x - itemsWidth - DefaultPadding, Height);
                    messageLabel.Refresh(force);

                    base.Refresh(force);
                }
            }
        }

        /// <summary>
        /// Release menu bar resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && canvasResizedHandler != null)
            {
                canvas.Resized -= canvasResizedHandler;
            }

            if (disposing && items != null)
            {
                items.ListChanged -= UpdateItemColors;
                items.ListChanged -= HandleListChanged;
            }

            items = null;
            canvasResizedHandler = null;
            itemTappedHandler = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles an input event.
        /// </summary>
        public override void HandleMouseInput(FNMouseInput input)
        {
            base.HandleMouseInput(input);
            if (input.Button == FNMouseButton.Left && input.Action == FNInputAction.Down)
            {
                if (subMenu != null)
                {
                    subMenu.RemoveItems();
                    canvas.HideModal(subMenu);
                    subMenu = null;
                }
                if (input.Clicks > 1)
                {
                    if (CaptionDoubleClicked != null)
                    {
                        CaptionDoubleClicked(this, EventArgs.Empty);
                    }
                }
                else 
                {
                    if (CaptionClicked != null)
                    {
                        CaptionClicked(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a keyboard event.
        /// </summary>
        public override void HandleKeyInput(FNKeyInput input)
        {
            if (input.Modifiers == 0)
            {
                switch (input.Key)
                {
                    case FNKeyCode.Up:
                        break;
                    case FNKeyCode.Left:
                        if (items.Count > 1)
                        {
                            SelectedIndex = (SelectedIndex + items.Count - 1) % items.Count;
                        }
                        input.Handled = true;
                        break;
                    case FNKeyCode.Right:
                        if (items.Count > 1)
                        {
                            SelectedIndex = (SelectedIndex + 1) % items.Count;
                        }
                        input.Handled = true;
                        break;
                    case FNKeyCode.Down:
                    case FNKeyCode.Enter:
                        int index = SelectedIndex;
                        if (index != -1)
                        {
                            ShowSubMenu(items[index], true);
                        }
                        input.Handled = true;
                        break;
                    case FNKeyCode.Escape:
                        canvas.FocusControl = null;
                        foreach (FNMenuItem item in items)
                        {
                            item.Selected = false;
                        }
                        input.Handled = true;
                        break;
                }
            }
            if (!input.Handled)
            {
                base.HandleKeyInput(input);
            }
        }

        /// <summary>
        /// Called when a item in a menu is hovered with the mouse.
        /// </summary>
        /// <param name="item">Menu item being hovered.</param>
        public override void ItemHovered(FNMenuItem item)
        {
            if (subMenu != null)
            {
                ShowSubMenu(item);
            }
        }

        /// <summary>
        /// Sets the text color of the menu items.
        /// </summary>
        protected void UpdateItemColors(object sender, EventArgs e)
        {
            foreach (FNMenuItem item in items)
            {
                item.TextColor = DefaultBarTextColor;
            }
        }

        /// <summary>
        /// Updates the controls.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void UpdateRightControls(object sender, EventArgs e)
        {
            for (int index = controls.Count - 1; index >= 0; --index)
            {
                bool ok = controls[index] == iconImage
                    || controls[index] == titleLabel
                    || controls[index] == minimizeButton
                    || controls[index] == maximizeButton
                    || controls[index] == fullScreenButton
                    || controls[index] == closeButton
                    || controls[index] == messageLabel;
                if (!ok && !(controls[index] is FNMenuItem))
                {
                    controls.RemoveAt(index);
                }
            }
            foreach (FNControl ctrl in rightControls)
            {
                controls.Add(ctrl);
            }
            SetNeedsRefresh();
        }

        /// <summary>
        /// Called when a menu item is tapped with the left mouse button.
        /// </summary>
        private void HandleItemTapped(object sender, EventArgs e)
        {
            if (canvas.Animating) return;

            FNMenuItem item = sender as FNMenuItem;

            if (subMenu != null && subMenu.ParentItem == item)
            {
                subMenu.RemoveItems();
                canvas.HideModal(subMenu);
                subMenu = null;
            }
            else
            {
                ShowSubMenu(item);
            }
        }

        /// <summary>
        /// Shows a pop-up menu for the selected item.
        /// </summary>
        /// <param name="item">Item for which to show a pop-up menu.</param>
        private void ShowSubMenu(FNMenuItem item)
        {
            if (item.Items.Count > 0)
            {
                ShowSubMenu(item, false);
            }
            else
            {
                if (canvas != null && subMenu != null)
                {
                    subMenu.RemoveItems();
                    canvas.HideModal(subMenu);
                }
                subMenu = null;
            }
        }

        /// <summary>
        /// Shows a pop-up menu for the selected item.
        /// </summary>
        /// <param name="item">Item for which to show a pop-up menu.</param>
        /// <param name="selectFirstItem">True to select the first item in the sub-menu.</param>
        private void ShowSubMenu(FNMenuItem item, bool selectFirstItem)
        {
            // select the new item
            item.Selected = true;

            // unselect all the other items
            foreach (FNMenuItem barItem in items)
            {
                barItem.Selected = (barItem == item);
            }
            bool showIcons = false;
            foreach (FNMenuItem subItem in item.Items)
            {
                if (subItem.Visible)
                {
                    subItem.Selected = (subItem == item);
                    showIcons |= subItem.ShowIcon;
                }
            }

            // if a new submenu is not already being shown, get rid of the old one and show the new one
            if (subMenu == null || subMenu.ParentItem != item)
            {
                if (subMenu != null)
                {
                    canvas.HideModal(subMenu);
                }
                subMenu = new FNMenuPopup(canvas, SUBMENU_NAME, item);
                subMenu.ShowIcons = showIcons;
                subMenu.Show(item, FNMenuSide.Bottom, FNMenuDirection.Right, false);

                if (selectFirstItem)
                {
                    foreach (FNMenuItem subItem in item.Items)
                    {
                        if (subItem.Visible && subItem.Enabled)
                        {
                            subItem.Selected = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get or set show menu flag.
        /// </summary>
        public bool ShowMenu
        {
            get
            {
                return showMenu;
            }
            set
            {
                if (value != showMenu)
                {
                    if (showMenu)
                    {
                        RemoveItems();
                    }
                    showMenu = value;
                    if (showMenu)
                    {
                        AddItems();

                        // make sure the items are enabled
                        foreach (FNMenuItem item in items)
                        {
                            item.Enabled = true;
                        }
                    }
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Get or set the title in the menu bar.
        /// </summary>
        public string Title
        {
            get
            {
                return titleLabel.Text;
            }
            set
            {
                titleLabel.Text = value;
                SetNeedsRefresh();
            }
        }

        /// <summary>
        /// Get or set the message in the menu bar.
        /// </summary>
        public string Message
        {
            get
            {
                return messageLabel.Text;
            }
            set
            {
                if (value != messageLabel.Text)
                {
                    messageLabel.Text = value;
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Get the message label.
        /// </summary>
        public FNLabel MessageLabel
        {
            get
            {
                return messageLabel;
            }
        }

        /// <summary>
        /// Get the list of controls on the right side.
        /// </summary>
        public FNControlList RightControls
        {
            get
            {
                return rightControls;
            }
        }

        /// <summary>
        /// Get the maximize button.
        /// </summary>
        public FNButton MaximizeButton
        {
            get
            {
                return maximizeButton;
            }
        }

        /// <summary>
        /// Get the full screen button.
        /// </summary>
        public FNButton FullScreenButton
        {
            get
            {
                return fullScreenButton;
            }
        }

        /// <summary>
        /// Close up any open submenus.
        /// </summary>
        public void Close()
        {
            if (subMenu != null)
            {
                canvas.HideModal(subMenu);
                canvas.FocusControl = null;
            }
        }
    }
}
