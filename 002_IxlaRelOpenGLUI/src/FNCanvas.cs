using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Windows.Threading;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTKGLControl = OpenTK.GLControl;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Automation;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI
{
	/// <summary>
	/// Canvas for drawing OpenGL images and for the root control of a GUI.
	/// </summary>
	public class FNCanvas : OpenTKGLControl
	{
		#region Class constants

		public static float DefaultDrawTimerInterval = 0.033f;
		public static Color DefaultModalOverlayColor = Color.FromArgb(96, 0, 0, 0);
		public static string DefaultStateKey = "ShOwStAtE";
		public static BlendingFactorSrc DefaultBlendFactorSrcRGB = BlendingFactorSrc.SrcAlpha;
		public static BlendingFactorSrc DefaultBlendFactorSrcAlpha = BlendingFactorSrc.One;
		public static BlendingFactorDest DefaultBlendFactorDstRGB = BlendingFactorDest.OneMinusSrcAlpha;
		public static BlendingFactorDest DefaultBlendFactorDstAlpha = BlendingFactorDest.One;

		protected const float MAX_FRAME_DELAY_MULTIPLIER = 3.0f;

		public static Rectangle InitialFrame = new Rectangle(0, 0, 400, 300);

		// context creation retries
		private const int CREATE_CONTEXT_RETRY_PERIOD = 500;
		private const int CREATE_CONTEXT_NUM_RETRIES = 60;

		// Win32 messages and values
		private const int WM_GETOBJECT = 0x003D;
		private const int WM_NCHITTEST = 0x0084;
		private const int WM_GESTURE = 0x0119;
		private const int WM_SYSCOMMAND = 0x0112;
		private const int SC_CLOSE = 0xF060;
		private const int HTTRANSPARENT = -1;
		private const int UIA_ROOT_OBJECT_ID = -25;
		private const int GID_ZOOM = 3;
		private const int GID_PAN = 4;
		private const int GID_PRESSANDTAP = 7;
		private const int GF_BEGIN = 1;
		private const int GF_END = 4;
		private const int GC_PAN_WITH_SINGLE_FINGER_VERTICALLY = 0x2;
		private const int GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY = 0x4;
		private const int SM_TABLETPC = 86;
		private const int SM_CONVERTIBLESLATEMODE = 0x2003;

		#endregion
		#region Delegates

		/// <summary>
		/// Signature for opening a URI.
		/// </summary>
		/// <param name="uri">URI</param>
		/// <returns></returns>
		public delegate bool OpenUriDelegate(string uri);
		public OpenUriDelegate OpenUriHandler;

		private delegate void HandleDrawTimerDelegate();

		#endregion
		#region Member variables

		// root control for the GUI
		protected FNControl rootControl;
		protected FNControl clientControl;			// child of root control - application puts its controls here

		// tracking touch input
		protected FNControl touchControl;

		// tracking focus
		protected FNControl focusControl;

		// tracking control so they get Up input even when not also Down
		protected FNControl lastUpTouchControl;

		// initialization flags
		protected FNInitFlags initFlags;

		// whether or not drawing correct
		protected int dirty = 0;

		// number of times to repeat drawing after scene changes
		protected int repeatDrawCount = 0;

		// model view matrix
		protected Matrix4 modelViewMatrix = Matrix4.Identity;

		// animation list and increment
		protected List<FNAnimation> animations = new List<FNAnimation>();
		protected float drawTimerInterval = DefaultDrawTimerInterval;

		// modal stack
		protected List<FNModalInfo> modalStack = new List<FNModalInfo>();
		protected FNModalInfo currModal = null;

		// quick state
		protected string stateKey = "";

		// whether drawing is enabled
		protected int drawingEnabledCount = 1;

		// renderer information
		protected string vendor;
		protected string version;
		protected string rendererName = "";
		protected string shaderVersion = "";

		// spinner
		protected FNSpinner spinner;

		protected IxlaRel.OpenGL.UI.Controls.FNMenuBar menuBar;

		// focus control vars
		protected bool settingFocus;

		protected bool showFocus;

		// mouse control
		protected IxlaRel.OpenGL.UI.Controls.FNControl mouseControl;

		// whether or not animations take too long to process in one frame
		protected DateTime lastDrawTime = DateTime.Now;
		protected float maxFrameDelay = MAX_FRAME_DELAY_MULTIPLIER * DefaultDrawTimerInterval;
		protected bool frameDropDebug = true;
		protected bool dropDelayedFrames;
		protected int numDroppedFrames;

		// menu item tap control
		protected Point lastMenuItemTappedLocation = Point.Empty;

		// for modal views
		protected IxlaRel.OpenGL.UI.Controls.FNStatePopup statePopup;

		// for soft input
		protected FNSoftInput softInput;
		protected int prevSoftInputHeight = 0;

		protected int softInputCanvasHeight = 0;
		protected FNControlAnimation softInputAnimation;
		protected FNControlAnimation prevSoftInputAnimation;

		protected bool automationEnabled = false;

		// draw timer
		private FNFastTimer drawTimer;
		private HandleDrawTimerDelegate drawTimerHandler;
		private Dispatcher uiThreadDispatcher;

		// gestures
		private bool supportsGestures;
		private FNGestureRecognizer currRecognizer;

		private bool postDrawMessage;
		private bool hasHandle;

		// virtual keyboard
		private Process virtualKeyboardProcess;
		private bool autoVirtualKeyboard = true;
		public bool OnScreenKeyboardVisible;

		// accessibility
		private FNCanvasAutoProv automationProviderRoot;

		#endregion
		#region Construction

		public FNCanvas(string logFile = null)
			: base(OpenTK.Graphics.GraphicsMode.Default, 2, 0, GraphicsContextFlags.Default)
		{
			// open log file
			if (!String.IsNullOrEmpty(logFile))
			{
				FNLogger.Open(logFile);
			}

			// get thread dispatcher
			uiThreadDispatcher = Dispatcher.CurrentDispatcher;

			// create simulated timer
			drawTimer = new FNFastTimer(drawTimerInterval, HandleDrawTimerTick, true);
			drawTimerHandler = HandleDrawTimer;
		}

		#endregion
		#region Properties for initialization and connectivity

		public FNCanvasAutoProv AutomationProviderRoot
		{
			get { return automationProviderRoot; }
		}

		/// <summary>
		/// Whether initialized.
		/// </summary>
		public virtual bool IsLoaded
		{
			get { return initFlags == FNInitFlags.All; }
			set { initFlags = FNInitFlags.None; }
		}

		/// <summary>
		/// Whether initialized.
		/// </summary>
		public virtual bool IsInitialized
		{
			get { return (initFlags & FNInitFlags.Initialized) != 0; }
		}

		/// <summary>
		/// Indicates whether drawing should be repeated.
		/// </summary>
		public bool IsDirty
		{
			get { return dirty > 0; }
			set { if (value) { Interlocked.Increment(ref dirty); } }
		}

		/// <summary>
		/// Whether drawing is enabled.
		/// </summary>
		public virtual bool DrawingEnabled
		{
			get { return drawingEnabledCount > 0; }
			set
			{
				if (value)
				{
					drawingEnabledCount++;
				}
				else
				{
					drawingEnabledCount--;
				}
				FNLogger.Write("drawingEnabledCount = {0}", drawingEnabledCount);
			}
		}

		public void AddRepeatDraw(int num)
		{
			Interlocked.Add(ref repeatDrawCount, num);
		}

		public event EventHandler Resized;
		public event EventHandler EnterModal;
		public event EventHandler ExitModal;
		public event ModalHiddenEventHandler ModalHidden;
		public event EventHandler FocusControlChanged;

		#endregion
		#region Properties

		public bool AutomationEnabled
		{
			get { return automationEnabled; }
			set { automationEnabled = value; }
		}

		public string Vendor
		{
			get { return vendor; }
		}

		public string Version
		{
			get { return version; }
		}

		public string RendererName
		{
			get { return rendererName; }
		}

		public string ShaderVersion
		{
			get { return shaderVersion; }
		}

		public Matrix4 ModelViewMatrix
		{
			get { return modelViewMatrix; }
			set { modelViewMatrix = value; }
		}

		/// <summary>
		/// Menu bar;
		/// </summary>
		public IxlaRel.OpenGL.UI.Controls.FNMenuBar MenuBar
		{
			get { return menuBar; }
			set
			{
				if (value != menuBar)
				{
					if (menuBar != null)
					{
						// remove existing sub-menu
						if (menuBar.SubMenu != null)
						{
							HideModal(menuBar.SubMenu);
						}

						rootControl.Remove(menuBar);
					}

					menuBar = value;

					if (menuBar != null)
					{
						menuBar.SetNeedsRefresh();
						rootControl.Add(menuBar);
					}

					Refresh();
				}
			}
		}

		/// <summary>
		/// Client control.
		/// </summary>
		public IxlaRel.OpenGL.UI.Controls.FNControl ClientControl
		{
			get { return clientControl; }
		}

		/// <summary>
		/// Root control.
		/// </summary>
		public virtual IxlaRel.OpenGL.UI.Controls.FNControl RootControl
		{
			get { return rootControl; }
		}

		/// <summary>
		/// Touch control.
		/// </summary>
		public virtual IxlaRel.OpenGL.UI.Controls.FNControl TouchControl
		{
			get { return touchControl; }
			internal set { touchControl = value; }
		}

		public bool ShowFocus
		{
			get { return showFocus; }
			set { showFocus = value; }
		}

		/// <summary>
		/// Removes touch and focus properties from any existing control.
		/// </summary>
		public void RemoveTouchFocus()
		{
			FNControl control = TouchControl;
			if (control != null)
			{
				control.Touching = false;
				control.Refresh();
			}

			control = FocusControl;
			if (control != null)
			{
				control.HasFocus = false;
				control.Refresh();
			}
		}

		public bool IsTouchScreen
		{
			get { return false; }
		}

		/// <summary>
		/// Focus control.
		/// </summary>
		public virtual IxlaRel.OpenGL.UI.Controls.FNControl FocusControl
		{
			get
			{
				return focusControl;
			}
			set
			{
				if (!settingFocus)
				{
					settingFocus = true;

					if (value != focusControl)
					{
						// handle modal view
						if (value == null || currModal == null || currModal.Control is IxlaRel.OpenGL.UI.Controls.FNMenuPopup || currModal.Control.Contains(value))
						{
							if (focusControl != null)
							{
								focusControl.FireFocusChanged();
								focusControl.HasFocus = false;
							}

							focusControl = value;

							if (focusControl != null)
							{
								focusControl.HasFocus = true;
								focusControl.FireFocusChanged();
							}
						}

						if (FocusControlChanged != null)
						{
							FocusControlChanged(this, System.EventArgs.Empty);
						}
					}

					settingFocus = false;
				}
				else
				{
					focusControl = value;
				}
			}
		}

		/// <summary>
		/// Setting focus property? (to prevent recursion)
		/// </summary>
		public bool IsSettingFocus
		{
			get { return settingFocus; }
		}

		/// <summary>
		/// Editing state of focus control.
		/// </summary>
		/// <param name="editing"></param>
		public void SetFocusControlForEditing(bool editing)
		{
			if (FocusControl is IxlaRel.OpenGL.UI.Controls.FNTextInput)
			{
				(FocusControl as IxlaRel.OpenGL.UI.Controls.FNTextInput).Editing = editing;
			}
			else
			{
				if (softInput.TextInput != null)
				{
					softInput.DetachAndHideKeyboard(softInput.TextInput);
				}
			}
		}

		/// <summary>
		/// Soft input control.
		/// </summary>
		public FNSoftInput SoftInput
		{
			get { return softInput; }
		}

		/// <summary>
		/// Background color.
		/// </summary>
		public virtual Color BackgroundColor
		{
			get 
			{
				return IsInitialized ? clientControl.BackgroundColor : Color.Transparent;
			}
			set
			{
				if (IsInitialized)
				{
					clientControl.BackgroundColor = value;
				}
			}
		}

		/// <summary>
		/// Background image.
		/// </summary>
		public FNBitmap BackgroundImage
		{
			get
			{
				return IsInitialized ? clientControl.BackgroundImage : null;
			}
			set
			{
				if (IsInitialized)
				{
					clientControl.BackgroundImage = value;
				}
			}
		}

		/// <summary>
		/// Background image control.
		/// </summary>
		public virtual IxlaRel.OpenGL.UI.Controls.FNImage BackgroundImageControl
		{
			get
			{
				return clientControl.BackgroundImageControl;
			}
		}

		/// <summary>
		/// Returns array of controls able to receive focus.
		/// </summary>
		/// <param name="focusedIndex"></param>
		/// <returns></returns>
		public IxlaRel.OpenGL.UI.Controls.FNControlList GetFocusControls(out int focusedIndex)
		{
			IxlaRel.OpenGL.UI.Controls.FNControlList controls = null;
			rootControl.GetFocusControls(out controls, out focusedIndex);
			return controls;
		}

		/// <summary>
		/// Returns array of controls able to receive focus from keyboard input.
		/// </summary>
		/// <param name="focusedIndex"></param>
		/// <returns></returns>
		public IxlaRel.OpenGL.UI.Controls.FNControlList GetInputFocusControls(out int focusedIndex)
		{
			return rootControl.GetInputFocusControls(out focusedIndex);
		}

		#endregion
		#region Client control management

		/// <summary>
		/// Adds a control to the client control, below any modal views.
		/// </summary>
		/// <param name="control"></param>
		public virtual void Add(FNControl control)
		{
			if (IsInitialized)
			{
				for (int i = 0; i < modalStack.Count; i++)
				{
					int index = clientControl.Controls.IndexOf(modalStack[i].Overlay);
					if (index != -1)
					{
						clientControl.Insert(index, control);
						return;
					}
					index = clientControl.Controls.IndexOf(modalStack[i].Control);
					if (index != -1)
					{
						clientControl.Insert(index, control);
						return;
					}
				}
				clientControl.Add(control);
			}
		}

		/// <summary>
		/// Inserts a control into the client control at an index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="control"></param>
		public virtual void Insert(int index, FNControl control)
		{
			if (IsInitialized)
			{
				clientControl.Insert(index, control);
			}
		}

		/// <summary>
		/// Inserts a control into the client control before another control.
		/// </summary>
		/// <param name="beforeControl"></param>
		/// <param name="control"></param>
		public virtual void Insert(FNControl beforeControl, FNControl control)
		{
			if (IsInitialized)
			{
				int index = clientControl.Controls.IndexOf(beforeControl);
				if (index != -1)
				{
					clientControl.Insert(index, control);
				}
			}
		}

		/// <summary>
		/// Removes a control from the client control.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public virtual bool Remove(FNControl control)
		{
			if (!IsInitialized)
			{
				return false;
			}
			return clientControl.Remove(control);
		}

		/// <summary>
		/// Moves a control to the front of the client control.
		/// </summary>
		/// <param name="control"></param>
		public virtual void BringToFront(FNControl control)
		{
			int index = clientControl.Controls.IndexOf(control);
			if (index != -1 && index != clientControl.Controls.Count - 1)
			{
				Remove(control);
				Add(control);
			}
		}

		/// <summary>
		/// Moves a control to the back of the client control.
		/// </summary>
		/// <param name="control"></param>
		public virtual void SendToBack(FNControl control)
		{
			int index = clientControl.Controls.IndexOf(control);
			if (index > 0)
			{
				Remove(control);
				Insert(0, control);
			}
		}

		#endregion
		#region Input handling

		/// <summary>
		/// Routes touch input to the control under it.
		/// </summary>
		/// <param name="input"></param>
		public virtual void HandleTouchInput(FNTouchInput input)
		{
			if (!IsLoaded)
			{
				return;
			}

			ShowFocus = false;
			input.Location = new Point(input.Location.X, input.Location.Y);
			int startSoftInputCanvasHeight = softInputCanvasHeight;

			if (ShowSpinner || (Animating && TouchControl == null))
			{
				return;
			}

			switch (input.Action)
			{
				case FNInputAction.Down:
					FNControl downControl = rootControl.HitTest(input.Location, null);
					if (downControl == null || downControl.Enabled)
					{
						// remove focus from current control if touched control can't take it
						if (FocusControl != null && downControl != null && FocusControl != downControl && !downControl.CanFocus)
						{
							FocusControl.HasFocus = false;
						}

						// account for canvas moving due to soft input
						for (int i = 0; i < input.Locations.Length; i++)
						{
							input.Locations[i].Y -= startSoftInputCanvasHeight - softInputCanvasHeight;
						}

						if (downControl != null)
						{
							HandleTouchInput(downControl, input);
						}
					}
					ConfigureVirtualKeyboard();
					break;

				case FNInputAction.Move:
					FNControl moveControl = TouchControl ?? rootControl.HitTest(input.Location, null);
					if (moveControl != null && moveControl.Enabled)
					{
						HandleTouchInput(moveControl, input);
					}
					break;

				case FNInputAction.Up:
				case FNInputAction.Cancel:
					FNControl upControl = TouchControl ?? rootControl.HitTest(input.Location, null);
					lastUpTouchControl = upControl;
					if (upControl != null && upControl.Enabled)
					{
						HandleTouchInput(upControl, input);
					}
					break;

				case FNInputAction.DoubleTap:
					if (lastUpTouchControl != null && lastUpTouchControl.Enabled)
					{
						HandleTouchInput(lastUpTouchControl, input);
					}
					lastUpTouchControl = null;
					break;
			}
		}

		/// <summary>
		/// Passes touch input to a control and up its parents until handled.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="input"></param>
		public virtual void HandleTouchInput(FNControl control, FNTouchInput input)
		{
			// convert canvas locations to control locations
			Point[] savedLocations = (Point[])input.Locations.Clone();
			for (int i = 0; i < input.Locations.Length; i++)
			{
				input.Locations[i] = ControlLocation(control, input.Locations[i]);
			}

			control.HandleTouchInput(input);

			while (!input.Handled && control.Parent != null)
			{
				bool offsetLocations = false;
				if (control.PassThrough)
				{
					// find a sibling underneath the pass through controls
					FNControl passControl = control;
					Point location = new Point(input.Location.X + passControl.X, input.Location.Y + passControl.Y);
					while (passControl.Parent.PassThrough)
					{
						passControl = passControl.Parent;
						location = new Point(location.X + passControl.X, location.Y + passControl.Y);
					}
					location = new Point(location.X + passControl.Parent.X, location.Y + passControl.Parent.Y);
					FNControl hitControl = passControl.Parent.HitTest(location, passControl);
					offsetLocations = hitControl == null;
					control = hitControl ?? control.Parent;
				}
				else
				{
					control = control.Parent;
					offsetLocations = true;
				}

				if (offsetLocations)
				{
					for (int i = 0; i < input.Locations.Length; i++)
					{
						input.Locations[i].X += control.X;
						input.Locations[i].Y += control.Y;
					}
				}

				if (control.Enabled && control.TouchEnabled)
				{
					control.HandleTouchInput(input);
				}
			}

			// restore canvas locations
			Array.Copy(savedLocations, input.Locations, savedLocations.Length);
		}

		/// <summary>
		/// Routes mouse input to the control under it.
		/// </summary>
		/// <param name="input"></param>
		public virtual void HandleMouseInput(FNMouseInput input)
		{
			if (IsLoaded && !ShowSpinner)
			{
				if (input.Action != FNInputAction.Move)
				{
					ShowFocus = false;
				}

				if (rootControl != null && !Animating)
				{
					FNControl control = rootControl.HitTest(input.Location, null);
					if (control != null)
					{
						// track mouse entering and exiting controls
						if (control != mouseControl)
						{
							control.HandleMouseEnter();
							if (mouseControl != null)
							{
								mouseControl.HandleMouseExit();
							}
						}
						mouseControl = control;

						input.Location = ControlLocation(control, input.Location);
						while (control != null)
						{
							if (control.Enabled)
							{
								control.HandleMouseInput(input);
								if (input.Handled)
								{
									break;
								}
							}

							if (control.PassThrough)
							{
								control = control.Parent.HitTest(input.Location, control) ?? control.Parent;
							}
							else
							{
								control = control.Parent;
							}
						}
					}
					else if (mouseControl != null)
					{
						mouseControl.HandleMouseExit();
						mouseControl = null;
					}
				}
			}
		}

		/// <summary>
		/// Routes character input to the focus control, modal view or menu shortcuts.
		/// </summary>
		/// <param name="input"></param>
		public virtual void HandleCharInput(FNCharInput input)
		{
			if (IsLoaded && !ShowSpinner)
			{
				// typing the state key shows the state popup
				if (statePopup == null)
				{
					if (stateKey.Length < DefaultStateKey.Length && input.Chr == DefaultStateKey[stateKey.Length])
					{
						stateKey += input.Chr.ToString();
						if (stateKey == DefaultStateKey)
						{
							ShowState();
							stateKey = "";
						}
					}
					else
					{
						stateKey = "";
					}
				}

				if (!Animating)
				{
					if (FocusControl != null)
					{
						FNControl control = FocusControl;
						control.HandleCharInput(input);
						while (!input.Handled && control.Parent != null && (currModal == null || currModal.Control != control))
						{
							control = control.Parent;
							if (control.Visible && control.Enabled)
							{
								control.HandleCharInput(input);
							}
						}
					}
					else if (currModal != null)
					{
						for (int i = currModal.Control.Controls.Count - 1; i >= 0 && !input.Handled; i--)
						{
							FNControl control = currModal.Control.Controls[i];
							if (control.Visible && control.Enabled)
							{
								HandleCharInput(input, control);
							}
						}
					}
					else
					{
						for (int i = rootControl.Controls.Count - 1; i >= 0 && !input.Handled; i--)
						{
							FNControl control = rootControl.Controls[i];
							if (control.Visible && control.Enabled)
							{
								HandleCharInput(input, control);
							}
						}
					}

					// menu shortcuts
					if (!input.Handled && currModal == null && menuBar != null && menuBar.ShowMenu)
					{
						char chr = input.Chr >= ' ' ? input.Chr : (char)(input.Chr + 64);
						FNMenuItem item = FindMenuItem(menuBar.Items, new FNMenuShortcut(chr, input.Modifiers));
						if (item != null)
						{
							item.Tap();
						}
					}
				}
			}
		}

		/// <summary>
		/// Routes key input to the focus control, modal view or menu shortcuts.
		/// </summary>
		/// <param name="input"></param>
		public virtual void HandleKeyInput(FNKeyInput input)
		{
			if (IsLoaded && !ShowSpinner)
			{
				if (input.Key == FNKeyCode.Tab)
				{
					ShowFocus = true;
				}

				if (!Animating)
				{
					if (FocusControl != null)
					{
						if (FocusControl.Visible && FocusControl.Enabled)
						{
							HandleKeyInput(input, FocusControl);
						}
					}
					else if (currModal != null)
					{
						for (int i = currModal.Control.Controls.Count - 1; i >= 0 && !input.Handled; i--)
						{
							FNControl control = currModal.Control.Controls[i];
							if (control.Visible && control.Enabled)
							{
								HandleKeyInput(input, control);
							}
						}
					}
					else
					{
						for (int i = rootControl.Controls.Count - 1; i >= 0 && !input.Handled; i--)
						{
							FNControl control = rootControl.Controls[i];
							if (control.Visible && control.Enabled)
							{
								HandleKeyInput(input, control);
							}
						}
					}

					// menu shortcuts
					if (!input.Handled && currModal == null && menuBar != null && menuBar.ShowMenu)
					{
						FNMenuItem item = FindMenuItem(menuBar.Items, new FNMenuShortcut(input.Key, input.Modifiers));
						if (item != null)
						{
							item.Tap();
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds a visible and enabled menu item with a shortcut.
		/// </summary>
		/// <param name="items"></param>
		/// <param name="shortcut"></param>
		/// <returns></returns>
		private FNMenuItem FindMenuItem(FNMenuItemList items, FNMenuShortcut shortcut)
		{
			foreach (FNMenuItem item in items)
			{
				if (item.Visible && item.Enabled)
				{
					if (item.Shortcut.Equals(shortcut))
					{
						return item;
					}
					FNMenuItem subItem = FindMenuItem(item.Items, shortcut);
					if (subItem != null)
					{
						return subItem;
					}
				}
			}
			return null;
		}

		private void HandleKeyInput(FNKeyInput input, FNControl control)
		{
			control.HandleKeyInput(input);
			while (!input.Handled && control.Parent != null && (currModal == null || currModal.Control != control))
			{
				control = control.Parent;
				control.HandleKeyInput(input);
			}
		}

		private void HandleCharInput(FNCharInput input, FNControl control)
		{
			control.HandleCharInput(input);
			while (!input.Handled && control.Parent != null && (currModal == null || currModal.Control != control))
			{
				control = control.Parent;
				control.HandleCharInput(input);
			}
		}

		#endregion
		#region Gesture recognizers

		private FNPanGestureRecognizer FindPanRecognizer(Point startLocation, int numFingers)
		{
			FNPanGestureRecognizer recognizer = null;

			IxlaRel.OpenGL.UI.Controls.FNControl control = RootControl.HitTest(startLocation, null);
			while (control != null)
			{
				recognizer = control.Recognizers.FindPan(numFingers);
				if (recognizer != null)
				{
					break;
				}
				else if (control.PassThrough)
				{
					Point p = CanvasLocation(control.Parent);
					p = new Point(startLocation.X - p.X, startLocation.Y - p.Y);
					control = control.Parent.HitTest(p, control) ?? control.Parent;
				}
				else
				{
					control = control.Parent;
				}
			}

			return recognizer;
		}

		private FNPinchGestureRecognizer FindPinchRecognizer(Point startLocation)
		{
			FNPinchGestureRecognizer recognizer = null;

			IxlaRel.OpenGL.UI.Controls.FNControl control = RootControl.HitTest(startLocation, null);
			while (control != null)
			{
				recognizer = control.Recognizers.FindPinch();
				if (recognizer != null)
				{
					break;
				}
				else if (control.PassThrough)
				{
					Point p = CanvasLocation(control.Parent);
					p = new Point(startLocation.X - p.X, startLocation.Y - p.Y);
					control = control.Parent.HitTest(p, control) ?? control.Parent;
				}
				else
				{
					control = control.Parent;
				}
			}

			return recognizer;
		}

		#endregion
		#region Hit tests for dragging main window

		private readonly int HitTestBorderSize = Scale(4);
		private readonly int HitTestCornerSize = Scale(9);

		private Rectangle HitTestTop
		{
			get { return new Rectangle(0, 0, Width, HitTestBorderSize); }
		}

		private Rectangle HitTestLeft
		{
			get { return new Rectangle(0, 0, HitTestBorderSize, Height); }
		}

		private Rectangle HitTestBottom
		{
			get { return new Rectangle(0, Height - HitTestBorderSize, Width, HitTestBorderSize); }
		}

		private Rectangle HitTestRight
		{
			get { return new Rectangle(Width - HitTestBorderSize, 0, HitTestBorderSize, Height); }
		}

		private Rectangle HitTestTopLeft
		{
			get { return new Rectangle(0, 0, HitTestCornerSize, HitTestCornerSize); }
		}

		private Rectangle HitTestTopRight
		{
			get { return new Rectangle(Width - HitTestCornerSize, 0, HitTestCornerSize, HitTestCornerSize); }
		}

		private Rectangle HitTestBottomLeft
		{
			get { return new Rectangle(0, Height - HitTestCornerSize, HitTestCornerSize, HitTestCornerSize); }
		}

		private Rectangle HitTestBottomRight
		{
			get { return new Rectangle(Width - HitTestCornerSize, Height - HitTestCornerSize, HitTestCornerSize, HitTestCornerSize); }
		}

		#endregion
		#region Additions

		private void HandleSoftInputChanged(System.Object sender, System.EventArgs e)
		{
			if (!softInput.Size.IsEmpty && softInput.TextInput != null)
			{
				if (prevSoftInputAnimation != null)
				{
					prevSoftInputAnimation.End();
				}

				// refresh text input so scroll calculations are correct
				softInput.TextInput.Refresh(true);

				// get text input location on canvas and offset by soft input height
				Point inputLocation = new Point(0, CanvasLocation(softInput.TextInput).Y);
				Point softInputLocation = new Point(0, Height - softInput.Size.Height);

				int additionalOffsetAdjustment = 0;
				int offsetAdjustment = this.softInput.Offset.Height;

				// have any callbacks provide additional location offsets
				if (softInput.TextInput.SoftInputChange != null)
				{
					softInput.TextInput.SoftInputChange(softInputLocation.Y, softInput.Offset.Height, out additionalOffsetAdjustment, out offsetAdjustment);
				}

				// account for additional offsets
				inputLocation.Y -= additionalOffsetAdjustment;
				inputLocation.Offset(new Point(0, softInput.TextInput.Height + additionalOffsetAdjustment + offsetAdjustment));

				// determine how much to move root control and text input scroll areas up or down
				Size offset = new Size(0, inputLocation.Y - softInputLocation.Y);

				if (offset.Height > 0)
				{
					// adjust text input scroll area
					FNScrollArea scrollArea = softInput.TextInput.GetTopScrollArea();
					int scrollAreaAdjustment = 0;
					if (scrollArea != null)
					{
						// how far scroll area can still scroll
						int availScrollAmt = scrollArea.ContentArea.Height - scrollArea.VisibleContentSize.Height;
						if (scrollArea.ContentOffset.Y < availScrollAmt && availScrollAmt > 0)
						{
							if (scrollArea.ContentOffset.Y + offset.Height <= availScrollAmt)
							{
								scrollAreaAdjustment = offset.Height;
							}
							else
							{
								scrollAreaAdjustment = availScrollAmt - scrollArea.ContentOffset.Y;
							}
						}

						scrollArea.ContentOffset = new Point(scrollArea.ContentOffset.X, scrollArea.ContentOffset.Y + scrollAreaAdjustment);
						offset.Height = offset.Height - scrollAreaAdjustment;
					}

					// don't adjust more than available height of soft input if text input scroll area not adjusted for entirety of offset
					if (scrollAreaAdjustment == 0)
					{
						if (this.softInputCanvasHeight + offset.Height > softInput.Size.Height)
						{
							offset.Height = softInput.Size.Height - this.softInputCanvasHeight;
						}
					}
				}
				else
				{
					// if soft input height has changed then assume device changed from normal portrait mode to "zoomed/split" portrait
					// mode, or from "zoomed/split" portrait mode to regular portrait mode
					if (prevSoftInputHeight != 0 && softInput.Size.Height != prevSoftInputHeight)
					{
						// if root control is not sitting above the soft input after the original input offset amount was applied then
						// this adjustment shouldn't be applied
						if (offset.Height <= 0 && (this.rootControl.Frame.Y + this.rootControl.Frame.Height) > softInputLocation.Y)
						{
							offset.Height = 0;
						}
						else
						{
							// difference between new soft input height and original offset amount becomes new adjustment
							offset.Height = softInput.Size.Height - prevSoftInputHeight;
							if (this.softInputCanvasHeight + offset.Height < 0)
							{
								offset.Height = -(this.softInputCanvasHeight);
							}
						}
					}
					else
					{
						// don't move anything
						offset.Height = 0;
					}
				}

				if (offset.Height != 0)
				{
					this.softInputCanvasHeight += offset.Height;
					if (offset.Height > 0)
					{
						// don't reposition any animations that are still in progress, glitches and crashes occur
						Rectangle newFrame = this.rootControl.Frame;
						newFrame.Y -= offset.Height;
						this.softInputAnimation = new FNControlAnimation(0.4f, this.rootControl, FNAnimationFlags.None, this.rootControl.Frame, newFrame);
					}
					else
					{
						this.rootControl.Y -= offset.Height;
					}
					Animate(this.softInputAnimation);
					
					Refresh();
				}
				
				prevSoftInputAnimation = softInputAnimation;
				this.prevSoftInputHeight = softInput.Size.Height;
			}
			else
			{
				if (this.softInputCanvasHeight != 0)
				{
					if (prevSoftInputAnimation != null)
					{
						prevSoftInputAnimation.End();
					}
					
					this.rootControl.Y += softInputCanvasHeight;
					this.softInputCanvasHeight = 0;
					this.prevSoftInputHeight = 0;
					this.softInputAnimation = null;
					this.prevSoftInputAnimation = null;
					
					Refresh();
				}
			}
		}

		/// <summary>
		/// Intializes with defaults, creates root control.
		/// </summary>
		/// <returns></returns>
		protected virtual bool Initialize()
		{
			if (!this.IsInitialized)
			{
				this.initFlags |= FNInitFlags.Initialized;

				// initialize settings that subclasses can override
				SetDefaults();

				// accessibility provider
				if (AutomationEnabled)
				{
					automationProviderRoot = new FNCanvasAutoProv(this);
				}

				// open texture manager
				FNTexture.OpenTextureManager(this);

				// open font manager
				FNFont.OpenFontManager(this);

				// create root control
				this.rootControl = new IxlaRel.OpenGL.UI.Controls.FNControl(this, "rootControl");
				this.rootControl.BackgroundColor = Color.Black;
				this.rootControl.Size = this.Size;
				this.rootControl.InputTypes = FNInputType.Key | FNInputType.Tab;

				// create client control
				this.clientControl = new IxlaRel.OpenGL.UI.Controls.FNControl(this, "clientControl");
				this.clientControl.BackgroundColor = Color.Black;
				this.clientControl.Size = this.Size;
				this.clientControl.InputTypes = FNInputType.Key | FNInputType.Tab;

				// add client control to canvas
				this.rootControl.Add(this.clientControl);

				// create spinner
				this.spinner = new FNSpinner(this, this.Size);
				this.rootControl.Add(this.spinner.Overlay);
				this.rootControl.Add(this.spinner.Spinner);

				this.softInput = new FNSoftInput(this);
				this.softInput.Initialize();
				this.softInput.TextInputControlChanged += new System.EventHandler(HandleSoftInputChanged);
				this.softInput.SizeChanged += new System.EventHandler(HandleSoftInputChanged);

				Location = InitialFrame.Location;
				Size = InitialFrame.Size;
			}

			return this.IsInitialized;
		}

		/// <summary>
		/// Initializes settings that subclasses can override.
		/// </summary>
		protected virtual void SetDefaults()
		{
		}

		#endregion
		#region Disposal

		protected override void Dispose(bool disposing)
		{
			drawTimer.Stop();
			if (disposing && rootControl != null)
			{
				rootControl.Dispose();
			}
			rootControl = null;
			IsLoaded = false;
			FNFont.CloseFontManager();
			FNTexture.CloseTextureManager();
			FNArrays.CloseArraysManager();
			base.Dispose (disposing);
		}

		#endregion

		#region Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			vendor = GL.GetString(StringName.Vendor);
			version = GL.GetString(StringName.Version);
			FNLogger.Debug("Vendor: " + vendor + " - " + version);

			rendererName = GL.GetString(StringName.Renderer);
			shaderVersion = GL.GetString(StringName.ShadingLanguageVersion);
			FNLogger.Debug("Shader: " + rendererName + " - " + shaderVersion);

			FNResLoaderBase loader = FNRes.Loader;
			FNLogger.Debug("Loader: " + loader.DpiName + "," + loader.DPI + "," + loader.Scale);

			initFlags |= FNInitFlags.Loaded;

			Initialize();
			StartDrawTimer();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			AdjustSize(e);
		}

		public void AdjustSize(EventArgs e)
		{
			if (rootControl != null && MakeCurrent())
			{
				rootControl.Size = this.ClientSize;

				Refresh();

				if (Resized != null)
				{
					Resized(this, e);
				}
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			FNLogger.Debug("FNCanvas_WIN.OnHandleCreated");

			hasHandle = true;

			// first create handle
			try
			{
				base.OnHandleCreated(e);
			}
			catch (Exception ex)
			{
				FNLogger.Error("FNCanvas_WIN.OnHandleCreated Handle EXCEPTION: {0}", ex.ToString());
				return;
			}

			// configure gestures
			try
			{
				supportsGestures = FNWin32Api.SetGestureConfig(Handle, new FNWin32Api.GESTURECONFIG[]
				{
					new FNWin32Api.GESTURECONFIG(GID_ZOOM, 1, 0),
					new FNWin32Api.GESTURECONFIG(GID_PAN, 1, GC_PAN_WITH_SINGLE_FINGER_VERTICALLY | GC_PAN_WITH_SINGLE_FINGER_HORIZONTALLY),
					new FNWin32Api.GESTURECONFIG(GID_PRESSANDTAP, 1, 0)
				});
			}
			catch
			{
				supportsGestures = false;
			}

			// then create context
			Exception exception = null;
			for (int tryCount = 0; tryCount < CREATE_CONTEXT_NUM_RETRIES; tryCount++)
			{
				try
				{
					if (IsLoaded)
					{
						FNLogger.Debug("FNCanvas_WIN.OnHandleCreated: recontexting {0}", tryCount);
						Thread.Sleep(CREATE_CONTEXT_RETRY_PERIOD);
						base.MakeCurrent();
						FNArrays.Recontext();
						FNControl.RecontextAll();
						FNFont.Recontext();
						Refresh();
					}
					exception = null;
				}
				catch (GraphicsContextException ex)
				{
					FNLogger.Error("FNCanvas_WIN.OnHandleCreated Context EXCEPTION: {0}", ex.ToString());
					exception = ex;
					continue;
				}
				break;
			}

			if (exception != null)
			{
				throw exception;
			}
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			FNLogger.Debug("FNCanvas_WIN.OnHandleDestroyed: {0}", IsLoaded);

			hasHandle = false;

			if (IsLoaded)
			{
				FNTexture.DeallocateAll();
				FNArrays.InvalidateContext();
				FNControl.InvalidateContextAll();
				FNShader.InvalidateContext(this);
			}

			base.OnHandleDestroyed(e);
		}

		[HandleProcessCorruptedStateExceptions]
		public bool MakeCurrent()
		{
			if (!IsLoaded || !Enabled || !DrawingEnabled || !HasHandle)
			{
				return false;
			}

			try
			{
				base.MakeCurrent();
			}
			catch (Exception e)
			{
				FNLogger.Error("FNCanvas_WIN.MakeCurrent EXCEPTION: {0}", e.ToString());
				MessageBox.Show(Form.ActiveForm, FNRes.Str.RestartApplication, FNRes.Str.CantInitializeVideo,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				RecreateContext();
			}

			return true;
		}

		public bool IsCurrent
		{
			get { return false; }
		}

		public void Bind()
		{
		}

		public void Unbind()
		{
		}

		/// <summary>
		/// Whether the window handle exists.
		/// </summary>
		public bool HasHandle
		{
			get { return hasHandle; }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			IsDirty = true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			IsDirty = true;
		}

		#endregion
		#region Context

		public void RecreateContext()
		{
			FNLogger.Debug("FNCanvas_WIN.RecreateContext");

			RecreateHandle();
		}

		#endregion
		#region Refresh

		public virtual void Refresh(bool force = false)
		{
			base.Refresh();

			if (IsInitialized)
			{
				// update client control
				clientControl.Frame = new Rectangle(0, 0, Width, Height);

				// update menu bar
				if (menuBar != null)
				{
					menuBar.Width = Width;
					menuBar.Refresh(force);
					clientControl.Y += menuBar.Height;
					clientControl.Height -= menuBar.Height;
				}

				// update modal view
				if (currModal != null)
				{
					int offset = 0;
					if (menuBar != null && menuBar.SubMenu != null && !currModal.OverlayMenus)
					{
						offset += menuBar.Height;
					}
					currModal.Overlay.Frame = new Rectangle(0, offset, Width, Height - offset);

					if (currModal.Center)
					{
						currModal.Control.Location = new Point((Width - currModal.Control.Width) / 2, (Height - currModal.Control.Height) / 2);
					}
				}

				// update spinner
				if (spinner != null)
				{
					spinner.Size = Size;
				}

				if (rootControl != null)
				{
					// if root control does not equal new size
					if(this.rootControl.Size.Equals(Size) == false)
					{
						// and if the soft input is not visible updated root control size and refresh all
						// otherwise given that animations may be in flight, glitches may occur
						if (softInput.Visible == false)
						{
							rootControl.Size = Size;
							rootControl.RefreshAll(force);
						}
					}
				}

				this.IsDirty = true;
			}
		}
		#endregion
		#region Additions

		#region Properties

		public float ScaleFactor
		{
			get { return FNRes.Loader.Scale; }
		}

		public float RealScaleFactor
		{
			get { return FNRes.Loader.RealScale; }
		}

		/// <summary>
		/// Scales a DP value to pixels (scales down).
		/// </summary>
		/// <param name="coord"></param>
		/// <returns></returns>
		public static int Scale(int coord)
		{
			return (int)((float)coord * FNRes.Loader.Scale);
		}

		/// <summary>
		/// Scales a DP value to pixels (scales down).
		/// </summary>
		/// <param name="coord"></param>
		/// <returns></returns>
		public static float Scale(float coord)
		{
			return coord * FNRes.Loader.Scale;
		}
		#endregion
		#region Resolution

		public string DpiName
		{
			get
			{
				return FNRes.Loader.DpiName;
			}
		}

		public int DPI
		{
			get
			{
				return FNRes.Loader.DPI;
			}
		}

		public int RealDPI
		{
			get
			{
				return FNRes.Loader.RealDPI;
			}
		}

		#endregion

		#region Properties for initialization and connectivity

		/// <summary>
		/// Whether post drawn messages.
		/// </summary>
		public bool PostDrawMessage
		{
			get { return postDrawMessage; }
			set { postDrawMessage = value; }
		}

		/// <summary>
		/// Whether to auto show and hide virtual keyboard.
		/// </summary>
		public bool AutoVirtualKeyboard
		{
			get { return autoVirtualKeyboard; }
			set { autoVirtualKeyboard = value; }
		}

		#endregion
		#region Properties for animation

		/// <summary>
		/// Draw timer frequency.
		/// </summary>
		public virtual float DrawTimerInterval
		{
			get { return drawTimerInterval; }
			set
			{
				StopDrawTimer();
				drawTimerInterval = value;
				maxFrameDelay = MAX_FRAME_DELAY_MULTIPLIER * drawTimerInterval;
				StartDrawTimer();
			}
		}

		/// <summary>
		/// Whether animating.
		/// </summary>
		public virtual bool Animating
		{
			get { lock (animations) { return animations.Count > 0; } }
		}

		/// <summary>
		/// Whether a control is being animated.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public virtual bool IsControlBeingAnimated(IxlaRel.OpenGL.UI.Controls.FNControl control)
		{
			return ControlAnimation(control) != null;
		}

		public virtual FNAnimation ControlAnimation(IxlaRel.OpenGL.UI.Controls.FNControl control)
		{
			FNAnimation animation = null;

			lock (animations)
			{
				foreach (FNAnimation anim in animations)
				{
					if (anim.control == control)
					{
						animation = anim;
						break;
					}
				}
			}

			return animation;
		}

		/// <summary>
		/// Animates changes.
		/// </summary>
		/// <param name="animation"></param>
		public virtual int Animate(FNAnimation animation)
		{
			lock (animations)
			{
				if (DrawingEnabled)
				{
					animation.TotalTicks = (int)Math.Round((animation.Duration / drawTimerInterval));
					animations.Add(animation);
				}
				else
				{
					animation.Begin();
					animation.End();
				}
			}
			return animation.id;
		}

		/// <summary>
		/// Completes animation.
		/// </summary>
		/// <param name="id"></param>
		public virtual void CompleteAnimation(int id)
		{
			lock (animations)
			{
				foreach (FNAnimation animation in animations)
				{
					if (animation.id == id)
					{
						animation.Begin();
						animation.End();
						animations.Remove(animation);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Aborts animation.
		/// </summary>
		/// <param name="id"></param>
		public virtual void AbortAnimation(int id)
		{
			lock (animations)
			{
				foreach (FNAnimation animation in animations)
				{
					if (animation.id == id)
					{
						animations.Remove(animation);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Completes all animations.
		/// </summary>
		public virtual void CompleteAllAnimations()
		{
			lock (animations)
			{
				for (int i = animations.Count - 1; i >= 0; i--)
				{
					animations[i].End();
					animations.Remove(animations[i]);
				}
			}
		}

		protected void StartAnimation(FNAnimation animation)
		{
			if (animation.trace) { Console.WriteLine("StartAnimation: {0} begin", animation.id); }
			try
			{
				animation.Begin();
			}
			catch (Exception e)
			{
				if (animation.trace) { Console.WriteLine("StartAnimation: begin EXCEPTION {0}", e.Message); }
			}
		}

		protected void ProgressAnimation(FNAnimation animation)
		{
			if (animation.trace) { Console.WriteLine("ProgressAnimation: {0} {1} animate", animation.id, animation.Percent); }
			try
			{
				animation.Animate();
			}
			catch (Exception e)
			{
				if (animation.trace) { Console.WriteLine("ProgressAnimation: animate EXCEPTION {0}", e.Message); }
			}
		}

		protected void EndAnimation(FNAnimation animation)
		{
			if (animation.trace) { Console.WriteLine("EndAnimation: {0} end", animation.id); }
			try
			{
				animation.End();
			}
			catch (Exception e)
			{
				if (animation.trace) { Console.WriteLine("EndAnimation: end EXCEPTION {0}", e.Message); }
			}
		}

		/// <summary>
		/// Processes animations.
		/// </summary>
		/// <param name="animationIncrementSeconds"></param>
		/// <param name="forceComplete"></param>
		/// <returns>true if there are animations waiting to be drawn</returns>
		protected bool ProcessAnimations(double animationIncrementSeconds, bool forceComplete = false)
		{
			// get a copy of the animations we're going to process
			List<FNAnimation> animationsCopy = new List<FNAnimation>(animations);

			// update animations and draw canvas
			foreach (FNAnimation animation in animationsCopy)
			{
				// start animation
				bool startingAnimation = false;
				if (animation.started)
				{
					animation.CurrentTicks++;
					animation.CurrentTime += (float)Math.Min(animationIncrementSeconds, maxFrameDelay);
				}

				if (animation.trace) { Console.WriteLine("ProcessAnimations: {0} {1} {2} {3} {4} {5} {6} {7}", animation.id, animation.flags, animation.Duration, animation.CurrentTicks, animation.TotalTicks, animation.started, animation.complete, Environment.TickCount); }

				// begin animation and deal with any errors
				if (!animation.started)
				{
					startingAnimation = true;
					StartAnimation(animation);
				}

				// update animation, complete if had been forced
				if (forceComplete)
				{
					animation.CurrentTicks = animation.TotalTicks;
					animation.CurrentTime = animation.Duration;
					EndAnimation(animation);
				}
				else if (!startingAnimation && animation.Expired)
				{
					EndAnimation(animation);
				}
				else
				{
					ProgressAnimation(animation);
				}
			}

			// remove completed animations
			for (int i = animations.Count - 1; i >= 0; i--)
			{
				if (animations[i].complete)
				{
					if (animations[i].trace) { Console.WriteLine("ProcessAnimations: {0} remove", animations[i].id); }
					animations.RemoveAt(i);
				}
			}

			return animationsCopy.Count > 0;
		}

		#endregion
		#region Draw Timer

		protected void HandleDrawTimer()
		{
			bool force = false;

			// if too much time elapsed since last draw timer tick, drop frame to catch animations up to speed
			TimeSpan ts = DateTime.Now - lastDrawTime;
			if (dropDelayedFrames && ts.TotalSeconds > maxFrameDelay)
			{
				numDroppedFrames++;
				if (frameDropDebug) { Console.WriteLine("HandleDrawTimer: too long between draws {0}ms, drop frame ({1} dropped)", ts.TotalMilliseconds, numDroppedFrames); }
				force = true;
			}
			lastDrawTime = DateTime.Now;

			// process animations unless the frame is dropped
			bool animatingCopy = !force && ProcessAnimations(ts.TotalSeconds);

			// draw canvas
			Draw(animatingCopy);
		}

		/// <summary>
		/// Runs the draw timer handler on the UI thread.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleDrawTimerTick(object sender, EventArgs e)
		{
			if (Enabled && DrawingEnabled)
			{
				// a tick still on its way when the canvas goes away draws nothing
				try
				{
					Invoke((MethodInvoker)delegate
					{
						if (!IsDisposed)
						{
							drawTimerHandler();
						}
					});
				}
				catch (InvalidOperationException) when (IsDisposed || !IsHandleCreated)
				{
				}
			}
		}

		public void StartDrawTimer()
		{
			FNLogger.Debug("FNCanvas_WIN.StartDrawTimer: {0}", drawTimerInterval);

			drawTimer.Interval = drawTimerInterval;
			drawTimer.Start();
		}

		public void StopDrawTimer()
		{
			drawTimer.Stop();
			FNLogger.Debug("FNCanvas_WIN.StopDrawTimer");
		}

		public bool DrawTimerIsRunning
		{
			get { return drawTimer.Enabled; }
		}

		#endregion
		#region Spinner

		public virtual bool ShowSpinner
		{
			get { return spinner.Visible; }
			set
			{
				if (value)
				{
					// clear touch control
					if (TouchControl != null)
					{
						TouchControl.Touching = false;
					}

					// show spinner
					rootControl.Controls.BringToFront(spinner.Overlay);
					rootControl.Controls.BringToFront(spinner.Spinner);
					spinner.Visible = true;
					spinner.Spinner.Start();

					if (this.EnterModal != null)
					{
						this.EnterModal(this, System.EventArgs.Empty);
					}
				}
				else if (spinner.Visible)
				{
					// hide spinner
					spinner.Visible = false;
					spinner.Spinner.Stop();

					if (this.ExitModal != null)
					{
						this.ExitModal(this, System.EventArgs.Empty);
					}
				}
			}
		}

		#endregion
		#region Modal views

		/// <summary>
		/// Modal view.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="overlayColor">color to tint full screen overlay</param>
		/// <param name="overlayMenus">whether overlay extends over menus</param>
		/// <param name="hideOnTapOutside">whether hide on tap in overlay</param>
		/// <param name="center">whether to center control</param>
		/// <param name="dismissHandler">method called when modal view is dismissed</param>
		/// <param name="noOverlay">whether no overlay is shown</param>
		public virtual void ShowModal(FNControl control, Color overlayColor, bool overlayMenus=true, bool hideOnTapOutside=false, bool center=true, EventHandler dismissHandler=null, bool noOverlay=false)
		{
			if (control != null)
			{
				// control can no longer be touching
				if (TouchControl != null)
				{
					TouchControl.Touching = false;
				}

				// add modal info
				currModal = new FNModalInfo(this, control, hideOnTapOutside, center, overlayMenus, overlayColor,
					HandleModalOverlayTouched, dismissHandler, noOverlay);
				modalStack.Add(currModal);

				// determine whether to center w/r/t control size
				control.Resized += HandleModalResized;

				// show modal view and guard controls underneath from touch
				if (!noOverlay)
				{
					rootControl.Add(currModal.Overlay);
				}

				if (center)
				{
					control.Location = new Point((rootControl.Width - control.Width) / 2, (rootControl.Height - control.Height) / 2);
				}

				control.Visible = true;
				rootControl.Add(control);

				// set focus to first control that can consume input
				if (!SetFocus(control))
				{
					FocusControl = null;
				}

				// force an update to apply fade effect
				IsDirty = true;

				if (modalStack.Count == 1 && EnterModal != null)
				{
					EnterModal(this, System.EventArgs.Empty);
				}
			}
		}

		private void HandleModalResized(object sender, EventArgs e)
		{
			if (sender != null)
			{
				FNControl control = (FNControl)sender;
				FNModalInfo info = null;
				foreach (FNModalInfo modalInfo in modalStack)
				{
					if (control == modalInfo.Control)
					{
						info = modalInfo;
						break;
					}
				}

				if (info != null && info.Center)
				{
					control.Location = new Point((Width - control.Width) / 2, (Height - control.Height) / 2);
				}
			}
		}

		public virtual void ShowModal(
			FNControl control,
			bool hideOnTapOutside = false,
			bool center = true,
			EventHandler dismissHandler = null,
			bool noOverlay = false
		)
		{
			ShowModal(control, DefaultModalOverlayColor, true, hideOnTapOutside, center, dismissHandler, noOverlay);
		}

		/// <summary>
		/// Hides modal view.
		/// </summary>
		/// <param name="control"></param>
		public virtual FNControl HideModal(FNControl control = null)
		{
			bool setFocus = true;

			// get modal info
			FNModalInfo info = null;
			if (control == null)
			{
				info = currModal;
			}
			else
			{
				for (int i = 0; i < modalStack.Count; i++)
				{
					if (modalStack[i].Control == control)
					{
						info = modalStack[i];
						if (i + 1 < modalStack.Count)
						{
							modalStack[i + 1].FocusControl = modalStack[i].FocusControl;
							setFocus = false;
						}
						break;
					}
				}
			}

			// hide modal view
			if (info != null)
			{
				// hide control
				info.Control.Visible = false;
				rootControl.Remove(info.Control);

				// hide overlay
				info.Overlay.Touching = false;
				rootControl.Remove(info.Overlay);

				// remove modal info
				modalStack.Remove(info);

				// not interested in resizing
				info.Control.Resized -= HandleModalResized;

				// notify
				if (ModalHidden != null)
				{
					ModalHidden(this, new FNModalHiddenEventArgs(info.Control));
				}

				// call completion handler if any
				if (info.DismissHandler != null)
				{
					info.DismissHandler(info.Control, null);
				}

				// set control to previous modal if any
				currModal = modalStack.Count > 0 ? modalStack[modalStack.Count - 1] : null;
				if (currModal == null && ExitModal != null)
				{
					ExitModal(this, System.EventArgs.Empty);
				}

				// set focus
				if (setFocus)
				{
					if (FocusControl == null || info.Control.Contains(FocusControl))
					{
						// explicitly reset focus control in case set earlier to control on modal
						if (info.FocusControl != null)
						{
							info.FocusControl.HasFocus = true;
							SetFocusControlForEditing(true);
						}
						else if (currModal == null || !SetFocus(currModal.Control))
						{
							FocusControl = null;
						}
					}
				}

				// remove overlay
				info.Overlay.Dispose();

				// remove and dispose of modal control if popup
				if (info.Control.ContainerInfo == null || info.Control.ContainerInfo.DisposeOnClose)
				{
					info.Control.Dispose();
					if (info.Control == statePopup)
					{
						statePopup = null;
					}
				}

				// refresh
				IsDirty = true;
			}

			return (info == null ? null : info.Control);
		}

		/// <summary>
		/// Hides all modal views.
		/// </summary>
		public void HideAllModals()
		{
			do { } while (HideModal() != null);
		}

		/// <summary>
		/// Sets focus to first control in control that can accept focus.
		/// </summary>
		/// <param name="control"></param>
		/// <returns>true if control receiving focus found</returns>
		protected virtual bool SetFocus(IxlaRel.OpenGL.UI.Controls.FNControl control)
		{
			if (control != null)
			{
				if (control.CanFocus)
				{
					control.HasFocus = true;
					return true;
				}
				if (control.DefaultFocusControl != null)
				{
					control.DefaultFocusControl.HasFocus = true;
					SetFocusControlForEditing(true);
					return true;
				}
				if (control.Controls != null)
				{
					for (int i = 0; i < control.Controls.Count; i++)
					{
						if (SetFocus(control.Controls[i]))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Method for handling touches in the modal overlay.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleModalOverlayTouched(object sender, System.EventArgs e)
		{
			if (currModal != null && currModal.HideOnTapOutside)
			{
				HideModal(currModal.Control);
			}
		}

		/// <summary>
		/// Current modal control.
		/// </summary>
		public virtual IxlaRel.OpenGL.UI.Controls.FNControl ModalControl
		{
			get { return currModal == null ? null : currModal.Control; }
		}

		/// <summary>
		/// Current modal control.
		/// </summary>
		public virtual FNModalInfo ModalInfo
		{
			get { return currModal; }
		}

		public FNControl FindTopMostModalOfType<T>()
		{
			FNControl control = null;

			foreach (FNModalInfo info in modalStack)
			{
				if (info.Control is T)
				{
					control = info.Control;
				}
			}

			return control;
		}

		/// <summary>
		/// Sets modal control focus control.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="focusControl"></param>
		public virtual void SetModalFocusControl(FNControl control, FNControl focusControl)
		{
			foreach (FNModalInfo modalInfo in modalStack)
			{
				if (modalInfo.Control == control)
				{
					modalInfo.FocusControl = focusControl;
					break;
				}
			}
		}

		/// <summary>
		/// Sets modal control focus control.
		/// </summary>
		/// <param name="focusControl"></param>
		public virtual void SetModalFocusControl(FNControl focusControl)
		{
			if (currModal != null)
			{
				currModal.FocusControl = focusControl;
			}
		}

		/// <summary>
		/// Unsets modal control focus control.
		/// </summary>
		/// <param name="focusControl"></param>
		public virtual void UnsetModalFocusControl(FNControl focusControl)
		{
			foreach (FNModalInfo modalInfo in modalStack)
			{
				if (modalInfo.FocusControl == focusControl)
				{
					modalInfo.FocusControl = null;
				}
			}
		}

		#endregion
		#region State

		/// <summary>
		/// Shows state popup.
		/// </summary>
		public virtual void ShowState()
		{
			statePopup = new IxlaRel.OpenGL.UI.Controls.FNStatePopup(this);
			ShowModal(statePopup, false, true, null, false);
		}

		#endregion

		#region Back button

		public virtual bool HandleBackButtonTapped()
		{
			bool handled = false;

			// close soft input?
			if (softInput.Visible)
			{
				softInput.DetachAndHideKeyboard(softInput.TextInput);
				handled = true;
			}
			// any modal view?
			else if (currModal != null)
			{
				// let modal control have the first shot at it
				handled = currModal.Control.TriggerEscapeHandler();

				// hide active modal if not handled in modal control
				if (!handled)
				{
					HideModal(currModal.Control);
				}

				// close text input if open
				softInput.DetachAndHideKeyboard(softInput.TextInput);
			}

			return handled;
		}

		#endregion

		#region Utilities

		/// <summary>
		/// Opens a URI through the handler, if any.
		/// </summary>
		/// <param name="uri"></param>
		/// <returns></returns>
		public bool OpenUri(string uri)
		{
			return OpenUriHandler != null && OpenUriHandler(uri);
		}

		public System.Drawing.Point LastMenuItemTappedLocation
		{
			get { return lastMenuItemTappedLocation; }
			set { lastMenuItemTappedLocation = value; }
		}

		/// <summary>
		/// Returns control's visible rect on the canvas
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public virtual Rectangle VisibleControlRect(FNControl control)
		{
			// determine location of control on canvas
			FNControlList controls = new FNControlList(null);
			for (; control != null; control = control.Parent)
			{
				controls.Add(control);
			}

			Rectangle controlRect = rootControl.Frame;
			Rectangle visibleControlRect = rootControl.Frame;

			for (int i = controls.Count - 1; i >= 0; i--)
			{
				FNControl nextControl = controls[i];

				controlRect.X += nextControl.X;
				controlRect.Y += nextControl.Y;
				controlRect.Size = nextControl.Size;

				visibleControlRect = Rectangle.Intersect(visibleControlRect, controlRect);
			}

			return visibleControlRect;
		}

		/// <summary>
		/// Determines a point's location on a control from its parental hierarchy.
		/// </summary>
		/// <param name="control"></param>
		/// <param name="location"></param>
		/// <returns></returns>
		public virtual Point ControlLocation(IxlaRel.OpenGL.UI.Controls.FNControl control, Point location)
		{
			// determine location of control on canvas
			IxlaRel.OpenGL.UI.Controls.FNControlList controls = new IxlaRel.OpenGL.UI.Controls.FNControlList(null);
			for (; control != null; control = control.Parent)
			{
				controls.Add(control);
			}

			Point pt = location;
			for (int i = controls.Count - 1; i >= 0; i--)
			{
				pt.X -= controls[i].Frame.X;
				pt.Y -= controls[i].Frame.Y;
			}

			return pt;
		}

		/// <summary>
		/// Determines a control's location on the canvas from its parental hierarchy.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public virtual Point CanvasLocation(IxlaRel.OpenGL.UI.Controls.FNControl control)
		{
			if (control != null)
			{
				Point point = control.Location;
				control = control.Parent;
				for (; control != null; control = control.Parent)
				{
					point.X += control.X;
					point.Y += control.Y;
				}
				return point;
			}
			return Point.Empty;
		}

		/// <summary>
		/// Determines a control's location on the client control from its parental hierarchy.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public virtual Point ClientControlLocation(IxlaRel.OpenGL.UI.Controls.FNControl control)
		{
			if (control != null)
			{
				Point point = control.Location;
				control = control.Parent;
				for (; control != null && control != ClientControl; control = control.Parent)
				{
					point.X += control.X;
					point.Y += control.Y;
				}
				return point;
			}
			return Point.Empty;
		}

		#endregion
		#region Font loading support

		public virtual FNFont GetFont(float size, bool bold = false, bool underline = false, bool strikeThrough = false, bool preload = true)
		{
			return FNFont.Load(this, bold ? FNFont.DefaultBoldFontName : FNFont.DefaultFontName,
				size > 0 ? size : FNFont.DefaultFontSize, underline, strikeThrough, preload);
		}

		public virtual FNFont GetTitleFont(float size, bool bold = false, bool underline = false, bool strikeThrough = false, bool preload = true)
		{
			return FNFont.Load(this, bold ? FNFont.DefaultTitleBoldFontName : FNFont.DefaultTitleFontName,
				size > 0 ? size : FNFont.DefaultTitleFontSize, underline, strikeThrough, preload);
		}

		public virtual bool UnloadFont(FNFont font)
		{
			return FNFont.Unload(font);
		}

		#endregion
		#region Drawing

		[HandleProcessCorruptedStateExceptions]
		public virtual void Draw(bool force = false)
		{
			// refresh entire control tree in case and controls/fonts/etc. were changed on non-GUI thread
			// might be crushing performance, consider moving this decision higher
			rootControl.RefreshAll();

			try
			{
				// show state?
				if (statePopup != null)
				{
					statePopup.Update();
				}

				// fetch dirty count
				int currDirty = dirty;

				// if eligible, make this the current OpenGL context and perform drawing
				if (IsLoaded && (currDirty > 0 || force) && MakeCurrent())
				{
					// Setup the Projection Matrix.
					Bind();

					System.Drawing.Size oldSize = Size;

					FNShader.SetProjectionMatrix(Matrix4.CreateOrthographicOffCenter(0, (float)Width, (float)Height, 0, -1.0f, 1.0f));
					modelViewMatrix = Matrix4.Identity;
					GL.Enable(EnableCap.ScissorTest);
					GL.PixelStore(PixelStoreParameter.UnpackAlignment, 1);
					GL.Enable(EnableCap.Blend);
					GL.BlendFuncSeparate(DefaultBlendFactorSrcRGB, DefaultBlendFactorDstRGB, DefaultBlendFactorSrcAlpha, DefaultBlendFactorDstAlpha);
					GL.Viewport(Size);

					int redrawCount = repeatDrawCount;
					int remainingRedraws = redrawCount;
					do
					{
						// limit drawing to the canvas
						GL.Scissor(0, 0, oldSize.Width, oldSize.Height);

						// fill it with background color...pixel artists beware
						GL.ClearColor(Color.Black.R, Color.Black.G, Color.Black.B, Color.Black.A);
						GL.Clear(ClearBufferMask.ColorBufferBit);

						// draw root control, which will draw its children and their children, etc.
						IxlaRel.OpenGL.UI.Controls.FNDrawState drawState = new IxlaRel.OpenGL.UI.Controls.FNDrawState(rootControl, rootControl.Size);
						rootControl.DrawControl(rootControl, drawState);
						SwapBuffers();

					} while (remainingRedraws-- > 0);

					// clean up
					GL.Disable(EnableCap.ScissorTest);
					Unbind();

					// update the number of times to force a redraw
					Interlocked.Add(ref dirty, currDirty * -1);
					Interlocked.Add(ref repeatDrawCount, redrawCount * -1);
				}
			}
			catch (Exception e)
			{
				FNLogger.Error("FNCanvas.Draw: exception {0}", e.StackTrace);
				MessageBox.Show(Form.ActiveForm, FNRes.Str.CheckDisplayAdapter, FNRes.Str.CantInitializeVideo,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				RecreateContext();
			}
		}

		#endregion
		#endregion

		#region Windows input

		private FNMouseInput CreateMouseInput(FNInputAction action, MouseEventArgs e)
		{
			FNMouseButton button = FNMouseButton.None;
			switch (e.Button)
			{
				case MouseButtons.Left:
					button = FNMouseButton.Left;
					break;
				case MouseButtons.Right:
					button = FNMouseButton.Right;
					break;
				case MouseButtons.Middle:
					button = FNMouseButton.Middle;
					break;
			}

			FNKeyModifiers modifiers = FNKeyModifiers.None;
			if ((ModifierKeys & Keys.Shift) != 0)
			{
				modifiers |= FNKeyModifiers.Shift;
			}
			if ((ModifierKeys & Keys.Control) != 0)
			{
				modifiers |= FNKeyModifiers.Control;
			}
			if ((ModifierKeys & Keys.Alt) != 0)
			{
				modifiers |= FNKeyModifiers.Alt;
			}

			return new FNMouseInput(action, button, e.Location, e.Clicks, e.Delta, modifiers);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			HandleMouseInput(CreateMouseInput(FNInputAction.Wheel, e));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None)
			{
				HandleTouchInput(new FNTouchInput(FNInputAction.Down, e.Location));
			}
			HandleMouseInput(CreateMouseInput(FNInputAction.Down, e));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None)
			{
				HandleTouchInput(new FNTouchInput(FNInputAction.Move, e.Location));
			}
			HandleMouseInput(CreateMouseInput(FNInputAction.Move, e));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None)
			{
				HandleTouchInput(new FNTouchInput(FNInputAction.Up, e.Location));
			}
			HandleMouseInput(CreateMouseInput(FNInputAction.Up, e));
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None)
			{
				HandleTouchInput(new FNTouchInput(FNInputAction.DoubleTap, e.Location));
			}
			HandleMouseInput(CreateMouseInput(FNInputAction.DoubleTap, e));
		}

		protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
		{
			base.OnPreviewKeyDown(e);

			// tab and arrow keys are input for the canvas
			Keys keyCode = e.KeyCode;
			if (keyCode == Keys.Tab || keyCode == Keys.Left || keyCode == Keys.Up || keyCode == Keys.Right || keyCode == Keys.Down)
			{
				e.IsInputKey = true;
			}
		}

		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			FNKeyModifiers modifiers = FNKeyModifiers.None;
			if ((ModifierKeys & Keys.Shift) != 0)
			{
				modifiers |= FNKeyModifiers.Shift;
			}
			if ((ModifierKeys & Keys.Control) != 0)
			{
				modifiers |= FNKeyModifiers.Control;
			}
			if ((ModifierKeys & Keys.Alt) != 0)
			{
				modifiers |= FNKeyModifiers.Alt;
			}

			HandleCharInput(new FNCharInput(e.KeyChar, modifiers));
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (Animating)
			{
				return;
			}

			FNKeyCode keyCode = FNKeyCode.None;
			switch (e.KeyCode)
			{
				case Keys.Delete:
					keyCode = FNKeyCode.Delete;
					break;
				case Keys.Back:
					keyCode = FNKeyCode.Back;
					break;
				case Keys.Left:
					keyCode = FNKeyCode.Left;
					break;
				case Keys.Right:
					keyCode = FNKeyCode.Right;
					break;
				case Keys.Up:
					keyCode = FNKeyCode.Up;
					break;
				case Keys.Down:
					keyCode = FNKeyCode.Down;
					break;
				case Keys.Prior:
					keyCode = FNKeyCode.PageUp;
					break;
				case Keys.Next:
					keyCode = FNKeyCode.PageDown;
					break;
				case Keys.Home:
					keyCode = FNKeyCode.Home;
					break;
				case Keys.End:
					keyCode = FNKeyCode.End;
					break;
				case Keys.Return:
					keyCode = FNKeyCode.Enter;
					break;
				case Keys.Tab:
					keyCode = FNKeyCode.Tab;
					break;
				case Keys.Escape:
					keyCode = FNKeyCode.Escape;
					break;
				default:
					// Alt+letter opens the menu with that quick access character
					if (currModal == null && e.Alt && e.KeyCode >= Keys.A && e.KeyCode <= Keys.Z && menuBar != null && menuBar.ShowMenu)
					{
						char quickAccessChar = (char)e.KeyCode;
						foreach (FNMenuItem item in menuBar.Items)
						{
							if (item.QuickAccessChar == quickAccessChar)
							{
								foreach (FNMenuItem otherItem in menuBar.Items)
								{
									otherItem.Selected = false;
								}
								item.Selected = true;
								item.Tap();
								item.Menu.SubMenu.GetNextMenuItem(item.Menu.SubMenu.Items, -1);
								e.Handled = true;
								e.SuppressKeyPress = true;
								break;
							}
						}
					}
					break;
			}

			if (keyCode != FNKeyCode.None)
			{
				FNKeyModifiers modifiers = FNKeyModifiers.None;
				if (e.Shift)
				{
					modifiers |= FNKeyModifiers.Shift;
				}
				if (e.Control)
				{
					modifiers |= FNKeyModifiers.Control;
				}
				if (e.Alt)
				{
					modifiers |= FNKeyModifiers.Alt;
				}
				HandleKeyInput(new FNKeyInput(keyCode, modifiers));
			}

			base.OnKeyDown(e);
		}

		#endregion
		#region Virtual keyboard

		/// <summary>
		/// Shows the virtual keyboard when a text input has focus on a tablet, hides it otherwise.
		/// </summary>
		public void ConfigureVirtualKeyboard()
		{
			if (AutoVirtualKeyboard)
			{
				if (FocusControl is IxlaRel.OpenGL.UI.Controls.FNTextInput)
				{
					try
					{
						if (virtualKeyboardProcess == null)
						{
							int tabletPC = FNWin32Api.GetSystemMetrics(SM_TABLETPC);
							int convertibleSlateMode = FNWin32Api.GetSystemMetrics(SM_CONVERTIBLESLATEMODE);

							if (tabletPC != 0 && convertibleSlateMode == 0)
							{
								string file = @"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe";
								virtualKeyboardProcess = Process.Start(file);
							}
						}
					}
					catch (Exception e)
					{
						virtualKeyboardProcess = null;
						FNLogger.Error("FNCanvas.ConfigureVirtualKeyboard() EXCEPTION1: {0} ", e.Message);
					}
				}
				else if (virtualKeyboardProcess != null)
				{
					try
					{
						// find window and close it
						IntPtr window = FNWin32Api.FindWindow("IPTip_Main_Window", 0);
						if (window != IntPtr.Zero)
						{
							FNWin32Api.SendMessage(window, WM_SYSCOMMAND, SC_CLOSE, 0);
						}
						OnScreenKeyboardVisible = true;
					}
					catch (Exception e)
					{
						FNLogger.Error("FNCanvas.ConfigureVirtualKeyboard() EXCEPTION2: {0} ", e.Message);
					}

					virtualKeyboardProcess = null;
				}
			}
		}

		public static void ShowKeyboard(FNCanvas canvas)
		{
		}

		public static void HideKeyboard(FNCanvas canvas)
		{
		}

		#endregion
		#region Window messages

		protected override void WndProc(ref Message m)
		{
			bool handled = false;

			if (m.Msg == WM_GESTURE)
			{
				FNWin32Api.GESTUREINFO gestureInfo = new FNWin32Api.GESTUREINFO(0);
				FNWin32Api.GetGestureInfo(m.LParam, ref gestureInfo);

				if (gestureInfo.dwID == GID_ZOOM)
				{
					if (gestureInfo.dwFlags == GF_BEGIN)
					{
						Point location = PointToClient(new Point((int)gestureInfo.ptsLocation.x, (int)gestureInfo.ptsLocation.y));

						// find control with a pinch recognizer
						FNControl control = rootControl.HitTest(location, null);
						FNPinchGestureRecognizer recognizer = null;
						while (control != null)
						{
							recognizer = control.Recognizers.FindPinch();
							if (recognizer != null)
							{
								break;
							}
							if (control.PassThrough)
							{
								Point p = CanvasLocation(control.Parent);
								p = new Point(location.X - p.X, location.Y - p.Y);
								control = control.Parent.HitTest(p, control) ?? control.Parent;
							}
							else
							{
								control = control.Parent;
							}
						}

						if (control != null && control.Enabled && recognizer != null)
						{
							recognizer.State = FNGestureState.Started;
							recognizer.PreviousDistance = (int)gestureInfo.ullArguments;
							recognizer.StartZoom = control.Zoom;
							recognizer.StartLocation = location;
							recognizer.CurrentLocation = location;
							recognizer.PreviousLocation = location;
							recognizer.FireRecognized();
							currRecognizer = recognizer;
						}
					}
					else if (currRecognizer != null)
					{
						FNPinchGestureRecognizer recognizer = currRecognizer as FNPinchGestureRecognizer;
						if (recognizer != null)
						{
							Point location = new Point((int)gestureInfo.ptsLocation.x, (int)gestureInfo.ptsLocation.y);
							recognizer.CurrDistance = (int)gestureInfo.ullArguments;
							recognizer.PreviousLocation = recognizer.CurrentLocation;
							recognizer.CurrentLocation = PointToClient(location);
							recognizer.State = gestureInfo.dwFlags == GF_END ? FNGestureState.Ended : FNGestureState.Moved;
							recognizer.FireRecognized();
							recognizer.PreviousDistance = recognizer.CurrDistance;
						}
						if (gestureInfo.dwFlags == GF_END)
						{
							currRecognizer = null;
						}
					}
					handled = true;
				}
				else if (gestureInfo.dwID == GID_PAN)
				{
					if (gestureInfo.dwFlags == GF_BEGIN)
					{
						Point location = PointToClient(new Point((int)gestureInfo.ptsLocation.x, (int)gestureInfo.ptsLocation.y));

						// find control with a pan recognizer
						FNControl control = rootControl.HitTest(location, null);
						FNPanGestureRecognizer recognizer = null;
						while (control != null)
						{
							recognizer = control.Recognizers.FindPan(0);
							if (recognizer != null)
							{
								break;
							}
							if (control.PassThrough)
							{
								Point p = CanvasLocation(control.Parent);
								p = new Point(location.X - p.X, location.Y - p.Y);
								control = control.Parent.HitTest(p, control) ?? control.Parent;
							}
							else
							{
								control = control.Parent;
							}
						}

						if (control != null && control.Enabled && recognizer != null)
						{
							recognizer.State = FNGestureState.Started;
							recognizer.StartLocation = location;
							recognizer.CurrentLocation = location;
							recognizer.PreviousLocation = location;
							recognizer.FireRecognized();
							currRecognizer = recognizer;
						}
					}
					else if (currRecognizer != null)
					{
						FNPanGestureRecognizer recognizer = currRecognizer as FNPanGestureRecognizer;
						if (recognizer != null)
						{
							Point location = new Point((int)gestureInfo.ptsLocation.x, (int)gestureInfo.ptsLocation.y);
							recognizer.PreviousLocation = recognizer.CurrentLocation;
							recognizer.CurrentLocation = PointToClient(location);
							recognizer.State = gestureInfo.dwFlags == GF_END ? FNGestureState.Ended : FNGestureState.Moved;
							recognizer.FireRecognized();
						}
						if (gestureInfo.dwFlags == GF_END)
						{
							currRecognizer = null;
						}
					}
					handled = true;
				}
				else if (gestureInfo.dwID == GID_PRESSANDTAP)
				{
					if (gestureInfo.dwFlags == GF_BEGIN)
					{
						Point location = PointToClient(new Point((int)gestureInfo.ptsLocation.x, (int)gestureInfo.ptsLocation.y));

						// find control with a press and tap recognizer
						FNControl control = rootControl.HitTest(location, null);
						FNPressAndTapGestureRecognizer recognizer = null;
						while (control != null)
						{
							recognizer = control.Recognizers.FindPressAndTap();
							if (recognizer != null)
							{
								break;
							}
							if (control.PassThrough)
							{
								Point p = CanvasLocation(control.Parent);
								p = new Point(location.X - p.X, location.Y - p.Y);
								control = control.Parent.HitTest(p, control) ?? control.Parent;
							}
							else
							{
								control = control.Parent;
							}
						}

						if (control != null && control.Enabled && recognizer != null)
						{
							recognizer.State = FNGestureState.Started;
							recognizer.StartLocation = location;
							recognizer.CurrentLocation = location;
							recognizer.PreviousLocation = location;
							recognizer.FireRecognized();
							currRecognizer = recognizer;
						}
					}
					else if (currRecognizer != null)
					{
						FNPressAndTapGestureRecognizer recognizer = currRecognizer as FNPressAndTapGestureRecognizer;
						if (recognizer != null)
						{
							Point location = new Point((int)gestureInfo.ptsLocation.x, (int)gestureInfo.ptsLocation.y);
							recognizer.PreviousLocation = recognizer.CurrentLocation;
							recognizer.CurrentLocation = PointToClient(location);
							recognizer.State = gestureInfo.dwFlags == GF_END ? FNGestureState.Ended : FNGestureState.Moved;
							recognizer.FireRecognized();
						}
						if (gestureInfo.dwFlags == GF_END)
						{
							currRecognizer = null;
						}
					}
					handled = true;
				}
			}
			else if (m.Msg == WM_NCHITTEST)
			{
				// let the parent window handle dragging and sizing at the borders
				Point location = PointToClient(Cursor.Position);
				if (HitTestTopLeft.Contains(location) || HitTestTopRight.Contains(location) ||
					HitTestBottomLeft.Contains(location) || HitTestBottomRight.Contains(location) ||
					HitTestTop.Contains(location) || HitTestLeft.Contains(location) ||
					HitTestRight.Contains(location) || HitTestBottom.Contains(location))
				{
					m.Result = (IntPtr)HTTRANSPARENT;
					handled = true;
				}
			}
			else if (m.Msg == WM_GETOBJECT)
			{
				// provide the accessibility root
				if (m.LParam.ToInt32() == UIA_ROOT_OBJECT_ID && AutomationEnabled)
				{
					m.Result = AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, automationProviderRoot);
					return;
				}
			}

			if (!handled)
			{
				base.WndProc(ref m);
			}
		}

		#endregion

		#region Public member functions

		public void Invoke(System.Action action)
		{
			base.Invoke(action);
		}

		public void BeginInvoke(System.Action action)
		{
			base.BeginInvoke(action);
		}

		#endregion

	}
}
