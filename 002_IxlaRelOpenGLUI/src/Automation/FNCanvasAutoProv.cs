using System.Drawing;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using IxlaRel.OpenGL.UI.Controls;
using Point = System.Drawing.Point;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNCanvas and the windows that contain it.
	/// </summary>
	public class FNCanvasAutoProv : IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple
    {
        #region Private Member Variables

        private FNCanvas                    canvas;             // canvas control

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Create a new canvas automation object.
        /// </summary>
        /// <param name="canvas">Canvas control.</param>
		public FNCanvasAutoProv(FNCanvas canvas)
        {
            this.canvas = canvas;
        }

        #endregion

        #region IRawElementProviderFragment/Simple Methods

        /// <summary>
        /// Get one of the properties of the control the automation object represents.
        /// </summary>
        /// <param name="propertyId">ID of the property.</param>
        /// <returns>Property value if successful, null otherwise.</returns>
        public object GetPropertyValue(int propertyId)
        {
            object value = null;

            if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
                value = "Canvas";
            else if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
                value = canvas.GetType().Name;
            else if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
                value = ControlType.Window.Id;
            else if (propertyId == AutomationElementIdentifiers.IsContentElementProperty.Id)
                value = false;
            else if (propertyId == AutomationElementIdentifiers.IsControlElementProperty.Id)
                value = true;
            else if (propertyId == AutomationElementIdentifiers.BoundingRectangleProperty.Id)
                value = BoundingRectangle;
            else if (propertyId == AutomationElementIdentifiers.NativeWindowHandleProperty.Id)
                value = canvas.Handle;

            return value;
        }

        /// <summary>
        /// Get one of the patterns supported by the control the automation object represents.
        /// </summary>
        /// <param name="patternId">ID of the pattern.</param>
        /// <returns>Pattern object if supported, null otherwise.</returns>
        public object GetPatternProvider(int patternId)
        {
            return null;
        }

        /// <summary>
        /// Retrieve the automation object for a fragment navigation request.
        /// </summary>
        /// <param name="direction">Direction of the navigation.</param>
        /// <returns>Automation object if request processed successfully, null otherwise.</returns>
        public IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            switch (direction)
            {
                case NavigateDirection.FirstChild: return canvas.RootControl.AutomationProvider;
                case NavigateDirection.LastChild: return canvas.RootControl.AutomationProvider;
            }

            return null;
        }

        /// <summary>
        /// Unique ID of the automation object.
        /// </summary>
        /// <returns>An array identifying the automation object.</returns>
        public int[] GetRuntimeId()
        {
            return new int[1];
        }

        /// <summary>
        /// Return the UI Automation providers for any contained UI Automation fragment roots.
        /// </summary>
        /// <returns>Array of UI Automation provider objects for any contained UI Automation fragment roots.</returns>
        public IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
        {
            return new IRawElementProviderSimple[] { canvas.RootControl.AutomationProvider };
        }

        /// <summary>
        /// Get the automation object for the control that currently has the keyboard focus.
        /// </summary>
        /// <returns>Automation object for the control having the keyboard focus.</returns>
        public IRawElementProviderFragment GetFocus()
        {
            return canvas?.FocusControl?.AutomationProvider;
        }

        /// <summary>
        /// Set the keyboard focus to the canvas.
        /// </summary>
        public void SetFocus()
        {
            FNAutomationUtil.RunOnCanvas(canvas.RootControl, () =>
            {
                canvas.FocusControl = canvas.RootControl.DefaultFocusControl;
            }, () =>
            {
            });
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Bounding rectangle of the automation object in screen coordinates.
        /// </summary>
        public Rect BoundingRectangle
        {
            get
            {
                Point screenPt = canvas.PointToScreen(Point.Empty);
                return new Rect(screenPt.X, screenPt.Y, canvas.Width, canvas.Height);
            }
        }

        /// <summary>
        /// Root UI Automation object for the fragment the automation object is in.
        /// </summary>
        public IRawElementProviderFragmentRoot FragmentRoot
        {
            get { return this; }
        }

        /// <summary>
        /// Characteristics of the automation object provider.
        /// </summary>
        public ProviderOptions ProviderOptions
        {
            get { return ProviderOptions.ServerSideProvider; }
        }

        /// <summary>
        /// UI Automation object for the host raw element associated with the automation object.
        /// </summary>
        public IRawElementProviderSimple HostRawElementProvider
        {
            get { return canvas.Handle != System.IntPtr.Zero ? AutomationInteropProvider.HostProviderFromHandle(canvas.Handle) : null; }
        }

        /// <summary>
        /// Get the UI automation object at the specified coordinates.
        /// </summary>
        /// <param name="x">X-coordinate in which to search for an automation object, in screen coordinates.</param>
        /// <param name="y">Y-coordinate in which to search for an automation object, in screen coordinates.</param>
        /// <returns>UI automation object at the top level of the hierarchy in the provider fragment.</returns>
        public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
        {
            Point screenPt = canvas.PointToScreen(Point.Empty);
            FNControl control = canvas.RootControl.HitTest(new Point((int)x - screenPt.X, (int)y - screenPt.Y), null);
            return control?.AutomationProvider;
        }

        #endregion
    }
}
