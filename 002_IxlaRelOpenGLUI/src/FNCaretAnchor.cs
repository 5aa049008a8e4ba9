namespace IxlaRel.OpenGL.UI
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using OpenTK;
	using OpenTK.Graphics.OpenGL;
	using IxlaRel.OpenGL.UI.Controls;
	using IxlaRel.OpenGL.Res;

	/// <summary>
	/// Caret anchor.
	/// </summary>
	/// <remarks>
	/// A caret anchor adds the ability to drag the insertion point or selection of a text input.
	/// </remarks>
	public class FNCaretAnchor : FNImage
	{
		/// <summary>Caret anchor type.</summary>
		public enum AnchorType
		{
			/// <summary>Anchor for the middle of the insertion point or first selection in unidirectional text.</summary>
			Center,

			/// <summary>Anchor for the end of an insertion point or left end of a selection in unidirectional text.</summary>
			Left,

			/// <summary>Anchor for the end of an insertion point or right end of a selection in unidirectional text.</summary>
			Right
		}

		private AnchorType type;					// caret anchor type
		private int index = -1;						// current insertion point or selection start index
		private int lastIndex = -1;					// previous insertion point or selection start index
		private FNCaretAnchorController controller;	// caret anchor controller
		private FNTimer visibleTimer;				// caret anchor visible timer

		/// <summary>
		/// Initializes a new instance of the IxlaRel.OpenGL.UI.FNCaretAnchor class.
		/// </summary>
		/// <param name="canvas">OpenGL control for the caret anchor.</param>
		/// <param name="name">Name for this caret anchor.</param>
		/// <param name="controller">The controller for this caret anchor.</param>
		/// <param name="type">Anchor type.</param>
		/// <param name="visibleTimeSeconds">If set to a value greater than 0, the amount of time to show this caret anchor.</param>
		public FNCaretAnchor(FNCanvas canvas, string name, FNCaretAnchorController controller, AnchorType type, int visibleTimeSeconds = 0) : base(canvas, name, GetAnchorBitmap(type), false)
		{
			this.type = type;
			this.controller = controller;

			// for touch
			TouchEnabled = true;
			CanFocus = true;

			// make visible for a set amount of time
			if (visibleTimeSeconds > 0)
				visibleTimer = new FNTimer(visibleTimeSeconds, HandleVisibleTimer, false);

            new FNPanGestureRecognizer(this, null, false);
        }
		
		/// <summary>
		/// Gets or sets the current index.
		/// </summary>
		/// <value>The current index.</value>
		public int Index
		{
			get { return index; }
			set
			{
				if (index != value)
				{
					lastIndex = index;
					index = value;
				}
			}
		}
		
		/// <summary>
		/// Gets the previous index.
		/// </summary>
		/// <value>The previous index.</value>
		public int LastIndex
		{
			get { return lastIndex; }
		}

		/// <summary>
		/// Gets or sets the type of anchor.
		/// </summary>
		/// <value>The type of anchor.</value>
		public AnchorType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this caret anchor is visible
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public override bool Visible
		{
			get { return base.Visible && (visibleTimer == null || visibleTimer.Enabled); }
			set
			{
				if (canvas == null || !canvas.IsTouchScreen)
					base.Visible = false;
				else
				{
					if (visibleTimer != null)
					{
						visibleTimer.Stop();
						if (value)
							visibleTimer.Start();
					}
					base.Visible = value;
				}
			}
		}
		
		/// <summary>
		/// Called to handle a touch input for this control.
		/// </summary>
		/// <param name="input">Touch input.</param>
		public override void HandleTouchInput(FNTouchInput input)
		{
			base.HandleTouchInput(input);
			if (controller != null)
			{
				controller.HandleAnchorTouchInput(this, input);
				input.Handled = true;
			}
		}

		/// <summary>
		/// Called to handle the visible time from the timer.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		public void HandleVisibleTimer(object sender, EventArgs e)
		{
			Visible = false;
		}

		/// <summary>
		/// Called to get the anchor drawable for the specified type.
		/// </summary>
		/// <param name="type">Anchor type.</param>
		/// <returns>The anchor drawable.</returns>
		public static FNBitmap GetAnchorBitmap(AnchorType type)
		{
			switch (type)
			{
			case AnchorType.Left: return FNRes.Image.AnchorLeft;
			case AnchorType.Right: return FNRes.Image.AnchorRight;
			}
			return FNRes.Image.AnchorCenter;
		}
	}
}
