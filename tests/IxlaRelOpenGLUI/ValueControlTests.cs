/*
 * Checks value controls on the shared canvas one at a time, each created and removed by
 * fixture.With: buttons, checkboxes, switches, multi-switches, a radio button group, a slider, a
 * scroll bar and a progress bar. Input arrives through the canvas as taps, key presses and the
 * touch sequences built by Drag. The tests assert the resulting values, how far they may go, and
 * how many change events fire.
 */
using System.Drawing;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	[Collection("Canvas")]
	public class ValueControlTests
	{
		readonly CanvasFixture fixture;

		public ValueControlTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		static void Key(FNCanvas c, FNKeyCode key)
		{
			c.HandleKeyInput(new FNKeyInput(key, FNKeyModifiers.None));
		}

		[Fact]
		public void ATapActsOnEachButtonAndChangesItsValue()
		{
			int taps = 0;
			// Each With adds one tap handler and taps once, so the button and the image button
			// give two taps in all.
			fixture.With(c => new FNButton(c, "button", "B"), (c, b) => { b.Tapped += (s, e) => taps++; CanvasFixture.Tap(c, b); });
			fixture.With(c => new FNImageButton(c, "image", FNUtils.DefaultButtonBlue, FNUtils.DefaultButtonBluePressed, FNUtils.DefaultButtonDisabled) { Size = new Size(100, 40) }, (c, b) => { b.Tapped += (s, e) => taps++; CanvasFixture.Tap(c, b); });
			Assert.Equal(2, taps);
			fixture.With(c => new FNCheckbox(c, "check", "C"), (c, b) => { CanvasFixture.Tap(c, b); Assert.True(b.Checked); });
			fixture.With(c => new FNSwitch(c, "switch", "On", "Off"), (c, s) => { CanvasFixture.Tap(c, s); Assert.True(s.On); });
			fixture.With(c => new FNMultiSwitch(c, "multi", new[] { "A", "B", "C" }), (c, m) =>
			{
				Point p = c.CanvasLocation(m);
				// A tap 5 pixels inside the right edge at mid-height falls in the last of three
				// segments, index 2.
				CanvasFixture.Tap(c, new Point(p.X + m.Width - 5, p.Y + m.Height / 2));
				Assert.Equal(2, m.Index);
			});
			fixture.With(c => new FNVerticalMultiSwitch(c, "vertical", new[] { "A", "B", "C" }), (c, v) =>
			{
				// The tap focuses the vertical switch; Down then Enter must pick index 1.
				CanvasFixture.Tap(c, v);
				Key(c, FNKeyCode.Down);
				Key(c, FNKeyCode.Enter);
				Assert.Equal(1, v.Index);
			});
			fixture.With(c =>
			{
				var row = new FNControl(c, "row", new Rectangle(0, 0, 300, 60), Color.Gray);
				row.Add(new FNButton(c, "one", new Rectangle(0, 0, 100, 40), "1") { Tag = 1 });
				row.Add(new FNButton(c, "two", new Rectangle(150, 0, 100, 40), "2") { Tag = 2 });
				return row;
			}, (c, row) =>
			{
				// The group wraps the two buttons once they are in the row; tapping the second
				// must make its Tag, 2, the group value and deselect the first.
				var group = new FNRadioButtonGroup(new[] { (FNButton)row.Controls[0], (FNButton)row.Controls[1] });
				CanvasFixture.Tap(c, row.Controls[1]);
				Assert.Equal(2, group.Value);
				Assert.False(group.Buttons[0].Selected);
			});
		}
			[Fact]
		public void KeysKeepSwitchesInRangeAndADisabledControlIgnoresTaps()
		{
			fixture.With(c => new FNSwitch(c, "switch", "On", "Off"), (c, s) =>
			{
				int changes = 0;
				s.ValueChanged += (o, e) => changes++;
				// Left on an off switch changes nothing, the first Right turns it on and the
				// second does nothing, so there is one change; Enter then toggles it off.
				s.HasFocus = true;
				Key(c, FNKeyCode.Left);
				Key(c, FNKeyCode.Right);
				Key(c, FNKeyCode.Right);
				Assert.True(s.On);
				Assert.Equal(1, changes);
				Key(c, FNKeyCode.Enter);
				Assert.False(s.On);
			});
			fixture.With(c => new FNMultiSwitch(c, "multi", new[] { "A", "B" }), (c, m) =>
			{
				// Left at index 0 and a second Right at index 1 must both leave the index in
				// range; the focus is cleared before the control goes away.
				m.HasFocus = true;
				Key(c, FNKeyCode.Left);
				Assert.Equal(0, m.Index);
				Key(c, FNKeyCode.Right);
				Key(c, FNKeyCode.Right);
				Assert.Equal(1, m.Index);
				c.FocusControl = null;
			});
			fixture.With(c => new FNVerticalMultiSwitch(c, "vertical", new[] { "A", "B", "C" }) { Index = 2 }, (c, v) =>
			{
				// Two titles leave index 2 out of range, and the switch must fall back to 0.
				v.Titles = new[] { "X", "Y" };
				Assert.Equal(0, v.Index);
			});
			fixture.With(c => new FNCheckbox(c, "check", "C") { Enabled = false }, (c, b) =>
			{
				// A disabled checkbox stays unchecked after a tap.
				CanvasFixture.Tap(c, b);
				Assert.False(b.Checked);
			});
		}

		/// <summary>
		/// Sends one down, one move and one up; from and to are offsets from the control's top-left
		/// on the canvas.
		/// </summary>
		static void Drag(FNCanvas c, FNControl control, Point from, Point to)
		{
			Point p = c.CanvasLocation(control);
			c.HandleTouchInput(new FNTouchInput(FNInputAction.Down, new Point(p.X + from.X, p.Y + from.Y)));
			c.HandleTouchInput(new FNTouchInput(FNInputAction.Move, new Point(p.X + to.X, p.Y + to.Y)));
			c.HandleTouchInput(new FNTouchInput(FNInputAction.Up, new Point(p.X + to.X, p.Y + to.Y)));
		}

		[Fact]
		public void DraggingOrKeysMoveASliderAndAScrollBarWithinTheirBounds()
		{
			fixture.With(c => new FNSlider(c, "slider", true, 0, 10, 5) { Width = 200 }, (c, s) =>
			{
				int changes = 0;
				s.PositionChanged += (o, e) => changes++;
				// Dragging to x 400 on a 200-wide slider overshoots the end, which must clamp the
				// position to 10 and raise PositionChanged once.
				Drag(c, s, new Point(5, s.Height / 2), new Point(400, s.Height / 2));
				Assert.Equal(10, s.Position);
				Assert.Equal(1, changes);
				// Left steps down from 10 to 9.9; after Home brings the position to 0, Left must
				// not take it below 0.
				Key(c, FNKeyCode.Left);
				Assert.Equal(9.9f, s.Position, 3);
				Key(c, FNKeyCode.Home);
				Key(c, FNKeyCode.Left);
				Assert.Equal(0, s.Position);
			});
			fixture.With(c => new FNScrollBar(c, "bar", null, false) { Height = 200 }, (c, b) =>
			{
				// Dragging from near the top to y 500, past the 200-high bar, must clamp the
				// position to 1.
				Drag(c, b, new Point(b.Width / 2, 2), new Point(b.Width / 2, 500));
				Assert.Equal(1, b.Position);
			});
		}

		[Fact]
		public void AProgressBarFillsToItsProgressClampedToOne()
		{
			fixture.With(c => new FNProgressBar(c, "progress"), (c, p) =>
			{
				// Controls[1] is read as the fill. At Progress 0.5 its width must equal half the
				// bar's width by integer division, and 1.5 must clamp it to the full width; each
				// check follows Refresh(true).
				p.Progress = 0.5f;
				p.Refresh(true);
				Assert.Equal(p.Width / 2, p.Controls[1].Width);
				p.Progress = 1.5f;
				p.Refresh(true);
				Assert.Equal(p.Width, p.Controls[1].Width);
			});
		}
	}
}
