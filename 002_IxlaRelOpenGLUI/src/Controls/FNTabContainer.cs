/*
 * Lays out a set of tabs, each pairing a button on a tab bar with a content control, and shows
 * only the selected tab's content. CreateTab builds a tab per control and links the control back
 * to this container. AddTab and InsertTab add the content just before the tab bar in the child
 * list, hidden, and put the button on the bar. Changing SelectedTab raises Switching, hides the
 * old content, shows and focuses the new one, then raises Switched and requests a layout. Refresh
 * places the bar at the top or bottom, splits its width among the buttons, and sizes the selected
 * content to the remaining area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using IxlaRel.OpenGL.Res;


namespace IxlaRel.OpenGL.UI.Controls
{
    //
    // FNTabContainer delegates
    //

    public delegate void FNTabEventHandler(object sender, FNTabEventArgs e);


    /// <summary>
    /// Tabs are chosen by tapping a button or with Ctrl+Tab and Ctrl+Shift+Tab; the Default statics
    /// below are read when tabs are built and laid out.
    /// </summary>
    public class FNTabContainer : FNControl
    {
        //
        // Public constants
        //

        public static int			    DefaultTabSpace = FNCanvas.Scale(30);
        /// <summary>
        /// Padding passed to FNUtils.GetTitleFont when it fits each tab's title into the button
        /// size.
        /// </summary>
        public static int				DefaultTabPadding = FNCanvas.Scale(10);
        public static int				DefaultTabBarHeight = FNCanvas.Scale(50);
        public static int				DefaultSeparatorHeight = FNCanvas.Scale(10);
        public static int				DefaultButtonBorderWidth = FNCanvas.Scale(2);
        public static Point				DefaultButtonTitleOffsets = new Point(0, FNCanvas.Scale(2));
        public static float				DefaultAnimationTime = 0.4f;

        public static Color				DefaultBackgroundColor = Color.Black;
        public static Color				DefaultButtonBorderColor = Color.Blue;

        /// <summary>
        /// Whether DefaultTabBar and DefaultTabButton are null decides two things: the bar is a
        /// bitmap image or a plain colored control, and tabs are bitmap buttons with gaps or
        /// colored cells filling the bar.
        /// </summary>
        public static FNBitmap			DefaultTabBar = FNRes.Image.Bar;
        public static FNBitmap			DefaultTabButton = FNRes.Image.TabButton;
        public static FNBitmap			DefaultTabButtonPressed = FNRes.Image.TabButtonPressed;
        public static FNBitmap			DefaultTabButtonDisabled = FNRes.Image.TabButtonDisabled;
        /// <summary>
        /// While this stays null, the constructor creates no separator control.
        /// </summary>
        public static FNBitmap			DefaultSeparator = null;

        public static Color				DefaultBarColor = Color.Gray;
        public static Color				DefaultTabColor = Color.Transparent;
        public static Color				DefaultTabPressedColor = Color.White;
        public static Color				DefaultTabDisabledColor = Color.LightGray;


        //
        // Public events
        //

        public event FNTabEventHandler Switching;				// tab about to be switched
        /// <summary>
        /// Raised through FireSwitched from the SelectedTab setter, and from RemoveTab when the
        /// selected tab is removed and another takes its place.
        /// </summary>
        public event FNTabEventHandler Switched;				// tab switched


        //
        // Protected variables
        //

        protected FNControl				tabBar = null;
        protected FNImage				separator = null;
        /// <summary>
        /// Null when no tab is selected, which makes SelectedTabIndex return -1.
        /// </summary>
        protected FNTab					selectedTab = null;
        protected FNTabList				tabs = new FNTabList();

        /// <summary>
        /// Applied to the bar only when it is a plain control; it also sets the height of tabs made
        /// later by CreateTab.
        /// </summary>
        protected int					tabBarHeight = DefaultTabBarHeight;
        protected bool					tabsOnTop = false;


        //
        // Constructor
        //
        //      canvas      – the canvas containing the container
        //      name        – the name to assign to the container
        //

        public FNTabContainer(FNCanvas canvas, string name, bool tabsOnTop = false) : base(canvas, name, Rectangle.Empty, 0, DefaultBackgroundColor)
        {
            this.tabsOnTop = tabsOnTop;

            // Both the container and its bar accept key and tab input, so tab navigation can reach
            // either one.
            InputTypes = FNInputType.Key | FNInputType.Tab;

            if (DefaultTabBar != null)
            {
                this.tabBar = new FNImage(canvas, "tabBar", DefaultTabBar, true);
            }
            else
            {
                // The 300-pixel width is only a starting value; Refresh stretches the bar to the
                // container width.
                this.tabBar = new FNControl(canvas, "tabBar", new Rectangle(0, 0, 300, this.tabBarHeight), DefaultBarColor);
            }
            this.tabBar.InputTypes = FNInputType.Key | FNInputType.Tab;
            this.tabBar.TouchEnabled = true;
            Add(this.tabBar);

            if (DefaultSeparator != null)
            {
                this.separator = new FNImage(canvas, "separator", DefaultSeparator, true);
                Add(this.separator);
            }
        }

        /// <summary>
        /// Each control gets a tab without a refresh per tab. An out-of-range selectedTabIndex, or
        /// an empty array, leaves no tab selected because the setter ignores it.
        /// </summary>
        public FNTabContainer(FNCanvas canvas, string name, bool tabsOnTop, FNControl[] controls, int selectedTabIndex = 0) : this(canvas, name, tabsOnTop)
        {
            // create tabs for the controls
            for (int index = 0; index < controls.Length; index++)
            {
                AddTab(controls[index], false);
            }

            // set the selected tabs
            SelectedTabIndex = selectedTabIndex;
        }


        //
        // Dispose of system resources
        //

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each content control is removed from this container and each button from the bar
                // before the tab is disposed.
                foreach (FNTab tab in this.tabs)
                {
                    Remove(tab.Control);
                    this.tabBar.Remove(tab);
                    tab.Dispose();
                }
                this.tabs.Clear();

                if (this.tabBar != null)
                {
                    Remove(this.tabBar);
                    this.tabBar.Dispose();
                }
            }

            // These fields are cleared whether or not disposing is true.
            this.selectedTab = null;
            this.tabs = null;
            this.tabBar = null;

            // call the base class's method
            base.Dispose(disposing);
        }


        //
        // Tab container methods
        //

        public override void Refresh(bool force = false)
        {
            // Layout runs only when it is pending or forced, and only with at least one tab and a
            // positive width. Otherwise base.Refresh is skipped too.
            if ((this.needsRefresh || force) && this.tabBar != null && this.tabs.Count > 0 && Width > 0)
            {
                // position the tab bar
                int tabBarHeight = (this.tabBar.Visible ? this.tabBar.Height : 0);
                // A hidden bar counts as 0 height, so the bar sits at the very bottom and the
                // content gets the full height.
                this.tabBar.Frame = new Rectangle(0, (this.tabsOnTop ? 0 : Height - tabBarHeight), Width, this.tabBar.Height);

                // calculate the layout of the tabs
                int x, space, width, height, extra;
                // Colored tabs share the whole width with no gaps. For example, with Width 301 and
                // 3 tabs, width is 100 and extra is 1, so the first tab is 101 wide.
                if (DefaultTabButton == null)
                {
                    x = 0;
                    space = 0;
                    width = Width / this.tabs.Count;
                    height = this.tabBar.Height;
                    extra = Width - width * this.tabs.Count;
                }
                else
                {
                    // Bitmap tabs get a gap of a tenth of the width split over the tabs, capped at
                    // DefaultTabSpace, with half a gap before the first tab. For example, Width
                    // 600 and 4 tabs give space 15 (if the cap is at least 15), x 7 and width 135.
                    space = Width / 10 / this.tabs.Count;
                    if (space > DefaultTabSpace) space = DefaultTabSpace;
                    x = space / 2;
                    width = (Width - this.tabs.Count * space) / this.tabs.Count;
                    height = DefaultTabButton.Height;
                    extra = 0;
                }

                // position the tabs
                for (int index = 0; index < this.tabs.Count; index++)
                {
                    FNTab tab = this.tabs[index];
                    // The post-decrement hands one extra pixel to each of the first `extra` tabs,
                    // taking up the remainder of the integer division.
                    int extraWidth = (extra-- > 0 ? 1 : 0);
                    tab.Frame = new Rectangle(x, 0, width + extraWidth, height);

                    string title = tab.Control.ContainerInfo.Title;
                    // The title is passed by ref, so the text put on the label is whatever
                    // GetTitleFont leaves in it after choosing a font for the tab size.
                    tab.TitleLabel.Font = FNUtils.GetTitleFont(this.canvas, ref title, FNTab.DefaultFontSize, new Size(tab.Width, height), DefaultTabPadding);
                    tab.TitleLabel.Text = title;
                    tab.Button.TitleOffsets = DefaultButtonTitleOffsets;
                    tab.TitleLabel.Refresh(false);

                    // The next tab starts after this tab's actual width, including any extra
                    // pixel, plus the gap.
                    x += tab.Width + space;

                    tab.Refresh(force);
                }

                // adjust the position of the separator
                if (DefaultSeparator != null)
                {
                    // The separator sits just below a top bar or just above a bottom bar.
                    this.separator.Y = (this.tabsOnTop ? this.tabBar.Bottom : this.tabBar.Y - this.separator.Height);
                    this.separator.Width = Width;
                }

                // move the selected tab control to just below the tab bar
                if (this.selectedTab != null)
                {
                    // The selected content fills everything the visible bar does not cover.
                    this.selectedTab.Control.Frame = new Rectangle(0, (this.tabsOnTop ? tabBarHeight : 0), Width, Height - tabBarHeight);
                }

                // let the parent class refresh itself and the contained controls
                base.Refresh(force);
            }
        }

        public override bool HasFocus
        {
            get
            {
                // Focus is forwarded to the selected tab's content, and falls back to the
                // container only when nothing is selected.
                return this.selectedTab != null ? this.selectedTab.Control.HasFocus : base.HasFocus;
            }

            set
            {
                if (this.selectedTab != null)
                    this.selectedTab.Control.HasFocus = value;
                else
                    base.HasFocus = value;
            }
        }

        public override void HandleKeyInput(FNKeyInput input)
        {
            // if this is a tab event, do it
            if (this.tabs.Count > 1 && input.Key == FNKeyCode.Tab)
            {
                // Modifiers must match exactly. Ctrl+Tab moves to the next tab and wraps from the
                // last tab to the first.
                if (input.Modifiers == FNKeyModifiers.Control)
                {
                    SelectedTabIndex = (SelectedTabIndex + 1) % this.tabs.Count;
                    input.Handled = true;
                }
                else if (input.Modifiers == (FNKeyModifiers.Shift | FNKeyModifiers.Control))
                {
                    // Adding Count before subtracting avoids a negative index. For example, with 3
                    // tabs, index 0 goes to (0+3-1)%3 = 2.
                    SelectedTabIndex = (SelectedTabIndex + this.tabs.Count - 1) % this.tabs.Count;
                    input.Handled = true;
                }
            }

            // call our tab's keyboard processing method
            if (!input.Handled && SelectedTab != null)
            {
                // Input not used for switching goes first to the selected tab, and only then to
                // the base control.
                SelectedTab.HandleKeyInput(input);
            }

            // let the control handle keyboard input
            if (!input.Handled)
            {
                base.HandleKeyInput(input);
            }
        }

        public bool ShowTabBar
        {
            get
            {
                return this.tabBar.Visible;
            }
            set
            {
                // Hides or shows the bar and every tab button. This does not itself request a
                // refresh, and the content is resized at the next layout.
                this.tabBar.Visible = value;
                foreach (FNTab tab in this.tabs)
                {
                    tab.Visible = value;
                }
            }
        }

        public int TabBarHeight
        {
            get
            {
                return this.tabBarHeight;
            }
            set
            {
                // With a bitmap bar, only the stored value changes, and it affects only tabs
                // created afterwards.
                if (value != this.tabBarHeight)
                {
                    this.tabBarHeight = value;
                    if (DefaultTabBar == null)
                    {
                        this.tabBar.Height = this.tabBarHeight;
                    }
                    SetNeedsRefresh();
                }
            }
        }

        public FNTabList Tabs
        {
            get
            {
                return this.tabs;
            }
        }

        public bool TabsOnTop
        {
            get
            {
                return this.tabsOnTop;
            }
        }

        public virtual int SelectedTabIndex
        {
            get
            {
                return this.selectedTab != null ? this.tabs.IndexOf(this.selectedTab) : -1;
            }
            set
            {
                // Out-of-range values are ignored, leaving the selection unchanged.
                if (value >= 0 && value < this.tabs.Count)
                {
                    SelectedTab = this.tabs[value];
                }
            }
        }

        public virtual FNTab SelectedTab
        {
            get
            {
                return this.selectedTab;
            }

            set
            {
                int index = this.tabs.IndexOf(value);
                // Tabs not in this container, and the tab already selected, are ignored without
                // raising any event.
                if (index == -1 || index == SelectedTabIndex) return;

                // tell the world we're switching tabs
                if (Switching != null) Switching(this, new FNTabEventArgs(this.selectedTab, value));

                // deselect the current tab
                FNTab fromTab = this.selectedTab;
                if (this.selectedTab != null)
                {
                    this.selectedTab.Selected = false;
                    this.selectedTab.Control.Visible = false;
                }

                // select the new tab
                this.selectedTab = value;
                // Removing and reinserting at the bar's index, which is looked up after the
                // removal, keeps the content directly before the tab bar in Controls.
                Remove(this.selectedTab.Control);
                Insert(this.Controls.IndexOf(this.tabBar), this.selectedTab.Control);
                // This uses the bar's height even when the bar is hidden; the queued Refresh
                // recomputes the frame from the visible height.
                this.selectedTab.Control.Frame = new Rectangle(0, (this.tabsOnTop ? this.tabBar.Height : 0), Width, Height - this.tabBar.Height);
                this.selectedTab.Control.Visible = true;
                this.selectedTab.Control.Refresh(false);

                // show the tab as selected
                this.selectedTab.Selected = true;
                this.selectedTab.Control.HasFocus = true;

                // tell the world we've switched tabs
                FireSwitched(fromTab, this.selectedTab);

                // indicate the need to refresh the layout
                SetNeedsRefresh();
            }
        }

        public FNTab AddTab(FNControl control, bool refresh = true)
        {
            // create a tab for the control
            FNTab tab = CreateTab(control);

            // add the content control to the canvas
            Insert(this.Controls.IndexOf(this.tabBar), tab.Control);
            // New content stays hidden until its tab is selected. AddTab never selects a tab
            // itself.
            tab.Control.Visible = false;

            // add the tab to the container
            this.tabs.Add(tab);
            this.tabBar.Add(tab);

            // force a refresh
            if (refresh) SetNeedsRefresh();

            return tab;
        }

        public FNTab InsertTab(int index, FNControl control, bool refresh = true)
        {
            // if the index is out of range, add the tab to the end
            if (index < 0 || index >= this.tabs.Count)
                return AddTab(control, refresh);

            // create a tab for the control
            FNTab tab = CreateTab(control);

            // add the content control to the canvas
            Insert(this.Controls.IndexOf(this.tabBar), tab.Control);
            tab.Control.Visible = false;

            // add the tab to the container
            this.tabs.Insert(index, tab);
            this.tabBar.Insert(index, tab);

            // force a refresh
            if (refresh) SetNeedsRefresh();

            return tab;
        }

        public void RemoveTab(FNTab tab)
        {
            int index = this.tabs.IndexOf(tab);
            if (index != -1)
            {
                // remove the tab from the container
                Remove(tab.Control);
                // Unlinks the control from this container, the reverse of CreateTab.
                tab.Control.ContainerInfo.Container = null;
                this.tabBar.Remove(tab);
                this.tabs.RemoveAt(index);

                // if the tab was the selected one, select another one
                if (tab == this.selectedTab)
                {
                    this.selectedTab = null;
                    // The tab that moved into the removed slot is selected, or the previous one if
                    // the last tab was removed. For example, removing index 2 of 3 selects index
                    // 1.
                    if (index >= this.tabs.Count) index--;

                    if (index >= 0 && index < this.tabs.Count)
                    {
                        this.selectedTab = this.tabs[index];
                        this.selectedTab.Control.Frame = new Rectangle(0, (this.tabsOnTop ? this.tabBar.Height : 0), Width, Height - this.tabBar.Height);
                        this.selectedTab.Control.Visible = true;
                        this.tabs[index].Selected = true;
                        // Switching is not raised here, Switched reports the removed tab as
                        // FromTab, and focus is not moved. When no tabs remain, no event is
                        // raised.
                        FireSwitched(tab, this.selectedTab);
                    }
                }

                // force a refresh
                SetNeedsRefresh();
            }
        }

        public void ReplaceTabControl(FNControl tabControl, FNControl newTabControl)
        {
            FNTab tab = GetControlTab(tabControl);
            if (tab != null)
            {
                Remove(tab.Control);
                tab.Control = newTabControl;
                Insert(this.Controls.IndexOf(this.tabBar), tab.Control);
                // The new control takes over the old one's visibility and frame, so a selected tab
                // stays shown in place.
                tab.Control.Visible = tabControl.Visible;
                tab.Control.Frame = tabControl.Frame;
            }
        }

        public bool ContainsTab(FNTab tab)
        {
            return (this.tabs.Contains(tab));
        }

        public FNTab GetControlTab(FNControl control)
        {
            foreach (FNTab tab in this.tabs)
            {
                // Linear search; the first tab whose content is the given control wins.
                if (tab.Control == control) return tab;
            }
            return null;
        }

        private FNTab CreateTab(FNControl control)
        {
            FNTab tab;
            // The tab name joins the container name and the control name.
            string name = this.Name + control.Name + "Tab";
            if (DefaultTabButton != null)
            {
                tab = new FNTab(this.canvas, name, this, control, DefaultTabButton, DefaultTabButtonPressed, DefaultTabButtonDisabled);
            }
            else
            {
                tab = new FNTab(this.canvas, name, this, control, DefaultTabColor, DefaultTabPressedColor, DefaultTabDisabledColor);
            }
            // The container's focusability is copied once, at creation.
            tab.CanFocus = this.canFocus;
            // A placeholder size; Refresh assigns the real frame.
            tab.Size = new Size(100, this.tabBarHeight);
            tab.Title = control.ContainerInfo.Title;
            tab.Tapped += HandleTabButtonTapped;
            control.ContainerInfo.Container = this;
            return tab;
        }

        private void HandleTabButtonTapped(object sender, EventArgs e)
        {
            // Taps during a canvas animation are dropped.
            if (this.canvas.Animating) return;

            int oldTab = SelectedTabIndex;
            int newTab = this.tabs.IndexOf((FNTab)sender);
            if (newTab == oldTab)
            {
                // Tapping the tab that is already selected only gives focus back to it.
                SelectedTab.HasFocus = true;
            }
            else
            {
                // The SelectedTabIndex setter below also sets these flags, and it raises Switching
                // and Switched.
                if (oldTab >= 0) this.tabs[oldTab].Selected = false;
                this.tabs[newTab].Selected = true;
                SelectedTabIndex = newTab;
            }
        }

        private void FireSwitched(FNTab fromTab, FNTab toTab)
        {
            // check that there's an event handler
            if (Switched != null)
            {
                // switch tabs			
                Switched(this, new FNTabEventArgs(fromTab, toTab));
            }
        }
    }


    //
    // FNTabContainer event arguments
    //

    public class FNTabEventArgs : EventArgs
    {
        //
        // Public variables
        //

        public FNTab FromTab;
        /// <summary>
        /// FromTab is null when nothing was selected before the switch.
        /// </summary>
        public FNTab ToTab;


        //
        // Constructor
        //

        public FNTabEventArgs(FNTab fromTab, FNTab toTab)
        {
            this.FromTab = fromTab;
            this.ToTab = toTab;
        }
    }
}
