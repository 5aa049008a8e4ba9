/*
 * Checks settings items on the shared canvas: a settings popup whose switch, checkbox, text,
 * slider and date items are each changed by taps, typing and a drag, and a radio group and
 * checkbox item driven by keys and a tap. Day supports the date step by searching the open date
 * picker's control tree for the button of a given day.
 */
using System;
using System.Drawing;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using IxlaRel.OpenGL.UI.Settings;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	[Collection("Canvas")]
	public class SettingsTests
	{
		readonly CanvasFixture fixture;

		public SettingsTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Depth-first search for the first visible FNButton whose Tag equals day; any other
		/// control, including a hidden button, is searched in turn, and null comes back when
		/// nothing matches.
		/// </summary>
		static FNButton Day(FNControl parent, int day)
		{
			foreach (FNControl control in parent.Controls)
			{
				var found = control is FNButton b && b.Visible && b.Tag == day ? b : Day(control, day);
				if (found != null) return found;
			}
			return null;
		}

		[Fact]
		public void ChangingEachItemInASettingsPopupChangesItsValue()
		{
			FNSwitchItem sw = null; FNCheckboxItem check = null; FNTextInputItem text = null; FNSliderItem slider = null;
			FNDateItem date = null; FNSettingsPopup popup = null;
			fixture.Run(c =>
			{
				popup = new FNSettingsPopup(c, "settings", "Settings", null, 500);
				var group = new FNGroup(c, "group", "General");
				group.Add(sw = new FNSwitchItem(c, "sw", "Switch"));
				group.Add(check = new FNCheckboxItem(c, "check", "Check"));
				group.Add(text = new FNTextInputItem(c, "text", "Text"));
				group.Add(slider = new FNSliderItem(c, "slider", "Slider"));
				group.Add(date = new FNDateItem(c, "date", "Date") { Value = new DateTime(2024, 2, 10) });
				popup.GroupScrollArea.Add(group);
				c.ShowModal(popup);
			});
			// The popup is built and shown before the try, so the finally only runs once there is
			// a popup to hide.
			try { fixture.Run(c =>
			{
				int changes = 0;
				foreach (FNItem item in new FNItem[] { sw, check, text, slider, date })
					item.ValueChanged += (s, e) => changes++;
				// The switch is tapped on its right control, the checkbox item anywhere on itself.
				CanvasFixture.Tap(c, sw.RightControl);
				Assert.True(sw.Value);
				CanvasFixture.Tap(c, check);
				Assert.True(check.Value);
				CanvasFixture.Tap(c, text.Input);
				c.HandleCharInput(new FNCharInput('7', FNKeyModifiers.None));
				Assert.Equal("7", text.Value);
				// Drags from the slider's left edge at mid-height to its middle, so the value must
				// land near half its range, between 0.3 and 0.7, and the item text must show it
				// with two decimals, for example 0.50.
				Point p = c.CanvasLocation(slider.Slider);
				p.Y += slider.Slider.Height / 2;
				var q = new Point(p.X + slider.Slider.Width / 2, p.Y);
				c.HandleTouchInput(new FNTouchInput(FNInputAction.Down, p));
				c.HandleTouchInput(new FNTouchInput(FNInputAction.Move, q));
				c.HandleTouchInput(new FNTouchInput(FNInputAction.Up, q));
				Assert.InRange(slider.Value, 0.3f, 0.7f);
				Assert.Equal(slider.Value.ToString("n2"), slider.Text);
				// Tapping the date item opens an FNDate as the modal control; tapping day 21 must
				// set 21 February 2024 and close it, leaving the settings popup modal again.
				CanvasFixture.Tap(c, date);
				CanvasFixture.Tap(c, Day((FNDate)c.ModalControl, 21));
				Assert.Equal("2024/02/21", date.Text);
				Assert.Same(popup, c.ModalControl);
				// One ValueChanged per item: five items, five changes.
				Assert.Equal(5, changes);
			}); }
			finally { fixture.Run(c => c.HideModal(popup)); }
		}

		[Fact]
		public void RadioKeysMoveTheCheckWithinTheItemsAndACheckboxItemsBoxTogglesOnce()
		{
			FNRadioGroup radio = null; FNCheckboxItem check = null;
			fixture.With(c =>
			{
				var box = new FNControl(c, "box", new Rectangle(0, 0, 400, 400), Color.White);
				box.Add(radio = new FNRadioGroup(c, "radio", "Pick") { Width = 400 });
				radio.Add(new FNItem(c, "one", "One"));
				radio.Add(new FNItem(c, "two", "Two"));
				box.Add(check = new FNCheckboxItem(c, "check", "Check") { Frame = new Rectangle(0, 300, 400, 44) });
				return box;
			}, (c, box) =>
			{
				// After the tap on the first item, the first Down moves the check to index 1 and
				// the second stays there, so the check does not wrap; two Ups likewise stop at the
				// first item.
				CanvasFixture.Tap(c, radio.ItemArea.Controls[0]);
				foreach (var key in new[] { FNKeyCode.Down, FNKeyCode.Down })
					c.HandleKeyInput(new FNKeyInput(key, FNKeyModifiers.None));
				Assert.Equal(1, radio.CheckedItemIndex);
				foreach (var key in new[] { FNKeyCode.Up, FNKeyCode.Up })
					c.HandleKeyInput(new FNKeyInput(key, FNKeyModifiers.None));
				Assert.Same(radio.ItemArea.Controls[0], radio.CheckedItem);
				// Index 2 is past the two items, so no item is checked.
				radio.CheckedItemIndex = 2;
				Assert.Null(radio.CheckedItem);

				int changes = 0;
				check.ValueChanged += (s, e) => changes++;
				// Tapping the inner box must toggle the value once and raise a single change.
				CanvasFixture.Tap(c, check.Checkbox);
				Assert.True(check.Value);
				Assert.Equal(1, changes);
			});
		}
	}
}
