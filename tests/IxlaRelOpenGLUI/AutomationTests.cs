/*
 * Checks that the canvas exposes its controls to UI Automation as a tree of raw element providers,
 * and that the pattern providers act on the real controls. Each test builds its controls through
 * the shared fixture's With, which adds them to the canvas client area on the UI thread, runs the
 * checks there, then removes and disposes them. Walk gathers the providers by their Name property,
 * so a test can look up a control's provider by the name it was created with. The tests then
 * invoke, toggle, set range values, scroll, set a date value and read text ranges, and assert on
 * the controls' own state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	/// <summary>
	/// Every test class in the "Canvas" collection shares one CanvasFixture, and xUnit runs a
	/// collection's tests one at a time, so no two tests touch the canvas at once.
	/// </summary>
	[Collection("Canvas")]
	public class AutomationTests
	{
		readonly CanvasFixture fixture;

		public AutomationTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		// the providers under one, depth first, as a UI Automation client walks them
		static void Walk(IRawElementProviderFragment provider, Dictionary<string, IRawElementProviderFragment> found)
		{
			for (var child = provider.Navigate(NavigateDirection.FirstChild); child != null; child = child.Navigate(NavigateDirection.NextSibling))
			{
				// Entries are keyed by Name, so a later provider with the same name replaces the
				// earlier entry. A provider whose Name is null would make the dictionary indexer
				// throw.
				found[(string)child.GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id)] = child;
				Walk(child, found);
			}
		}

		[Fact]
		public void TheProviderTreeNamesEachControlAndInvokingAButtonsProviderClicksIt()
		{
			// Counted through the button's Tapped event, so the assert below shows that invoking
			// the provider goes through the same event as a touch.
			int taps = 0;
			fixture.With(c =>
			{
				var box = new FNControl(c, "box", new Rectangle(0, 0, 400, 300), Color.Gray);
				var button = new FNButton(c, "okButton", new Rectangle(0, 0, 100, 40), Color.Blue, "OK");
				button.Tapped += (s, e) => taps++;
				box.Add(button);
				box.Add(new FNSwitch(c, "wifiSwitch") { Location = new Point(0, 50) });
				box.Add(new FNCheckbox(c, "agreeCheckbox", "Agree") { Location = new Point(0, 100) });
				box.Add(FNUtils.CreateLabel(c, "titleLabel", "Title", false));
				return box;
			}, (c, box) =>
			{
				var found = new Dictionary<string, IRawElementProviderFragment>();
				// Starting at the canvas's root fragment shows that each control can be reached
				// from the root, and not merely that it exists.
				Walk(c.AutomationProviderRoot, found);
				foreach (string name in new[] { "box", "okButton", "wifiSwitch", "agreeCheckbox", "titleLabel" })
					Assert.True(found.ContainsKey(name), name);
				// Patterns are requested by their numeric pattern id, as UI Automation providers
				// expect.
				var invoke = found["okButton"].GetPatternProvider(InvokePatternIdentifiers.Pattern.Id) as IInvokeProvider;
				invoke.Invoke();
				// Exactly one: a single Invoke must raise Tapped once.
				Assert.Equal(1, taps);
			});
		}

		[Fact]
		public void ProvidersLeadUpToTheCanvasRootAndActOnTheirControls()
		{
			FNSwitch swich = null; FNSlider slider = null;
			fixture.With(c =>
			{
				var box = new FNControl(c, "box", new Rectangle(0, 0, 300, 100), Color.Gray);
				box.Add(swich = new FNSwitch(c, "swich"));
				box.Add(slider = new FNSlider(c, "slider", true, 0, 10, 0, 1) { Frame = new Rectangle(0, 50, 200, 40) });
				return box;
			}, (c, box) =>
			{
				// CanvasLocation is relative to the canvas. ElementProviderFromPoint takes screen
				// coordinates, so the point is converted first.
				Point p = c.PointToScreen(c.CanvasLocation(swich));
				// The 5-pixel offset lands inside the switch rather than on its edge.
				var provider = c.AutomationProviderRoot.ElementProviderFromPoint(p.X + 5, p.Y + 5);
				Assert.Equal("swich", provider.GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id));
				var up = provider;
				// Climbs parents until one reports none; that topmost provider must be the root
				// object itself.
				while (up.Navigate(NavigateDirection.Parent) != null)
					up = up.Navigate(NavigateDirection.Parent);
				Assert.Same(c.AutomationProviderRoot, up);

				((IToggleProvider)provider.GetPatternProvider(TogglePatternIdentifiers.Pattern.Id)).Toggle();
				Assert.True(swich.On);
				// The slider was added to the box right after the switch, so the switch's next
				// sibling is the slider's provider.
				var slide = (IRangeValueProvider)provider.Navigate(NavigateDirection.NextSibling).GetPatternProvider(RangeValuePatternIdentifiers.Pattern.Id);
				// Setting 50 through the provider must leave Position at 5 to three decimals. The
				// provider's range value is mapped onto Position, not passed to it unchanged.
				slide.SetValue(50);
				Assert.Equal(5f, slider.Position, 3);
			});
		}

		[Fact]
		public void ProvidersScrollDownOnAnIncrementReadADateMonthFirstAndKeepTextRangesWithinTheText()
		{
			FNScrollArea area = null; FNDate date = null; FNTextInput input = null;
			fixture.With(c =>
			{
				var box = new FNControl(c, "box", new Rectangle(0, 0, 500, 400), Color.Gray);
				// 1000 pixels of content in a 100-pixel-high area leaves room to scroll.
				box.Add(area = new FNScrollArea(c, "area", new Rectangle(0, 0, 200, 100)) { ContentSize = new Size(180, 1000) });
				box.Add(date = new FNDate(c, "date") { Location = new Point(210, 0) });
				box.Add(input = new FNTextInput(c, "input", "abxyz") { Frame = new Rectangle(0, 150, 200, 30) });
				return box;
			}, (c, box) =>
			{
				var found = new Dictionary<string, IRawElementProviderFragment>();
				Walk(c.AutomationProviderRoot, found);
				((IScrollProvider)found["area"].GetPatternProvider(ScrollPatternIdentifiers.Pattern.Id)).Scroll(ScrollAmount.NoAmount, ScrollAmount.SmallIncrement);
				Assert.True(area.ContentOffset.Y > 0, "an increment did not scroll down");

				// This lambda runs on the fixture's UI thread, so the culture changed here is that
				// thread's culture. The finally block restores it for later tests.
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
				try { ((IValueProvider)found["date"].GetPatternProvider(ValuePatternIdentifiers.Pattern.Id)).SetValue("03/04/2024"); }
				finally { Thread.CurrentThread.CurrentCulture = culture; }
				// Under en-GB, "03/04/2024" would read day first as 3 April. The expected 4 March
				// shows that the provider parses month first whatever the culture.
				Assert.Equal(new DateTime(2024, 3, 4), date.Date.Date);

				// The range is taken while the text is still "abxyz".
				ITextRangeProvider range = ((ITextProvider)found["input"].GetPatternProvider(TextPatternIdentifiers.Pattern.Id)).DocumentRange;
				// FindText's arguments are backward = true and ignoreCase = false.
				Assert.NotNull(range.FindText("ab", true, false));
				input.Text = "ab";
				// After the text shrinks to "ab", GetText(-1), which has no length limit, must
				// return only "ab". The old range has to be clamped to the current text rather
				// than keep its five-character end.
				Assert.Equal("ab", range.GetText(-1));
			});
		}
	}
}
