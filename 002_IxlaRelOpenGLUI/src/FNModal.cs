/*
 * Holds what is needed to present a control modally. It records the canvas focus control at
 * construction time, the dismissal options and handler, and an overlay control. The overlay covers
 * the canvas and forwards its Touched event to the supplied handler.
 */
namespace IxlaRel.OpenGL.UI
{
	using System;
	using System.Drawing;
	using IxlaRel.OpenGL.UI.Controls;

	// MARK: - FNModalHiddenEventArgs
	public class FNModalHiddenEventArgs : EventArgs
	{
		public FNControl Control;

		public FNModalHiddenEventArgs(FNControl control)
		{
			Control = control;
		}
	}

	// MARK: - FNModalInfo
	public class FNModalInfo
	{
		public FNControl Control;
		public FNControl FocusControl;
		public FNModalOverlay Overlay;
		public EventHandler DismissHandler;
		public bool OverlayMenus;
		public bool HideOnTapOutside;
		public bool Center;
		public bool NoOverlay;

		public FNModalInfo(FNCanvas canvas, FNControl control, bool hideOnTapOutside, bool center, bool overlayMenus, Color overlayColor, EventHandler overlayTouched, EventHandler dismissHandler, bool noOverlay = false)
		{
			Control = control;
			FocusControl = canvas.FocusControl;
			HideOnTapOutside = hideOnTapOutside;
			DismissHandler = dismissHandler;
			Center = center;
			OverlayMenus = overlayMenus;
			NoOverlay = noOverlay;
			int menuHeight = 0;
			// The menu bar row stays uncovered only when menus are not overlaid and the bar has a
			// submenu. For example, a 600-high canvas with a 30-high bar gives an overlay at y =
			// 30 with height 570. NoOverlay is stored, but the overlay is built regardless.
			if (!OverlayMenus && canvas.MenuBar != null && canvas.MenuBar.SubMenu != null)
			{
				menuHeight += canvas.MenuBar.Height;
			}
			Overlay = new FNModalOverlay(canvas, "modalOverlay", new Rectangle(0, menuHeight, canvas.Width, canvas.Height - menuHeight), overlayColor);
			Overlay.Touched += overlayTouched;
		}
	}
}
