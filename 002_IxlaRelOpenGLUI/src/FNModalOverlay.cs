/*
 * A control that absorbs all input reaching it, so nothing beneath it receives touch, mouse,
 * character or key events. It raises Touched on a touch press, or on a mouse press with a button
 * other than Left or None.
 */
namespace IxlaRel.OpenGL.UI
{
	using System;
	using System.Drawing;
	using IxlaRel.OpenGL.UI.Controls;

	// MARK: - FNModalOverlay
	public class FNModalOverlay : FNControl
	{
		// MARK: - Events
		public event EventHandler Touched;

		// MARK: - Constructors
		public FNModalOverlay(FNCanvas canvas, string name, Rectangle frame, Color backgroundColor)
			: base(canvas, name, frame, 0, backgroundColor)
		{
		}

		/// <summary>
		/// These overloads place the overlay at the origin. The three-argument one uses the canvas
		/// default modal color.
		/// </summary>
		public FNModalOverlay(FNCanvas canvas, string name, Size size, Color backgroundColor)
			: base(canvas, name, new Rectangle(Point.Empty, size), 0, backgroundColor)
		{
		}

		public FNModalOverlay(FNCanvas canvas, string name, Size size)
			: base(canvas, name, new Rectangle(Point.Empty, size), 0, FNCanvas.DefaultModalOverlayColor)
		{
		}

		// MARK: - Input Handling
		public override void HandleTouchInput(FNTouchInput input)
		{
			base.HandleTouchInput(input);
			// Marked handled after the base handler runs, so the input never propagates past the
			// overlay.
			input.Handled = true;
			if (input.Action == FNInputAction.Down && Touched != null) Touched(this, EventArgs.Empty);
		}

		public override void HandleMouseInput(FNMouseInput input)
		{
			base.HandleMouseInput(input);
			input.Handled = true;
			// Left-button presses are swallowed without raising Touched.
			if (input.Action == FNInputAction.Down && input.Button != FNMouseButton.Left && input.Button != FNMouseButton.None && Touched != null) Touched(this, EventArgs.Empty);
		}

		public override void HandleCharInput(FNCharInput input)
		{
			base.HandleCharInput(input);
			// Keyboard input is consumed too, so controls behind the modal get no typing.
			input.Handled = true;
		}

		public override void HandleKeyInput(FNKeyInput input)
		{
			base.HandleKeyInput(input);
			input.Handled = true;
		}
	}
}
