/*
 * Provides the base control for a canvas drawn with OpenGL. Each instance holds a frame, a
 * gradient background rectangle, an optional background image, a list of child controls and zoom,
 * pan and rotation values, and registers itself in a static table keyed by id so class-wide
 * operations can reach every live control. Drawing walks the tree through DrawControl, which calls
 * DrawBegin, DrawBackground, DrawUnder, DrawControls, DrawOver and DrawEnd on each visible child,
 * and each step builds the model-view matrix with SetDrawState. Property setters call
 * SetNeedsRefresh, which flags the canvas dirty only when every control up to the root is visible,
 * and Refresh later rebuilds the background geometry. Touch and mouse input become taps, double
 * taps, long presses, focus moves and zoom/pan, while keyboard input drives tab traversal and
 * Enter/Escape buttons. Focus itself is stored on the canvas as FocusControl.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Threading;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using IxlaRel.OpenGL.Res;
using IxlaRel.OpenGL.UI.Automation;
using IxlaRel.OpenGL.UI.Settings;

namespace IxlaRel.OpenGL.UI.Controls
{
	/// <summary>
	/// The static table holds a strong reference to every constructed control, so the finalizer
	/// cannot run while a control is still registered; only Dispose() removes the entry.
	/// </summary>
	public class FNControl : IDisposable
	{
		#region Constructors, Destructor, and Dispose

		// default max touch distance for generating touch and mouse events
		public static int DefaultMaxTouchDistance = FNCanvas.Scale(10);

		// for computing unique ids for controls
		protected static int idCount = 0;

		// for making sure each control has a unique name, and for finding controls by name
		protected static Dictionary<int,FNControl> controlsList = new Dictionary<int,FNControl>();

		// for profiling
		protected static int refreshCount = 0;
		/// <summary>
		/// Both counters only grow: refreshCount per Refresh that actually rebuilds,
		/// setNeedsRefreshCount per SetNeedsRefresh call. They are read through the static
		/// profiling properties.
		/// </summary>
		protected static int setNeedsRefreshCount = 0;

		// time that must elapse before long press timer fires in seconds
		protected const double LongPressTimeout = 1.0;

		// for firing events
		public event EventHandler Tapped;
		/// <summary>
		/// The Frame setter raises Resizing and Moving before it stores the new rectangle and
		/// Resized and Moved after it, so handlers of the first pair still see the old frame.
		/// </summary>
		public event EventHandler Resizing;
		public event EventHandler Resized;
		public event EventHandler Moving;
		public event EventHandler Moved;
		public event EventHandler VisibleChanged;
		public event EventHandler TouchingChanged;
		public event EventHandler FocusChanged;
		public event EventHandler CanvasLocationChanged;
		/// <summary>
		/// These are raised before the control's own handling of the same input, so subscribers see
		/// each action first and may set Handled on it.
		/// </summary>
		public event InputEventHandler TouchInput;
		public event InputEventHandler MouseInput;
		public event InputEventHandler CharInput;
		public event InputEventHandler KeyInput;

		// the canvas this control is part of
		protected FNCanvas canvas;

		// this control's parent
		protected FNControl parent = null;

		// the control to receive the focus when the parent's focus is set, overriding the parent
		protected FNControl defaultFocusControl = null;

		// this control's location and size on the canvas
		protected Rectangle frame = Rectangle.Empty;
		/// <summary>
		/// Holds the canvas-space rectangle computed by the previous DrawBegin.
		/// CanvasLocationChanged fires only when the newly computed rectangle differs from it.
		/// </summary>
		protected Rectangle lastViewPort = Rectangle.Empty;

		// the controls contained in this control
		protected FNControlList controls = null;

		// alpha level in the range 0 to 1
		protected float alpha = 1.0f;

		// this control's background
		protected FNRectangle background = null;
		/// <summary>
		/// Created lazily by the BackgroundImage setter and named after the control plus
		/// "Background". It is drawn by DrawBackground rather than through the child list.
		/// </summary>
		protected FNImage backgroundImage = null;

		// whether zooming is enabled, and if pan is enabled by right-click/drag
		protected bool zoomEnabled = false;
		/// <summary>
		/// panning is true from a right-button down until the matching up. startPan and
		/// startLocation are snapshots taken at the down, so each move recomputes the pan from the
		/// start point instead of accumulating steps.
		/// </summary>
		protected bool panning = false;
		protected Size startPan = Size.Empty;
		protected Point startLocation = Point.Empty;

		// whether this control can be zoomed
		protected bool canZoom = true;

		// zoom level and range
		protected float zoom = 1.0f;
		/// <summary>
		/// These bounds are applied only by the Zoom setter; their own setters do not check that
		/// min is at most max.
		/// </summary>
		protected float minZoom = 0.1f;
		protected float maxZoom = 10.0f;

		// zoom pan value
		protected Size pan = Size.Empty;

		// the amount to rotate this control in degrees, clockwise
		protected float rotation = 0.0f;

		// whether this control is active for touches
		protected bool touchEnabled = true;

		// whether this control is active for any events
		protected bool enabled = true;

		// whether this control is visible or hidden
		protected bool visible = true;

		// whether this control is being touched by the user
		protected bool touching = false;

		// whether this control needs to be regenerated
		protected bool needsRefresh = true;

		// whether to dump extra info for debugging
		protected bool dump = false;

		// to support the SizeToFit method
		protected int sizeToFitMargin = 0;
		/// <summary>
		/// Upper-left corner found by the last SizeToFit. A non-zero point or margin makes
		/// IsSizeToFit true, which makes Add, Insert and Remove refit the control.
		/// </summary>
		protected Point sizeToFitPoint = Point.Empty;

		// the name of this control, and a unique identifier
		protected string name = "";
		/// <summary>
		/// Comes from an Interlocked increment of idCount, so ids are distinct across threads and
		/// serve as the key in controlsList.
		/// </summary>
		protected int id;

		/// <summary>
		/// The provider exists only when the canvas had automation enabled at construction.
		/// useParentClipping is passed to each FNDrawState, and passThrough makes both input
		/// handlers return at once.
		/// </summary>
		protected FNControlAutoProv automationProvider = null;
		protected string automationId = null;
		protected bool useParentClipping = false;
		protected bool passThrough = false;

		// an arbitrary integer value associated with this control
		protected int tag = 0;

		// the location of the last touch down event
		protected Point touchDownPoint = Point.Empty;

		// the distance from the initial touch down location to the last touch event location
		protected float touchDistance = 0.0f;

		// whether this control can receive the focus
		protected bool canFocus = false;

		// what types of keyboard input this control can receive
		protected FNInputType inputTypes = FNInputType.None;

		// for generating double clicks and long presses
		protected FNTimer doubleTapTimer = null;
		protected FNTimer longPressTimer = null;
		protected bool generateTapAfterLongPress = false;
		protected bool tapFired = false;
		protected bool ignoreTap = false;
		/// <summary>
		/// SystemInformation gives milliseconds; the DoubleTapped add accessor divides by 1000
		/// because FNTimer takes seconds, so a 500 ms setting becomes a 0.5 s timer.
		/// </summary>
		private float DoubleClickTimeMs = SystemInformation.DoubleClickTime;
		protected event EventHandler doubleTapped;
		/// <summary>
		/// Guards the LongPressed add and remove accessors so that updating the handler list and
		/// creating or dropping longPressTimer happen as one step.
		/// </summary>
		private readonly object LongPressEventLock = new object();
		protected event EventHandler longPressed;

		// the control's container information (as a member of a stack or as a child of another control)
		protected FNContainerInfo containerInfo = new FNContainerInfo();

		// the gesture recognizers being used on this control
		protected FNGestureRecognizerList recognizers = new FNGestureRecognizerList();

		// constructor and destructor

		public FNControl(FNCanvas canvas, string name, Rectangle frame,
			int cornerRadius, Color topColor, Color bottomColor)
		{
			// get a unique id for this controller and save the name, which must be unique
			this.id = Interlocked.Increment(ref idCount);
			// Names are not checked for uniqueness: the registry is keyed by id. A null or empty
			// name becomes "ctrl" plus the id, for example "ctrl7".
			this.name = (String.IsNullOrEmpty(name) ? "ctrl" + this.id : name);

			// the canvas can only be null if the Canvas property is to be set explicitly later
			if (canvas == null)
				throw new ArgumentNullException("FNControl: The canvas cannot be null.");

			// initialize everything
			this.canvas = canvas;
			this.controls = new FNControlList(this);
			// The child list and background must exist before Frame is assigned, because the Frame
			// setter runs AfterResize and then SetNeedsRefresh, which touches the background.
			// Those calls are virtual, so subclass overrides also run here, before the subclass
			// constructor body.
			this.background = new FNRectangle(Rectangle.Empty, cornerRadius, topColor, bottomColor);

			// set everything else
			this.Frame = frame;

			// add this controller to the list
			lock (FNControl.controlsList)
			{
				// Dictionary.Add throws on a duplicate key; ids from the Interlocked counter are
				// distinct.
				FNControl.controlsList.Add(this.id, this);
			}

			// add an automation provider for this control if any external process wants automation
			if (this.Canvas.AutomationEnabled)
				this.automationProvider = new FNControlAutoProv(this, System.Windows.Automation.ControlType.Custom, false, true);
		}

		/// <summary>
		/// Passes one colour as both gradient ends, which gives a flat fill.
		/// </summary>
		public FNControl(FNCanvas canvas, string name, Rectangle frame,
				int cornerRadius, Color backgroundColor)
			: this(canvas, name, frame, cornerRadius, backgroundColor, backgroundColor)
		{
		}

		public FNControl(FNCanvas canvas, string name, Rectangle frame,
				Color topColor, Color bottomColor)
			: this(canvas, name, frame, 0, topColor, bottomColor)
		{
		}

		public FNControl(FNCanvas canvas, string name, Rectangle frame, Color backgroundColor)
			: this(canvas, name, frame, 0, backgroundColor, backgroundColor)
		{
		}

		/// <summary>
		/// Uses a transparent background with a corner radius of zero.
		/// </summary>
		public FNControl(FNCanvas canvas, string name, Rectangle frame)
			: this(canvas, name, frame, Color.Transparent)
		{
		}

		/// <summary>
		/// Starts with an empty frame, so the control is 0x0 at the origin until Frame or Size is
		/// set.
		/// </summary>
		public FNControl(FNCanvas canvas, string name)
			: this(canvas, name, Rectangle.Empty, Color.Transparent)
		{
		}

		/// <summary>
		/// The false path releases only the automation provider and clears references; the registry
		/// entry, the child controls and the background are left as they are.
		/// </summary>
		~FNControl()
		{
			// clean up
			this.Dispose(false);
		}

		public virtual void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The automation provider is released on both paths; the registry, child and texture
		/// cleanup below runs only on an explicit Dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.automationProvider != null)
			{
				this.automationProvider.Dispose();
				this.automationProvider = null;
			}
			if (disposing)
			{
				// remove this controller from the list
				lock (FNControl.controlsList)
				{
					FNControl.controlsList.Remove(this.id);
				}

				// dispose any child controls
				if (this.controls != null)
				{
					// Iterating backwards with RemoveAt detaches each child before disposing it
					// without shifting the indices still to be visited.
					for (int i = this.controls.Count - 1; i >= 0; i--)
					{
						FNControl control = this.controls[i];
						this.controls.RemoveAt(i);
						control.Dispose();
					}
				}

				// decrement the reference counter on the textures we are using
				if (this.background != null)
					this.background.Dispose();
				if (this.backgroundImage != null)
					this.backgroundImage.Dispose();

				// dispose the container info
				if (this.containerInfo != null)
					this.containerInfo.Dispose();

				// clear the list of gesture recognizers
				if (this.recognizers != null)
					this.recognizers.Clear();

				// clean up the timers
				if (this.longPressTimer != null)
				{
					this.longPressTimer.Stop();
					this.longPressTimer = null;
				}
				if (this.doubleTapTimer != null)
				{
					this.doubleTapTimer.Stop();
					this.doubleTapTimer = null;
				}
			}

			// Cleared on both paths, so later calls see nulls. For example HasFocus returns false
			// and RefreshAll does nothing once canvas and controls are null.
			this.canvas = null;
			this.parent = null;
			this.controls = null;
			this.background = null;
			this.backgroundImage = null;
			this.containerInfo = null;
			this.defaultFocusControl = null;
			this.recognizers = null;
		}

		/// <summary>
		/// Cleanup the automation objects used for accessibility, if any.
		/// </summary>
		protected void CleanupAutomationObjects()
		{
			// Releases the provider the same way Dispose does, but leaves the control registered
			// and usable.
			if (this.automationProvider != null)
			{
				this.automationProvider.Dispose();
				this.automationProvider = null;
			}
		}

		#endregion

		#region Class Methods

		// recontext all controls
		public static void RecontextAll()
		{
			// Copying the values to an array first means a Recontext that creates or disposes
			// controls does not change the dictionary while it is being enumerated. Monitor locks
			// are re-entrant, so such calls on the same thread can still take the lock.
			lock (FNControl.controlsList)
			{
				FNLogger.Debug("FNControl.RecontextAll");
				FNControl[] controls = new FNControl[FNControl.controlsList.Values.Count];
				FNControl.controlsList.Values.CopyTo(controls, 0);
				for (int i = controls.Length - 1; i >= 0; --i)
					controls[i].Recontext();
			}
		}

		// invalidate the context for all controls
		public static void InvalidateContextAll()
		{
			// Uses the same snapshot pattern as RecontextAll, calling the InvalidateContext hook
			// on every registered control.
			lock (FNControl.controlsList)
			{
				FNLogger.Debug("FNControl.InvalidateContextAll");
				FNControl[] controls = new FNControl[FNControl.controlsList.Values.Count];
				FNControl.controlsList.Values.CopyTo(controls, 0);
				for (int i = controls.Length - 1; i >= 0; --i)
					controls[i].InvalidateContext();
			}
		}

		// reload all visible controls
		public static void ReloadAll()
		{
			// RefreshAll without force skips hidden controls and rebuilds only controls already
			// flagged by SetNeedsRefresh.
			lock (FNControl.controlsList)
			{
				FNLogger.Debug("FNControl.ReloadAll");
				FNControl[] controls = new FNControl[FNControl.controlsList.Values.Count];
				FNControl.controlsList.Values.CopyTo(controls, 0);
				for (int i = controls.Length - 1; i >= 0; --i)
					controls[i].RefreshAll();
			}
		}

		#endregion

		#region Context Methods

		// recontext this control
		protected virtual void Recontext()
		{
		}

		// invalidate the context for this control
		protected virtual void InvalidateContext()
		{
		}

		#endregion

		#region Drawing Methods

		// limit OpenGL drawing to the specified scissor rectangle (canvas coordinates) and
		// transform the matrix for the specified relative coordinate location and rotation, and
		// optionally draw our background as well, using our zoom and pan properties
		public virtual void SetScissor(ref Rectangle scissor)
		{
			// we want OpenGL scissor coordinates, which specify the lower-left corner of the scissor rectangle
			int newY = scissor.Y;
			// OpenGL scissor rectangles start at the lower-left corner. With a canvas height of
			// 600, a scissor at Y=100 and height 50 becomes y = 600 - 100 - 50 = 450. Without a
			// canvas, Y is passed through unchanged.
			if (this.canvas != null)
				newY = this.canvas.Size.Height - scissor.Y - scissor.Height;
			Rectangle newScissor = new Rectangle(scissor.X, newY, scissor.Width, scissor.Height);
			GL.Scissor(newScissor.X, newScissor.Y, newScissor.Width, newScissor.Height);
		}

		/// <summary>
		/// OpenTK matrices act on row vectors, so each factor multiplied on the left is applied
		/// before those already in the product. The location translation therefore always comes
		/// last, after rotation, zoom and pan. The background is drawn between rotation and zoom,
		/// so it turns with the control but is never zoomed or panned.
		/// </summary>
		public void SetDrawState(FNDrawState drawState, bool drawBackground = false, bool useZoomPan = true)
		{
			// limit drawing to the specified scissor rectangle
			this.SetScissor(ref drawState.Scissor);

			// transform the matrix for the specified relative coordinate location
			Matrix4 transform = Matrix4.CreateTranslation((Single)drawState.Location.X, (Single)drawState.Location.Y, 0);

			// rotate the transform matrix for the specified rotation
			if (drawState.Rotation != 0)
			{
				// The three factors give T(-w/2,-h/2), then rotation, then T(w/2,h/2), so the
				// control turns about its own centre. Degrees are converted to radians with
				// pi/180.
				transform = Matrix4.CreateTranslation((Single)(this.Width / 2), (Single)(this.Height / 2), 0) * transform;
				transform = Matrix4.CreateRotationZ((OpenTK.MathHelper.Pi / 180) * drawState.Rotation) * transform;
				transform = Matrix4.CreateTranslation((Single)(-this.Width / 2), (Single)(-this.Height / 2), 0) * transform;
			}

			// draw our background, if any
			if (drawBackground && this.background != null)
				this.background.Draw(transform);

			// zoom the transform matrix for the specified zoom value
			if (useZoomPan && drawState.Zoom != 1.0f)
			{
				// Scales about the centre in the same way. With width 200 and zoom 2, x=100 stays
				// at 100 while x=0 moves to -100, so content grows outward from the middle.
				transform = Matrix4.CreateTranslation((Single)(this.Width / 2), (Single)(this.Height / 2), 0) * transform;
				transform = Matrix4.CreateScale(drawState.Zoom, drawState.Zoom, 1.0f) * transform;
				transform = Matrix4.CreateTranslation((Single)(-this.Width / 2), (Single)(-this.Height / 2), 0) * transform;
			}

			// pan the transform matrix for the specified pan value
			if (useZoomPan)
			{
				// The pan is applied before the zoom scale, so it is in unzoomed content units. A
				// pan of 10 at zoom 2 shifts the content by 20 pixels.
				if (this.pan.Width != 0 || this.pan.Height != 0)
					transform = Matrix4.CreateTranslation((Single)this.pan.Width, (Single)this.pan.Height, 0) * transform;
			}

			// set the draw state for the canvas
			this.canvas.ModelViewMatrix = transform;
			if (this.dump)
				Console.WriteLine("SetDrawState: Frame = {0}  {1}", this.Frame, drawState);
		}

		// begin drawing this control and its child controls
		public virtual FNDrawState DrawBegin(FNDrawState parentState)
		{
			// The rectangle is in canvas coordinates: the parent's accumulated location plus this
			// control's X and Y. The first draw also fires the event unless the control sits at
			// the origin with zero size.
			var currentViewPort = new Rectangle(parentState.Location.X + this.X,
				parentState.Location.Y + this.Y, this.Width, this.Height);
			if (!lastViewPort.Equals(currentViewPort))
			{
				lastViewPort = currentViewPort;

				if (CanvasLocationChanged != null)
					CanvasLocationChanged(this, EventArgs.Empty);
			}

			// create a new draw state for this control drawing
			FNDrawState newState = new FNDrawState(this, parentState, this.useParentClipping);
			// An invalid state means nothing is drawn; the matrix is left alone and the caller
			// stops after this step.
			if (newState.IsValid)
				this.SetDrawState(newState, true);
			return newState;
		}

		// end drawing this control and its child controls
		public virtual void DrawEnd(FNDrawState drawState)
		{
		}

		// draw the background image of the control
		public virtual void DrawBackground(FNDrawState drawState)
		{
			// The image is drawn as a control through DrawControl, whose DrawBegin installs the
			// image's own transform. SetDrawState then restores this control's transform, without
			// redrawing the background, for the steps that follow.
			if (this.backgroundImage != null)
			{
				this.DrawControl(this.backgroundImage, drawState);
				this.SetDrawState(drawState);
			}
		}

		// draw this control
		public virtual void DrawUnder(FNDrawState drawState)
		{
		}

		public virtual void DrawOver(FNDrawState drawState)
		{
		}

		// draw the child controls of this control
		public virtual void DrawControls(FNDrawState drawState)
		{
			// Children draw in list order, so later ones paint on top. HitTest scans in reverse to
			// match, so the topmost drawn child wins a touch.
			if (this.controls != null)
			{
				foreach (FNControl control in this.controls)
					this.DrawControl(control, drawState);
			}
		}

		// draw a control
		public virtual void DrawControl(FNControl control, FNDrawState drawState)
		{
			// IsValid is checked after every stage because any stage may invalidate the state.
			// Once that happens, the remaining stages, including DrawEnd, are skipped.
			if (control.Visible)
			{
				// draw the control
				FNDrawState controlState = control.DrawBegin(drawState);
				if (!controlState.IsValid)
					return;
				control.DrawBackground(controlState);
				if (!controlState.IsValid)
					return;
				control.DrawUnder(controlState);
				if (!controlState.IsValid)
					return;
				control.DrawControls(controlState);
				if (!controlState.IsValid)
					return;
				// Children have replaced the model-view matrix by now. This re-applies the child's
				// scissor and location without background, zoom or pan, so DrawOver paints in
				// unzoomed frame coordinates.
				control.SetDrawState(controlState, false, false);
				control.DrawOver(controlState);
				if (!controlState.IsValid)
					return;
				control.DrawEnd(controlState);
			}
		}

		#endregion

		#region Accessors

		public virtual int Id
		{
			get { return this.id; }
		}

		public virtual string Name
		{
			get { return this.name; }
			set
			{
				// Null and unchanged values are ignored. A rename also renames the background
				// image and notifies the automation provider with the old and new names.
				if (value != this.name && value != null)
				{
					string oldName = this.name;
					this.name = value;
					if (this.backgroundImage != null)
						this.backgroundImage.name = this.name + "Background";
					if (oldName != null)
					{
						if (this.automationProvider != null)
							this.automationProvider.RaiseNameChange(oldName, name);
					}
				}
			}
		}

		public virtual FNCanvas Canvas
		{
			get { return this.canvas; }
			set
			{
				// The new canvas is pushed recursively to every child. The background image keeps
				// the canvas it was created with.
				this.canvas = value;
				foreach (FNControl control in this.controls)
					control.Canvas = this.canvas;
			}
		}

		public virtual FNControlList Controls
		{
			get { return this.controls; }
		}

		public virtual int CornerRadius
		{
			get { return this.background.CornerRadius; }
			set
			{
				// Only this setter and the colour setters call SetNeedsRefresh. The per-corner
				// setters below and SetCornerRadii write straight to the background, so their
				// change takes effect at the next refresh triggered by something else.
				this.background.CornerRadius = value;
				this.SetNeedsRefresh();
			}
		}

		public virtual int TopLeftCornerRadius
		{
			get { return this.background.TopLeftCornerRadius; }
			set { this.background.TopLeftCornerRadius = value; }
		}

		public virtual int TopRightCornerRadius
		{
			get { return this.background.TopRightCornerRadius; }
			set { this.background.TopRightCornerRadius = value; }
		}

		public virtual int BottomRightCornerRadius
		{
			get { return this.background.BottomRightCornerRadius; }
			set { this.background.BottomRightCornerRadius = value; }
		}

		public virtual int BottomLeftCornerRadius
		{
			get { return this.background.BottomLeftCornerRadius; }
			set { this.background.BottomLeftCornerRadius = value; }
		}

		public virtual void SetCornerRadii(int topLeftCornerRadius, int topRightCornerRadius,
			int bottomRightCornerRadius, int bottomLeftCornerRadius)
		{
			this.background.SetCornerRadii(topLeftCornerRadius, topRightCornerRadius,
				bottomRightCornerRadius, bottomLeftCornerRadius);
		}

		public virtual Color TopColor
		{
			get { return this.background.TopColor; }
			set
			{
				// Each colour setter compares with the current background value and flags a
				// refresh only on a real change.
				if (value != this.background.TopColor)
				{
					this.background.TopColor = value;
					this.SetNeedsRefresh();
				}
			}
		}

		public virtual Color BottomColor
		{
			get { return this.background.BottomColor; }
			set
			{
				if (value != this.background.BottomColor)
				{
					this.background.BottomColor = value;
					this.SetNeedsRefresh();
				}
			}
		}

		public virtual Color BackgroundColor
		{
			get { return this.background.Color; }
			set
			{
				if (value != this.background.Color)
				{
					this.background.Color = value;
					this.SetNeedsRefresh();
				}
			}
		}

		public virtual FNRectangle BackgroundRectangle
		{
			get { return this.background; }
		}

		public virtual FNBitmap BackgroundImage
		{
			get
			{
				if (this.backgroundImage == null)
					return null;
				else
					return this.backgroundImage.Image;
			}
			set
			{
				// Compares against the current bitmap, not the FNImage wrapper. The first non-null
				// bitmap creates the wrapper and copies the current rotation into it, later
				// bitmaps are swapped into the same wrapper, and null disposes and drops the wrapper.
				// SizeToFit and Add skip this wrapper if it appears among the children.
				if (value != this.BackgroundImage)
				{
					if (value != null)
					{
						if (this.backgroundImage == null)
						{
							this.backgroundImage = new FNImage(this.canvas, this.name + "Background", value, false);
							this.backgroundImage.Rotation = this.rotation;
						}
						else
							this.backgroundImage.Image = value;
					}
					else
					{
						this.backgroundImage.Dispose();
						this.backgroundImage = null;
					}
					this.SetNeedsRefresh();
				}
			}
		}

		public virtual FNImage BackgroundImageControl
		{
			get { return this.backgroundImage; }
		}

		public virtual FNContainerInfo ContainerInfo
		{
			get { return this.containerInfo; }
		}

		public virtual float Alpha
		{
			get { return this.alpha; }
			set
			{
				// Clamps to 0..1, so 1.5 is stored as 1 and -0.2 as 0. Nothing is refreshed or
				// redrawn here.
				float newAlpha = value < 0.0f ? 0.0f : value > 1.0f ? 1.0f : value;
				if (newAlpha != this.alpha)
				{
					this.alpha = newAlpha;
				}
			}
		}

		public virtual bool ZoomEnabled
		{
			get { return this.zoomEnabled; }
			set { this.zoomEnabled = value; }
		}

		public virtual bool CanZoom
		{
			get { return this.canZoom; }
			set { this.canZoom = value; }
		}

		public virtual float MinZoom
		{
			get { return this.minZoom; }
			set { this.minZoom = value; }
		}

		public virtual float MaxZoom
		{
			get { return this.maxZoom; }
			set { this.maxZoom = value; }
		}

		public virtual float Zoom
		{
			get { return this.zoom; }
			set
			{
				// When CanZoom is false, assignments are ignored outright, including wheel input.
				if (this.CanZoom)
				{
					// constrain the value sent in to the min and max zoom values
					float newZoom = value;
					// Clamps to the range: with minZoom 0.1 and maxZoom 10, setting 12 stores 10.
					if (newZoom < this.minZoom)
						newZoom = this.minZoom;
					else if (newZoom > this.maxZoom)
						newZoom = this.maxZoom;

					// if it's different from what we currently have
					if (newZoom != this.zoom)
					{
						// factor is the new zoom divided by the old one; going from 2 to 4 gives
						// 2. The canvas is dereferenced without a null check, so zooming requires
						// a canvas.
						float factor = newZoom / this.zoom;
						this.zoom = newZoom;
						this.canvas.IsDirty = true;

						// not panning if out of bounds
						if (!IsValidPan(this.pan))
						{
							// IsValidPan uses MaxPan at the new zoom. An out-of-range pan is
							// scaled by factor and then clamped by the Pan setter. For example,
							// going from zoom 2 to 1 makes MaxPan zero, so a pan of 40 becomes 20
							// and is then clamped to 0.
							this.Pan = new Size((int)(this.pan.Width * factor), (int)(this.pan.Height * factor));
						}
					}
				}
			}
		}

		public virtual Size Pan
		{
			get { return this.pan; }
			set
			{
				// check min and max pan
				Size newPan = value;
				Size maxPan = this.MaxPan;
				// Each axis is clamped to -max..max, and an axis whose max is zero is forced to 0.
				// With width 200 at zoom 2 the max is 50, so a width pan of 80 becomes 50.
				if (maxPan.Width == 0)
					newPan.Width = 0;
				else if (newPan.Width < -maxPan.Width)
					newPan.Width = -maxPan.Width;
				else if (newPan.Width > maxPan.Width)
					newPan.Width = maxPan.Width;
				if (maxPan.Height == 0)
					newPan.Height = 0;
				else if (newPan.Height < -maxPan.Height)
					newPan.Height = -maxPan.Height;
				else if (newPan.Height > maxPan.Height)
					newPan.Height = maxPan.Height;

				// set the value
				if (newPan != this.pan)
				{
					this.pan = newPan;
					// Redraw is requested only after clamping, and only if the value actually
					// changed.
					if (this.canvas != null)
						this.canvas.IsDirty = true;
				}
			}
		}

		public virtual Size MaxPan
		{
			get
			{
				// Half the width hidden by zooming. Width 200 at zoom 2 gives -(100 - 200)/2 = 50.
				// At zoom 0.5 it gives -(400 - 200)/2 = -100, which Math.Max turns into 0, so
				// zoomed-out content cannot pan.
				return new Size((int)Math.Max(Math.Round(-(this.Width / this.Zoom - this.Width) / 2), 0),
					(int)Math.Max(Math.Round(-(this.Height / this.Zoom - this.Height) / 2), 0));
			}
		}

		public virtual bool CanPan
		{
			// Requires zoom to be enabled and at least one axis to have room, which means zoom
			// above 1 on a control with a non-zero dimension.
			get { return this.zoomEnabled && this.MaxPan != Size.Empty; }
		}

		/// <summary>
		/// Rotation is measured clockwise from 12 o'clock.
		/// </summary>
		public virtual float Rotation
		{
			get { return this.rotation; }
			set
			{
				// Stored in degrees and converted to radians in SetDrawState. The background image
				// receives the same angle so it turns with the control.
				if (value != this.rotation)
				{
					this.rotation = value;
					if (this.backgroundImage != null)
						this.backgroundImage.Rotation = this.rotation;
					this.SetNeedsRefresh();
				}
			}
		}

		public virtual Rectangle Frame
		{
			get { return this.frame; }
			set
			{
				// Negative sizes are stored as 0. Assigning an identical rectangle fires no events
				// and causes no refresh.
				Rectangle newFrame = value;
				if (newFrame.Width < 0)
					newFrame.Width = 0;
				if (newFrame.Height < 0)
					newFrame.Height = 0;

				// are we changing the position or size?
				bool locationChanged = (newFrame.X != this.frame.X || newFrame.Y != this.frame.Y);
				bool sizeChanged = (newFrame.Width != this.frame.Width || newFrame.Height != this.frame.Height);

				// if so, see if we need to tell the world first
				if (locationChanged)
					this.BeforeMove();
				if (sizeChanged)
					this.BeforeResize();

				// set the values
				this.frame = newFrame;

				// see if we need to tell the world now
				if (locationChanged)
					this.AfterMove();
				if (sizeChanged)
					this.AfterResize();
			}
		}

		public virtual Point Location
		{
			get { return this.frame.Location; }
			// Location, Size, X, Y, Width, Height and Center all go through the Frame setter, so
			// every one of them raises the move or resize events.
			set { this.Frame = new Rectangle(value, this.frame.Size); }
		}

		public virtual Size Size
		{
			get { return this.frame.Size; }
			set { this.Frame = new Rectangle(this.frame.Location, value); }
		}

		public virtual int X
		{
			get { return this.frame.X; }
			set { this.Frame = new Rectangle(value, this.frame.Y, this.frame.Width, this.frame.Height); }
		}

		public virtual int Y
		{
			get { return this.frame.Y; }
			set { this.Frame = new Rectangle(this.frame.X, value, this.frame.Width, this.frame.Height); }
		}

		public virtual int Width
		{
			get { return this.frame.Width; }
			set { this.Frame = new Rectangle(this.frame.X, this.frame.Y, value, this.frame.Height); }
		}

		public virtual int Height
		{
			get { return this.frame.Height; }
			set { this.Frame = new Rectangle(this.frame.X, this.frame.Y, this.frame.Width, value); }
		}

		public virtual int Right
		{
			get { return this.frame.X + this.frame.Width; }
		}

		public virtual int Bottom
		{
			get { return this.frame.Y + this.frame.Height; }
		}

		public virtual Point Center
		{
			get { return new Point(this.frame.X + this.frame.Width / 2, this.frame.Y + this.frame.Height / 2); }
			// Uses integer halves, so a width of 101 puts the centre 50 pixels from the left edge.
			set { this.Location = new Point(value.X - this.frame.Width / 2, value.Y - this.frame.Height / 2); }
		}

		public bool IsSizeToFit
		{
			get { return (this.sizeToFitMargin != 0 || !this.sizeToFitPoint.Equals(Point.Empty)); }
		}

		public virtual void SizeToFit(int margin = 0)
		{
			// Example: two children spanning (0,0)-(100,50), margin 5, previous margin 0. Children
			// shift by +5 and the size becomes 110x60. Fitting again with margin 5 finds
			// lr=(105,55), leaves positions unchanged (x - 5 + 5) and keeps 105 - 5 + 10 = 110.
			// With no children the size becomes 2*margin minus the old margin.
			if (margin < 0)
				margin = 0;
			int oldMargin = this.sizeToFitMargin;
			// Both corners start at the origin, so ul only moves for children at negative
			// coordinates. Children to the right of or below 0 keep their offset, and the fitted
			// box always includes (0,0).
			Point ul = Point.Empty, lr = Point.Empty;
			foreach (FNControl control in this.controls)
			{
				if (control == this.BackgroundImageControl)
					continue;
				if (control.X < ul.X)
					ul.X = control.X;
				if (control.Y < ul.Y)
					ul.Y = control.Y;
				if (control.Right > lr.X)
					lr.X = control.Right;
				if (control.Bottom > lr.Y)
					lr.Y = control.Bottom;
			}
			foreach (FNControl control in this.controls)
			{
				if (control == this.BackgroundImageControl)
					continue;
				// Removes the previous margin before adding the new one; the size below is
				// computed the same way, so a repeated fit stays stable.
				control.Location = new Point(control.X - ul.X - oldMargin + margin, control.Y - ul.Y - oldMargin + margin);
			}
			this.Size = new Size(lr.X - ul.X - oldMargin + margin * 2, lr.Y - ul.Y - oldMargin + margin * 2);
			this.sizeToFitPoint = ul;
			this.sizeToFitMargin = margin;
		}

		public virtual int Tag
		{
			get { return this.tag; }
			set { this.tag = value; }
		}

		public virtual bool Visible
		{
			get { return this.visible; }
			set
			{
				if (value != this.visible)
				{
					// The control is flagged while still visible when hiding, so SetNeedsRefresh's
					// visible-ancestor check still dirties the canvas. When showing, it is flagged
					// after becoming visible.
					if (this.visible)
						this.SetNeedsRefresh();
					this.visible = value;
					// A hidden control cannot stay the canvas's touch control.
					if (!this.visible)
						this.Touching = false;
					if (this.visible)
						this.SetNeedsRefresh();
					if (this.AutomationProvider != null)
						this.AutomationProvider.RaiseVisibilityChange(!this.visible, this.visible);
					if (this.VisibleChanged != null)
						this.VisibleChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// This is less restrictive than Visible; though the Visible property is off for parent
		/// or ancestors, Enabled can still be true. Because there is not a Nursery yet, the only
		/// way to recontext-- which is done when the property changes from false to true-- 
		/// invisible controls is to have Enabled be set to true when adding the control, ex:
		///   control1.Add(control2);
		///   control2.Enabled = true;
		/// </summary>
		public virtual bool Enabled
		{
			get { return this.enabled; }
			set
			{
				if (value != this.enabled)
				{
					bool oldEnabled = this.enabled;
					this.enabled = value;
					// Disabling drops any touch in progress and gives up focus.
					if (!this.enabled)
					{
						this.Touching = false;
						if (this.HasFocus)
							this.HasFocus = false;
					}
					// The new state is pushed recursively to every child except FNScrollBar
					// instances, which keep their own setting.
					foreach (FNControl control in this.controls)
					{
						if (!(control is FNScrollBar))
							control.Enabled = this.enabled;
					}
					this.SetNeedsRefresh();
					if (this.AutomationProvider != null)
						this.AutomationProvider.RaiseEnabledChange(oldEnabled, this.enabled);
				}
			}
		}

		public virtual bool TouchEnabled
		{
			get { return this.touchEnabled; }
			set
			{
				if (value != this.touchEnabled)
				{
					this.touchEnabled = value;
					// A control that stops accepting touches releases any touch in progress;
					// HitTest will skip it from now on.
					if (!this.touchEnabled)
						this.Touching = false;
					this.SetNeedsRefresh();
				}
			}
		}

		public virtual bool Touching
		{
			get { return this.touching; }
			set
			{
				bool changed = (this.touching != value);
				this.touching = value;
				// Setting true always makes this the canvas's TouchControl, which needs a non-null
				// canvas. Setting false clears TouchControl and stops the long-press timer only
				// when this control is the current one. TouchingChanged fires only on an actual
				// change.
				if (this.touching)
					this.canvas.TouchControl = this;
				else if (this.canvas != null && this.canvas.TouchControl == this)
				{
					this.canvas.TouchControl = null;
					if (this.longPressTimer != null)
						this.longPressTimer.Stop();
				}
				if (changed && this.TouchingChanged != null)
					this.TouchingChanged(this, EventArgs.Empty);
			}
		}

		public virtual bool CanFocus
		{
			// A disabled control reports false without losing the stored flag, so re-enabling
			// restores focusability. The setter passes the stored old value and the effective new
			// value to the automation provider.
			get { return this.canFocus && this.enabled; }
			set
			{
				bool oldCanFocus = this.canFocus;
				this.canFocus = value;
				if (oldCanFocus != this.canFocus && this.AutomationProvider != null)
					this.AutomationProvider.RaiseCanFocusChange(oldCanFocus, this.CanFocus);
				if (!this.canFocus && this.HasFocus)
					this.HasFocus = false;
			}
		}

		public virtual bool HasFocus
		{
			get
			{
				// Focus is stored only on the canvas, so at most one control per canvas has it.
				if (this.canvas == null)
					return false;
				else
					return (this.canvas.FocusControl == this);
			}
			set
			{
				if (value != this.HasFocus)
				{
					// A focusable control sets or clears the canvas focus itself. Otherwise the
					// request goes to defaultFocusControl and the canvas is told through
					// SetFocusControlForEditing. A control with neither clears the canvas focus
					// altogether.
					if (this.CanFocus)
					{
						if (this.canvas != null)
						{
							if (value)
								this.canvas.FocusControl = this;
							else if (this.HasFocus)
								this.canvas.FocusControl = null;
						}
						this.SetNeedsRefresh();
						if (this.AutomationProvider != null)
							this.AutomationProvider.RaiseFocusChange();
					}
					else if (this.defaultFocusControl != null)
					{
						this.defaultFocusControl.HasFocus = value;
						if (this.canvas != null)
							this.canvas.SetFocusControlForEditing(value);
					}
					else if (this.canvas != null)
						this.canvas.FocusControl = null;
				}
			}
		}

		/// <summary>
		/// The HasFocus setter does not raise FocusChanged; this method is what raises it.
		/// </summary>
		public void FireFocusChanged()
		{
			if (this.FocusChanged != null)
				this.FocusChanged(this, EventArgs.Empty);
		}

		public FNControl DefaultFocusControl
		{
			get { return this.defaultFocusControl; }
			set { this.defaultFocusControl = value; }
		}

		public void SetDefaultFocusControl(FNControl[] controls)
		{
			if (controls != null)
			{
				// Takes the first non-null, visible, enabled entry. If none qualifies, the
				// existing default is left unchanged.
				for (int i = 0; i < controls.Length; i++)
				{
					if (controls[i] != null && controls[i].Visible && controls[i].Enabled)
					{
						this.DefaultFocusControl = controls[i];
						break;
					}
				}
			}
		}

		public void SetDefaultFocusControl(FNControlList controls)
		{
			this.SetDefaultFocusControl(controls.ToArray());
		}

		public virtual FNInputType InputTypes
		{
			get { return this.inputTypes; }
			set
			{
				// The Tab flag does two jobs: it lets this control drive tab traversal, and it
				// marks the roots of focus loops for GetFocusControls.
				if (value != this.inputTypes)
				{
					this.inputTypes = value;
					this.SetNeedsRefresh();
				}
			}
		}

		public virtual bool Animating
		{
			// False whenever there is no canvas; otherwise the canvas decides.
			get { return (this.canvas != null && this.canvas.IsControlBeingAnimated(this)); }
		}

		public virtual void BeforeResize()
		{
			if (this.Resizing != null)
				this.Resizing(this, EventArgs.Empty);
		}

		public virtual void AfterResize()
		{
			// A size change rebuilds the background geometry, so it needs a refresh. A move,
			// below, only needs a redraw.
			this.SetNeedsRefresh();
			if (this.Resized != null)
				this.Resized(this, EventArgs.Empty);
		}

		public virtual void BeforeMove()
		{
			if (this.Moving != null)
				this.Moving(this, EventArgs.Empty);
		}

		public virtual void AfterMove()
		{
			// Only the canvas is marked dirty, because the textures do not depend on position.
			if (this.canvas != null)
				this.canvas.IsDirty = true;
			if (this.Moved != null)
				this.Moved(this, EventArgs.Empty);
		}

		// generate and/or update textures for drawing
		public virtual void Refresh(bool force = false)
		{
			// Skips the work unless the control was flagged or force is set, and clears the flag
			// afterwards.
			if (this.needsRefresh || force)
			{
				// refresh this control
				if (this.background != null)
				{
					// The background is sized in local coordinates at the origin; the draw
					// transform supplies the position.
					this.background.Frame = new Rectangle(Point.Empty, this.Size);
					this.background.Refresh(force);
				}
				if (this.backgroundImage != null)
				{
					this.backgroundImage.Size = this.Size;
					// An image without insets is filled to the control's size. One with insets is
					// reset to zoom 1 instead.
					if (this.backgroundImage.Insets.IsEmpty)
						this.backgroundImage.Fill();
					else
						this.backgroundImage.Zoom = 1.0f;
					this.backgroundImage.Refresh(force);
				}
				FNControl.refreshCount++;
				this.needsRefresh = false;
			}
		}

		public virtual void RefreshAll(bool force = false)
		{
			// Hidden subtrees are skipped unless forced, and a disposed control, whose child list
			// is null, is always skipped.
			if (this.controls != null && (this.visible || force))
			{
				// refresh this control
				this.Refresh(force);

				// refresh the child controls
				foreach (FNControl control in this.controls)
					control.RefreshAll(force);

				// refresh our additional controls not in the normal control tree
				if (this.background != null)
					this.background.Refresh(force);
				if (this.backgroundImage != null)
					this.backgroundImage.Refresh(force);

				// refresh the controls in our container
				foreach (FNControl control in this.containerInfo.LeftControls)
					control.RefreshAll(force);
				foreach (FNControl control in this.containerInfo.RightControls)
					control.RefreshAll(force);
			}
		}

		// tell the canvas that we need to be redrawn
		public virtual void SetNeedsRefresh()
		{
			this.needsRefresh = true;
			if (this.background != null)
				this.background.SetNeedsRefresh();
			if (this.backgroundImage != null)
				this.backgroundImage.SetNeedsRefresh();
			// Walks up while controls are visible. The canvas is dirtied only if that walk reaches
			// a visible root. Example: button, then hidden panel, then root: the walk stops at the
			// panel, so nothing is redrawn. A control with a null Parent never dirties the canvas
			// here.
			if (this.canvas != null && this.Parent != null)
			{
				FNControl control = this;
				while (control != null && control != this.canvas.RootControl && control.Visible)
					control = control.Parent;
				if (control != null && control.Visible)
					this.canvas.IsDirty = true;
			}
			FNControl.setNeedsRefreshCount++;
		}

		// profiling
		public static int IdCount
		{
			get { return FNControl.idCount; }
		}

		// profiling
		public static int RefreshCount
		{
			get { return FNControl.refreshCount; }
		}

		// profiling
		public static int SetNeedsRefreshCount
		{
			get { return FNControl.setNeedsRefreshCount; }
		}

		#endregion

		#region Control Tree Maintenance

		// accessor for the parent member variable
		public virtual FNControl Parent
		{
			get { return this.parent; }
			// Only the field is stored; the child list is not changed here.
			set { this.parent = value; }
		}

		// add a child control to this control
		public virtual void Add(FNControl control)
		{
			if (this.controls != null)
			{
				this.controls.Add(control);
				// In size-to-fit mode the new child is moved into the fitted space. With
				// sizeToFitPoint (0,0) and margin 5, a child added at (20,30) moves to (25,35),
				// and the refit that follows keeps it there.
				if (this.IsSizeToFit)
				{
					if (control != this.BackgroundImageControl)
					{
						if (control.X < this.sizeToFitPoint.X)
							this.sizeToFitPoint.X = control.X;
						if (control.Y < this.sizeToFitPoint.Y)
							this.sizeToFitPoint.Y = control.Y;
						control.Location = new Point(control.X - this.sizeToFitPoint.X + this.sizeToFitMargin,
							control.Y - this.sizeToFitPoint.Y + this.sizeToFitMargin);
					}
					this.SizeToFit(this.sizeToFitMargin);
				}
			}
		}

		// insert a child control to this control
		public virtual void Insert(int index, FNControl control)
		{
			// Follows the same size-to-fit steps as Add, at a given index; unlike Add it assumes
			// the child list exists.
			this.controls.Insert(index, control);
			if (this.IsSizeToFit)
			{
				if (control != this.BackgroundImageControl)
				{
					if (control.X < this.sizeToFitPoint.X)
						this.sizeToFitPoint.X = control.X;
					if (control.Y < this.sizeToFitPoint.Y)
						this.sizeToFitPoint.Y = control.Y;
					control.Location = new Point(control.X - this.sizeToFitPoint.X + this.sizeToFitMargin,
						control.Y - this.sizeToFitPoint.Y + this.sizeToFitMargin);
				}
				this.SizeToFit(this.sizeToFitMargin);
			}
		}

		// remove a child control from this control
		public virtual bool Remove(FNControl control)
		{
			// Reports true when the child list is already gone after disposal.
			bool removed = (this.controls != null ? this.controls.Remove(control) : true);
			if (this.IsSizeToFit)
				this.SizeToFit(this.sizeToFitMargin);
			return removed;
		}

		// returns true if our controls list contains the specified control somewhere
		public virtual bool Contains(FNControl control)
		{
			// Searches descendants depth first; the control itself does not count as contained.
			if (this.controls != null)
			{
				foreach (FNControl control2 in this.controls)
				{
					if (control2 == control || control2.Contains(control))
						return true;
				}
			}
			return false;
		}

		// return the control (including us or one of our children) for the specified location, and/or null
		public virtual FNControl HitTest(Point location, FNControl ignore = null)
		{
			// location is in the parent's coordinates and is made local for the children. A frame
			// at (100,50) turns (130,70) into (30,20). A hidden or touch-disabled control also
			// hides its whole subtree. ignore applies only to direct children.
			if (this.Visible && this.TouchEnabled)
			{
				if (this.Frame.Contains(location) && this.controls != null)
				{
					// see if that point is inside any of our child controls
					Point childLocation = new Point(location.X - this.Frame.X, location.Y - this.Frame.Y);
					for (int i = this.controls.Count - 1; i >= 0; i--)
					{
						if (this.controls[i] != ignore)
						{
							FNControl c = this.controls[i].HitTest(childLocation);
							if (c != null)
							{
								location.X = childLocation.X;
								location.Y = childLocation.Y;
								return c;
							}
						}
					}

					// no child so we win
					return this;
				}
			}
			return null;
		}

		// get the outermost scroll area among this control and its ancestors, or null if there is none
		public FNScrollArea GetTopScrollArea()
		{
			// Asks the parent first, so the outermost scroll area wins. This control is returned
			// only when no ancestor is a scroll area.
			FNScrollArea scrollArea = null;
			if (this.parent != null)
				scrollArea = this.parent.GetTopScrollArea();
			if (scrollArea == null && this is FNScrollArea)
				scrollArea = this as FNScrollArea;
			return scrollArea;
		}

		// get the location of a contained control relative to this control
		public virtual Point ControlLocation(FNControl control)
		{
			if (control != null && this.Contains(control))
			{
				// Adds each ancestor's position until it reaches this control: a child at (5,5) in
				// a panel at (10,20) gives (15,25). A control that is not contained gives (0,0),
				// the same as one at the origin.
				Point location = control.Location;
				control = control.Parent;
				while (control != null && control != this)
				{
					location.X += control.X;
					location.Y += control.Y;
					control = control.Parent;
				}
				return location;
			}
			return Point.Empty;
		}

		#endregion

		#region Touch and Mouse Event Handlers

		// called when a tap needs to be generated
		public virtual void Tap()
		{
			// set the tap flag to allow the event to be fired, and then fire it
			this.tapFired = false;
			// Clearing first lets a programmatic tap fire even after a tap in the same touch.
			// Clearing afterwards leaves the guard open for the next one.
			this.FireTapped();
			this.tapFired = false;
		}

		protected virtual void FireTapped()
		{
			// tapFired allows at most one Tapped per touch: Down clears it, and LongPress sets it
			// to suppress the following tap.
			if (!this.tapFired)
			{
				// if we're being slowed down by automation, let's get a reference and
				// check it later and if it hasn't changed, then don't bother notifying
				// for action because it may no longer be relevant
				FNControlAutoProv ap = this.AutomationProvider;

				// set the tap flag to allow the event to be fired, and then fire it
				this.tapFired = true;
				if (this.Tapped != null)
					this.Tapped(this, EventArgs.Empty);

				if(ap != null)
					ap.RaiseInvoked();
			}
		}

		public virtual void DoubleTap()
		{
			// Raised only through the DoubleTap input action, which requires the double-tap timer
			// to exist.
			if (this.doubleTapped != null)
			{
				this.doubleTapped(this, EventArgs.Empty);
			}
		}

		public event EventHandler DoubleTapped
		{
			add
			{
				// The first subscriber creates the timer and removing the last one drops it. While
				// a timer exists, Up defers every single tap by the system double-click time.
				this.doubleTapped += value;
				if (this.doubleTapped != null && this.doubleTapTimer == null)
					this.doubleTapTimer = new FNTimer(this.DoubleClickTimeMs / 1000.0, HandleDoubleTapTimer, false);
			}
			remove
			{
				this.doubleTapped -= value;
				if (this.doubleTapped == null && this.doubleTapTimer != null)
				{
					this.doubleTapTimer.Stop();
					this.doubleTapTimer = null;
				}
			}
		}

		private void HandleDoubleTapTimer(object sender, EventArgs e)
		{
			// The double-click time passed without a DoubleTap action, so the deferred single tap
			// is fired now.
			if (this.doubleTapTimer != null)
			{
				this.doubleTapTimer.Stop();
				this.FireTapped();
			}
		}

		public virtual void LongPress()
		{
			if (this.longPressed != null)
			{
				// Unless GenerateTapAfterLongPress is set, the press uses up the touch and the
				// release that follows does not tap.
				if (!this.generateTapAfterLongPress)
					this.tapFired = true;
				this.longPressed(this, EventArgs.Empty);
			}
		}

		public event EventHandler LongPressed
		{
			add
			{
				// Gives the long-press timer the same lifecycle as the double-tap timer: created
				// with the first handler, stopped and dropped with the last.
				lock (LongPressEventLock)
				{
					this.longPressed += value;
					if (this.longPressed != null && this.longPressTimer == null)
						this.longPressTimer = new FNTimer(LongPressTimeout, HandleLongPressTimer, false);
				}
			}
			remove
			{
				lock (LongPressEventLock)
				{
					this.longPressed -= value;
					if (this.longPressed == null && this.longPressTimer != null)
					{
						this.longPressTimer.Stop();
						this.longPressTimer = null;
					}
				}
			}
		}

		private void HandleLongPressTimer(object sender, EventArgs e)
		{
			if (this.longPressTimer != null)
			{
				this.longPressTimer.Stop();
				// Fires only if the finger has moved less than DefaultMaxTouchDistance since Down;
				// a drag longer than that is not a long press.
				if (this.touchDistance < FNControl.DefaultMaxTouchDistance)
					this.LongPress();
			}
		}

		public bool GenerateTapAfterLongPress
		{
			get { return this.generateTapAfterLongPress; }
			set { this.generateTapAfterLongPress = value; }
		}

		public FNGestureRecognizerList Recognizers
		{
			get { return this.recognizers; }
		}

		/// <summary>
		/// Handle a touch input for this control and pass it to any child controls whose
		/// frames the touch falls within. Generate and call the Tap method for any click
		/// or tap gestures or events also recognized for this control. Handlers for these
		/// gestures or events will be called.
		/// </summary>
		/// <param name="input"></param>
		public virtual void HandleTouchInput(FNTouchInput input)
		{
			// Call this first, else the bottom *control underneath will continue to get
			// input, because HandleTouchInput for the top *control doesn't return true.
			if (this.PassThrough)
				return;

			// allow touch recognizers to work on the event first
			if (this.TouchEnabled)
				this.FireTouchInput(input);

			// handle the input
			switch (input.Action)
			{
				case FNInputAction.Down:
					// Every Down resets the tap guard and the distance, even on a touch-disabled
					// control.
					this.tapFired = false;
					this.touchDownPoint = input.Location;
					this.touchDistance = 0.0f;
					if (this.TouchEnabled)
					{
						this.Touching = true;
						if (this.longPressTimer != null)
							this.longPressTimer.Start();
						// Focus goes to this control or to the nearest focusable ancestor. If
						// neither exists, the current focus is left as it is.
						if (this.CanFocus)
							this.HasFocus = true;
						else
						{
							FNControl control = this;
							while (control.Parent != null)
							{
								control = control.Parent;
								if (control.CanFocus)
								{
									control.HasFocus = true;
									break;
								}
							}
						}
						input.Handled = true;
					}
					break;

				case FNInputAction.Move:
					if (this.TouchEnabled && this.Touching)
					{
						int dx = input.Location.X - this.touchDownPoint.X;
						int dy = input.Location.Y - this.touchDownPoint.Y;
						// The Euclidean distance is truncated to an integer: dx 3 and dy 4 give 5.
						this.touchDistance = (int)Math.Sqrt(dx * dx + dy * dy);
						input.Handled = true;
					}
					break;

				case FNInputAction.Up:
					if (this.TouchEnabled && this.Touching)
					{
						if (this.longPressTimer != null)
							this.longPressTimer.Stop();
						if (input.NumTouches == 1)
						{
							// TouchControl is read before Touching is cleared below. A button
							// accepts the tap however far the finger moved, and the release must
							// fall inside the local bounds 0..Width and 0..Height.
							if (this.touchDistance < FNControl.DefaultMaxTouchDistance
								|| this.canvas != null && this.canvas.TouchControl is FNButton)
							{
								if (input.Location.X >= 0 && input.Location.X < this.Frame.Width &&
									input.Location.Y >= 0 && input.Location.Y < this.Frame.Height)
								{
									// With double-tap listeners the tap waits for the timer.
									// ignoreTap skips the single Up that follows a DoubleTap
									// action, so no extra tap is queued.
									if (doubleTapTimer != null)
									{
										if (this.ignoreTap)
										{
											ignoreTap = false;
										}
										else
										{
											doubleTapTimer.Start();
										}
									}
									else
									{
										this.FireTapped();
									}
								}
							}
						}
						input.Handled = true;
					}
					// Runs even when the control was not touching, so an Up always releases it.
					this.Touching = false;
					break;

				case FNInputAction.DoubleTap:
					if (doubleTapTimer != null)
					{
						if (input.NumTouches == 1 &&
							input.Location.X >= 0 && input.Location.X < this.Frame.Width &&
							input.Location.Y >= 0 && input.Location.Y < this.Frame.Height)
						{
							// Cancels the pending single tap and sets ignoreTap so the Up of this
							// second tap does not start the timer again.
							this.ignoreTap = true;
							doubleTapTimer.Stop();
							DoubleTap();
						}
						input.Handled = true;
					}
					break;

				case FNInputAction.Cancel:
					// Releasing the touch also stops the long-press timer, and no tap is produced.
					this.Touching = false;
					break;
			}
		}

		/// <summary>
		/// Handle a mouse input for this control and pass it to any child controls whose
		/// frames the touch falls within. Generate and call the Tap method for any click
		/// or tap gestures or events also recognized for this control. Handlers for these
		/// gestures or events will be called.
		/// </summary>
		/// <param name="input"></param>
		public virtual void HandleMouseInput(FNMouseInput input)
		{
			// Call this first, else the bottom *control underneath will continue to get
			// input, because HandleMouseInput for the top *control doesn't return true.
			if (this.PassThrough)
				return;

			// allow mouse recognizers to work on the event first
			this.FireMouseInput(input);

			// handle the input
			if (this.zoomEnabled)
			{
				if (input.Action == FNInputAction.Wheel)
				{
					// A standard wheel notch reports 120, so each notch changes the zoom by 0.1;
					// 1.0 becomes 1.1. The Zoom setter clamps the result.
					this.Zoom = this.Zoom + input.Delta * 0.1f / 120.0f;
					input.Handled = true;
				}
				else if (input.Button == FNMouseButton.Right && this.CanPan)
				{
					switch (input.Action)
					{
						case FNInputAction.Down:
							this.panning = true;
							this.startPan = this.Pan;
							this.startLocation = input.Location;
							input.Handled = true;
							break;

						case FNInputAction.Move:
							if (this.panning)
							{
								// The drag distance is divided by the zoom so the content follows
								// the cursor: 40 pixels at zoom 2 adds 20 to the pan, which
								// SetDrawState scales back to 40.
								Point delta = new Point((int)Math.Round((input.Location.X - this.startLocation.X) / this.Zoom),
									(int)Math.Round((input.Location.Y - this.startLocation.Y) / this.Zoom));
								this.Pan = new Size(this.startPan.Width + delta.X, this.startPan.Height + delta.Y);
							}
							input.Handled = true;
							break;

						case FNInputAction.Up:
							if (this.panning)
							{
								Point delta = new Point((int)Math.Round((input.Location.X - this.startLocation.X) / this.Zoom),
									(int)Math.Round((input.Location.Y - this.startLocation.Y) / this.Zoom));
								this.Pan = new Size(this.startPan.Width + delta.X, this.startPan.Height + delta.Y);
							}
							this.panning = false;
							input.Handled = true;
							break;
					}
				}
			}
			// Any left-button action other than a move is reported handled, even when nothing
			// above acted on it.
			if (input.Action != FNInputAction.Move && input.Button == FNMouseButton.Left)
				input.Handled = true;
		}

		public virtual void HandleMouseExit()
		{
		}

		public virtual void HandleMouseEnter()
		{
		}

		protected void FireTouchInput(FNTouchInput input)
		{
			if (this.TouchInput != null)
				this.TouchInput(this, new InputEventArgs(input));
		}

		protected void FireMouseInput(FNMouseInput input)
		{
			if (this.MouseInput != null)
				this.MouseInput(this, new InputEventArgs(input));
		}

		#endregion

		#region Keyboard Event Handlers

		// called when the user generates character input
		public virtual void HandleCharInput(FNCharInput input)
		{
			this.FireCharInput(input);
		}

		// called when a control needs to handle key inputs
		public virtual void HandleKeyInput(FNKeyInput input)
		{
			this.FireKeyInput(input);
			switch (input.Key)
			{
				case FNKeyCode.Tab:
					// Only a control with the Tab flag handles Tab, and only with no modifiers or
					// Shift alone. KeyInput subscribers have already seen the key.
					if ((this.inputTypes & FNInputType.Tab) != 0 && (input.Modifiers == FNKeyModifiers.None || input.Modifiers == FNKeyModifiers.Shift))
					{
						// get the tab controls and the focused control
						FNControlList controls;
						int focusedIndex;
						this.GetFocusControls(out controls, out focusedIndex);

						// if there are any, set the focused control
						if (controls.Count > 0)
						{
							// With 5 controls, Tab from index 4 wraps to 0 and Shift+Tab from 0
							// gives (0 + 5 - 1) % 5 = 4. With nothing focused, Tab picks 0 and
							// Shift+Tab picks 4.
							if (input.Modifiers == FNKeyModifiers.None)
								focusedIndex = (focusedIndex != -1 ? (focusedIndex + 1) % controls.Count : 0);
							else
								focusedIndex = (focusedIndex != -1 ? (focusedIndex + controls.Count - 1) % controls.Count : controls.Count - 1);
							FNControl control = controls[focusedIndex];
							control.HasFocus = true;

							// if any parent is a scroll area, make sure the control is visible
							FNControl parent = control.Parent;
							// Scrolls the nearest scroll-area ancestor of the newly focused
							// control so that control comes into view.
							while (parent != null && !(parent is FNScrollArea))
								parent = parent.Parent;
							if (parent != null && parent is FNScrollArea)
								((FNScrollArea)parent).ScrollTo(control);
							input.Handled = true;
						}
					}
					break;

				case FNKeyCode.Enter:
					if (input.Modifiers == FNKeyModifiers.None)
						this.TapEnterHandler(input);
					break;

				case FNKeyCode.Escape:
					if (input.Modifiers == FNKeyModifiers.None)
						this.TapEscapeHandler(input);
					break;
			}
		}

		// get the list of focusable controls and the index of the focused control
		public void GetFocusControls(out FNControlList controls, out int focusedIndex)
		{
			// An empty list with index -1 is the result when no ancestor carries the Tab flag. The
			// canvas must be non-null.
			controls = new FNControlList(null);
			focusedIndex = -1;

			// find the first control going up the tree that supports text input
			FNControl control = this;
			// Climbs to the nearest Tab-flagged control, never past the canvas's modal control or
			// the root.
			while (control != this.canvas.ModalControl && (control.InputTypes & FNInputType.Tab) == 0 && control.Parent != null)
				control = control.Parent;

			// if there is one, start there to get the focusable controls
			if ((control.InputTypes & FNInputType.Tab) != 0)
			{
				// find the top-level control that supports text input so that we generate one tab loop
				while (control != this.canvas.ModalControl && control.Parent != null && (control.Parent.InputTypes & FNInputType.Tab) != 0)
					control = control.Parent;

				// get the controls that can receive focus via the tab bar
				this.GetFocusControls(control, controls, ref focusedIndex);
			}
		}

		// used by GetFocusControls above
		public virtual void GetFocusControls(FNControl control, FNControlList controls, ref int focusedIndex)
		{
			// if the control can handle text input or navigation
			if (control != null && (control.InputTypes & FNInputType.Tab) != 0)
			{
				// if a modal overlay (alert or shield) is active, only the children above the topmost one count
				int overlayIndex = control.Controls.Count - 1;
				// Scans backwards for the topmost visible FNModalOverlay. Only children after it
				// take part; with no overlay the index ends at -1 and all children count.
				for (; overlayIndex >= 0; overlayIndex--)
				{
					if (control.Controls[overlayIndex] is FNModalOverlay && control.Controls[overlayIndex].Visible)
						break;
				}

				// get the children
				for (int i = overlayIndex + 1; i < control.Controls.Count; i++)
				{
					FNControl child = control.Controls[i];

					// only enabled, visible controls are focusable
					FNTextInput txtInput = child as FNTextInput;
					FNTextInputItem txtInputItem = child as FNTextInputItem;
					// A hidden or disabled child, or a read-only text input, is excluded together
					// with its whole subtree. The order of collection is depth-first pre-order,
					// which becomes the tab order.
					if (child.Enabled && child.Visible)
					{
						if (txtInput == null || !txtInput.ReadOnly)
						{
							if (txtInputItem == null || !txtInputItem.ReadOnly)
							{
								if (child.CanFocus)
								{
									if (child.HasFocus)
										focusedIndex = controls.Count;
									controls.Add(child);
								}

								// get the controls for the child's children
								this.GetFocusControls(child, controls, ref focusedIndex);
							}
						}
					}
				}
			}
		}

		#endregion

		#region KeyPad Enter Input Capture

		public FNControlList GetInputFocusControls(out int focusedIndex)
		{
			FNControlList controls = new FNControlList(null);
			focusedIndex = -1;

			// Unlike the tab loop, this search needs no Tab flag, ignores modal overlays and
			// collects only editable text inputs below this control.
			GetInputFocusControls(this, controls, ref focusedIndex, true);
			return controls;
		}

		private static void GetInputFocusControls(FNControl control, FNControlList controls, ref int focusedIndex, bool down)
		{
			foreach (var child in control.Controls)
			{
				var txtInput = child as FNTextInput;
				var txtInputItem = child as FNTextInputItem;
				if (child.Enabled && child.Visible)
				{
					if (txtInput == null || !txtInput.ReadOnly)
					{
						if (txtInputItem == null || !txtInputItem.ReadOnly)
						{
							if (child.HasFocus)
							{
								// A focused text input records its index. Text inputs are never
								// searched for nested children.
								if (txtInput != null || txtInputItem != null)
								{
									focusedIndex = controls.Count;
									controls.Add(child);
									continue;
								}
							}
							if (child.CanFocus)
							{
								if (txtInput != null || txtInputItem != null)
								{
									controls.Add(child);
									continue;
								}
							}
							// down is always true from the public overload, so every non-text
							// child is searched.
							if (down)
							{
								GetInputFocusControls(child, controls, ref focusedIndex, down);
							}
						}
					}
				}
			}
		}

		#endregion

		#region Extra Events

		protected void FireKeyInput(FNKeyInput input)
		{
			if (this.KeyInput != null)
				this.KeyInput(this, new InputEventArgs(input));
		}

		protected void FireCharInput(FNCharInput input)
		{
			if (this.CharInput != null)
				this.CharInput(this, new InputEventArgs(input));
		}

		#endregion

		#region Button Tap Handling

		// get the enabled, visible button associated with the Enter key in the controls list
		protected void TapEnterHandler(FNKeyInput input)
		{
			FNControlList controls;
			int focusedIndex;
			this.GetFocusControls(out controls, out focusedIndex);
			// Only buttons collected by the tab search qualify, so the button must also be
			// focusable. The first match in tab order is tapped.
			foreach (FNControl control in controls)
			{
				FNButton button = control as FNButton;
				if (button != null && button.Enabled && button.Visible && button.EnterHandler)
				{
					button.Tap();
					input.Handled = true;
					break;
				}
			}
		}

		// get the enabled, visible button associated with the Escape key in the controls list
		protected void TapEscapeHandler(FNKeyInput input)
		{
			FNControlList controls;
			int focusedIndex;
			this.GetFocusControls(out controls, out focusedIndex);
			// Mirrors TapEnterHandler, choosing the first button flagged as an Escape handler.
			foreach (FNControl control in controls)
			{
				FNButton button = control as FNButton;
				if (button != null && button.Enabled && button.Visible && button.EscapeHandler)
				{
					button.Tap();
					input.Handled = true;
					break;
				}
			}
		}

		public bool TriggerEscapeHandler()
		{
			// Sends a synthetic unmodified Escape through the same search and reports whether any
			// button took it.
			FNKeyInput input = new FNKeyInput(FNKeyCode.Escape, FNKeyModifiers.None);
			this.TapEscapeHandler(input);
			return input.Handled;
		}

		#endregion

		#region Miscellaneous

		public void Dump(FNControl control, bool onlyVisible = false, string indent = "")
		{
			// Only the top-level call prints the separator. With onlyVisible set, a hidden
			// control's whole subtree is skipped.
			if (indent.Length == 0)
				Console.WriteLine("=====================================================================");
			if (!onlyVisible || control.Visible)
			{
				Console.WriteLine("{0}{1}  {2}  {3}  {4}", indent, control.Frame, control.Visible, control.Name, control.ToString());
				foreach (FNControl child in control.Controls)
					this.Dump(child, onlyVisible, indent + "  ");
			}
		}

		private bool IsValidPan(Size panToCheck)
		{
			Size maxPan = this.MaxPan;
			bool ret = true;
			// The height is checked only when the width passes. A zero max on either axis counts
			// as invalid, so at zoom 1 every pan, even 0, is invalid and the Zoom setter always
			// sends it back through the Pan setter.
			if (maxPan.Width == 0 || panToCheck.Width < -maxPan.Width || panToCheck.Width > maxPan.Width)	
			{
				ret = false;
			}
			else if (maxPan.Height == 0 || panToCheck.Height < -maxPan.Height || panToCheck.Height > maxPan.Height)
			{
				ret = false;
			}

			return ret;
		}

		#endregion

		#region FNStackContainer Shortcuts

		// gets our parent as an FNStackContainer, or null if it is not
		public FNStackContainer Stack
		{
			// The container info's container, or null when it is not an FNStackContainer.
			get { return this.containerInfo.Container as FNStackContainer; }
		}

		#endregion

		#region FNControlAutoProv Support

		public virtual bool UseParentClipping
		{
			get { return this.useParentClipping; }
			set
			{
				if (value != this.useParentClipping)
				{
					// The flag is read when DrawBegin builds each FNDrawState, so a change takes
					// effect on the next draw.
					this.useParentClipping = value;
					this.SetNeedsRefresh();
				}
			}
		}

		public virtual bool PassThrough
		{
			get { return this.passThrough; }
			set { this.passThrough = value; }
		}

		internal virtual FNControlAutoProv AutomationProvider
		{
			get { return this.automationProvider; }
		}

		// a delegate for the GetCanvasScreenOrigin below, used when we need to look up the canvas's
		// screen location but we're not running under the UI thread
		private delegate Point GetCanvasScreenOriginDelegate();

		internal Point GetCanvasScreenOrigin()
		{
			// Automation queries may arrive on other threads. Invoke runs this method again on the
			// canvas's UI thread and blocks until it returns. The delegate is created once and
			// cached.
			if (this.canvas.InvokeRequired)
			{
				if (this.getCanvasScreenOrigin == null)
					this.getCanvasScreenOrigin = this.GetCanvasScreenOrigin;
				return (Point)this.canvas.Invoke(this.getCanvasScreenOrigin);
			}
			else
				return this.canvas.PointToScreen(Point.Empty);
		}

		// a cache for the GetCanvasScreenOrigin delegate created above
		private GetCanvasScreenOriginDelegate getCanvasScreenOrigin = null;

		internal virtual System.Windows.Rect BoundingRectangle
		{
			get
			{
				// Only this control's own Visible flag is checked; hidden ancestors do not empty
				// the rectangle. The size is the unzoomed frame size.
				if (!this.Visible)
					return System.Windows.Rect.Empty;
				Point canvasLocation = this.canvas.CanvasLocation(this);
				Point screenOrigin = this.GetCanvasScreenOrigin();
				return new System.Windows.Rect(screenOrigin.X + canvasLocation.X, screenOrigin.Y + canvasLocation.Y,
					this.Width, this.Height);
			}
		}

		internal bool AllAncestorsVisible()
		{
			// Includes this control itself and stops at the first hidden control, returning false.
			bool allVisible = true;
			FNControl control = this;
			do
			{
				allVisible = control.Visible;
				control = control.Parent;
			}
			while (allVisible && control != null);
			return allVisible;
		}

		public string AutomationId
		{
			get { return this.automationId; }
			set { this.automationId = value; }
		}

		#endregion
	}
}
