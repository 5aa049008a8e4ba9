using System;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNControl, and the base of the providers of its subclasses.
	/// </summary>
	public class FNControlAutoProv : IRawElementProviderFragment, IRawElementProviderSimple, IInvokeProvider, IDisposable
	{
		#region Private Member Variables

		private static int lastId;                          // last runtime id handed out

		private FNControl               control;            // control
		private ControlType             controlType;        // control type reported to clients
		private bool                    isContentElement;   // true if the control holds content for the user
		private bool                    isControlElement;   // true if the control is shown in the control view
		private int                     id;                 // unique runtime id

		#endregion

		#region Constructor and Destructor

		/// <summary>
		/// Create a new control automation object.
		/// </summary>
		/// <param name="control">Control.</param>
		/// <param name="controlType">Control type.</param>
		/// <param name="isContentElement">True if the control holds content for the user.</param>
		/// <param name="isControlElement">True if the control is shown in the control view.</param>
		public FNControlAutoProv(FNControl control, ControlType controlType, bool isContentElement, bool isControlElement)
		{
			this.control = control;
			this.controlType = controlType;
			this.isContentElement = isContentElement;
			this.isControlElement = isControlElement;
			id = NextVirtID;
		}

		/// <summary>
		/// Dispose of the object.
		/// </summary>
		public virtual void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose of the object. Subclasses override this method to add their own dispose actions.
		/// </summary>
		/// <param name="disposing">True if the object is being disposed, false if being finalized.</param>
		public virtual void Dispose(bool disposing)
		{
			FNAutoProvEventCreators.RaiseStructureChanged(this);
		}

		#endregion

		#region IRawElementProviderFragment/Simple Methods

		/// <summary>
		/// Get one of the properties of the control the automation object represents.
		/// </summary>
		/// <param name="propertyId">ID of the property.</param>
		/// <returns>Property value if successful, null otherwise.</returns>
		public virtual object GetPropertyValue(int propertyId)
		{
			object value = null;

			if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
				value = control.Name;
			else if (propertyId == AutomationElementIdentifiers.AutomationIdProperty.Id)
				value = control.AutomationId;
			else if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
				value = control.GetType().Name;
			else if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
				value = controlType.Id;
			else if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
				value = control.Enabled;
			else if (propertyId == AutomationElementIdentifiers.IsContentElementProperty.Id)
				value = isContentElement;
			else if (propertyId == AutomationElementIdentifiers.IsControlElementProperty.Id)
				value = isControlElement;
			else if (propertyId == AutomationElementIdentifiers.BoundingRectangleProperty.Id)
				value = BoundingRectangle;
			else if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
				value = control.CanFocus;
			else if (propertyId == AutomationElementIdentifiers.HasKeyboardFocusProperty.Id)
				value = control.HasFocus;
			else if (propertyId == AutomationElementIdentifiers.NativeWindowHandleProperty.Id)
				value = 0;
			else if (propertyId == AutomationElementIdentifiers.IsOffscreenProperty.Id)
				value = !control.AllAncestorsVisible();

			return value;
		}

		/// <summary>
		/// Get one of the patterns supported by the control the automation object represents.
		/// </summary>
		/// <param name="patternId">ID of the pattern.</param>
		/// <returns>Pattern object if supported, null otherwise.</returns>
		public virtual object GetPatternProvider(int patternId)
		{
			return patternId == InvokePatternIdentifiers.Pattern.Id ? this : null;
		}

		/// <summary>
		/// Retrieve the automation object for a fragment navigation request.
		/// </summary>
		/// <param name="direction">Direction of the navigation.</param>
		/// <returns>Automation object if request processed successfully, null otherwise.</returns>
		public virtual IRawElementProviderFragment Navigate(NavigateDirection direction)
		{
			FNControl parent = control.Parent;
			int index;
			switch (direction)
			{
				case NavigateDirection.Parent:
					if (parent != null)
						return parent.AutomationProvider;
					return control.Canvas != null && control.Canvas.RootControl == control ? control.Canvas.AutomationProviderRoot : null;

				case NavigateDirection.FirstChild:
					return control.Controls.Count > 0 ? control.Controls[0].AutomationProvider : null;

				case NavigateDirection.LastChild:
					return control.Controls.Count > 0 ? control.Controls[control.Controls.Count - 1].AutomationProvider : null;

				case NavigateDirection.NextSibling:
					index = parent != null ? parent.Controls.IndexOf(control) : -1;
					return (index != -1 && index < parent.Controls.Count - 1) ? parent.Controls[index + 1].AutomationProvider : null;

				case NavigateDirection.PreviousSibling:
					index = parent != null ? parent.Controls.IndexOf(control) : -1;
					return index > 0 ? parent.Controls[index - 1].AutomationProvider : null;
			}

			return null;
		}

		/// <summary>
		/// Unique ID of the automation object.
		/// </summary>
		/// <returns>An array identifying the automation object.</returns>
		public int[] GetRuntimeId()
		{
			return new int[] { id };
		}

		/// <summary>
		/// Return the UI Automation providers for any contained UI Automation fragment roots.
		/// </summary>
		/// <returns>Null, a control contains no fragment roots.</returns>
		public IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
		{
			return null;
		}

		/// <summary>
		/// Set the keyboard focus to the control.
		/// </summary>
		public void SetFocus()
		{
			RunOnCanvas(() =>
			{
				control.HasFocus = true;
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
			get { return control.BoundingRectangle; }
		}

		/// <summary>
		/// Root UI Automation object for the fragment the automation object is in.
		/// </summary>
		public IRawElementProviderFragmentRoot FragmentRoot
		{
			get { return control.Canvas?.AutomationProviderRoot; }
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
		/// Only the canvas has a host.
		/// </summary>
		public IRawElementProviderSimple HostRawElementProvider
		{
			get { return null; }
		}

		/// <summary>
		/// A new unique runtime id on each read, for objects that have no control of their own.
		/// </summary>
		public int NextVirtID
		{
			get { return Interlocked.Increment(ref lastId); }
		}

		#endregion

		#region IInvokeProvider Members

		/// <summary>
		/// Invoke (tap) the control.
		/// </summary>
		public virtual void Invoke()
		{
			RunOnCanvas(() =>
			{
				control.Tap();
			});
		}

		#endregion

		#region Running on the canvas thread

		/// <summary>
		/// Run a method on the canvas's thread.
		/// </summary>
		/// <param name="method">Method to run.</param>
		/// <param name="failMethod">Method run if the control is not on a canvas; null throws ElementNotAvailableException.</param>
		protected void RunOnCanvas(Action method, Action failMethod = null)
		{
			FNAutomationUtil.RunOnCanvas(control, method, failMethod);
		}

		/// <summary>
		/// Run a method on the canvas's thread and return its result.
		/// </summary>
		/// <param name="method">Method to run.</param>
		/// <param name="failMethod">Method run if the control is not on a canvas; null throws ElementNotAvailableException.</param>
		/// <returns>The result of the method.</returns>
		protected T RunOnCanvas<T>(Func<T> method, Func<T> failMethod = null)
		{
			return FNAutomationUtil.RunOnCanvas(control, method, failMethod);
		}

		#endregion

		#region Events

		/// <summary>
		/// Tell clients the control's name changed.
		/// </summary>
		public void RaiseNameChange(string oldValue, string newValue)
		{
			FNAutoProvEventCreators.RaiseNameChange(this, oldValue, newValue);
		}

		/// <summary>
		/// Tell clients the control was shown or hidden.
		/// </summary>
		public void RaiseVisibilityChange(bool oldValue, bool newValue)
		{
			RaisePropertyChange(AutomationElementIdentifiers.IsOffscreenProperty, !oldValue, !newValue);
		}

		/// <summary>
		/// Tell clients the control was enabled or disabled.
		/// </summary>
		public void RaiseEnabledChange(bool oldValue, bool newValue)
		{
			RaisePropertyChange(AutomationElementIdentifiers.IsEnabledProperty, oldValue, newValue);
		}

		/// <summary>
		/// Tell clients whether the control can take the keyboard focus changed.
		/// </summary>
		public void RaiseCanFocusChange(bool oldValue, bool newValue)
		{
			RaisePropertyChange(AutomationElementIdentifiers.IsKeyboardFocusableProperty, oldValue, newValue);
		}

		/// <summary>
		/// Tell clients the control took or lost the keyboard focus.
		/// </summary>
		public void RaiseFocusChange()
		{
			RaiseEvent(AutomationElementIdentifiers.AutomationFocusChangedEvent);
		}

		/// <summary>
		/// Tell clients the control was invoked (tapped).
		/// </summary>
		public void RaiseInvoked()
		{
			RaiseEvent(InvokePatternIdentifiers.InvokedEvent);
		}

		/// <summary>
		/// Tell clients the layout of the control changed.
		/// </summary>
		public void RaiseLayoutInvalidatedEvent()
		{
			RaiseEvent(AutomationElementIdentifiers.LayoutInvalidatedEvent);
		}

		/// <summary>
		/// Tell clients the control was toggled.
		/// </summary>
		public void RaiseToggleStateChange(bool oldValue, bool newValue)
		{
			FNAutoProvEventCreators.RaiseToggleStateChange(this, oldValue, newValue);
		}

		private void RaisePropertyChange(AutomationProperty property, object oldValue, object newValue)
		{
			if (AutomationInteropProvider.ClientsAreListening)
				AutomationInteropProvider.RaiseAutomationPropertyChangedEvent(this, new AutomationPropertyChangedEventArgs(property, oldValue, newValue));
		}

		private void RaiseEvent(AutomationEvent automationEvent)
		{
			if (AutomationInteropProvider.ClientsAreListening)
				AutomationInteropProvider.RaiseAutomationEvent(automationEvent, this, new AutomationEventArgs(automationEvent));
		}

		#endregion
	}
}
