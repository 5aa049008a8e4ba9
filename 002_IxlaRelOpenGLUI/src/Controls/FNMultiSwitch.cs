/*
 * Builds a horizontal row of FNMultiButton segments from a list of titles and keeps one of them
 * selected through Index. The constructor creates the buttons, gives each the width of the widest
 * title plus padding, places them side by side and subscribes to their TouchDown events. Touches
 * and Left/Right keys both go through the Index setter, which clamps the value and updates
 * Selected and focus on every button. IndexChanged is raised only from touch and key handling when
 * the index actually moves, never from assigning Index in code.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
	using System;
	using System.Drawing;

	using IxlaRel.OpenGL.Res;
	using IxlaRel.OpenGL.UI;

	public class FNMultiSwitch : FNControl
	{
		/// <summary>
		/// Shared public static defaults: changing them affects only switches constructed
		/// afterwards, since the constructor reads them.
		/// </summary>
		public static FNBitmap DefaultOn = FNRes.Image.SegmentOn;
		public static FNBitmap DefaultOnDisabled = FNRes.Image.SegmentOnDisabled;
		public static FNBitmap DefaultOnLeft = FNRes.Image.HorizontalSegmentOnLeft;
		public static FNBitmap DefaultOnLeftDisabled = FNRes.Image.HorizontalSegmentOnLeftDisabled;
		public static FNBitmap DefaultOnMiddle = FNRes.Image.HorizontalSegmentOnMiddle;
		public static FNBitmap DefaultOnMiddleDisabled = FNRes.Image.HorizontalSegmentOnMiddleDisabled;
		public static FNBitmap DefaultOnRight = FNRes.Image.HorizontalSegmentOnRight;
		public static FNBitmap DefaultOnRightDisabled = FNRes.Image.HorizontalSegmentOnRightDisabled;

		public static Color DefaultOnTextColor = Color.White;
		public static Color DefaultOnTextColorDisabled = Color.WhiteSmoke;

		public static FNBitmap DefaultOff = FNRes.Image.SegmentOff;
		public static FNBitmap DefaultOffDisabled = FNRes.Image.SegmentOffDisabled;
		public static FNBitmap DefaultOffLeft = FNRes.Image.HorizontalSegmentOffLeft;
		public static FNBitmap DefaultOffLeftDisabled = FNRes.Image.HorizontalSegmentOffLeftDisabled;
		public static FNBitmap DefaultOffMiddle = FNRes.Image.HorizontalSegmentOffMiddle;
		public static FNBitmap DefaultOffMiddleDisabled = FNRes.Image.HorizontalSegmentOffMiddleDisabled;
		public static FNBitmap DefaultOffRight = FNRes.Image.HorizontalSegmentOffRight;
		public static FNBitmap DefaultOffRightDisabled = FNRes.Image.HorizontalSegmentOffRightDisabled;

		public static Color DefaultOffTextColor = Color.FromArgb(96, 96, 96);
		public static Color DefaultOffTextColorDisabled = Color.DarkGray;

		/// <summary>
		/// Padding added on both sides of the widest title when sizing each segment.
		/// </summary>
		public static int DefaultPadding = FNCanvas.Scale(10);

		public static Point DefaultMultiButtonTextOffsets = new Point(0, FNCanvas.Scale(1));

		protected FNMultiButton[] buttons;

		public FNMultiSwitch(FNCanvas canvas, string name, string[] titles, int fixedWidth = 0)
			: base(canvas, name)
		{
			CleanupAutomationObjects();
			if (Canvas.AutomationEnabled)
			{
				automationProvider = new IxlaRel.OpenGL.UI.Automation.FNMultiSwitchAutoProv(this);
			}

			CanFocus = true;
			// One slot per title. An empty titles array leaves no buttons, and the later Index
			// assignment clamps to -1, so index stays -1.
			buttons = new FNMultiButton[titles.Length];

			int maxWidth = 0;
			// A single title uses the standalone segment images instead of left, middle and right
			// pieces.
			if (titles.Length == 1)
			{
				FNMultiButton button = new FNMultiButton(canvas, "multiButton0", 0, DefaultOff, DefaultOn,
					DefaultOffDisabled, DefaultOn, DefaultOnDisabled, titles[0], DefaultOnTextColor, DefaultOnTextColorDisabled,
					DefaultOffTextColor, DefaultOffTextColorDisabled, DefaultMultiButtonTextOffsets);
				Add(button);
				maxWidth = button.TitleLabel.Width;
				buttons[0] = button;
			}
			else
			{
				for (int i = 0; i < titles.Length; i++)
				{
					FNMultiButton button;
					string buttonName = "multiButton" + i.ToString();

					// The first and last segments use end-cap images and all others use middle
					// images, so two titles give one left piece and one right piece.
					if (i == 0)
					{
						button = new FNMultiButton(canvas, buttonName, i, DefaultOffLeft, DefaultOnLeft,
							DefaultOffLeftDisabled, DefaultOnLeft, DefaultOnLeftDisabled,
							titles[i], DefaultOnTextColor, DefaultOnTextColorDisabled, DefaultOffTextColor,
							DefaultOffTextColorDisabled, DefaultMultiButtonTextOffsets);
					}
					else if (i == titles.Length - 1)
					{
						button = new FNMultiButton(canvas, buttonName, i, DefaultOffRight, DefaultOnRight,
							DefaultOffRightDisabled, DefaultOnRight, DefaultOnRightDisabled,
							titles[i], DefaultOnTextColor, DefaultOnTextColorDisabled, DefaultOffTextColor,
							DefaultOffTextColorDisabled, DefaultMultiButtonTextOffsets);
					}
					else
					{
						button = new FNMultiButton(canvas, buttonName, i, DefaultOffMiddle, DefaultOnMiddle,
							DefaultOffMiddleDisabled, DefaultOnMiddle, DefaultOnMiddleDisabled,
							titles[i], DefaultOnTextColor, DefaultOnTextColorDisabled, DefaultOffTextColor,
							DefaultOffTextColorDisabled, DefaultMultiButtonTextOffsets);
					}

					Add(button);
					button.Title = titles[i];
					// maxWidth tracks the widest title label so that every segment gets the same
					// width.
					if (button.TitleLabel.Width > maxWidth)
						maxWidth = button.TitleLabel.Width;
					buttons[i] = button;
				}
			}

			// For example, label widths 40 and 60 with padding 10 give buttons 80 wide and a
			// switch 160 wide.
			int buttonWidth = maxWidth + DefaultPadding * 2;

			int x = 0;
			for (int i = 0; i < titles.Length; i++)
			{
				FNMultiButton button = buttons[i];
				button.UseImageSizeInsets = true;
				button.TouchDown += HandleButtonTouchDown;
				// Height comes from the default On image, whatever images each segment was given.
				button.Frame = new Rectangle(x, 0, buttonWidth, DefaultOn.Height);
				x += buttonWidth;
			}

			Size = new Size(x, DefaultOn.Height); 
			// Selects the first segment without raising IndexChanged.
			Index = 0;
		}

		internal FNMultiButton[] Buttons
		{
			get
			{
				return buttons;
			}
		}

		#region HasFocus updates

		/// <summary>
		/// Focus is delegated to the selected button. With index -1 (no buttons), it falls back to
		/// the control's own focus.
		/// </summary>
		public override bool HasFocus
		{
			get
			{
				if (index == -1)
					return base.HasFocus;
				return buttons[index].HasFocus;
			}

			set
			{
				if (index != -1)
					buttons[index].HasFocus = value;
				else
					base.HasFocus = value;
			}
		}

		/// <summary>
		/// Left and Right are marked handled even at either end, so the base handler never sees
		/// them. All other keys pass through to the base handler.
		/// </summary>
		public override void HandleKeyInput(FNKeyInput input)
		{
			switch (input.Key)
			{
				case FNKeyCode.Left:
					if (index > 0)
					{
						Index--;
						FireIndexChanged();
					}
					input.Handled = true;
					break;

				case FNKeyCode.Right:
					if (index < buttons.Length - 1)
					{
						Index++;
						FireIndexChanged();
					}
					input.Handled = true;
					break;
			}
			if (!input.Handled)
				base.HandleKeyInput(input);
		}

		#endregion

		#region Public properties

		protected int index = -1;

		public event EventHandler IndexChanged;

		public int Index
		{
			get
			{
				return index;
			}

			set
			{
				// Focus is read before the selection changes, because HasFocus follows the
				// currently selected button. Focus is then moved onto the newly selected button.
				var hasFocus = HasFocus;
				// Clamps into 0..Length-1: with 3 buttons, -5 becomes 0 and 7 becomes 2.
				int newIndex = Math.Min(Math.Max(value, 0), buttons.Length - 1);
				if (newIndex != index)
				{
					index = newIndex;
					for (int i = 0; i < buttons.Length; i++)
					{
						buttons[i].Selected = (i == index);
						if (hasFocus && buttons[i].Selected)
							buttons[i].HasFocus = true;
					}
				}
			}
		}

		#endregion

		#region Event handlers

		private void HandleButtonTouchDown(object sender, EventArgs e)
		{
			int newIndex = ((FNMultiButton)sender).Tag;
			// isChanged is taken before Index is assigned, because the setter overwrites index.
			bool isChanged = (newIndex != index);
			Index = newIndex;
			if (isChanged)
				FireIndexChanged();
		}

		#endregion

		#region Firing events

		/// <summary>
		/// Invokes through a local copy of the delegate, so a handler removed between the null
		/// check and the call can't cause a null invocation.
		/// </summary>
		protected void FireIndexChanged()
		{
			// Fire the event
			var indexChanged = IndexChanged;
			if (indexChanged != null)
				indexChanged(this, EventArgs.Empty);
		}

		#endregion
	}
}
