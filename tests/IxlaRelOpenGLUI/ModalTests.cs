/*
 * Exercises modal views on the shared canvas: message boxes, popups, menu bars and context menus,
 * the spinner, the state popup and a date picker. Most tests pass a list of steps to Steps, which
 * runs each one through the fixture and, in its finally, hides every modal and removes the menu
 * bar so no view leaks into the next test on the same canvas. Menu item and message handlers
 * record their effect in the answer and did fields, which later steps assert on. Timed behaviour
 * is waited for with Pump, which processes Windows Forms messages until a condition holds or it
 * gives up.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	/// <summary>
	/// Tests in the Canvas collection share one CanvasFixture, and xUnit runs them one after
	/// another, not in parallel.
	/// </summary>
	[Collection("Canvas")]
	public class ModalTests
	{
		readonly CanvasFixture fixture;

		public ModalTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// A control counts as shown only while it is a direct child of the root control, so a
		/// closed modal is expected to be removed from that list.
		/// </summary>
		static bool Shown(FNCanvas c, FNControl control) => c.RootControl.Controls.Contains(control);

		static void Key(FNCanvas c, FNKeyCode key) => c.HandleKeyInput(new FNKeyInput(key, FNKeyModifiers.None));

		/// <summary>Runs the steps one after another (the canvas draws between them), then hides every modal view.</summary>
		void Steps(params Action<FNCanvas>[] steps)
		{
			try
			{
				foreach (var step in steps)
					fixture.Run(step);
			}
			finally { fixture.Run(c => { c.HideAllModals(); c.MenuBar = null; }); }
		}

		/// <summary>
		/// Checks done up to 40 times, sleeping 50 ms and processing queued Windows Forms messages
		/// each round, so it gives up after about 2 seconds; it never fails by itself, and the
		/// assertion that follows it does.
		/// </summary>
		static void Pump(Func<bool> done)
		{
			for (int i = 0; i < 40 && !done(); i++)
			{
				Thread.Sleep(50);
				System.Windows.Forms.Application.DoEvents();
			}
		}

		/// <summary>
		/// Set by message and menu item handlers; xUnit builds a new instance for each test, so
		/// both start as null.
		/// </summary>
		string answer, did;

		/// <summary>
		/// Replaces the canvas menu bar with one holding a single top item titled title, whose
		/// popup lists items; the top item is returned so a test can tap it.
		/// </summary>
		static FNMenuItem Bar(FNCanvas c, string title, params FNMenuItem[] items)
		{
			var item = new FNMenuItem(c, title, title);
			item.Items.AddRange(items);
			c.MenuBar = new FNMenuBar(c, "bar", "App", items: new FNMenuItemList { item });
			return item;
		}

		/// <summary>
		/// Each item's action stores its own title, ampersand included, in did.
		/// </summary>
		FNMenuItem Item(FNCanvas c, string title, FNMenuShortcut shortcut = null) =>
			new FNMenuItem(c, title, null, null, title, (s, e) => did = title, shortcut);

		FNMessage Ask(FNCanvas c, double timeout = 0)
		{
			// The two handlers follow the OKCancel button order, setting answer to ok or cancel.
			var msg = new FNMessage(c, "msg", "Title", "Sure?", FNMessageButtons.OKCancel, new EventHandler[] { (s, e) => answer = "ok", (s, e) => answer = "cancel" }, 1, timeout);
			FNMessage.Show(msg);
			return msg;
		}

		[Fact]
		public void AMessageAnswersOkByATapAndCancelByEscape()
		{
			FNMessage msg = null;
			// Tapping Buttons[1] must give the ok answer and Escape the cancel answer, and each
			// must also remove the message from the root.
			Steps(c => msg = Ask(c),
				c => CanvasFixture.Tap(c, msg.Buttons[1]),
				c => { Assert.Equal("ok", answer); Assert.False(Shown(c, msg)); msg = Ask(c); },
				c => Key(c, FNKeyCode.Escape),
				c => { Assert.Equal("cancel", answer); Assert.False(Shown(c, msg)); });
		}

		[Fact]
		public void APopupClosesOnATapOutsideAndOnEscape()
		{
			FNPopup popup = null;
			// The first popup must close on a tap at the canvas's bottom-left corner, outside the
			// popup; the second, with CloseOnEscape set, must close on Escape.
			Steps(c => c.ShowModal(popup = new FNPopup(c, "popup", "Title", 300), true),
				c => CanvasFixture.Tap(c, new Point(3, c.Height - 3)),
				c => { Assert.False(Shown(c, popup)); c.ShowModal(popup = new FNPopup(c, "popup", "Title", 300) { CloseOnEscape = true }); },
				c => { Assert.True(Shown(c, popup)); Key(c, FNKeyCode.Escape); },
				c => Assert.False(Shown(c, popup)));
		}

		[Fact]
		public void AMenuBarItemOpensAPopupWhoseItemActsAndItsShortcutActsWithoutIt()
		{
			FNMenuItem file = null, save = null;
			// Ctrl+S arrives as its control character: 'S' - 64 is 83 - 64 = 19. The shortcut must
			// act after the popup has closed and did has been reset, so it works with no menu
			// open.
			Steps(c => file = Bar(c, "File", save = Item(c, "Save", new FNMenuShortcut('s', FNKeyModifiers.Control))),
				c => CanvasFixture.Tap(c, file),
				c => { Assert.NotNull(c.MenuBar.SubMenu); CanvasFixture.Tap(c, save); },
				c => { Assert.Equal("Save", did); Assert.Null(c.MenuBar.SubMenu); did = null; },
				c => c.HandleCharInput(new FNCharInput((char)('S' - 64), FNKeyModifiers.Control)),
				c => Assert.Equal("Save", did));
		}

		[Fact]
		public void AContextMenuTakesItsItemByArrowsAndEnterOrByItsQuickAccessLetter()
		{
			FNMenuPopup menu = null;
			// Builds a fresh context menu at (100, 100); the test calls it again after the first
			// pick has closed the menu.
			Action<FNCanvas> show = c =>
			{
				menu = new FNMenuPopup(c, "context", new FNMenuItemList { Item(c, "&Copy"), Item(c, "&Paste") }, true);
				menu.Show(new Point(100, 100));
			};
			// Two Downs then Enter must pick &Paste; then typing 'c', the letter after the
			// ampersand in &Copy, must pick &Copy, and each pick closes the menu.
			Steps(show,
				c => { Key(c, FNKeyCode.Down); Key(c, FNKeyCode.Down); Key(c, FNKeyCode.Enter); },
				c => { Assert.Equal("&Paste", did); Assert.False(Shown(c, menu)); show(c); },
				c => c.HandleCharInput(new FNCharInput('c', FNKeyModifiers.None)),
				c => { Assert.Equal("&Copy", did); Assert.False(Shown(c, menu)); });
		}

		[Fact]
		public void TheSpinnerTurnsAndHoldsOffTapsWhileShown()
		{
			int taps = 0;
			fixture.With(c => FNUtils.CreateOkButton(c, "ok", (s, e) => taps++), (c, button) =>
			{
				// Showing the spinner must add exactly one animated image to the root, or Single
				// throws.
				c.ShowSpinner = true;
				try
				{
					var spinner = c.RootControl.Controls.OfType<FNAnimatedImage>().Single();
					var first = spinner.Image;
					// Waits up to about 2 seconds for the image to change frame, which shows that
					// it animates.
					Pump(() => spinner.Image != first);
					Assert.NotSame(first, spinner.Image);
					// This tap is expected to be held off by the spinner; ShowSpinner is reset in
					// finally so a failed assertion leaves no spinner on the shared canvas.
					CanvasFixture.Tap(c, button);
				}
				finally { c.ShowSpinner = false; }
				// No tap counted while the spinner was up, then exactly one once it is gone.
				Assert.Equal(0, taps);
				CanvasFixture.Tap(c, button);
				Assert.Equal(1, taps);
			});
		}

		[Fact]
		public void TypingTheStateKeyShowsTheStatePopupAndEscapeClosesIt()
		{
			Func<FNCanvas, FNStatePopup> find = c => c.RootControl.Controls.OfType<FNStatePopup>().FirstOrDefault();
			// Other characters come before DefaultStateKey, so the popup must open even when the
			// key follows unrelated input.
			Steps(c => { foreach (char ch in "ShOwStAtX" + FNCanvas.DefaultStateKey) c.HandleCharInput(new FNCharInput(ch, FNKeyModifiers.None)); },
				c => { Assert.NotNull(find(c)); Key(c, FNKeyCode.Escape); },
				c => Assert.Null(find(c)));
		}

		[Fact]
		public void ADatePickerTurnsToTheLastMonthAndPicksATappedDayButNotAGreyedOne()
		{
			FNDate date = null;
			int selected = 0;
			// cell maps a column and row to the centre of that cell, measured from the picker's
			// canvas location with the default cell size; for example column 1, row 0 lies w + w/2
			// right and h/2 down from it.
			int w = FNDate.DefaultColumnWidth, h = FNDate.DefaultRowHeight;
			Func<FNCanvas, int, int, Point> cell = (c, col, row) =>
			{
				Point p = c.CanvasLocation(date);
				return new Point(p.X + col * w + w / 2, p.Y + row * h + h / 2);
			};
			// Starting at 10 January 2024, the tap at column 1, row 0 is expected to turn back to
			// December 2023, the tap at column 0, row 2 to select nothing, and the tap at column
			// 0, row 6 to select 24 December 2023 once and close the picker.
			Steps(c =>
			{
				date = new FNDate(c, "date") { Location = new Point(10, 10), Date = new DateTime(2024, 1, 10) };
				date.DateSelected += (s, e) => selected++;
				c.ShowModal(date, true, false);
			},
				c => CanvasFixture.Tap(c, cell(c, 1, 0)),
				c => CanvasFixture.Tap(c, cell(c, 0, 2)),
				c => { Assert.Equal(0, selected); Assert.True(Shown(c, date)); CanvasFixture.Tap(c, cell(c, 0, 6)); },
				c => { Assert.Equal(1, selected); Assert.Equal(new DateTime(2023, 12, 24), date.Date); Assert.False(Shown(c, date)); });
		}

		[Fact]
		public void AMessageTimesOutWithItsDefaultAnswerUnlessHiddenFirst()
		{
			FNMessage msg = null;
			// Both waits run inside one step: the first message times out after 0.2, answers ok
			// and closes; the second is hidden at once, and Pump then waits its full 2 seconds to
			// show that no answer arrives.
			Steps(c => msg = Ask(c, 0.2), c =>
			{
				Pump(() => answer != null);
				Assert.Equal("ok", answer);
				Assert.False(Shown(c, msg));
				answer = null;
				Ask(c, 0.2);
				c.HideAllModals();
				Pump(() => answer != null);
				Assert.Null(answer);
			});
		}

		[Fact]
		public void AMenuSkipsADisabledItemByKeysAndIgnoresItsShortcut()
		{
			FNMenuItem edit = null;
			Steps(c =>
			{
				// Cut is disabled but has a Ctrl+X shortcut, sent as 'X' - 64 = 24. The shortcut
				// must do nothing, and a single Down then Enter in the opened popup must act on
				// Copy, passing over Cut.
				edit = Bar(c, "Edit", Item(c, "Cut", new FNMenuShortcut('x', FNKeyModifiers.Control)), Item(c, "Copy"));
				edit.Items[0].Enabled = false;
			},
				c => c.HandleCharInput(new FNCharInput((char)('X' - 64), FNKeyModifiers.Control)),
				c => { Assert.Null(did); CanvasFixture.Tap(c, edit); },
				c => { Key(c, FNKeyCode.Down); Key(c, FNKeyCode.Enter); },
				c => Assert.Equal("Copy", did));
		}
	}
}
