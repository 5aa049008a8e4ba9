/*
 * Checks image controls, links, badges and XML help on the shared canvas. Gif builds a two-frame
 * GIF in memory for FNAnimatedImage. The first test draws a line on an FNDrawingImage by touch
 * input, reads colours from a screenshot, and waits for the animation to show its second frame.
 * The link tests replace the canvas's OpenUriHandler to capture the target a help link opens, and
 * check that tapping a link built without a handler puts an FNMessage up as the modal control.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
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

		// a 1x1 GIF: red, then blue after 0.1 s (libgdiplus cannot save one with two frames)
		static Bitmap Gif()
		{
			byte[] frame = { 0x21, 0xF9, 4, 0, 10, 0, 0, 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0 };
			// The stream is not disposed, because a Bitmap read from a stream needs that stream
			// for as long as the bitmap lives.
			var gif = new MemoryStream();
			gif.Write(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0, 0xF0, 0, 0, 255, 0, 0, 0, 0, 255 }, 0, 19);
			gif.Write(frame, 0, frame.Length);
			// Only this one byte changes before the second write, so both frames share one layout.
			frame[20] = 0x4C;
			gif.Write(frame, 0, frame.Length);
			gif.WriteByte(0x3B);
			gif.Position = 0;
			return new Bitmap(gif);
		}

		/// <summary>
		/// Reads pixel (0, 0) of the control's current bitmap, which for the animated image shows
		/// the frame currently displayed.
		/// </summary>
		static int Pixel(FNImage image) => image.Image.Bitmap.GetPixel(0, 0).ToArgb();

		[Fact]
		public void ImagesAnimateAndATouchDrawsALine()
		{
			FNAnimatedImage anim = null; FNDrawingImage drawing = null;
			fixture.With(c =>
			{
				var box = new FNControl(c, "box", new Rectangle(0, 0, 400, 200), Color.Black);
				box.Add(new FNImage(c, "image", new FNBitmap(new Size(40, 40), Color.Red, null)));
				box.Add(anim = FNAnimatedImage.FromGif(c, new FNBitmap(Gif(), "gif")));
				anim.Location = new Point(50, 0);
				box.Add(drawing = new FNDrawingImage(c, "drawing", Color.Yellow, 4, new FNBitmap(new Size(200, 100), Color.Black, null)));
				drawing.Frame = new Rectangle(100, 0, 200, 100);
				anim.Start();
				return box;
			}, (c, box) =>
			{
				Assert.Equal(Color.Red.ToArgb(), Pixel(anim));
				Point p = c.CanvasLocation(drawing);
				c.HandleTouchInput(new FNTouchInput(FNInputAction.Down, new Point(p.X + 20, p.Y + 50)));
				c.HandleTouchInput(new FNTouchInput(FNInputAction.Move, new Point(p.X + 100, p.Y + 50)));
				c.HandleTouchInput(new FNTouchInput(FNInputAction.Up, new Point(p.X + 180, p.Y + 50)));
				// The down, move and up events each add a point, giving three.
				Assert.Equal(3, drawing.CurrLine.Points.Count);
				c.Draw(true);
				Bitmap shot = c.GrabScreenshot();
				// The drawing sits at x 100 in the box and the red image covers x 0 to 40. So p.X
				// − 80 is box x 20, with y + 20 inside the image.
				Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(p.X - 80, p.Y + 20).ToArgb());
				// A point halfway between the move point at x + 100 and the up point at x + 180,
				// on the line's row.
				Assert.Equal(Color.Yellow.ToArgb(), shot.GetPixel(p.X + 140, p.Y + 50).ToArgb());
				// Waits up to 20 rounds of 25 ms, half a second, for the second frame to appear.
				for (int i = 0; i < 20 && Pixel(anim) != Color.Blue.ToArgb(); i++)
				{
					Thread.Sleep(25);
					System.Windows.Forms.Application.DoEvents();
				}
				Assert.Equal(Color.Blue.ToArgb(), Pixel(anim));
			});
		}

		/// <summary>
		/// The \\n is a literal backslash followed by n in the XML text, not a newline character.
		/// </summary>
		const string Help = "<help><section title='One'><p>Some\\ntext</p><a href='http://one'>open</a></section>" +
			"<section title='Two'/></help>";

		[Fact]
		public void ALinkABadgeAndXmlHelpShowTextAndATapOpensTheTarget()
		{
			int linkTaps = 0;
			FNLink link = null; FNBadge badge = null; FNXmlHelp help = null;
			string opened = null;
			fixture.With(c =>
			{
				var box = new FNControl(c, "box", new Rectangle(0, 0, 500, 400), Color.White);
				box.Add(link = new FNLink(c, "link", "a link", "", (s, e) => linkTaps++));
				box.Add(badge = new FNBadge(c, "badge", "12345"));
				badge.Location = new Point(200, 0);
				box.Add(help = new FNXmlHelp(c, "help"));
				help.Frame = new Rectangle(0, 50, 400, 300);
				help.LoadXml(Help);
				// Returning true captures the target instead of opening it.
				c.OpenUriHandler = uri => { opened = uri; return true; };
				return box;
			}, (c, box) =>
			{
				CanvasFixture.Tap(c, link);
				Assert.Equal(1, linkTaps);
				// The badge holds five characters, so it must be wider than four of them.
				Assert.True(badge.Width > badge.Font.StringSize("1234").Width);
				Assert.Equal(new[] { "One", "Two" }, new[] { help.Sections[0].Title, help.Sections[1].Title });
				// The last touch-enabled control in the first section is the section's link.
				CanvasFixture.Tap(c, help.Sections[0].Controls.Last(x => x.TouchEnabled));
				Assert.Equal("http://one", opened);
			});
		}

		[Fact]
		public void ALinkThatCannotOpenShowsAnErrorAndHelpWithoutARootThrows()
		{
			fixture.With(c => new FNLink(c, "link", "nowhere", ""), (c, link) =>
			{
				CanvasFixture.Tap(c, link);
				Assert.IsType<FNMessage>(c.ModalControl);
				// The modal is hidden before continuing.
				c.HideModal();
				var help = new FNXmlHelp(c, "help");
				// Valid help is loaded first, so the assert below shows that a failed load clears
				// the earlier sections.
				help.LoadXml(Help);
				Assert.ThrowsAny<Exception>(() => help.LoadXml("<book><section title='x'/></book>"));
				Assert.Empty(help.Sections);
				// This help control was never added to the canvas, so the test disposes it itself.
				help.Dispose();
			});
		}
	}
}
