/*
 * An image button used as one segment of a multi-segment switch. The constructor stores the
 * segment's position in Tag and sets its title and its text colors for each state. A touch press
 * raises TouchDown on the press itself, so the owner can react straight away.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
	using System;
	using System.Drawing;

	using IxlaRel.OpenGL.Res;
	using IxlaRel.OpenGL.UI;

	public class FNMultiButton : FNImageButton
	{
		public FNMultiButton(FNCanvas canvas, string name, int index, FNBitmap normalImage, FNBitmap pressedImage, FNBitmap disabledImage,
			FNBitmap selectedImage, FNBitmap disabledSelectedImage, String title, Color selectedTextColor, Color selectedTextColorDisabled,
			Color textColor, Color textColorDisabled, Point textOffsets)
			: base(canvas, name, normalImage, pressedImage, disabledImage, selectedImage, disabledSelectedImage)
		{
			// Clears existing automation objects, then creates a provider for this button type,
			// but only when the canvas has automation enabled.
			CleanupAutomationObjects();
			if (Canvas.AutomationEnabled)
			{
				automationProvider = new IxlaRel.OpenGL.UI.Automation.MultibuttonAutoProv(this);
			}

			// Tag holds the segment's position, and the owning switch reads it back on touch to
			// choose the new index.
			Tag = index;
			TextColor = textColor;
			DisabledTextColor = textColorDisabled;
			// Pressed and selected share one color, so a pressed segment shows the selected text
			// color.
			PressedTextColor = selectedTextColor;
			SelectedTextColor = selectedTextColor;
			SelectedDisabledTextColor = selectedTextColorDisabled;
			Title = title;
			TitleOffsets = textOffsets;
		}

		#region Handling input

		public override void HandleTouchInput(FNTouchInput input)
		{
			base.HandleTouchInput(input);
			// Fires only on Down and only when a handler is attached. Touching is reset after the
			// handler runs, and a redraw is requested so the new state shows.
			if (input.Action == FNInputAction.Down && TouchDown != null)
			{
				TouchDown(this, EventArgs.Empty);
				Touching = false;
				SetNeedsRefresh();
			}
		}

		#endregion

		#region Firing events

		public event EventHandler TouchDown;

		#endregion
	}
}
