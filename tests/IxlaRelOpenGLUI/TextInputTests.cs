/*
 * Tests text input controls on the shared canvas: routing of Windows Forms mouse, key and
 * character events, caret movement and selection with cut, copy and paste by control characters
 * and by the edit context menu, password masking, MaxLength, and number inputs that filter what is
 * typed. Each test runs through Edit. Type sends characters one at a time as character input, and
 * Raise calls the canvas's non-public Windows Forms handlers through reflection.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using Xunit;

namespace Tests.IxlaRelOpenGLUI
{
	[Collection("Canvas")]
	public class TextInputTests
	{
		readonly CanvasFixture fixture;

		public TextInputTests(CanvasFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>Like fixture.With, and takes the focus off the input before it is disposed.</summary>
		void Edit<T>(System.Func<FNCanvas, T> create, System.Action<FNCanvas, T> test) where T : FNTextInput
		{
			fixture.With(create, (c, t) => { try { test(c, t); } finally { c.FocusControl = null; } });
		}

		static void Type(FNCanvas c, string text)
		{
			foreach (char chr in text)
				c.HandleCharInput(new FNCharInput(chr, FNKeyModifiers.None));
		}

		static void Key(FNCanvas c, FNKeyCode key, FNKeyModifiers modifiers = FNKeyModifiers.None)
		{
			c.HandleKeyInput(new FNKeyInput(key, modifiers));
		}

		static void Raise(FNCanvas c, string name, System.EventArgs e)
		{
			// Looks up a non-public instance method by name whose single parameter is exactly the
			// runtime type of e, such as OnKeyPress taking KeyPressEventArgs, and invokes it on
			// the canvas as if Windows Forms had raised the event.
			typeof(FNCanvas).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
		}

		[Fact]
		public void WindowsMouseKeyAndCharEventsReachTheFocusedControl()
		{
			Edit(c => new FNTextInput(c, "text") { Width = 300 }, (c, t) =>
			{
				Point p = c.CanvasLocation(t);
				// A left click 10 pixels inside the input's corner, sent as a down and up pair,
				// must give it the focus.
				var click = new MouseEventArgs(MouseButtons.Left, 1, p.X + 10, p.Y + 10, 0);
				Raise(c, "OnMouseDown", click);
				Raise(c, "OnMouseUp", click);
				Assert.Same(t, c.FocusControl);
				// Typing a and b, then Left to move the caret between them, then c yields acb.
				Raise(c, "OnKeyPress", new KeyPressEventArgs('a'));
				Raise(c, "OnKeyPress", new KeyPressEventArgs('b'));
				Raise(c, "OnKeyDown", new KeyEventArgs(Keys.Left));
				Raise(c, "OnKeyPress", new KeyPressEventArgs('c'));
				Assert.Equal("acb", t.Text);
			});
		}

		[Fact]
		public void TypingMovesTheCaretAndCutAndPasteMoveTheSelection()
		{
			Edit(c => new FNTextInput(c, "text") { Width = 300 }, (c, t) =>
			{
				CanvasFixture.Tap(c, t);
				// abc leaves the caret at 3, Left moves it to 2, and X gives abXc with the caret
				// at 3. Two Shift+Left select indices 1 to 3, bX; Ctrl+X removes it, leaving ac.
				// After End, Ctrl+V appends bX to give acbX with the caret at 4; Ctrl+A, Ctrl+C
				// copy all four characters, and pasting at the end doubles the text.
				Type(c, "abc");
				Key(c, FNKeyCode.Left);
				Type(c, "X");
				Assert.Equal("abXc", t.Text);
				Assert.Equal(3, t.CaretIndex);
				Key(c, FNKeyCode.Left, FNKeyModifiers.Shift);
				Key(c, FNKeyCode.Left, FNKeyModifiers.Shift);
				Assert.Equal("bX", t.SelectedText);
				Type(c, "\x18");	// Ctrl-X
				Assert.Equal("ac", t.Text);
				Key(c, FNKeyCode.End);
				Type(c, "\x16");	// Ctrl-V
				Assert.Equal("acbX", t.Text);
				Assert.Equal(4, t.CaretIndex);
				Type(c, "\x01\x03");	// Ctrl-A, Ctrl-C
				Key(c, FNKeyCode.End);
				Type(c, "\x16");
				Assert.Equal("acbXacbX", t.Text);
			});
		}

		[Fact]
		public void TheEditContextMenuCutsCopiesAndPastesTheSelection()
		{
			Edit(c => new FNTextInput(c, "text", "ab") { Width = 300 }, (c, t) =>
			{
				CanvasFixture.Tap(c, t);
				// The context menu handlers are called directly with a null sender. Copying must
				// drop the selection and make paste available; pasting then adds ab after the
				// existing ab, and select all followed by cut empties the input.
				FNCaretAnchorController menu = c.SoftInput.CaretAnchorController;
				menu.HandleSelectAllButtonTapped(null, System.EventArgs.Empty);
				menu.HandleCopyButtonTapped(null, System.EventArgs.Empty);
				Assert.False(t.AnySelected);
				Assert.True(t.HasPaste);
				menu.HandlePasteButtonTapped(null, System.EventArgs.Empty);
				Assert.Equal("abab", t.Text);
				menu.HandleSelectAllButtonTapped(null, System.EventArgs.Empty);
				menu.HandleCutButtonTapped(null, System.EventArgs.Empty);
				Assert.Equal("", t.Text);
			});
		}

		static Bitmap Shot(FNCanvas c, FNControl control)
		{
			c.Draw(true);
			Point p = c.CanvasLocation(control);
#pragma warning disable 618
			Bitmap shot = c.GrabScreenshot();
			return shot.Clone(new Rectangle(p, control.Size), shot.PixelFormat);
#pragma warning restore 618
		}

		[Fact]
		public void APasswordInputMasksItsTextAndRefusesCopyAndCut()
		{
			Edit(c => new FNTextInput(c, "password", "iiii") { Width = 300, PasswordChar = '*' }, (c, t) =>
			{
				// iiii and WWWW differ in glyph width, so pixel-equal shots show that both are
				// drawn as the same four mask characters.
				Bitmap narrow = Shot(c, t);
				t.Text = "WWWW";
				Bitmap wide = Shot(c, t);
				for (int x = 0; x < t.Width; x++)
					for (int y = 0; y < t.Height; y++)
						Assert.Equal(narrow.GetPixel(x, y), wide.GetPixel(x, y));
				t.Text = "";
				CanvasFixture.Tap(c, t);
				// Ctrl+A selects pw, and Ctrl+X must leave both the text and the selection in
				// place.
				Type(c, "pw\x01\x18");	// Ctrl-A, Ctrl-X
				Assert.Equal("pw", t.Text);
				Assert.True(t.AllSelected);
			});
		}

		[Fact]
		public void AMaxLengthCutsTheTextAndZeroLiftsTheLimitWithoutClearingIt()
		{
			Edit(c => new FNTextInput(c, "input", "hello"), (c, t) =>
			{
				// Lowering MaxLength to 3 cuts hello to hel; 0 removes the limit but does not
				// bring back the cut characters.
				t.MaxLength = 3;
				Assert.Equal("hel", t.Text);
				t.MaxLength = 0;
				Assert.Equal("hel", t.Text);
			});
		}

		[Fact]
		public void NumberInputsRefuseNonDigitsAndMisplacedSigns()
		{
			Edit(c => new FNIntInput(c, "int") { Text = "" }, (c, t) =>
			{
				CanvasFixture.Tap(c, t);
				// For the int input, 1a-2 gives 12 because the letter and a minus after a digit
				// are refused. A minus typed after Home gives -12. After Home again, 3 before the
				// sign and a second minus are both refused. Eleven nines exceed int, so Value
				// reads 0.
				Type(c, "1a-2");
				Key(c, FNKeyCode.Home);
				Type(c, "-");
				Key(c, FNKeyCode.Home);
				Type(c, "3-");
				Assert.Equal(-12, t.Value);
				Assert.Equal("-12", t.Text);
				t.Text = "99999999999";
				Assert.Equal(0, t.Value);
			});
			Edit(c => new FNUIntInput(c, "uint") { Text = "" }, (c, t) =>
			{
				CanvasFixture.Tap(c, t);
				// An unsigned input refuses the minus and the letter, so -4x2 gives 42.
				Type(c, "-4x2");
				Assert.Equal(42u, t.Value);
			});
		}
	}
}
