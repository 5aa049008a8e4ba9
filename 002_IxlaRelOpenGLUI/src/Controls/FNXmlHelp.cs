/*
 * A scrollable help view that turns each "section" element under a root "help" element of an XML
 * document into a section control and stacks those controls in a column. Each Load call removes
 * the current sections before building new ones from the document. Refresh lays out all sections
 * vertically with a fixed gap and sets the content size. A scroll request made before the view has
 * a width is stored and carried out at the end of the next refresh; any position change cancels
 * it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.IO;

namespace IxlaRel.OpenGL.UI.Controls
{
	public class FNXmlHelp : FNScrollArea
	{
		public static Color DefaultTitleColor = Color.FromArgb(18, 85, 185);

		protected XmlDocument doc = null;
		protected FNTextBlockParams parms;
		protected FNXmlHelpSectionList sections = new FNXmlHelpSectionList();

		protected Color titleColor = FNXmlHelp.DefaultTitleColor;
		protected string scrollToName;
		protected int space;


		#region Constructors and disposer

		public FNXmlHelp(FNCanvas canvas, string name, FNTextBlockParams parms = null) : base(canvas, name)
		{
			if (parms == null)
			{
				// Only these default params hook the font atlas resize, so caller-supplied params
				// never trigger HandleFontAtlasResized.
				parms = new FNTextBlockParams(canvas.GetFont(FNFont.DefaultFontSize, false, false, false, true), FNWrapType.Word, 0);
				parms.TextColor = Color.Black;
				if (parms.Font != null)
					parms.Font.AtlasResized += new EventHandler(this.HandleFontAtlasResized);
			}
			this.parms = parms;

			this.space = FNCanvas.Scale(10);

			this.CanFocus = true;
			this.BackgroundColor = Color.White;
			this.PositionChanged += new EventHandler(HandlePositionChanged);
		}

		#endregion


		#region Refreshing

		public override void Refresh(bool force = false)
		{
			if ((this.needsRefresh || force) && this.parms != null && this.Width > 0)
			{
				// first pass
				int y = this.space;
				// Room for the scroll bar is always reserved, whether or not it ends up visible.
				int width = this.Width - VerticalScrollBarWidth;
				foreach (var section in sections)
				{
					section.Y = y;
					section.Width = width - this.space * 2;
					section.Refresh(force);
					// With a gap of 10 and sections 100 and 50 high, y runs 10, 120, 180, so the
					// content height is 180.
					y += section.Height + this.space;
				}
				this.ContentSize = new Size(width, y);

				// second pass
				int x = this.space;
				// When the content fits, the unused scroll bar gutter is split, which centres the
				// sections: the left margin becomes space + bar/2, matching the right.
				if (y <= this.Height)
					x += this.VerticalScrollBarWidth / 2;
				foreach (var section in sections)
				{
					section.X = x;
				}

				base.Refresh(force);

				if (!String.IsNullOrEmpty(this.scrollToName))
				{
					// Passing refresh false avoids a forced refresh from inside this refresh.
					this.ScrollToSection(this.scrollToName, refresh: false);
					this.scrollToName = null;
				}
			}
		}

		#endregion


		#region Properties

		public Color TitleColor
		{
			get
			{
				return this.titleColor;
			}
			set
			{
				if (value != this.titleColor)
				{
					this.titleColor = value;
					foreach (var section in this.sections)
					{
						section.TitleColor = this.titleColor;
					}
				}
			}
		}

		public FNXmlHelpSectionList Sections
		{
			get
			{
				return sections;
			}
		}

		#endregion


		#region Load methods

		public void Load(string fileName)
		{
			this.doc = new XmlDocument();
			this.doc.XmlResolver = null;
			this.doc.Load(fileName);
			this.Load(doc);
		}

		public void Load(Stream stream)
		{
			this.doc = new XmlDocument();
			this.doc.XmlResolver = null;
			this.doc.Load(stream);
			this.Load(doc);
		}

		public void LoadXml(string xml)
		{
			this.doc = new XmlDocument();
			this.doc.XmlResolver = null;
			this.doc.LoadXml(xml);
			this.Load(doc);
		}

		public void Load(XmlDocument doc)
		{
			foreach (var section in sections)
			{
				this.Remove(section);
			}
			this.sections.Clear();

			XmlNode node = doc.SelectSingleNode("help");
			XmlNodeList nodeList = node.SelectNodes("section");
			foreach (XmlNode section in nodeList)
			{
				var newsection = new FNXmlHelpSection(this, section, this.parms, this.space, null);
				this.sections.Add(newsection);
				this.Add(newsection);
			}
		}

		#endregion


		#region Public methods

		public void ScrollToSection(string sectionName, bool refresh = true)
		{
			if (this.Width > 0)
			{
				foreach (var section in this.sections)
				{
					if (section.SectionName == sectionName)
					{
						// This leaves one gap of space above the section's title.
						int newY = section.Y - this.space;

						// don't scroll beyond the end (the extra if statement prevents scrolling when there's enough content to fill the scroll area)
						if (ContentSize.Height - newY < VisibleContentSize.Height)
						{
							// With content 500, visible 300 and newY 400, only 100 would show, so
							// newY becomes 200 and the last screen of content is shown.
							newY = ContentSize.Height - VisibleContentSize.Height;
							if (newY < 0)
								newY = 0;
						}

						this.ContentOffset = new Point(this.ContentOffset.X, newY);

						if (refresh)
							this.Refresh(force: true);
						break;
					}
				}
			}
			else
			{
				// With zero width the layout is unknown, so the name is kept for Refresh to use.
				this.scrollToName = sectionName;
			}
		}

		#endregion


		#region Events

		private void HandlePositionChanged(object sender, EventArgs e)
		{
			// cancel any scrolling scheduled for refresh
			this.scrollToName = null;
		}

		private void HandleFontAtlasResized(object sender, EventArgs e)
		{
			// Sections are marked as well, because each one caches its own text layout.
			this.SetNeedsRefresh();
			foreach (var section in this.sections)
				section.SetNeedsRefresh();
		}

		#endregion
	}
}
