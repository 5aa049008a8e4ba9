using System.Drawing;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	[Collection("Canvas")]
	public class TextControlTests
	{
		readonly CanvasFixture fixture;

		public TextControlTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		const string Help = "<help><section name='one' title='One'><p>First  part\\nnext line</p><ul><li>item</li></ul>" +
			"<a href='http://one'>open</a></section><section name='two' title='Two'><ol><li>a</li><li>b</li></ol></section></help>";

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
				c.OpenUriHandler = uri => { opened = uri; return true; };
				return box;
			}, (c, box) =>
			{
				CanvasFixture.Tap(c, link);
				Assert.Equal(1, linkTaps);
				Assert.True(link.Width > 0 && badge.Width > c.GetFont(FNFont.DefaultSmallFontSize, true, false, false, true).StringSize("1234").Width);
				Assert.Equal(new[] { "One", "Two" }, new[] { help.Sections[0].Title, help.Sections[1].Title });
				FNControl target = null;
				foreach (FNControl control in help.Sections[0].Controls)
					if (control.TouchEnabled) target = control;
				CanvasFixture.Tap(c, target);
				Assert.Equal("http://one", opened);
			});
		}

		[Fact]
		public void ALinkThatCannotOpenShowsAnErrorAndHelpWithoutAHelpRootLoadsNoSections()
		{
			fixture.With(c => new FNLink(c, "link", "nowhere", ""), (c, link) =>
			{
				CanvasFixture.Tap(c, link);
				Assert.IsType<FNMessage>(c.ModalControl);
				c.HideModal();
				var help = new FNXmlHelp(c, "help");
				help.LoadXml(Help);
				help.LoadXml("<book><section title='x'/></book>");
				Assert.Empty(help.Sections);
				help.Dispose();
			});
		}
	}
}
