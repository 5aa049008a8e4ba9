using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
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
			for (int i = 0; i < 50 && !done(); i++)
			{
				Thread.Sleep(20);
				Application.DoEvents();
			}
		}

		// an update of a recognizer as the canvas gives it from a window's gesture message
		static void Fire(FNGestureRecognizer recognizer, FNGestureState state, Point previous, Point current)
		{
			recognizer.State = state;
			recognizer.PreviousLocation = previous;
			recognizer.CurrentLocation = current;
			recognizer.FireRecognized();
		}

		[Fact]
		public void APanScrollsAScrollAreaAFlingKeepsItMovingAndAControlAnimationMovesAndHides()
		{
			fixture.With(c =>
			{
				var area = new FNScrollArea(c, "area", new Rectangle(0, 0, 200, 100));
				area.Add(new FNControl(c, "tall", new Rectangle(0, 0, 180, 1000), Color.Green));
				area.ContentSize = new Size(180, 1000);
				return area;
			}, (c, area) =>
			{
				FNPanGestureRecognizer pan = area.Recognizers.FindPan();
				Fire(pan, FNGestureState.Started, new Point(50, 80), new Point(50, 80));
				Fire(pan, FNGestureState.Moved, new Point(50, 80), new Point(50, 40));
				Assert.InRange(area.ContentOffset.Y, 38, 42);
				pan.StartFling(new PointF(0, -2000));
				Pump(() => area.ContentOffset.Y > 60);
				Assert.True(area.ContentOffset.Y > 60, "the fling did not scroll");
				Fire(pan, FNGestureState.Started, new Point(50, 80), new Point(50, 80));
				int y = area.ContentOffset.Y;
				Pump(() => false);
				Assert.Equal(y, area.ContentOffset.Y);

				bool ended = false;
				var to = new Rectangle(100, 50, 50, 20);
				c.Animate(new FNControlAnimation(0.2f, area, FNAnimationFlags.Hide, a => ended = true, area.Frame, to));
				Pump(() => !c.Animating);
				Assert.True(ended && !area.Visible);
				Assert.Equal(to, area.Frame);
			});
		}
	}
}
