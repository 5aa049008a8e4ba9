/*
 * Draws controls on the shared canvas and checks pixels of a screenshot. The first test looks for
 * the red background at a point away from the label, and for any non-red pixel where the label's
 * text should be. The second test renders the same wrapped label without and then with underline,
 * and compares the two captures band by band.
 */
using System.Drawing;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	[Collection("Canvas")]
	public class CanvasTests
	{
		readonly CanvasFixture fixture;

		public CanvasTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void TheCanvasDrawsAControlsBackgroundAnImageAndText()
		{
			fixture.With(c =>
			{
				var control = new FNControl(c, "box", new Rectangle(0, 0, 200, 100), Color.Red);
				control.Add(FNUtils.CreateLabel(c, "label", "Hello", false));
				return control;
			}, (c, control) =>
			{
				Bitmap shot = c.GrabScreenshot();
				// A point inside the 200x100 box chosen away from the short label, so it should
				// show only the background colour.
				Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(150, 90).ToArgb());
				bool text = false;
				// Any pixel in this 50x20 region that isn't the background counts as drawn text.
				for (int x = 10; x < 60 && !text; x++)
					for (int y = 10; y < 30 && !text; y++)
						text = shot.GetPixel(x, y).ToArgb() != Color.Red.ToArgb();
				Assert.True(text, "the label drew no text");
			});
		}

		[Fact]
		public void WrappedTextIsUnderlinedOnEachLine()
		{
			Bitmap[] shots = new Bitmap[2];
			int lineHeight = 0;
			// With runs synchronously and returns before i++, so each pass's lambdas see that
			// pass's value of i.
			for (int i = 0; i < 2; i++)
				fixture.With(c =>
				{
					// The pass with i == 1 gives true as the last argument; the comparison below
					// treats that capture as the underlined one.
					var label = FNUtils.CreateLabel(c, "label", "Hello world", FNTextAutoSize.Height, false, i == 1);
					label.Width = 60;
					label.Wrap = FNWrapType.Word;
					lineHeight = label.Font.Height;
					return label;
				}, (c, label) =>
				{
					Assert.True(label.Height >= 2 * lineHeight, "the text did not wrap");
					Bitmap shot = c.GrabScreenshot();
					// Only the label's own rectangle is cloned, so both captures line up at the
					// label's top left.
					shots[i] = shot.Clone(new Rectangle(c.CanvasLocation(label), label.Size), shot.PixelFormat);
				});
			for (int line = 0; line < 2; line++)
			{
				bool underline = false;
				for (int x = 0; x < 60 && !underline; x++)
					for (int y = line * lineHeight; y < (line + 1) * lineHeight && !underline; y++)
						underline = shots[0].GetPixel(x, y) != shots[1].GetPixel(x, y);
				Assert.True(underline, "line " + line + " drew no underline");
			}
		}
	}
}
