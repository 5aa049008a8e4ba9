/*
 * Turns a button into a checkbox: tapping flips the button's Selected state, and the plain and
 * selected icon pairs give the unchecked and checked look. The Type setter picks icon pairs and
 * text colors from the shared static defaults. Refresh sizes the control around its icon and title
 * before the button's own refresh runs. Checked is the single path that changes state, so the
 * automation provider hears about every toggle. Taps go through Checked before the Tapped and
 * ValueChanged events fire.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
    using IxlaRel.OpenGL.Res;
    using IxlaRel.OpenGL.UI.Automation;
    using System;
    using System.Drawing;

    /// <summary>
    /// Implementation of a checkbox control.
    /// </summary>
    public class FNCheckbox : FNButton
    {
        /// <summary>
        /// Setup the default appearance of checkboxes.
        /// </summary>
        public static Size DefaultSize = new Size(FNCanvas.Scale(40), FNCanvas.Scale(40));
        public static Color DefaultTextColor = Color.Black;
        public static Color DefaultWhiteTextColor = Color.White;
        public static Color DefaultDisabledTextColor = Color.Gray;
        public static int DefaultIconTitleSpacing = FNCanvas.Scale(6);
        public static Point DefaultTitleOffsets = new Point(0, FNCanvas.Scale(2));
        /// <summary>
        /// Each instance receives these bitmaps only when its constructor or Type setter runs, so
        /// assigning a different bitmap here affects only checkboxes configured afterwards.
        /// </summary>
        public static FNBitmap DefaultCheckboxCheck = FNRes.Icon.CheckboxCheck;
        public static FNBitmap DefaultCheckboxCheckDisabled = FNRes.Icon.CheckboxCheckDisabled;
        public static FNBitmap DefaultCheckboxEmpty = FNRes.Icon.CheckboxEmpty;
        public static FNBitmap DefaultCheckboxEmptyDisabled = FNRes.Icon.CheckboxEmptyDisabled;
        public static FNBitmap DefaultCheckboxPlus = FNRes.Icon.CheckboxPlus;
        public static FNBitmap DefaultCheckboxPlusDisabled = FNRes.Icon.CheckboxPlusDisabled;
        public static FNBitmap DefaultCheckboxWhiteCheck = FNRes.Icon.CheckboxWhiteCheck;
        public static FNBitmap DefaultCheckboxWhiteEmpty = FNRes.Icon.CheckboxWhiteEmpty;
        public static FNBitmap DefaultCheckboxWhitePlus = FNRes.Icon.CheckboxWhitePlus;
        public static FNBitmap DefaultCheckboxWhiteX = FNRes.Icon.CheckboxWhiteX;
        public static FNBitmap DefaultCheckboxX = FNRes.Icon.CheckboxX;
        public static FNBitmap DefaultCheckboxXDisabled = FNRes.Icon.CheckboxXDisabled;

        #region Private instance variables

        /// <summary>
        /// The checkbox type.
        /// </summary>
        protected FNCheckboxType type;

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize the checkbox control.
        /// </summary>
        /// <param name="canvas">The OpenGL canvas where the checkbox control is displayed.</param>
        /// <param name="name">The name assigned to the checkbox control to uniquely identify it.</param>
        /// <param name="title">The title displayed in the checkbox control.</param>
        /// <param name="type">The type of checkbox.</param>
        public FNCheckbox(FNCanvas canvas, string name, string title = null, FNCheckboxType type = FNCheckboxType.Check) : base(canvas, name, title)
        {
            // Any automation objects set up by the button base are discarded first. When
            // automation is enabled, the checkbox-specific provider then replaces them, and
            // Checked relies on this provider to report toggle state.
            CleanupAutomationObjects();
            if (Canvas.AutomationEnabled)
            {
                automationProvider = new FNCheckboxAutoProv(this);
            }

            // The Check appearance is applied here directly rather than only through Type. The
            // Type setter returns early when the requested type equals the field's current value,
            // and would then leave no checkbox icons installed.
            CornerRadius = 0;
            BackgroundColor = Color.Transparent;
            TextColor = DefaultTextColor;
            DisabledTextColor = DefaultDisabledTextColor;
            SetIcons(DefaultCheckboxEmpty, DefaultCheckboxEmptyDisabled);
            SetSelectedIcons(DefaultCheckboxCheck, DefaultCheckboxCheckDisabled);
            IconTitleSpacing = DefaultIconTitleSpacing;
            TitleOffsets = DefaultTitleOffsets;
            Type = type;
        }

        /// <summary>
        /// Initialize the checkbox control.
        /// </summary>
        /// <param name="canvas">The OpenGL canvas where the checkbox control is displayed.</param>
        /// <param name="name">The name assigned to the checkbox control to uniquely identify it.</param>
        /// <param name="title">The title displayed in the checkbox control.</param>
        public FNCheckbox(FNCanvas canvas, string name, string title) : this(canvas, name, title, FNCheckboxType.Check)
        {
        }
        #endregion

        #region Refresh

        /// <summary>
        /// Refresh the control before it is displayed.
        /// </summary>
        /// <param name="force">True to force the checkbox control to refresh, false otherwise.</param>
        public override void Refresh(bool force = false)
        {
            // Sizing runs only when a refresh is pending or forced. base.Refresh sits inside the
            // same check, so an unforced call with nothing pending does no work.
            if (needsRefresh || force)
            {
                // With no title, the control shrinks to exactly the unchecked icon's size,
                // whatever the current type or icon alignment.
                if (Title.Length == 0)
                {
                    Size = DefaultCheckboxEmpty.Size;
                }
                else
                {
                    // The icon and title are refreshed first so that their Width and Height are
                    // current when they are used to size the checkbox.
                    IconImage?.Refresh(false);
                    TitleLabel.Refresh(false);
                    // For these two alignments the icon and title are stacked vertically and
                    // padded by the margin between the icon and DefaultSize. Example with
                    // DefaultSize 40x40, a 24x24 icon, a 60x16 title and spacing 6: dy = dx = 8,
                    // width = max(40, 60 + 16) = 76, height = 24 + 16 + 6 + 16 = 62.
                    if (IconAlignment == FNIconAlignment.Above || IconAlignment == FNIconAlignment.Below)
                    {
                        int dy = (DefaultSize.Height - Icon.Height) / 2;
                        int dx = (DefaultSize.Width - Icon.Width) / 2;
                        Size = new Size(Math.Max(DefaultSize.Width, TitleLabel.Width + dx * 2),
                                                Icon.Height + TitleLabel.Height + IconTitleSpacing + dy * 2);
                    }
                    else
                    {
                        // Otherwise the icon and title sit side by side. The width adds both
                        // widths, the spacing and the horizontal margin on each side, and the
                        // height stays unchanged; with the same numbers the width is 24 + 60 + 6 +
                        // 16 = 106.
                        int dx = (DefaultSize.Width - Icon.Width) / 2;
                        Size = new Size(Icon.Width + TitleLabel.Width + IconTitleSpacing + dx * 2, Height);
                    }
                }

                // The size is set before base.Refresh runs, so the base refresh works from the new
                // dimensions.
                base.Refresh(force);
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the title font.
        /// </summary>
        public FNFont Font
        {
            get { return TitleLabel.Font; }
            set
            {
                // The object casts force a reference comparison, so any operator overloads on
                // FNFont are bypassed and only a different instance triggers reassignment and
                // refresh. Null is ignored and keeps the current font.
                if (value != null && (object)value != (object)TitleLabel.Font)
                {
                    TitleLabel.Font = value;
                    SetNeedsRefresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the title text color.
        /// </summary>
        public override Color TextColor
        {
            get => base.TextColor;
            set
            {
                // Pressed and selected text colors are kept equal to the normal color, so the
                // title does not change color when the box is pressed or checked.
                if (value != TextColor)
                {
                    base.TextColor = value;
                    PressedTextColor = value;
                    SelectedTextColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the disabled text color.
        /// </summary>
        public override Color DisabledTextColor
        {
            get => base.DisabledTextColor;
            set
            {
                // This color is mirrored into the selected-disabled color, so a checked, disabled
                // checkbox shows its title in the same disabled color as an unchecked one.
                if (value != DisabledTextColor)
                {
                    base.DisabledTextColor = value;
                    SelectedDisabledTextColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the checkbox type.
        /// </summary>
        public FNCheckboxType Type
        {
            get => type;
            set
            {
                if (value != type)
                {
                    type = value;
                    // The three dark-on-light types get black text and the plain empty icons. The
                    // White types get white text and the white empty icon, but share the ordinary
                    // disabled empty icon.
                    if (type == FNCheckboxType.Check || type == FNCheckboxType.Plus || type == FNCheckboxType.X)
                    {
                        TextColor = DefaultTextColor;
                        DisabledTextColor = DefaultDisabledTextColor;
                        SetIcons(DefaultCheckboxEmpty, DefaultCheckboxEmptyDisabled);
                    }
                    else if (type != FNCheckboxType.Custom)
                    {
                        TextColor = DefaultWhiteTextColor;
                        DisabledTextColor = DefaultDisabledTextColor;
                        SetIcons(DefaultCheckboxWhiteEmpty, DefaultCheckboxEmptyDisabled);
                    }
                    // Each type then gets its own checked icon, and the White variants reuse the
                    // ordinary disabled icons of the same shape. Custom matches no case, so the
                    // selected icons are left unchanged.
                    switch (type)
                    {
                        case FNCheckboxType.Check:
                            SetSelectedIcons(DefaultCheckboxCheck, DefaultCheckboxCheckDisabled);
                            break;

                        case FNCheckboxType.Plus:
                            SetSelectedIcons(DefaultCheckboxPlus, DefaultCheckboxPlusDisabled);
                            break;

                        case FNCheckboxType.X:
                            SetSelectedIcons(DefaultCheckboxX, DefaultCheckboxXDisabled);
                            break;

                        case FNCheckboxType.WhiteCheck:
                            SetSelectedIcons(DefaultCheckboxWhiteCheck, DefaultCheckboxCheckDisabled);
                            break;

                        case FNCheckboxType.WhitePlus:
                            SetSelectedIcons(DefaultCheckboxWhitePlus, DefaultCheckboxPlusDisabled);
                            break;

                        case FNCheckboxType.WhiteX:
                            SetSelectedIcons(DefaultCheckboxWhiteX, DefaultCheckboxXDisabled);
                            break;
                    }
                    // Note: no default icons provided for FNCheckboxType.Custom
                }
            }
        }

        /// <summary>
        /// Gets or sets the checkbox's selected state.
        /// </summary>
        public bool Checked
        {
            get => Selected;
            set
            {
                // The old state is captured before assignment so that the automation provider
                // receives both values. The provider is told even when value equals the current
                // state, because the setter does not compare them.
                bool wasChecked = Selected;
                Selected = value;
                automationProvider?.RaiseToggleStateChange(wasChecked, value);
            }
        }

        #endregion

        #region Tap handling

        /// <summary>
        /// Handle the control being tapped.
        /// </summary>
        protected override void FireTapped()
        {
            // The state flips before base.FireTapped, so Tapped handlers already see the new
            // Checked value, and ValueChanged fires last. Setting Checked directly raises neither
            // event.
            Checked = !Checked;
            base.FireTapped();
            FireValueChanged();
        }
        #endregion

        #region Value changed notifications

        /// <summary>
        /// Event fired when the value of the checkbox has changed.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Fire an event notification that the value of the checkbox has changed.
        /// </summary>
        protected void FireValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
