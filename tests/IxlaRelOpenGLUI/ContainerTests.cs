/*
 * Drives containers and lists through the canvas's input routing (taps, wheel events, keys and
 * characters) and checks selection, expansion, scrolling, stack navigation and tab switching. Most
 * tests build their control with the fixture's With and act within one UI-thread call. Page, Stack
 * and Tree build the shared pieces, and Key sends an unmodified key. Settle polls the canvas
 * between UI-thread calls so its draw timer can finish animations. The stack test that animates a
 * push adds and removes the stack itself so it can Settle between steps, and it completes all
 * animations before removing the stack.
 */
using System;
using System.Drawing;
using System.Threading;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	[Collection("Canvas")]
	public class ContainerTests
	{
		readonly CanvasFixture fixture;

		public ContainerTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		static FNControl Page(FNCanvas c, string title)
		{
			// The title is used both as the control's name and as its container title. CanFocus
			// lets a page take focus, which the Control+Tab test relies on.
			var page = new FNControl(c, title, new Rectangle(0, 0, 100, 100), Color.Gray) { CanFocus = true };
			page.ContainerInfo.Title = title;
			return page;
		}

		// a stack holding the pages, pushed without animation
		static FNStackContainer Stack(FNCanvas c, params FNControl[] pages)
		{
			var stack = new FNStackContainer(c, "stack") { Size = new Size(400, 300) };
			foreach (FNControl page in pages)
				stack.Push(page, false);
			return stack;
		}

		static FNTree Tree(FNCanvas c, params FNTreeNode[] nodes)
		{
			var tree = new FNTree(c, "tree") { Size = new Size(300, 200) };
			tree.Nodes.AddRange(nodes);
			return tree;
		}

		static void Key(FNCanvas c, FNKeyCode key) => c.HandleKeyInput(new FNKeyInput(key, FNKeyModifiers.None));

		// lets the canvas's draw timer run the animations out
		void Settle()
		{
			bool animating = true;
			// At most 100 polls 50 ms apart, about five seconds.
			for (int i = 0; i < 100 && animating; i++)
			{
				// The sleep happens on the test thread, outside Run, so the UI thread is free to
				// run its timer. A Run call blocks the test thread until the UI thread has
				// finished it.
				Thread.Sleep(50);
				fixture.Run(c => animating = c.Animating);
			}
			Assert.False(animating, "the animations never ended");
		}

		[Fact]
		public void AStringListSelectsATappedRowAndMovesTheSelectionByKeys()
		{
			fixture.With(c => new FNStringList(c, "list", new Rectangle(0, 0, 200, 200)), (c, list) =>
			{
				list.Strings.AddRange(new[] { "a", "b", "c", "d" });
				list.Refresh(true);
				// Starts at -1 so that a missing SelectionChanged event shows in the asserts.
				int changed = -1;
				list.SelectionChanged += (s, e) => changed = list.SelectedRow;
				Point p = c.CanvasLocation(list);
				// The y offset is padding plus two row heights plus 5, which falls 5 pixels into
				// the third row, index 2.
				CanvasFixture.Tap(c, new Point(p.X + 50, p.Y + FNList.DefaultPadding + FNStringList.DefaultRowHeight * 2 + 5));
				Assert.Equal(2, changed);
				// Only the tap comes before these keys, so the list must take key input once it
				// has been tapped.
				Key(c, FNKeyCode.Down);
				Assert.Equal(3, changed);
				// Row 3 is the last of four rows, so Down must leave the selection at 3.
				Key(c, FNKeyCode.Down);
				Assert.Equal(3, list.SelectedRow);
				Key(c, FNKeyCode.Home);
				Assert.Equal(0, changed);
			});
		}

		[Fact]
		public void ATreeSelectsATappedNodeAndExpandsAndCollapsesIt()
		{
			FNTreeNode a = new FNTreeNode("A"), a1 = new FNTreeNode("A1");
			a.Nodes.Add(a1);
			fixture.With(c => Tree(c, a, new FNTreeNode("B")), (c, tree) =>
			{
				int h = FNTree.DefaultHeight;
				Point p = c.CanvasLocation(tree);
				// The x offset is the spacing plus half the collapsed icon's width and the y
				// offset is half a row, which hits the first row's expander. That tap expands A
				// rather than just selecting it.
				CanvasFixture.Tap(c, new Point(p.X + FNTree.DefaultSpacing + FNTree.DefaultCollapsedIcon.Width / 2, p.Y + h / 2));
				Assert.True(a.Expanded);
				// Drawing lays out the newly shown A1 row before it is tapped.
				c.Draw(true);
				// Half a row into the second row, which is A1 once A is expanded.
				CanvasFixture.Tap(c, new Point(p.X + 100, p.Y + h + h / 2));
				Assert.Same(a1, tree.SelectedNode);
				Key(c, FNKeyCode.Up);
				Assert.Same(a, tree.SelectedNode);
				// Character input, not key input: '-' collapses the selected node and '+' expands
				// it.
				c.HandleCharInput(new FNCharInput('-', FNKeyModifiers.None));
				Assert.True(a.Collapsed);
				c.HandleCharInput(new FNCharInput('+', FNKeyModifiers.None));
				Assert.True(a.Expanded);
			});
		}

		[Fact]
		public void AScrollAreaScrollsByTheWheelAndByKeys()
		{
			fixture.With(c =>
			{
				var area = new FNScrollArea(c, "area", new Rectangle(0, 0, 200, 100));
				area.ContentSize = new Size(180, 1000);
				area.ContentArea.Add(new FNControl(c, "field", new Rectangle(0, 0, 50, 20), Color.Gray) { CanFocus = true });
				return area;
			}, (c, area) =>
			{
				Point p = c.CanvasLocation(area);
				// One wheel notch, with a delta of -120, must scroll down.
				c.HandleMouseInput(new FNMouseInput(FNInputAction.Wheel, FNMouseButton.None, new Point(p.X + 50, p.Y + 50), 0, -120, FNKeyModifiers.None));
				Assert.True(area.ContentOffset.Y > 0, "the wheel did not scroll");
				// Focus inside the content lets the area receive the End and Home keys.
				area.ContentArea.Controls[0].HasFocus = true;
				Key(c, FNKeyCode.End);
				// End scrolls to the content height minus the area height: 1000 − 100 = 900.
				Assert.Equal(900, area.ContentOffset.Y);
				Key(c, FNKeyCode.Home);
				Assert.Equal(0, area.ContentOffset.Y);
			});
		}

		[Fact]
		public void AStackContainerPushesAndItsBackButtonPops()
		{
			// Run is used instead of With because the animated push has to finish between
			// UI-thread calls, through Settle.
			FNStackContainer stack = null;
			FNControl first = null, second = null;
			fixture.Run(c =>
			{
				stack = new FNStackContainer(c, "stack") { Size = new Size(400, 300) };
				c.ClientControl.Add(stack);
				stack.Push(first = Page(c, "first"), false);
				// With no false argument this push animates.
				stack.Push(second = Page(c, "second"));
			});
			try
			{
				Settle();
				fixture.Run(c =>
				{
					Assert.True(second.Visible && !first.Visible);
					CanvasFixture.Tap(c, stack.BackButton);
				});
				Settle();
				fixture.Run(c =>
				{
					Assert.Same(first, stack.Top);
					Assert.True(first.Visible && !second.Visible);
					// With a single page left, the back button is hidden.
					Assert.False(stack.BackButton.Visible);
				});
			}
			finally { fixture.Run(c => { c.CompleteAllAnimations(); c.ClientControl.Remove(stack); stack.Dispose(); }); }
		}

		[Fact]
		public void ATabContainerSwitchesToATappedTab()
		{
			FNControl one = null, two = null;
			fixture.With(c => new FNTabContainer(c, "tabs", false, new[] { one = Page(c, "one"), two = Page(c, "two") }) { Size = new Size(400, 300) }, (c, tabs) =>
			{
				FNTabEventArgs switched = null;
				tabs.Switched += (s, e) => switched = e;
				CanvasFixture.Tap(c, tabs.Tabs[1]);
				Assert.Equal(1, tabs.SelectedTabIndex);
				// FromTab is the tab being left, here the first one.
				Assert.Same(tabs.Tabs[0], switched.FromTab);
				Assert.True(two.Visible && !one.Visible);
			});
		}

		[Fact]
		public void AListKeepsAKeyedSelectionInViewAndStopsAtItsEnds()
		{
			fixture.With(c => new FNStringList(c, "list", new Rectangle(0, 0, 200, 200)), (c, list) =>
			{
				for (int i = 0; i < 50; i++)
					list.Strings.Add("row " + i);
				list.Refresh(true);
				list.HasFocus = true;
				// The selected row's control must lie vertically within the list's control area.
				Func<bool> inView = () => list.SelectedRowControl.Y >= 0 && list.SelectedRowControl.Bottom <= list.ControlArea.Height;
				Key(c, FNKeyCode.End);
				Assert.Equal(49, list.SelectedRow);
				Assert.True(inView(), "the last row is out of view");
				Key(c, FNKeyCode.PageUp);
				// PageUp moves by the number of whole rows that fit, using integer division. For
				// example, if 180 / 30 gives 6 rows, row 49 moves to 43.
				Assert.Equal(49 - list.ControlArea.Height / list.RowHeight, list.SelectedRow);
				Key(c, FNKeyCode.Home);
				// Up at row 0 must keep the selection at 0.
				Key(c, FNKeyCode.Up);
				Assert.Equal(0, list.SelectedRow);
				Assert.True(inView(), "the first row is out of view");
			});
		}

		[Fact]
		public void ATreeKeepsANodeShutWhenBeforeExpandCancelsAndWalksByArrowKeys()
		{
			FNTreeNode a = new FNTreeNode("A"), a1 = new FNTreeNode("A1");
			a.Nodes.Add(a1);
			fixture.With(c => Tree(c, a), (c, tree) =>
			{
				// The handler reads cancel each time it runs, so clearing it later lets expansion
				// go ahead.
				bool cancel = true;
				tree.BeforeExpand += (s, e) => e.Cancel = cancel;
				// A tap at x + 100 on the first row misses the expander, so it only selects A.
				CanvasFixture.Tap(c, new Point(c.CanvasLocation(tree).X + 100, c.CanvasLocation(tree).Y + 5));
				Assert.Same(a, tree.SelectedNode);
				Key(c, FNKeyCode.Right);
				Assert.True(a.Collapsed);
				cancel = false;
				// The first Right expands A and the second moves into its child A1.
				Key(c, FNKeyCode.Right);
				Key(c, FNKeyCode.Right);
				Assert.Same(a1, tree.SelectedNode);
				Key(c, FNKeyCode.Left);
				Assert.Same(a, tree.SelectedNode);
				// Left from a child selects its parent; Left on an expanded parent collapses it.
				Key(c, FNKeyCode.Left);
				Assert.True(a.Collapsed);
			});
		}

		[Fact]
		public void AStackContainerKeepsItsTopWhenPoppingIsCancelled()
		{
			FNControl second = null;
			fixture.With(c =>
			{
				var stack = Stack(c, Page(c, "first"), second = Page(c, "second"));
				stack.Popping += (s, e) => e.Cancel = true;
				return stack;
			}, (c, stack) =>
			{
				CanvasFixture.Tap(c, stack.BackButton);
				// Any pop animation is run to its end so that Top reflects the final state.
				c.CompleteAllAnimations();
				Assert.Same(second, stack.Top);
			});
		}

		[Fact]
		public void AStackContainerPopsByABackButtonSetInPlaceOfItsOwn()
		{
			FNControl first = null;
			fixture.With(c => Stack(c, first = Page(c, "first"), Page(c, "second")), (c, stack) =>
			{
				FNButton own = stack.BackButton;
				stack.BackButton = new FNButton(c, "back", "Back");
				// The replaced button must be detached from the stack.
				Assert.Null(own.Parent);
				// Drawing lays out the new button before it is tapped.
				c.Draw(true);
				CanvasFixture.Tap(c, stack.BackButton);
				c.CompleteAllAnimations();
				Assert.Same(first, stack.Top);
			});
		}

		[Fact]
		public void AStackContainerStopsPopToRootAndPopAllAtACancelledPop()
		{
			FNControl second = null;
			fixture.With(c => Stack(c, Page(c, "first"), second = Page(c, "second"), Page(c, "third")), (c, stack) =>
			{
				int pops = 0;
				// The counter fails the test if a cancelled pop is retried in a loop. Only popping
				// away from second is cancelled.
				stack.Popping += (s, e) => { Assert.True(++pops < 10, "PopAll keeps retrying a cancelled pop"); e.Cancel = e.FromControl == second; };
				// From third, the pop of third goes through, then the pop of second is cancelled,
				// so second stays on top.
				stack.PopToRoot();
				Assert.Same(second, stack.Top);
				// Two pages remain, so the back button stays visible.
				Assert.True(stack.BackButton.Visible);
				stack.PopAll();
				Assert.Same(second, stack.Top);
			});
		}

		[Fact]
		public void AListGivesNoRowControlForASelectionScrolledAwayAndTakesKeysBeforeItsLayout()
		{
			fixture.With(c => new FNStringList(c, "list", new Rectangle(0, 0, 200, 200)), (c, list) =>
			{
				for (int i = 0; i < 50; i++)
					list.Strings.Add("row " + i);
				list.Refresh(true);
				list.SelectedRow = 0;
				Point p = c.CanvasLocation(list);
				// Twenty wheel notches scroll row 0 well out of view, and the list must then give
				// no control for it.
				for (int i = 0; i < 20; i++)
					c.HandleMouseInput(new FNMouseInput(FNInputAction.Wheel, FNMouseButton.None, new Point(p.X + 50, p.Y + 50), 0, -120, FNKeyModifiers.None));
				Assert.Null(list.SelectedRowControl);
			});
			// A zero-size list with no Refresh call must still accept Home and select row 0.
			fixture.With(c => new FNStringList(c, "list", Rectangle.Empty), (c, list) =>
			{
				list.Strings.AddRange(new[] { "a", "b", "c" });
				list.HasFocus = true;
				Key(c, FNKeyCode.Home);
				Assert.Equal(0, list.SelectedRow);
			});
		}

		[Fact]
		public void ControlTabStepsThroughTheTabsAndWrapsBothWays()
		{
			FNControl one = null;
			fixture.With(c => new FNTabContainer(c, "tabs", false, new[] { one = Page(c, "one"), Page(c, "two"), Page(c, "three") }) { Size = new Size(400, 300) }, (c, tabs) =>
			{
				one.HasFocus = true;
				// Control+Shift+Tab from the first tab wraps back to the last (index 2), and
				// Control+Tab from the last wraps forward to index 0.
				c.HandleKeyInput(new FNKeyInput(FNKeyCode.Tab, FNKeyModifiers.Control | FNKeyModifiers.Shift));
				Assert.Equal(2, tabs.SelectedTabIndex);
				c.HandleKeyInput(new FNKeyInput(FNKeyCode.Tab, FNKeyModifiers.Control));
				Assert.Equal(0, tabs.SelectedTabIndex);
			});
		}
	}
}
