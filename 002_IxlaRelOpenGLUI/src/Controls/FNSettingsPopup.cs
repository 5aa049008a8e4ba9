/*
 * Specializes the popup to hold settings groups by swapping its generic scroll area for a group
 * scroll area during construction. Refresh, resize handling and the content-height calculation
 * then all work through that group area.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
    using IxlaRel.OpenGL.UI.Settings;
    using IxlaRel.OpenGL.Res;

    /// <summary>
    /// A popup control used specifically for configuration settings.
    /// </summary>
    public class FNSettingsPopup : FNPopup
    {
        /// <summary>
        /// The group scroll area that replaces the generic scroll area.
        /// </summary>
        protected FNGroupScrollArea groupScrollArea;

        /// <summary>
        /// Constructor for a popup display.
        /// </summary>
        /// <param name="canvas">The canvas that will display the popup.</param>
        /// <param name="name">The name of this control.</param>
        /// <param name="title">The title of the control.</param>
        /// <param name="icon">The icon for the popup.</param>
        /// <param name="fixedWidth">The fixed width of the popup.</param>
        /// <param name="arrowType">The arrow type for the popup.</param>
        /// <param name="arrowTarget">The target for the arrow in the popup.</param>
        public FNSettingsPopup(FNCanvas canvas, string name, string title, FNBitmap icon, int fixedWidth, FNPopupArrowType arrowType, int arrowTarget = 0)
                : base(canvas, name, title, icon, fixedWidth, arrowType, arrowTarget, false)
        {
            // replace the generic scroll area with a group scroll area
            groupScrollArea = new FNGroupScrollArea(canvas, "popupScrollArea");
            groupScrollArea.TopPadding = 0;
            groupScrollArea.Spacing = FNCanvas.Scale(5);
            groupScrollArea.BackgroundColor = FNScrollArea.DefaultBackgroundColor;
            // The width is taken from the scroll area before that area is removed. Assigning
            // groupScrollArea to the inherited scrollArea field afterwards makes the base popup's
            // code operate on the group area.
            groupScrollArea.Width = scrollArea.Width;
            Remove(scrollArea);
            Add(groupScrollArea);
            scrollArea = groupScrollArea;
        }

        public FNSettingsPopup(FNCanvas canvas, string name, string title, FNBitmap icon, int fixedWidth) : this(canvas, name, title, icon, fixedWidth, FNPopupArrowType.None, 0)
        {
        }

        /// <summary>
        /// Refresh the control if necessary, and also refresh the controls inside this popup.
        /// </summary>
        /// <param name="force">If true, refresh regardless of the needsRefresh flag, otherwise only refresh if the flag is set.</param>
        public override void Refresh(bool force = false)
        {
            if (needsRefresh || force)
            {
                // groupScrollArea stays null until this constructor's body runs, so a refresh
                // before then skips both the group area and the base refresh. Once it is assigned,
                // the group area is refreshed first, ahead of the popup itself.
                if (groupScrollArea != null)
                {
                    groupScrollArea.Refresh(force);
                    base.Refresh(force);
                }
            }
        }

        public override void AfterResize()
        {
            base.AfterResize();
            // After a resize, everything inside the popup is forcibly refreshed, not only the
            // controls flagged for refresh.
            RefreshAll(true);
        }

        /// <summary>
        /// Gets the group scroll area.
        /// This property exists because this control hides the base FNPopup scrollArea member variable and replaces it with a groupScrollArea.
        /// </summary>
        public FNGroupScrollArea GroupScrollArea
        {
            get => groupScrollArea;
        }

        /// <summary>
        /// Gets the calculated height of the contained ScrollArea.
        /// </summary>
        public override int CalculatedContentHeight
        {
            get
            {
                // Each control is refreshed before it is measured so that its Height is current;
                // hidden controls are refreshed but not counted. Each visible control adds its
                // height plus TopPadding and Spacing, so with TopPadding 0 and Spacing 5, two
                // visible controls 30 high give 70.
                int height = 0;
                foreach (FNControl ctl in groupScrollArea.ContentArea.Controls)
                {
                    ctl.Refresh();
                    if (ctl.Visible)
                    {
                        height += ctl.Height + groupScrollArea.TopPadding + groupScrollArea.Spacing;
                    }
                }
                return height;
            }
        }
    }
}
