namespace IxlaRel.OpenGL.UI
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using OpenTK;
	using OpenTK.Graphics.OpenGL;
	using IxlaRel.OpenGL.UI.Controls;

	/// <summary>
	/// Soft input keyboard.
	/// </summary>
	public class FNSoftInput
	{
		/// <summary>
		/// Soft input event data class.
		/// </summary>
		public class SoftInputEventArgs : EventArgs
		{
			/// <summary>Soft input text input.</summary>
			public FNControl TextInput;

			/// <summary>Soft input visibility.</summary>
			public bool Visible;

			/// <summary>Soft input size.</summary>
			public Size Size = Size.Empty;
			
			/// <summary>Soft input offset.</summary>
			public Size Offset = Size.Empty;
			
			/// <summary>
			/// Initializes a new instance of the IxlaRel.OpenGL.UI.FNSoftInput.SoftInputEventArgs class.
			/// </summary>
			/// <param name="visible">Soft input visibility.</param>
			/// <param name="size">Soft input size.</param>
			/// <param name="offset">Soft input offset.</param>
			/// <param name="fic">Control for the text input.</param>
			public SoftInputEventArgs(bool visible, Size size, Size offset, FNControl fic)
			{
				Visible = visible;
				Size = size;
				Offset = offset;
				TextInput = fic;
			}
		}

		/// <summary>Occurs when the visibility or size of the soft input changes.</summary>
		public event EventHandler SizeChanged;
		
		/// <summary>Occurs when the text input control attached to the soft input changes.</summary>
		public event EventHandler TextInputControlChanged;

		private FNCanvas canvas;
		private FNCaretAnchorController caretAnchorController;
		private FNTextInput textInput = null;	// text input control the soft input is attached to
		private bool showingKeyboard = false;	// flag whether the soft input is showing
		private bool needRestartInput = false;	// flag indicating the text input control attachment changed
		private Size size = Size.Empty;			// soft input size

		private bool justHidden;
		private FNTimer justHiddenTimer;

		/// <summary>
		/// Initializes a new instance of the IxlaRel.OpenGL.UI.FNSoftInput class.
		/// </summary>
		/// <param name="canvas">OpenGL control for the soft input.</param>
		public FNSoftInput(FNCanvas canvas)
		{
			this.canvas = canvas;
			caretAnchorController = new FNCaretAnchorController(canvas);			
		}

		/// <summary>
		/// Called to initialize the soft input.
		/// </summary>
		public void Initialize()
		{
			justHiddenTimer = new FNTimer(0.2, HandleJustHiddenTimer, false);
			caretAnchorController.Initialize();
			canvas.FocusControlChanged += new EventHandler(HandleFocusControlChanged);
			InitializeInternal();
		}
		
		/// <summary>
		/// Gets or sets the size of the soft input.
		/// </summary>
		/// <value>The size of the soft input.</value>
		public Size Size
		{
			get { return size; }
			set
			{
				if (!size.Equals(value))
				{
					size = value;
					if (SizeChanged != null)
						SizeChanged(this, CreateEventArgs);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text input the soft input is attached to.
		/// </summary>
		/// <value>The text input.</value>
		public FNTextInput TextInput
		{
			get { return textInput; }
			set
			{
				if (value != TextInput)
				{
					textInput = value;
					if (TextInputControlChanged != null)
						TextInputControlChanged(this, CreateEventArgs);
				}
			}
		}
		
		/// <summary>
		/// Gets the offset to take into account the drag anchor.
		/// </summary>
		/// <value>The offset.</value>
		public Size Offset
		{
			get { return new Size(0, FNCaretAnchorController.GetAnchorSize(canvas).Height); }
		}

		/// <summary>
		/// Gets a value indicating whether the soft input is visible.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		public bool Visible
		{
			get { return !size.IsEmpty; }
		}
		
		/// <summary>
		/// Gets the caret anchor controller.
		/// </summary>
		/// <value>The caret anchor controller.</value>
		public FNCaretAnchorController CaretAnchorController
		{
			get { return caretAnchorController; }
		}
		
		/// <summary>
		/// Gets an event argument for the SizeChanged and TextInputControlChanged events.
		/// </summary>
		/// <value>An event argument for the SizeChanged and TextInputControlChanged events.</value>
		public SoftInputEventArgs CreateEventArgs
		{
			get
			{
				FNControl control = TextInput;
				if (control != null && control.Parent != null && control.Parent is Settings.FNItem)
					control = control.Parent;
				return new SoftInputEventArgs(this.Visible, Size, Offset, control);
			}
		}

		private void HandleFocusControlChanged(object sender, EventArgs e)
		{
			if (!(canvas.FocusControl is FNTextInput) &&	// not touching a textinput control, so hide the keyboard (any textinput control's GotFocus event handler will show it later)
					!caretAnchorController.AnchorHasFocus &&		// and not touching a caret anchor
					!CaretAnchorController.ContextMenuHasFocus)		// or a caret anchor context menu
			{
				if (canvas.IsTouchScreen && TextInput != null)
					TextInput.Editing = false;
				DetachAndHideKeyboard(TextInput);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the keyboard was just hidden.
		/// </summary>
		/// <value><c>true</c> if just hidden; otherwise, <c>false</c>.</value>
		public bool JustHidden
		{
			get { return justHidden; }
		}
		private void HandleJustHiddenTimer(object sender, EventArgs e) { justHidden = false; }

		/// <summary>
		/// Called to initialize the soft input.
		/// </summary>
		private void InitializeInternal()
		{
		}

		/// <summary>
		/// Attaches the soft input to a text input control.
		/// </summary>
		/// <param name="ti">Text input control.</param>
		/// <returns><c>true</c> if attached; otherwise, <c>false</c>.</returns>
		public bool Attach(FNTextInput ti)
		{
			if (TextInput != ti)
			{
				caretAnchorController.Attach(ti);
				TextInput = ti;
				needRestartInput = true;
				if (showingKeyboard)
					ShowKeyboard(ti);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shows the soft input if it's not already showing.
		/// </summary>
		/// <param name="ti">Text input control to show for.</param>
		public void ShowKeyboard(FNTextInput ti)
		{
			if (textInput == ti)
			{
				if (!showingKeyboard)
					showingKeyboard = true;
				if (needRestartInput)
					needRestartInput = false;
			}
		}
		
		/// <summary>
		/// Hides the soft input if it's attached to a text input control.
		/// </summary>
		/// <param name="ti">Text input control to hide for.</param>
		public void DetachAndHideKeyboard(FNTextInput ti)
		{
			if (ti != null && TextInput == ti)
			{
				caretAnchorController.Detach(TextInput);
				TextInput = null;
				showingKeyboard = false;
				if (canvas.OnScreenKeyboardVisible)
				{
					CloseOnScreenKeyboard();
					justHidden = true;
					justHiddenTimer.Start();
				}
			}
		}

		private void CloseOnScreenKeyboard()
		{
			const uint WM_SYSCOMMAND = 274;
			const uint SC_CLOSE = 61536;
			IntPtr hWnd = FNWin32Api.FindWindow("IPTip_Main_Window", null);
			FNWin32Api.PostMessage(hWnd, WM_SYSCOMMAND, new IntPtr(SC_CLOSE), new IntPtr(0));
			canvas.OnScreenKeyboardVisible = false;
		}
	}
}
