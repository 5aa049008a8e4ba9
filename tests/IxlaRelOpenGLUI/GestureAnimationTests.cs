/*
 * Drives gesture recognizers and animations by hand and checks their effect on controls. Fire sets
 * a recognizer's state and locations and raises its recognized event, as the canvas does for a
 * window gesture message. Pump sleeps and processes pending window messages so the canvas's timers
 * can advance a fling or an animation. The test bodies already run on the UI thread inside the
 * fixture's Run, so Pump calls DoEvents on that thread instead of leaving it.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	[Collection("Canvas")]
	public class GestureAnimationTests
	{
		readonly CanvasFixture fixture;

		public GestureAnimationTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		// runs the UI loop (timers, draw ticks) until done or a second has passed
		static void Pump(Func<bool> done)
		{
			// At most 50 rounds of 20 ms, about one second.
			for (int i = 0; i < 50 && !done(); i++)
			{
				Thread.Sleep(20);
				Application.DoEvents();
			}
		}

		// an update as the canvas gives it from a window's gesture message
		static void Fire(FNGestureRecognizer recognizer, FNGestureState state, int fromY = 0, int toY = 0)
		{
			recognizer.State = state;
			recognizer.PreviousLocation = new Point(50, fromY);
			recognizer.CurrentLocation = new Point(50, toY);
			recognizer.FireRecognized();
		}

		[Fact]
		public void APanAndAFlingScrollAndAControlAnimationMovesAndHides()
		{
			fixture.With(c =>
			{
				var area = new FNScrollArea(c, "area", new Rectangle(0, 0, 200, 100));
				area.Add(new FNControl(c, "tall", new Rectangle(0, 0, 180, 1000), Color.Green));
				area.ContentSize = new Size(180, 1000);
				return area;
			}, (c, area) =>
			{
				var pan = area.Recognizers.FindPan();
				Fire(pan, FNGestureState.Started, 80, 80);
				Fire(pan, FNGestureState.Moved, 80, 40);
				// A drag from y 80 up to y 40 moves the content by about 40 pixels, so the offset
				// must land between 38 and 42.
				Assert.InRange(area.ContentOffset.Y, 38, 42);
				// An upward fling velocity keeps the content scrolling past 60 after the drag.
				pan.StartFling(new PointF(0, -2000));
				Pump(() => area.ContentOffset.Y > 60);
				Assert.True(area.ContentOffset.Y > 60);
				// A new Started update must stop the fling. The full one-second pump that follows
				// must leave the offset unchanged.
				Fire(pan, FNGestureState.Started, 80, 80);
				int y = area.ContentOffset.Y;
				Pump(() => false);
				Assert.Equal(y, area.ContentOffset.Y);

				bool ended = false;
				var to = new Rectangle(100, 50, 50, 20);
				// A 0.2-second animation from the current frame to the target, flagged Hide, whose
				// callback records that it ended.
				c.Animate(new FNControlAnimation(0.2f, area, FNAnimationFlags.Hide, a => ended = true, area.Frame, to));
				Pump(() => !c.Animating);
				Assert.True(ended && !area.Visible);
				Assert.Equal(to, area.Frame);
			});
		}

		[Fact]
		public void RecognizersFollowTheirRulesAndAnAnimationCanBeCompletedOrAborted()
		{
			fixture.With(c => new FNDrawingImage(c, "drawing", Color.Yellow, 2, new FNBitmap(new Size(100, 100), Color.Black, null)), (c, drawing) =>
			{
				// The assertions require the newly made swipe recognizer to be what both FindSwipe
				// and FindPan(3) return from the drawing.
				var swipe = new FNSwipeGestureRecognizer(drawing, null);
				Assert.Same(swipe, drawing.Recognizers.FindSwipe());
				Assert.Same(swipe, drawing.Recognizers.FindPan(3));
				var pinch = drawing.Recognizers.FindPinch();
				float zoom = drawing.Zoom;
				pinch.PreviousDistance = 100;
				pinch.CurrDistance = 110;
				pinch.FireRecognized();
				// A distance change from 100 to 110 must raise the zoom by 0.1.
				Assert.Equal(zoom + 0.1f, drawing.Zoom, 3);
				pinch.CurrDistance = 150;
				pinch.FireRecognized();
				// A jump to 150 must leave the zoom where it was.
				Assert.Equal(zoom + 0.1f, drawing.Zoom, 3);

				var button = new FNButton(c, "button", new Rectangle(0, 0, 50, 20), Color.Blue);
				int pressedAndTapped = 0;
				button.PressedAndTapped += (s, e) => pressedAndTapped++;
				var pressAndTap = button.Recognizers.FindPressAndTap();
				Fire(pressAndTap, FNGestureState.Started);
				Fire(pressAndTap, FNGestureState.Ended);
				// A Started update followed by an Ended update must raise PressedAndTapped exactly
				// once.
				Assert.Equal(1, pressedAndTapped);

				var to = new Rectangle(5, 5, 20, 20);
				button.Visible = false;
				// Completing the animation jumps to its end, so the hidden button becomes visible
				// at the target frame.
				c.CompleteAnimation(c.Animate(new FNControlAnimation(5f, button, FNAnimationFlags.Show, button.Frame, to)));
				Assert.True(button.Visible && button.Frame == to);
				c.AbortAnimation(c.Animate(new FNControlAnimation(5f, button, FNAnimationFlags.Hide, to, Rectangle.Empty)));
				Assert.False(c.IsControlBeingAnimated(button));
				// Aborting leaves the button where it was, still visible at the target frame,
				// rather than hiding it.
				Assert.True(button.Visible && button.Frame == to);
				// The button was never added to a parent, so the test disposes it itself.
				button.Dispose();
			});
		}
	}
}
