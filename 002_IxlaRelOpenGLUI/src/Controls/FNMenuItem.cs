using System;
using System.Drawing;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
    /// <summary>
    /// Menu item.
    /// </summary>
    public class FNMenuItem : FNControl
    {
        // positioning values
        public static int DefaultSpacing = FNCanvas.Scale(5);
        public static int DefaultIconWidth = FNCanvas.Scale(32);
        public static int DefaultTitleSpacing = FNCanvas.Scale(8);
        public static int DefaultLineWidth = FNCanvas.Scale(1);
        public static int DefaultLinePadding = FNCanvas.Scale(3);
        public static FNBitmap DefaultChevron = FNRes.Icon.Chevron;
        public static FNBitmap DefaultChevronDisabled = FNRes.Icon.ChevronDisabled;
        public static FNBitmap DefaultCheckedImage = FNRes.Image.MenuCheck;
        public static FNBitmap DefaultCheckedDisabledImage = FNRes.Image.MenuCheckDisabled;

        /// <summary>
        /// Controls associated with the menu item.
        /// </summary>
        protected FNImage iconImage;
        protected FNImage chevronImage;
        protected FNImage checkImage;
        protected FNMenuLabel titleLabel;
        protected FNLabel shortcutLabel;

        /// <summary>
        /// The images for the icons.
        /// </summary>
        protected FNBitmap normalIcon;
        protected FNBitmap disabledIcon;

        /// <summary>
        /// Rectangles drawn by the icon.
        /// </summary>
        protected FNRectangle lineRect;
        protected FNRectangle iconRect;

        /// <summary>
        /// Displays the item highlighted (typically in blue)?
        /// </summary>
        protected bool selected;

        /// <summary>
        /// Icon displayed to the left of the item?
        /// </summary>
        protected bool check;
        
        /// <summary>
        /// True to show the icon at the left of the item.
        /// </summary>
        protected bool showIcon = true;

        /// <summary>
        /// True to show the chevron at the right of the item.
        /// </summary>
        protected bool showChevron = true;

        /// <summary>
        /// Menu to which the item belongs
        /// </summary>
        protected FNMenu menu;

        /// <summary>
        /// The keyboard shortcut associated with the item.
        /// </summary>
        protected FNMenuShortcut shortcut = FNMenuShortcut.Empty;

        /// <summary>
        /// List of menu items in the menu attached to this item.
        /// </summary>
        protected FNMenuItemList items = new FNMenuItemList();

        /// <summary>
        /// Initializes a new instance of a menu item.
        /// </summary>
        /// <param name="canvas">Canvas on which to draw the menu item.</param>
        /// <param name="icon">Icon to display to the left of the menu item, null for no icon.</param>
        /// <param name="title">The menu item title.</param>
        /// <param name="tappedHandler">Handler to invoke when the item is tapped.</param>
        /// <param name="shortcut">Keyboard shortcut for the menu item.</param>
        /// <param name="showLine">True to draw a line under the menu item, false if not.</param>
        public FNMenuItem(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, string title, EventHandler tappedHandler, FNMenuShortcut shortcut = null, bool showLine = false) : base(canvas, name)
        {
            CleanupAutomationObjects();
            if (Canvas.AutomationEnabled)
            {
                automationProvider = new Automation.FNMenuItemAutoProv(this);
            }
            CanFocus = true;
            Height = FNMenu.DefaultHeight;

            iconRect = new FNRectangle(0, FNMenu.DefaultIconBackgroundColor);

            iconImage = new FNImage(canvas, "iconImage");
            Add(iconImage);

            titleLabel = new FNMenuLabel(canvas, "titleLabel", title);
            Add(titleLabel);

            shortcutLabel = FNUtils.CreateLabel(canvas, "shortcutLabel", FNTextAutoSize.WidthHeight, false);
            shortcutLabel.TextColor = FNMenu.DefaultPopupTextColor;
            Add(shortcutLabel);

            chevronImage = new FNImage(canvas, "chevronImage", DefaultChevron);
            chevronImage.Visible = false;
            Add(chevronImage);

            items.ListChanged += HandleListChanged;

            SetIcons(icon, iconDisabled);
            Shortcut = shortcut;
            ShowLine = showLine;

            if (tappedHandler != null)
            {
                Tapped += tappedHandler;
            }
        }

        public FNMenuItem(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, string title, FNMenuShortcut shortcut = null, bool showLine = false) : this(canvas, name, icon, iconDisabled, title, (EventHandler)null, shortcut, showLine)
        {
            SetIcons(icon, iconDisabled);
            Title = title;
            Shortcut = shortcut;
            ShowLine = showLine;
        }

        public FNMenuItem(FNCanvas canvas, string name, FNBitmap icon, FNBitmap iconDisabled, string title, EventHandler tappedHandler) : this(canvas, name, icon, iconDisabled, title, tappedHandler, null, false)
        {
        }

        public FNMenuItem(FNCanvas canvas, string name, string title, FNMenuShortcut shortcut = null, bool showLine = false) : this(canvas, name, null, null, title, (EventHandler)null, shortcut, showLine)
        {
        }

        public FNMenuItem(FNCanvas canvas, string name, string title) : this(canvas, name, null, null, title, (EventHandler)null, null, false)
        {
        }

        /// <summary>
        /// Updates the menu item before being draw.
        /// </summary>
        /// <param name="force">True if this an update is being forced.</param>
        public override void Refresh(bool force = false)
        {
            if ((needsRefresh || force) && titleLabel != null)
            {
                int x = 0;

                BackgroundColor = selected ? FNMenu.DefaultSelectedBackgroundColor : (menu is FNMenuBar ? FNMenu.DefaultBarBackgroundColor : FNMenu.DefaultPopupBackgroundColor);
                if (!(menu is FNMenuBar))
                {
                    TextColor = selected ? FNMenu.DefaultPopupSelectedTextColor : FNMenu.DefaultPopupTextColor;
                }

                if (showIcon)
                {
                    iconRect.Frame = new Rectangle(0, 0, DefaultIconWidth, Height);
                    iconRect.Color = selected ? FNMenu.DefaultSelectedBackgroundColor : FNMenu.DefaultIconBackgroundColor;
                    iconImage.Image = enabled ? normalIcon : disabledIcon;
                    if (iconImage.Image != null)
                    {
                        iconImage.Visible = true;
                        iconImage.Size = iconImage.Image.Size;
                        iconImage.Location = new Point((DefaultIconWidth - iconImage.Width) / 2, (Height - iconImage.Height) / 2);
                    }
                    else
                    {
                        iconImage.Visible = false;
                    }
                    if (checkImage != null)
                    {
                        checkImage.Image = enabled ? DefaultCheckedImage : DefaultCheckedDisabledImage;
                        checkImage.Size = iconImage.Visible ? new Size(iconImage.Width + 8, iconImage.Height + 8) : new Size(24, 24);
                        checkImage.Location = new Point((DefaultIconWidth - checkImage.Width) / 2, (Height - checkImage.Height) / 2);
                    }
                    x += DefaultIconWidth;
                }

                x += DefaultTitleSpacing;
                int width = Width - x;

                titleLabel.Location = new Point(x, (Height - titleLabel.Height) / 2);

                if (shortcutLabel.X != 0)
                {
                    shortcutLabel.Y = (Height - shortcutLabel.Height) / 2;
                    shortcutLabel.Width = Width - shortcutLabel.X - (chevronImage.Visible ? DefaultIconWidth + DefaultSpacing : 0);
                    x += shortcutLabel.Width;
                    width -= shortcutLabel.Width;
                }

                if (chevronImage.Visible)
                {
                    chevronImage.Image = enabled ? DefaultChevron : DefaultChevronDisabled;
                    chevronImage.Location = new Point(Width - chevronImage.Width - DefaultSpacing * 2, (Height - chevronImage.Height) / 2);
                    width -= chevronImage.Width + DefaultSpacing * 2;
                }

                titleLabel.Width = width;

                if (lineRect != null)
                {
                    lineRect.Frame = new Rectangle(DefaultLinePadding, 0, Width - DefaultLinePadding * 2, DefaultLineWidth);
                }

                base.Refresh(force);
            }
        }

        /// <summary>
        /// Draws the highlighted rectangle under the item.
        /// </summary>
        /// <param name="drawState">Current canvas drawing state</param>
        public override void DrawUnder(FNDrawState drawState)
        {
            base.DrawUnder(drawState);
            if (showIcon)
            {
                iconRect.Draw(canvas.ModelViewMatrix);
            }
        }

        /// <summary>
        /// Draws the item over any other controls.
        /// </summary>
        /// <param name="drawState">Current canvas drawing state</param>
        public override void DrawOver(FNDrawState drawState)
        {
            base.DrawOver(drawState);
            if (lineRect != null)
            {
                lineRect.Draw(canvas.ModelViewMatrix);
            }
        }

        /// <summary>
        /// Does whatever is necessary when the mouse enters the item
        /// </summary>
        public override void HandleMouseEnter()
        {
            if (Enabled && menu != null)
            {
                FNMenuItemList itemList;

                if (menu is FNMenuBar)
                {
                    itemList = ((FNMenuBar)menu).Items;
                }
                else
                {
                    itemList = ((FNMenuPopup)menu).Items;
                }

                foreach (FNMenuItem item in itemList)
                {
                    item.Selected = (item == this);
                }

                if (menu != null)
                {
                    menu.ItemHovered(this);
                }
            }
        }

        /// <summary>
        /// Does whatever is necessary when the mouse exits the item
        /// </summary>
        public override void HandleMouseExit()
        {
            if (menu != null)
            {
                FNMenuPopup subMenu;

                if (menu is FNMenuBar)
                {
                    subMenu = ((FNMenuBar)menu).SubMenu;
                }
                else
                {
                    subMenu = ((FNMenuPopup)menu).SubMenu;
                }
                Selected = (subMenu != null && subMenu.ParentItem == this);
            }
            else
            {
                Selected = false;
            }
        }

        /// <summary>
        /// Saves the tap location before calling the tap method.
        /// </summary>
        protected override void FireTapped()
        {
            canvas.LastMenuItemTappedLocation = new Point(canvas.CanvasLocation(this).X + Width / 2, canvas.CanvasLocation(this).Y + Height / 2);
            base.FireTapped();
        }

        // called when the list of submenu items changes
        private void HandleListChanged(object sender, System.EventArgs e)
        {
            chevronImage.Visible = showChevron && items.Count > 0;
        }

        /// <summary>
        /// Get and set the title of the item.
        /// </summary>
        public virtual string Title
        {
            get
            {
                return titleLabel.Text;
            }
            set
            {
                titleLabel.Text = value;
            }
        }

        /// <summary>
        /// Get the title label.
        /// </summary>
        public FNMenuLabel TitleLabel
        {
            get
            {
                return titleLabel;
            }
        }

        /// <summary>
        /// Get the shortcut label.
        /// </summary>
        public FNLabel ShortcutLabel
        {
            get
            {
                return shortcutLabel;
            }
        }

        /// <summary>
        /// Get the quick-access character in the title (the character with the underscore)
        /// </summary>
        public char QuickAccessChar
        {
            get { return titleLabel.QuickAccessChar; }
        }

        /// <summary>
        /// Get or set the keyboard shortcut associated with the item.
        /// </summary>
        public FNMenuShortcut Shortcut
        {
            get
            {
                return shortcut;
            }
            set
            {
                FNMenuShortcut newValue = value != null ? value : FNMenuShortcut.Empty;
                if (!shortcut.Equals(newValue))
                {
                    shortcut = newValue;
                    shortcutLabel.Text = shortcut.ToString();
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Set the horizontal point at which to draw the shortcut.
        /// </summary>
        public int ShortcutX
        {
            set
            {
                shortcutLabel.X = value;
            }
        }

        /// <summary>
        /// Get or set whether to show the icon at the left of the item.
        /// </summary>
        public bool ShowIcon
        {
            get
            {
                return showIcon;
            }
            set
            {
                if (value != showIcon)
                {
                    showIcon = value;
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Get or set whether to show the chevron at the right of the item.
        /// </summary>
        public bool ShowChevron
        {
            get
            {
                return showChevron;
            }
            set
            {
                if (value != showChevron)
                {
                    showChevron = value;
                    chevronImage.Visible = showChevron && items.Count > 0;
                }
            }
        }

        /// <summary>
        /// Get or set whether to show the line at the bottom of the item.
        /// </summary>
        public bool ShowLine
        {
            get
            {
                return lineRect != null;
            }
            set
            {
                if (value != ShowLine)
                {
                    if (value)
                    {
                        lineRect = new FNRectangle(0, FNMenu.DefaultLineColor);
                        Height += DefaultLineWidth;
                    }
                    else
                    {
                        lineRect.Dispose();
                        lineRect = null;
                        Height -= DefaultLineWidth;
                    }
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Get or set whether the item is highlighted in the colors for the selected state.
        /// </summary>
        public virtual bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                if (value != selected)
                {
                    selected = value;
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Get or set whether the item is displaying a check-mark icon at the left of the item.
        /// </summary>
        public virtual bool Checked
        {
            get
            {
                return check;
            }
            set
            {
                if (value != check)
                {
                    check = value;
                    if (check)
                    {
                        checkImage = new FNImage(canvas, "checkImage", FNRes.Image.MenuCheck, true);
                        Insert(Controls.IndexOf(iconImage), checkImage);
                    }
                    else
                    {
                        Remove(checkImage);
                        checkImage.Dispose();
                        checkImage = null;
                    }
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Get or set the menu to which this item belongs.
        /// </summary>
        public FNMenu Menu
        {
            get
            {
                return menu;
            }
            set
            {
                menu = value;
            }
        }

        /// <summary>
        /// Get the list of menu items attached to this item.
        /// </summary>
        public FNMenuItemList Items
        {
            get
            {
                return items;
            }
        }

        /// <summary>
        /// Get or set the normal icon.
        /// </summary>
        public FNBitmap Icon
        {
            get
            {
                return normalIcon;
            }
            set
            {
                if (value != normalIcon)
                {
                    normalIcon = value;
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Get or set the disabled icon.
        /// </summary>
        public FNBitmap DisabledIcon
        {
            get
            {
                return disabledIcon;
            }
            set
            {
                if (value != disabledIcon)
                {
                    disabledIcon = value;
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Sets both icons.
        /// </summary>
        public void SetIcons(FNBitmap iconNormal, FNBitmap iconDisabled = null)
        {
            if (iconNormal != normalIcon || iconDisabled != disabledIcon)
            {
                normalIcon = iconNormal;
                disabledIcon = iconDisabled ?? iconNormal;
                SetNeedsRefresh();
            }
        }

        /// <summary>
        /// Get or set the text color.
        /// </summary>
        public Color TextColor
        {
            get { return titleLabel.TextColor; }
            set
            {
                titleLabel.TextColor = value;
                shortcutLabel.TextColor = value;
            }
        }
    }
}
