using System;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;
using IxlaRel.OpenGL.UI.Automation;

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// Message box with a title, and a message with one or more buttons below.
	/// </summary>
	public class FNMessage : FNPopup
	{
		protected FNLabel				messageLabel;
		protected FNButton[]			buttons;
		protected EventHandler			tappedHandler;

		protected EventHandler			dismissHandler;

		protected int					defaultButtonIndex	= -1;
		protected double				timeout;
		protected FNTimer				timer;

		protected Size					buttonsSize;

		protected bool oneButtonDefaultPress = true;

		/// <summary>
		/// Starts a FNMessage instance.
		/// </summary>
		/// <param name="canvas">Canvas to use.</param>
		/// <param name="name">Name to use.</param>
		/// <param name="title">Title to use.</param>
		/// <param name="message">Message to use.</param>
		/// <param name="buttons">Buttons to use, one FNButton per button.</param>
		/// <param name="defaultButtonIndex">Index of the default button. If none and there is
		/// only one button it is automatically made the default. If <paramref name="timeout"/> is
		/// greater than zero, there must be a default button.</param>
		/// <param name="timeout">Number of seconds to wait before simulating the user pressing
		/// the default button. If zero, the message will only close if a button is pressed.</param>
		/// <param name="dismissHandler">Handler to invoke when the message has been dismissed by the
		/// user; <c>null</c> if none. Since the handler is not invoked if the message times out, we
		/// should use this instead of tappedHandler when nothing needs to be done if the message is
		/// dismissed due to the timeout.</param>
		public FNMessage(FNCanvas canvas, string name, string title, string message, FNButton[] buttons, int defaultButtonIndex = -1, double timeout = 0.0, EventHandler dismissHandler = null) :
				base(canvas, name, title, null, DefaultWidth)
		{
			Initialize(message, buttons, defaultButtonIndex, timeout, dismissHandler);
		}

		/// <summary>
		/// Starts a FNMessage instance.
		/// </summary>
		/// <param name="canvas">Canvas to use.</param>
		/// <param name="name">Title to use.</param>
		/// <param name="title">Title to use.</param>
		/// <param name="message">Message to use.</param>
		/// <param name="buttons">Which buttons to show.</param>
		/// <param name="tappedHandlers">Handlers to invoke when a button is tapped. If <paramref name="buttons"/>
		/// is FNMessageButtons.YesNoCancel, the first handler is the 'Yes' hander, and the second is the 'No'
		/// handler. For all other values of <paramref name="buttons"/> the only handler is the 'OK' handler.</param>
		/// <param name="defaultButtonIndex">Index of the default button.</param>
		/// <param name="timeout">Number of seconds to wait before simulating the user pressing
		/// the default button. If zero, the message will only close if a button is pressed.</param>
		/// <param name="dismissHandler">Handler to invoke when the message has been dismissed by the
		/// user; <c>null</c> if none. Since the handler is not invoked if the message times out, we
		/// should use this instead of tappedHandler when nothing needs to be done if the message is
		/// dismissed due to the timeout.</param>
		/// <param name="oneButtonDefaultPress">If <c>true</c> and there is only one button, pressing
		/// any key/button will activate the default button, otherwise only the button itself or the
		/// keys that its Enter/Escape properties are associated with activate it.</param>
		public FNMessage(FNCanvas canvas, string name, string title, string message, FNMessageButtons buttons,
							EventHandler[] tappedHandlers = null, int defaultButtonIndex = -1, double timeout = 0.0,
							EventHandler dismissHandler = null, bool oneButtonDefaultPress = true) :
				base(canvas, name, title, null, DefaultWidth)
		{
			FNButton[] allButtons = null;

			this.oneButtonDefaultPress = oneButtonDefaultPress;

			switch (buttons)
			{
				case FNMessageButtons.OK:
					allButtons = new FNButton[1];
					var okHandler = (tappedHandlers != null && tappedHandlers.Length > 0 ? tappedHandlers[0] : null);
					allButtons[0] = FNUtils.CreateOkButton(canvas, "okButton", okHandler);
					break;

				case FNMessageButtons.Cancel:
					allButtons = new FNButton[1];
					allButtons[0] = FNUtils.CreateCancelButton(canvas, "cancelButton", (tappedHandlers != null && tappedHandlers.Length > 0 ? tappedHandlers[0] : null));
					break;

				case FNMessageButtons.OKCancel:
					allButtons = new FNButton[2];
					allButtons[0] = FNUtils.CreateCancelButton(canvas, "cancelButton", (tappedHandlers != null && tappedHandlers.Length > 1 ? tappedHandlers[1] : null));
					allButtons[1] = FNUtils.CreateOkButton(canvas, "okButton", (tappedHandlers != null && tappedHandlers.Length > 0 ? tappedHandlers[0] : null));
					break;

				case FNMessageButtons.YesNo:
					allButtons = new FNButton[2];
					allButtons[0] = FNUtils.CreateNoButton(canvas, "noButton", (tappedHandlers != null && tappedHandlers.Length > 1 ? tappedHandlers[1] : null));
					allButtons[1] = FNUtils.CreateYesButton(canvas, "yesButton", (tappedHandlers != null && tappedHandlers.Length > 0 ? tappedHandlers[0] : null));
					break;

				case FNMessageButtons.YesNoCancel:
					allButtons = new FNButton[3];
					allButtons[0] = FNUtils.CreateCancelButton(canvas, "cancelButton", (tappedHandlers != null && tappedHandlers.Length > 2 ? tappedHandlers[2] : null));
					allButtons[1] = FNUtils.CreateBlueButton(canvas, "noButton", FNRes.Str.No, FNButton.DefaultSize.Width, null, null, (tappedHandlers != null && tappedHandlers.Length > 1 ? tappedHandlers[1] : null));
					allButtons[2] = FNUtils.CreateYesButton(canvas, "yesButton", (tappedHandlers != null && tappedHandlers.Length > 0 ? tappedHandlers[0] : null));
					break;
			}

			Initialize(message, allButtons, defaultButtonIndex, timeout, dismissHandler);
		}

		/// <summary>
		/// Starts a FNMessage instance.
		/// </summary>
		/// <param name="canvas">Canvas to use.</param>
		/// <param name="name">Name to use.</param>
		/// <param name="title">Title to use.</param>
		/// <param name="message">Message to use.</param>
		/// <param name="buttons">Button titles.</param>
		/// <param name="tappedHandlers">Buttons' tapped handlers.</param>
		/// <param name="defaultButtonIndex">Index of the default button. If none and there is
		/// only one button it is automatically made the default. If <paramref name="timeout"/> is
		/// greater than zero, there must be a default button.</param>
		/// <param name="timeout">Number of seconds to wait before simulating the user pressing
		/// the default button. If zero, the message will only close if a button is pressed.</param>
		/// <param name="dismissHandler">Handler to invoke when the message has been dismissed by the
		/// user; <c>null</c> if none. Since the handler is not invoked if the message times out, we
		/// should use this instead of tappedHandler when nothing needs to be done if the message is
		/// dismissed due to the timeout.</param>
		public FNMessage(FNCanvas canvas, string name, string title, string message, string[] buttons,
							EventHandler[] tappedHandlers = null, int defaultButtonIndex = -1, double timeout = 0.0,
							EventHandler dismissHandler = null) :
				base(canvas, name, title, null, DefaultWidth)
		{
			FNImageButton[] btns =
				new FNImageButton[buttons != null && buttons.Length > 0 ? buttons.Length : 1];
			EventHandler handler;
			int i;

			if (buttons != null && buttons.Length > 0)
			{
				for (i = 0; i < buttons.Length - 1; i++)
				{
					handler = (tappedHandlers != null && i < tappedHandlers.Length ? tappedHandlers[i] : null);
					btns[i] = FNUtils.CreateSecondaryButton(canvas, "msgButton" + i, buttons[i], handler);
					if (btns[i].Width < btns[i].TitleLabel.Width + FNMessage.DefaultExtraButtonWidth)
						btns[i].Width = btns[i].TitleLabel.Width + FNMessage.DefaultExtraButtonWidth;
				}
				i = buttons.Length - 1;
				handler = (tappedHandlers != null && i < tappedHandlers.Length ? tappedHandlers[i] : null);
				btns[i] = FNUtils.CreatePrimaryButton(canvas, "msgButton" + i, buttons[i], handler);
				if (btns[i].Width < btns[i].TitleLabel.Width + FNMessage.DefaultExtraButtonWidth)
					btns[i].Width = btns[i].TitleLabel.Width + FNMessage.DefaultExtraButtonWidth;
			}
			else
			{
				handler = (tappedHandlers != null && tappedHandlers.Length > 0 ? tappedHandlers[0] : null);
				btns[0] = FNUtils.CreateOkButton(canvas, "okButton", handler);
			}

			string msg = message;
			FNButton[] btns2 = btns;
			Initialize(msg, btns2, defaultButtonIndex, timeout, dismissHandler);
		}

		/// <summary>
		/// Releases the unmanaged resources used by the FNMessage and optionally releases
		/// the managed resources.
		/// </summary>
		/// <param name="disposing">Indicates whether to release both managed and unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			messageLabel = null;
			buttons = null;
			tappedHandler = null;
			if (timer != null)
				timer.Stop();
			timer = null;
			base.Dispose(disposing);
		}

		// Initializes the message.

		private void Initialize(string message, FNButton[] buttons, int defaultButtonIndex = -1, double timeout = 0.0,
								EventHandler dismissHandler = null)
		{
			this.defaultButtonIndex = defaultButtonIndex;
			this.timeout = timeout;

			// if we don't have a message, use "Message" as the message

			if (String.IsNullOrEmpty(message))
				message = FNRes.Str.Message;

			// if we don't get any buttons, create an OK button

			if (buttons == null || buttons.Length == 0)
				buttons = new FNButton[] { FNUtils.CreateOkButton(canvas, "okButton", null) };

			// if we only have one button it handles both the Enter and Escape keys

			if (buttons.Length == 1)
			{
				buttons[0].EnterHandler = buttons[0].EscapeHandler = true;
			}

			// need all buttons to be the same width

			FNUtils.AdjustButtonWidths(buttons);

			// set the tapped handler for all buttons

			tappedHandler = HandleButtonTapped;
			this.dismissHandler = dismissHandler;

			// create our message box

			this.buttons = new FNButton[buttons.Length];
			buttonsSize = Size.Empty;
			for (int i = 0; i < buttons.Length; i++)
			{
				FNButton button = buttons[i];
				this.buttons[i] = button;
				button.Tapped += tappedHandler;
				buttonsSize.Width += button.Width + DefaultSpacing;
				if (buttonsSize.Height < button.Height)
					buttonsSize.Height = button.Height;
				Add(button);
			}
			buttonsSize.Width -= buttonsSize.Width != 0 ? DefaultSpacing : 0;

			messageLabel = FNUtils.CreateLabel(canvas, "messageLabel", message, FNFont.DefaultFontSize, FNTextAutoSize.WidthHeight, false, false, false);
			messageLabel.Alignment = FNTextAlignment.MiddleCenter;
			messageLabel.AutomationId = DefaultName;
			ScrollArea.Add(messageLabel);

			// arrange the content

			CanvasResized();
		}

		/// <summary>
		/// Recalculate the popup's dimensions.
		/// </summary>
		public override void Refresh(bool force = false)
		{
			if (needsRefresh | force && messageLabel != null)
			{
				// set the message size

				frame.Width = Math.Max(Math.Max(CalculatedTitleWidth, messageLabel.Width), buttonsSize.Width) + DefaultPadding * 4;

				// refresh the content

				base.Refresh(force);

				// position the content

				messageLabel.Location = new Point((ScrollArea.Width - messageLabel.Width) / 2, DefaultPadding * 2);

				// position our buttons

				int x = (Width - buttonsSize.Width) / 2;
				int y = ScrollArea.Bottom + DefaultPadding * 2;
				foreach (FNButton btn in buttons)
				{
					btn.Location = new Point(x, y + ((buttonsSize.Height - btn.Height) / 2));
					x += btn.Width + DefaultSpacing;
				}
			}
		}

		/// <summary>
		/// Called when something may have changed in the canvas size, if we control
		/// the size of the canvas, or if the canvas the control is on changed size.
		/// </summary>
		public override void CanvasResized()
		{
			// ensure the message size in its frame

			if (messageLabel.AutoSize != FNTextAutoSize.WidthHeight)
			{
				messageLabel.Wrap = FNWrapType.None;
				messageLabel.AutoSize = FNTextAutoSize.WidthHeight;
			}

			int maxWidth = canvas.Width * 9 / 10 - DefaultPadding * 2;
			if (messageLabel.Width > maxWidth)
			{
				messageLabel.Wrap = FNWrapType.Word;
				messageLabel.Width = maxWidth;
				messageLabel.AutoSize = FNTextAutoSize.Height;
			}

			base.CanvasResized();
		}

		/// <summary>
		/// The handler to invoke when the message has been dismissed by the user.
		/// </summary>
		public EventHandler DismissHandler
		{
			get => dismissHandler;
		}

		#region Calculated values

		/// <summary>
		/// The height of the message. This is valid only after Refresh has be called.
		/// </summary>
		public override int CalculatedContentHeight
		{
			get => messageLabel.Height + DefaultPadding * 2;
		}

		/// <summary>
		/// The height of the button(s) and all the border and padding. This is valid only
		/// after Refresh has be called.
		/// </summary>
		public override int CalculatedNonContentHeight
		{
			get => base.CalculatedNonContentHeight + buttonsSize.Height + DefaultPadding * 3;
		}

		#endregion

		#region Event handlers

		// Invoked when a button has been tapped.

		private void HandleButtonTapped(object sender, EventArgs e)
		{
			if (timer != null)
				timer.Stop();
			if (canvas != null)
				canvas.HideModal(this);
			if (buttons != null)
			{
				foreach (FNButton btn in buttons)
					btn.Tapped -= tappedHandler;
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// The message buttons.
		/// </summary>
		public FNButton[] Buttons
		{
			get => buttons;
		}

		/// <summary>
		/// The index of the default button, or -1 if none.
		/// </summary>
		public int DefaultButtonIndex
		{
			get => defaultButtonIndex;
			set => defaultButtonIndex = value;
		}

		/// <summary>
		/// The number of seconds between when a message is shown and the message is automatically closed,
		/// if zero the message is not closed automatically. If not zero there must be a default button set.
		/// </summary>
		public double Timeout
		{
			get => timeout;
			set => timeout = value;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Closes this message by pressing the default button, or the only button.
		/// </summary>
		public void Close()
		{
			if (timer != null)
				timer.Stop();
			if (Buttons.Length == 1 && oneButtonDefaultPress)
			{
				defaultButtonIndex = 0;
			}
			FNButton btn = defaultButtonIndex >= 0 && defaultButtonIndex < Buttons.Length ? Buttons[defaultButtonIndex] : null;
			if (btn != null)
				btn.Tap();
			else
				canvas.HideModal(this);
		}

		#endregion

		#region Utility methods

		/// <summary>
		/// The name to use for messages created without a specified name.
		/// </summary>
		public static string DefaultName = "Message";

		/// <summary>
		/// The title to use for messages created without a title.
		/// </summary>
		public static string DefaultTitle = FNRes.Str.Message;

		/// <summary>
		/// The title to use for error messages created without a title.
		/// </summary>
		public static string DefaultErrorTitle = FNRes.Str.Error;

		/// <summary>
		/// The default minimum width for message boxes.
		/// </summary>
		public static int DefaultWidth = FNCanvas.Scale(2000);

		/// <summary>
		/// The horizontal padding for image buttons in messages when they are auto-sized.
		/// </summary>
		public static int DefaultExtraButtonWidth = FNCanvas.Scale(40);

		/// <summary>
		/// The horizontal spacing between message buttons when they are laid out within a message.
		/// </summary>
		public static int DefaultSpacing = FNCanvas.Scale(20);

		/// <summary>
		/// Shows a modal message with the specified title, message, and buttons, and a default button and timeout.
		/// </summary>
		/// <param name="msg">The message to show.</param>
		public static void Show(FNMessage msg)
		{
			msg.Canvas.ShowModal(msg, false, true, msg.DismissHandler);
			if (msg.Timeout != 0.0)
			{
				FNButton button = msg.DefaultButtonIndex >= 0 && msg.DefaultButtonIndex < msg.Buttons.Length ? msg.Buttons[msg.DefaultButtonIndex] : null;
				if (button != null)
				{
					msg.timer = new FNTimer(msg.Timeout, (sender, e) => { button.Tap(); }, false);
					msg.timer.Start();
				}
			}
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, and buttons, and a default button and timeout.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="title">The message's title.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="buttons">The buttons to display.</param>
		/// <param name="defaultButton">The index of the default button, or -1 if none.</param>
		/// <param name="timeout">The timeout for the default button.</param>
		public static void Show(FNCanvas canvas, string title, string message, FNButton[] buttons, int defaultButtonIndex = -1, double timeout = 0.0)
		{
			Show(new FNMessage(canvas, DefaultName, title, message, buttons, defaultButtonIndex, timeout));
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, buttons, and optional context.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="title">The message's title.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="buttons">The buttons to display.</param>
		/// <param name="tappedHandlers">Handlers to invoke when a button is tapped. If <paramref name="buttons"/>
		/// is FNMessageButtons.YesNoCancel, the first handler is the 'Yes' hander, and the second is the 'No'
		/// handler. For all other values of <paramref name="buttons"/> the only handler is the 'OK' handler.</param>
		/// <param name="defaultButtonIndex">Index of the default button.</param>
		/// <param name="timeout">Number of seconds to wait before simulating the user pressing
		/// the default button. If zero, the message will only close if a button is pressed.</param>
		public static void Show(FNCanvas canvas, string title, string message, FNMessageButtons buttons,
									EventHandler[] tappedHandlers, int defaultButtonIndex = -1, double timeout = 0.0)
		{
			Show(new FNMessage(canvas, DefaultName, title, message, buttons, tappedHandlers, defaultButtonIndex, timeout));
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, buttons, and optional context.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="title">The message's title.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="buttons">Button titles.</param>
		/// <param name="tappedHandlers">Buttons' tapped handlers.</param>
		/// <param name="defaultButtonIndex">Index of the default button.</param>
		/// <param name="timeout">Number of seconds to wait before simulating the user pressing
		/// the default button. If zero, the message will only close if a button is pressed.</param>
		public static void Show(FNCanvas canvas, string title, string message, string[] buttons,
									EventHandler[] tappedHandlers = null, int defaultButtonIndex = -1, double timeout = 0.0)
		{
			Show(new FNMessage(canvas, DefaultName, title, message, buttons, tappedHandlers, defaultButtonIndex, timeout));
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, and buttons, and a default button and timeout.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="buttons">The buttons to display.</param>
		/// <param name="defaultButton">The index of the default button, or -1 if none.</param>
		/// <param name="timeout">The timeout for the default button.</param>
		public static void Show(FNCanvas canvas, string message, FNButton[] buttons, int defaultButtonIndex = -1, double timeout = 0.0)
		{
			Show(new FNMessage(canvas, DefaultName, DefaultTitle, message, buttons, defaultButtonIndex, timeout));
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, buttons, and optional context.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="buttons">The buttons to display.</param>
		/// <param name="tappedHandlers">Handlers to invoke when a button is tapped. If <paramref name="buttons"/>
		/// is FNMessageButtons.YesNoCancel, the first handler is the 'Yes' hander, and the second is the 'No'
		/// handler. For all other values of <paramref name="buttons"/> the only handler is the 'OK' handler.</param>
		/// <param name="defaultButtonIndex">Index of the default button.</param>
		/// <param name="timeout">Number of seconds to wait before simulating the user pressing
		/// the default button. If zero, the message will only close if a button is pressed.</param>
		/// <param name="dismissHandler">Handler to invoke when the message has been dismissed by the
		/// user; <c>null</c> if none. Since the handler is not invoked if the message times out, we
		/// should use this instead of tappedHandler when nothing needs to be done if the message is
		/// dismissed due to the timeout.</param>
		public static void Show(FNCanvas canvas, string message, FNMessageButtons buttons, EventHandler[] tappedHandlers,
									int defaultButtonIndex = -1, double timeout = 0.0, EventHandler dismissHandler = null)
		{
			Show(new FNMessage(canvas, DefaultName, DefaultTitle, message, buttons, tappedHandlers, defaultButtonIndex, timeout, dismissHandler));
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, buttons, and optional context.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="buttons">Button titles.</param>
		/// <param name="tappedHandlers">Buttons' tapped handlers.</param>
		/// <param name="defaultButtonIndex">Index of the default button.</param>
		/// <param name="timeout">Number of seconds to wait before simulating the user pressing
		/// the default button. If zero, the message will only close if a button is pressed.</param>
		public static void Show(FNCanvas canvas, string message, string[] buttons, EventHandler[] tappedHandlers = null,
									int defaultButtonIndex = -1, double timeout = 0.0)
		{
			Show(new FNMessage(canvas, DefaultName, DefaultTitle, message, buttons, tappedHandlers, defaultButtonIndex, timeout));
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, and buttons, and a default button and timeout.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="title">The message's title.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="button">The buttons to display.</param>
		/// <param name="defaultButton">The index of the default button, or -1 if none.</param>
		/// <param name="timeout">The timeout for the default button.</param>
		public static void Show(FNCanvas canvas, string title, string message, FNButton button, int defaultButtonIndex = -1, double timeout = 0.0)
		{
			Show(canvas, title, message, button != null ? new FNButton[] { button } : null, defaultButtonIndex, timeout);
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, and buttons, and a default button and timeout.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="title">The message's title.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="buttons">The buttons to display.</param>
		/// <param name="tappedHandlers">Handlers to invoke when a button is tapped. If <paramref name="buttons"/>
		/// is FNMessageButtons.YesNoCancel, the first handler is the 'Yes' hander, and the second is the 'No'
		/// handler. For all other values of <paramref name="buttons"/> the only handler is the 'OK' handler.</param>
		/// <param name="defaultButtonIndex">Index of the default button.</param>
		/// <param name="timeout">Number of seconds to wait before simulating the user pressing
		/// the default button. If zero, the message will only close if a button is pressed.</param>
		public static void Show(FNCanvas canvas, string title, string message, FNMessageButtons button,
									EventHandler tappedHandler, int defaultButtonIndex = -1, double timeout = 0.0)
		{
			Show(canvas, title, message, button, tappedHandler != null ? new EventHandler[] { tappedHandler } : null,
					defaultButtonIndex, timeout);
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, and buttons, and a default button and timeout.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="title">The message's title.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="button">The buttons to display.</param>
		/// <param name="tappedHandler">Handler to invoke when a button is tapped. This is the 'OK' hander.</param>
		/// <param name="defaultButton">The index of the default button, or -1 if none.</param>
		/// <param name="timeout">The timeout for the default button.</param>
		public static void Show(FNCanvas canvas, string title, string message, string button, EventHandler tappedHandler = null,
									int defaultButtonIndex = -1, double timeout = 0.0)
		{
			Show(canvas, title, message, button != null ? new string[] { button } : null, tappedHandler != null ? new EventHandler[] { tappedHandler } : null, defaultButtonIndex, timeout);
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, and buttons, and a default button and timeout.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="buttons">The buttons to display.</param>
		/// <param name="defaultButton">The index of the default button, or -1 if none.</param>
		/// <param name="timeout">The timeout for the default button.</param>
		public static void Show(FNCanvas canvas, string message, FNButton button, int defaultButtonIndex = -1, double timeout = 0.0)
		{
			Show(canvas, DefaultTitle, message, button != null ? new FNButton[] { button } : null, defaultButtonIndex, timeout);
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, buttons, and optional context.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="buttons">The buttons to display.</param>
		/// <param name="tappedHandlers">Handlers to invoke when a button is tapped. If <paramref name="buttons"/>
		/// is FNMessageButtons.YesNoCancel, the first handler is the 'Yes' hander, and the second is the 'No'
		/// handler. For all other values of <paramref name="buttons"/> the only handler is the 'OK' handler.</param>
		/// <param name="defaultButtonIndex">Index of the default button.</param>
		/// <param name="timeout">Number of seconds to wait before simulating the user pressing
		/// the default button. If zero, the message will only close if a button is pressed.</param>
		/// <param name="dismissHandler">Handler to invoke when the message has been dismissed by the
		/// user; <c>null</c> if none. Since the handler is not invoked if the message times out, we
		/// should use this instead of tappedHandler when nothing needs to be done if the message is
		/// dismissed due to the timeout.</param>
		public static void Show(FNCanvas canvas, string message, FNMessageButtons buttons, EventHandler tappedHandler,
									int defaultButtonIndex = -1, double timeout = 0.0, EventHandler dismissHandler = null)
		{
			EventHandler[] handlers = tappedHandler != null ? new EventHandler[] { tappedHandler } : null;
			Show(new FNMessage(canvas, DefaultName, DefaultTitle, message, buttons, handlers, defaultButtonIndex, timeout, dismissHandler));
		}

		/// <summary>
		/// Shows a modal message with the specified title, message, and with only an OK button.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="title">The message's title.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="tappedHandler">Handler to invoke when the button is tapped. This is the 'OK' hander.</param>
		/// <param name="timeout">The timeout for the OK button.</param>
		public static void Show(FNCanvas canvas, string title, string message, EventHandler tappedHandler, double timeout = 0.0)
		{
			Show(canvas, title, message, null, tappedHandler, 0, timeout);
		}

		/// <summary>
		/// Shows a modal message with the specified message and with only an OK button.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="tappedHandler">Handler to invoke when the button is tapped. This is the 'OK' hander.</param>
		/// <param name="timeout">The timeout for the OK button.</param>
		public static void Show(FNCanvas canvas, string message, EventHandler tappedHandler, double timeout = 0.0)
		{
			Show(canvas, DefaultTitle, message, tappedHandler, timeout);
		}

		/// <summary>
		/// Shows a modal message with the specified message and with only an OK button.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="message">The message's text.</param>
		/// <param name="timeout">The timeout for the OK button.</param>
		public static void Show(FNCanvas canvas, string message, double timeout)
		{
			Show(canvas, message, null, timeout);
		}

		/// <summary>
		/// Shows a modal message with the specified message and with only an OK button.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="message">The message's text.</param>
		public static void Show(FNCanvas canvas,  string message)
		{
			Show(canvas, message, 0.0);
		}

		/// <summary>
		/// Shows a modal message with the specified title and message, and with only an OK button.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="title">The message's title.</param>
		/// <param name="message">The message's text.</param>
		public static void Show(FNCanvas canvas, string title, string message)
		{
			Show(canvas, title, message, null, 0.0);
		}

		/// <summary>
		/// Shows a modal error message with the specified message, and with only an OK button.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="title">The error message's title.</param>
		/// <param name="message">The error message's text.</param>
		/// <param name="tappedHandler">Handler to invoke when the button is tapped. This is the 'OK' hander.</param>
		/// <param name="timeout">The timeout for the OK button.</param>
		public static void Error(FNCanvas canvas, string title, string message, EventHandler tappedHandler = null, double timeout = 0.0)
		{
			Show(canvas, title, message, null, tappedHandler, 0, timeout);
		}

		/// <summary>
		/// Shows a modal error message with the specified title and message, and with only an OK button.
		/// </summary>
		/// <param name="canvas">The canvas to display the message on.</param>
		/// <param name="message">The error message's text.</param>
		/// <param name="tappedHandler">Handler to invoke when the button is tapped. This is the 'OK' hander.</param>
		/// <param name="timeout">The timeout for the OK button.</param>
		public static void Error(FNCanvas canvas, string message, EventHandler tappedHandler = null, double timeout = 0.0)
		{
			Error(canvas, DefaultErrorTitle, message, tappedHandler, timeout);
		}

		#endregion

	}

}
