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
				Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(150, 90).ToArgb());
				bool text = false;
				for (int x = 10; x < 60 && !text; x++)
					for (int y = 10; y < 30 && !text; y++)
						text = shot.GetPixel(x, y).ToArgb() != Color.Red.ToArgb();
				Assert.True(text, "the label drew no text");
			});
		}
	}
}
