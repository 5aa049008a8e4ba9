/*
 * Example host for IxlaRelOpenGLUI: a Form with an FNCanvas that holds the library's controls in tabs.
 * Each control prints what the user did to the console.
 * Arguments: [tab index or title] [seconds after which the window closes itself].
 * The Fonts folder is read from the working directory, so start it from its output folder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI;
using IxlaRel.OpenGL.UI.Controls;
using IxlaRel.OpenGL.UI.Settings;

namespace IxlaRelOpenGLUI.Example
{
	static class Program
	{
		/// <summary>
		/// The canvas is set in Main and the tab container in Build, and Page, ShowMessage,
		/// ShowSettings and WalkAutomation all read these fields, so Build has to run before any of
		/// them.
		/// </summary>
		static FNCanvas canvas;
		static FNTabContainer tabs;

		[STAThread]
		static void Main(string[] args)
		{
			// The GIF is written to disk before the form exists, and Build later reads it back for
			// the static and animated images.
			string gif = MakeGif();
			var form = new Form { Text = "IxlaRelOpenGLUI example", ClientSize = new Size(1000, 700) };
			canvas = new FNCanvas { Dock = DockStyle.Fill, AutomationEnabled = true };
			form.Controls.Add(canvas);
			// The controls are built only once the form is shown. Tab 0 is selected first, then
			// every tab whose index or title matches the first argument (titles compared ignoring
			// case) is selected, so "1" and "values" both pick the Values tab, and the last match
			// wins.
			form.Shown += (s, e) =>
			{
				Build(gif);
				tabs.SelectedTabIndex = 0;
				if (args.Length > 0)
					for (int i = 0; i < tabs.Tabs.Count; i++)
						if (args[0] == i.ToString() || string.Equals(args[0], tabs.Tabs[i].Control.ContainerInfo.Title, StringComparison.OrdinalIgnoreCase))
							tabs.SelectedTabIndex = i;
				Console.WriteLine("started");
			};
			// The delay comes from the second argument or, failing that, from EXAMPLE_SECONDS. "5"
			// gives an Interval of 5000 ms, and int.Parse throws on text that is not a number; the
			// WinForms timer ticks on the UI thread, where it can close the form.
			string secs = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("EXAMPLE_SECONDS");
			if (!string.IsNullOrEmpty(secs))
			{
				var timer = new Timer { Interval = int.Parse(secs) * 1000 };
				timer.Tick += (s, e) => form.Close();
				timer.Start();
			}
			// Application.Run blocks until the form closes.
			Application.Run(form);
		}

		static void Say(string what)
		{
			Console.WriteLine(what);
		}

		/// <summary>
		/// The page is named after its title, and the ContainerInfo title it gets is what Main
		/// matches arguments against and what the Switched handler prints.
		/// </summary>
		static FNControl Page(string title)
		{
			var page = new FNControl(canvas, title, Rectangle.Empty, Color.WhiteSmoke);
			page.ContainerInfo.Title = title;
			tabs.AddTab(page);
			return page;
		}

		/// <summary>
		/// The location is set before the control is added, and the same typed control is returned
		/// so that its events can be wired on the same line.
		/// </summary>
		static T Put<T>(FNControl parent, T control, int x, int y) where T : FNControl
		{
			control.Location = new Point(x, y);
			parent.Add(control);
			return control;
		}

		static void Build(string gif)
		{
			// the library's theme images are blank placeholders: plain colours keep the tab bar and the stack's title bar visible
			FNTabContainer.DefaultTabBar = FNTabContainer.DefaultTabButton = null;
			FNStackContainer.DefaultTitleBar = null;
			FNStackContainer.DefaultTitleBarColor = Color.Gray;
			FNSlider.DefaultFillColor = FNSlider.DefaultFillDisabledColor = Color.SteelBlue;
			FNSlider.DefaultTrackColor = FNSlider.DefaultTrackDisabledColor = Color.LightGray;
			FNSlider.DefaultThickness = 8;

			// menu bar with a popup menu and shortcuts
			var file = new FNMenuItem(canvas, "fileMenu", "&File");
			// Ctrl+O opens the message and Ctrl+S opens the settings popup, the same actions as
			// the buttons on the Popups and Settings pages.
			file.Items.Add(new FNMenuItem(canvas, "messageItem", null, null, "Message...", (s, e) => ShowMessage(), new FNMenuShortcut('O', FNKeyModifiers.Control)));
			file.Items.Add(new FNMenuItem(canvas, "settingsItem", null, null, "Settings...", (s, e) => ShowSettings(), new FNMenuShortcut('S', FNKeyModifiers.Control)));
			file.Items.Add(new FNMenuItem(canvas, "stateItem", null, null, "State", (s, e) => canvas.ShowState()));
			file.Items.Add(new FNMenuItem(canvas, "automationItem", null, null, "Walk UIA", (s, e) => WalkAutomation()));
			canvas.MenuBar = new FNMenuBar(canvas, "menuBar", "Example", items: new FNMenuItemList { file });

			tabs = new FNTabContainer(canvas, "tabs", true);
			// The tab container fills the canvas's client control now, and the Resized handler
			// keeps it at that size afterwards.
			tabs.Frame = new Rectangle(Point.Empty, canvas.ClientControl.Size);
			canvas.ClientControl.Resized += (s, e) => { tabs.Frame = new Rectangle(Point.Empty, canvas.ClientControl.Size); Say("resized " + canvas.ClientControl.Size); };
			tabs.Switched += (s, e) => Say("tab " + e.ToTab.Control.ContainerInfo.Title);
			canvas.ClientControl.Add(tabs);

			// buttons
			FNControl p = Page("Buttons");
			Put(p, new FNButton(canvas, "button", "Button"), 20, 20).Tapped += (s, e) => Say("button clicked");
			// One 100×40 solid-colour bitmap is made for each of the normal, pressed and disabled
			// states.
			var imageButton = Put(p, new FNImageButton(canvas, "imageButton", new FNBitmap(new Size(100, 40), Color.SteelBlue, "imageButtonNormal"),
				new FNBitmap(new Size(100, 40), Color.Navy, "imageButtonPressed"), new FNBitmap(new Size(100, 40), Color.Gray, "imageButtonDisabled")), 140, 20);
			imageButton.Title = "Image";
			imageButton.Tapped += (s, e) => Say("image button clicked");
			var checkbox = Put(p, new FNCheckbox(canvas, "checkbox", "Checkbox"), 20, 80);
			checkbox.ValueChanged += (s, e) => Say("checkbox " + checkbox.Checked);
			var swich = Put(p, new FNSwitch(canvas, "switch", "ON", "OFF"), 20, 140);
			swich.ValueChanged += (s, e) => Say("switch " + swich.On);
			var multi = Put(p, new FNMultiSwitch(canvas, "multiSwitch", new[] { "One", "Two", "Three" }), 20, 200);
			multi.IndexChanged += (s, e) => Say("multi switch " + multi.Index);
			var vmulti = Put(p, new FNVerticalMultiSwitch(canvas, "verticalMultiSwitch", new[] { "Red", "Green", "Blue" }), 400, 20);
			vmulti.IndexChanged += (s, e) => Say("vertical multi switch " + vmulti.Index);
			var radios = new FNButton[3];
			for (int i = 0; i < radios.Length; i++)
			{
				radios[i] = Put(p, new FNButton(canvas, "radio" + i, "Radio " + i), 20 + i * 110, 260);
				// Each radio's Tag is set to its index, 0 to 2.
				radios[i].Tag = i;
			}
			var radio = new FNRadioButtonGroup(radios);
			radio.SelectionChanged += (s, e) => Say("radio " + radio.Value);

			// values
			p = Page("Values");
			var slider = Put(p, new FNSlider(canvas, "slider", true, 0, 10, 5, 1), 20, 20);
			slider.Width = 300;
			slider.PositionChanged += (s, e) => Say("slider " + slider.Position);
			var scrollBar = Put(p, new FNScrollBar(canvas, "scrollBar", null, true, FNScrollBarVisibility.Always), 20, 80);
			scrollBar.Width = 300;
			scrollBar.BackgroundColor = Color.LightGray;
			scrollBar.SetThumbImages(new FNBitmap(new Size(16, 16), Color.SteelBlue, "scrollThumb"));
			scrollBar.PositionChanged += (s, e) => Say("scroll bar " + scrollBar.Position);
			var progress = Put(p, new FNProgressBar(canvas, "progressBar"), 20, 140);
			progress.SetEmptyBarImages(new FNBitmap(new Size(8, 8), Color.LightGray, "progressEmpty"));
			progress.SetFullBarImages(new FNBitmap(new Size(8, 8), Color.SteelBlue, "progressFull"));
			// Progress is set from the slider's Position divided by 10 once here and again on
			// every slider change, so the bar starts in step with the slider; this handler runs
			// alongside the one added above.
			progress.Progress = slider.Position / 10;
			slider.PositionChanged += (s, e) => { progress.Progress = slider.Position / 10; Say("progress " + progress.Progress); };

			// text
			p = Page("Text");
			var text = Put(p, new FNTextInput(canvas, "textInput", "Hello world"), 20, 20);
			text.Width = 300;
			text.ValueChanged += (s, e) => Say("text " + text.Text);
			var password = Put(p, new FNTextInput(canvas, "passwordInput"), 20, 80);
			password.Width = 300;
			password.PasswordChar = '*';
			password.ValueChanged += (s, e) => Say("password length " + password.Text.Length);
			// The signed input starts at -5 and the unsigned one at 5.
			var intInput = Put(p, new FNIntInput(canvas, "intInput", -5), 20, 140);
			intInput.Width = 150;
			intInput.ValueChanged += (s, e) => Say("int " + intInput.Value);
			var uintInput = Put(p, new FNUIntInput(canvas, "uintInput", 5), 200, 140);
			uintInput.Width = 150;
			uintInput.ValueChanged += (s, e) => Say("uint " + uintInput.Value);
			// All four inputs get white backgrounds and black text after they are created.
			foreach (var input in new FNTextInput[] { text, password, intInput, uintInput })
			{
				input.BackgroundColor = Color.White;
				input.TextColor = Color.Black;
			}

			// lists
			p = Page("Lists");
			var list = Put(p, new FNStringList(canvas, "stringList", new Rectangle(0, 0, 200, 200)), 20, 20);
			list.Strings.AddRange(new[] { "Alpha", "Beta", "Gamma", "Delta" });
			list.SelectionChanged += (s, e) => Say("list row " + list.SelectedRow);
			var tree = Put(p, new FNTree(canvas, "tree"), 260, 20);
			tree.Size = new Size(300, 300);
			// Fruit holds Apple and Pear as children, and Bread sits beside it at the top level.
			var fruit = new FNTreeNode("Fruit");
			fruit.Nodes.Add(new FNTreeNode("Apple"));
			fruit.Nodes.Add(new FNTreeNode("Pear"));
			tree.Nodes.Add(fruit);
			tree.Nodes.Add(new FNTreeNode("Bread"));
			tree.AfterSelect += (s, e) => Say("tree selected " + tree.SelectedNode.Text);
			tree.AfterExpand += (s, e) => Say("tree expanded");
			tree.AfterCollapse += (s, e) => Say("tree collapsed");

			// containers
			p = Page("Containers");
			var scroll = Put(p, new FNScrollArea(canvas, "scrollArea", new Rectangle(0, 0, 250, 200), Color.White), 20, 20);
			// The ten buttons start at y = 10 + i × 50, so the last one starts at 460; a content
			// height of 510 leaves 50 below it, and a content width of 230 fits the 250-wide area,
			// so only vertical scrolling is needed.
			for (int i = 0; i < 10; i++)
				Put(scroll, new FNButton(canvas, "scrollButton" + i, "Row " + i), 10, 10 + i * 50).Tapped += (s, e) => Say("scroll area " + ((FNButton)s).Title);
			scroll.ContentSize = new Size(230, 510);
			scroll.PositionChanged += (s, e) => Say("scroll area offset " + scroll.ContentOffset);
			var stack = Put(p, new FNStackContainer(canvas, "stack"), 300, 20);
			stack.Size = new Size(400, 300);
			int depth = 0;
			// push is declared as null first so that the lambda can call itself from each level's
			// Push button. depth++ is a post-increment, so the levels are named "Level 0", "Level
			// 1" and so on.
			Action push = null;
			push = () =>
			{
				var level = new FNControl(canvas, "Level " + depth++, Rectangle.Empty, Color.LightYellow);
				level.ContainerInfo.Title = level.Name;
				Put(level, new FNButton(canvas, "pushButton", "Push"), 20, 20).Tapped += (s, e) => push();
				stack.Push(level);
			};
			// The first level is pushed before the Pushed and Popped handlers are attached, so it
			// is not reported.
			push();
			stack.Pushed += (s, e) => Say("stack pushed, count " + stack.Count);
			stack.Popped += (s, e) => Say("stack popped, count " + stack.Count);

			// popups
			p = Page("Popups");
			Put(p, new FNButton(canvas, "popupButton", "Popup"), 20, 20).Tapped += (s, e) =>
			{
				// A new popup is built on every tap, and its OK button hides that same instance.
				var popup = new FNPopup(canvas, "popup", "Popup", 300);
				popup.ScrollArea.Add(FNUtils.CreateLabel(canvas, "popupLabel", "A plain popup."));
				popup.ShowOkButton((s2, e2) => { Say("popup OK"); canvas.HideModal(popup); });
				canvas.ShowModal(popup);
			};
			Put(p, new FNButton(canvas, "messageButton", "Message"), 140, 20).Tapped += (s, e) => ShowMessage();
			Put(p, new FNButton(canvas, "spinnerButton", "Spinner"), 260, 20).Tapped += (s, e) =>
			{
				canvas.ShowSpinner = true;
				Say("spinner shown");
				// The timer stops itself on its first tick, so the spinner hides once, about 2
				// seconds after it appears.
				var t = new Timer { Interval = 2000 };
				t.Tick += (s2, e2) => { t.Stop(); canvas.ShowSpinner = false; Say("spinner hidden"); };
				t.Start();
			};
			Put(p, new FNButton(canvas, "stateButton", "State"), 380, 20).Tapped += (s, e) => canvas.ShowState();
			var contextTarget = Put(p, new FNButton(canvas, "contextButton", new Size(300, 60), "Right-click me"), 20, 100);
			contextTarget.MouseInput += (s, e) =>
			{
				var m = e.Input as FNMouseInput;
				// The menu opens only when the right button is released, and marking the input as
				// handled stops its further handling.
				if (m != null && m.Button == FNMouseButton.Right && m.Action == FNInputAction.Up)
				{
					var menu = new FNMenuPopup(canvas, "contextMenu", new FNMenuItemList
					{
						new FNMenuItem(canvas, "cutItem", null, null, "Cut", (s2, e2) => Say("context Cut")),
						new FNMenuItem(canvas, "copyItem", null, null, "Copy", (s2, e2) => Say("context Copy")),
					}, true);
					// Cursor.Position is in screen coordinates and is converted to the canvas's
					// client coordinates for the menu.
					menu.Show(canvas.PointToClient(Cursor.Position));
					e.Input.Handled = true;
				}
			};

			// date
			p = Page("Date");
			var date = Put(p, new FNDate(canvas, "date"), 20, 20);
			date.DateSelected += (s, e) => Say("date " + date.Date.ToString("yyyy-MM-dd"));

			// settings
			p = Page("Settings");
			Put(p, new FNButton(canvas, "settingsButton", "Settings"), 20, 20).Tapped += (s, e) => ShowSettings();

			// images
			p = Page("Images");
			Put(p, new FNImage(canvas, "image", new FNBitmap(new Bitmap(gif))), 20, 20);
			// ReadGif makes four coloured-bar frames from the same file for the animation.
			var frames = ReadGif(gif);
			var animated = Put(p, new FNAnimatedImage(canvas, "animatedImage", frames, 0.3f), 100, 20);
			animated.Start();
			var drawing = Put(p, new FNDrawingImage(canvas, "drawing", Color.Blue, 3, new FNBitmap(new Size(300, 200), Color.White, "paper")), 20, 120);
			// Only the Up action of a touch is reported, so each stroke prints one line.
			drawing.TouchInput += (s, e) => { if (((FNTouchInput)e.Input).Action == FNInputAction.Up) Say("drawing line"); };
			var link = Put(p, new FNLink(canvas, "link", "Open example.org", "https://example.org/"), 360, 20);
			link.Tapped += (s, e) => Say("link tapped " + link.Link);	// the link opens through Process.Start; without a browser it shows an error message
			Put(p, new FNBadge(canvas, "badge", "7"), 360, 80).BackgroundColor = Color.Red;

			// accessibility and help
			p = Page("Help");
			var help = Put(p, new FNXmlHelp(canvas, "help"), 20, 20);
			help.Size = new Size(500, 400);
			// help.xml is read from the program's base directory, not from the working directory.
			help.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "help.xml"));
			var walk = Put(p, new FNButton(canvas, "automationButton", "Walk UIA"), 560, 20);
			walk.Tapped += (s, e) => WalkAutomation();
		}

		static void ShowMessage()
		{
			// The button titles and the handlers are paired by position: OK with the first
			// handler, Cancel with the second.
			FNMessage.Show(canvas, "Question", "Proceed?", new[] { "OK", "Cancel" },
				new EventHandler[] { (s, e) => Say("message OK"), (s, e) => Say("message Cancel") });
		}

		static void ShowSettings()
		{
			// A new popup with fresh items is built on every call, so values set earlier are not
			// kept, and the OK button hides the popup.
			var settings = new FNSettingsPopup(canvas, "settingsPopup", "Settings", null, 500);
			var general = new FNGroup(canvas, "generalGroup", "General");
			var sound = new FNSwitchItem(canvas, "soundItem", "Sound");
			sound.ValueChanged += (s, e) => Say("setting sound " + sound.Value);
			general.Add(sound);
			var volume = new FNSliderItem(canvas, "volumeItem", "Volume");
			volume.ValueChanged += (s, e) => Say("setting volume " + volume.Value);
			general.Add(volume);
			var name = new FNTextInputItem(canvas, "nameItem", "Name");
			name.ValueChanged += (s, e) => Say("setting name " + name.Value);
			general.Add(name);
			var other = new FNGroup(canvas, "otherGroup", "Other");
			var check = new FNCheckboxItem(canvas, "checkItem", "Remember");
			check.ValueChanged += (s, e) => Say("setting remember " + check.Value);
			other.Add(check);
			var mode = new FNMultiSwitchItem(canvas, "modeItem", "Mode", new[] { "A", "B" });
			mode.ValueChanged += (s, e) => Say("setting mode " + mode.Value);
			other.Add(mode);
			var day = new FNDateItem(canvas, "dayItem", "Day");
			day.ValueChanged += (s, e) => Say("setting day " + day.Value.ToString("yyyy-MM-dd"));
			other.Add(day);
			settings.GroupScrollArea.Add(general);
			settings.GroupScrollArea.Add(other);
			settings.ShowOkButton((s, e) => canvas.HideModal(settings));
			canvas.ShowModal(settings);
		}

		// walks the UI Automation providers under the canvas's root, naming each, and invokes the "button" provider
		static void WalkAutomation()
		{
			Walk(canvas.AutomationProviderRoot, 0);
		}

		/// <summary>
		/// The tree is walked depth-first, indenting two spaces per level. A Name the provider
		/// cannot give is printed as "(not available)", and any provider whose Name is exactly
		/// "button" and that offers the Invoke pattern is invoked during the walk.
		/// </summary>
		static void Walk(IRawElementProviderFragment node, int level)
		{
			var simple = node as IRawElementProviderSimple;
			object name;
			try { name = simple.GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id); }
			catch (ElementNotAvailableException) { name = "(not available)"; }
			Say(new string(' ', level * 2) + node.GetType().Name + " \"" + name + "\"");
			var invoke = simple.GetPatternProvider(InvokePatternIdentifiers.Pattern.Id) as IInvokeProvider;
			if (invoke != null && "button".Equals(name))
				invoke.Invoke();
			// The children are visited through FirstChild and then NextSibling until null is
			// returned.
			for (var child = node.Navigate(NavigateDirection.FirstChild); child != null; child = child.Navigate(NavigateDirection.NextSibling))
				Walk(child, level + 1);
		}

		// a small GIF made with System.Drawing; it writes one frame, so the animation's frames are copies of it with a coloured bar
		static string MakeGif()
		{
			// The path in the temp folder is fixed, so each run overwrites the same file.
			string path = Path.Combine(Path.GetTempPath(), "ixlarel-example.gif");
			using (var bmp = new Bitmap(64, 64))
			{
				using (var g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					// A 48-pixel orange circle is drawn with an 8-pixel margin on the 64×64 white
					// image.
					g.FillEllipse(Brushes.Orange, 8, 8, 48, 48);
				}
				bmp.Save(path, ImageFormat.Gif);
			}
			return path;
		}

		static FNBitmap[] ReadGif(string path)
		{
			// One frame is made for each of the four colours: a copy of the GIF with an 8-pixel
			// bar in that colour along the bottom, from y 56 to the 64-pixel edge.
			var colors = new[] { Color.Orange, Color.Red, Color.Green, Color.Blue };
			var frames = new FNBitmap[colors.Length];
			using (var gif = new Bitmap(path))
				for (int i = 0; i < frames.Length; i++)
				{
					// Each frame is a copy, so drawing the bar leaves the loaded GIF unchanged for
					// the next frame; the GIF itself is disposed after the loop.
					var frame = new Bitmap(gif);
					using (var g = Graphics.FromImage(frame))
						g.FillRectangle(new SolidBrush(colors[i]), 0, 56, 64, 8);
					frames[i] = new FNBitmap(frame);
				}
			return frames;
		}
	}
}
