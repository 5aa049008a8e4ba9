using System.Drawing;
using System.IO;
using System.Threading;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	[Collection("Canvas")]
	public class ImageTests
	{
		readonly CanvasFixture fixture;

		public ImageTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		static Bitmap Filled(Color color)
		{
			var bmp = new Bitmap(40, 40);
			using (Graphics g = Graphics.FromImage(bmp))
				g.Clear(color);
			return bmp;
		}

		// a two-frame 1x1 GIF, red then blue, 0.1 s each (libgdiplus saves no multi-frame GIF, so it is written by hand)
		static Bitmap Gif()
		{
			byte[] frame = { 0x21, 0xF9, 4, 0, 10, 0, 0, 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0 };
			var gif = new MemoryStream();
			gif.Write(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0, 0xF0, 0, 0, 255, 0, 0, 0, 0, 255 }, 0, 19);
			gif.Write(frame, 0, frame.Length);
			frame[20] = 0x4C;
			gif.Write(frame, 0, frame.Length);
			gif.WriteByte(0x3B);
			gif.Position = 0;
			return new Bitmap(gif);
		}

		[Fact]
		public void ImagesAnimateAndATouchDrawsALine()
		{
			FNImage image = null; FNAnimatedImage anim = null; FNDrawingImage drawing = null;
			fixture.With(c =>
			{
				var box = new FNControl(c, "box", new Rectangle(0, 0, 400, 200), Color.Black);
				box.Add(image = new FNImage(c, "image", new FNBitmap(Filled(Color.Red))));
				box.Add(anim = FNAnimatedImage.FromGif(c, new FNBitmap(Gif(), "gif")));
				anim.Location = new Point(50, 0);
				box.Add(drawing = new FNDrawingImage(c, "drawing", Color.Yellow, 4, new FNBitmap(new Size(200, 100), Color.Black, null)));
				drawing.Frame = new Rectangle(100, 0, 200, 100);
				anim.Start();
				return box;
			}, (c, box) =>
			{
				Assert.Equal(Color.Red.ToArgb(), anim.Image.Bitmap.GetPixel(0, 0).ToArgb());
				Point p = c.CanvasLocation(drawing);
				c.HandleTouchInput(new FNTouchInput(FNInputAction.Down, new Point(p.X + 20, p.Y + 50)));
				c.HandleTouchInput(new FNTouchInput(FNInputAction.Move, new Point(p.X + 100, p.Y + 50)));
				c.HandleTouchInput(new FNTouchInput(FNInputAction.Up, new Point(p.X + 180, p.Y + 50)));
				Assert.Equal(3, drawing.CurrLine.Points.Count);
				c.Draw(true);
				Bitmap shot = c.GrabScreenshot();
				Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(p.X - 80, p.Y + 20).ToArgb());
				Assert.Equal(Color.Yellow.ToArgb(), shot.GetPixel(p.X + 140, p.Y + 50).ToArgb());
				for (int i = 0; i < 20 && anim.Image.Bitmap.GetPixel(0, 0).ToArgb() != Color.Blue.ToArgb(); i++)
				{
					Thread.Sleep(25);
					System.Windows.Forms.Application.DoEvents();
				}
				Assert.Equal(Color.Blue.ToArgb(), anim.Image.Bitmap.GetPixel(0, 0).ToArgb());
			});
		}
	}
}
