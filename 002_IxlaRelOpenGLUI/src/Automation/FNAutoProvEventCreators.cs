using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides methods to generate UI Automation events from within IxlaRel controls
	/// that don't have access to the UI Automation APIs.
	/// </summary>
	public static class FNAutoProvEventCreators
    {
        #region Name Property Change

        /// <summary>
        /// Raise an automation event reflecting a name change in a control.
        /// </summary>
        /// <param name="instance">The automation object for the control being changed.</param>
        /// <param name="oldValue">The old control name.</param>
        /// <param name="newValue">The new control name.</param>
        public static void RaiseNameChange(IRawElementProviderSimple instance, string oldValue, string newValue)
        {
            if (AutomationInteropProvider.ClientsAreListening)
                AutomationInteropProvider.RaiseAutomationPropertyChangedEvent(instance, new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.NameProperty, oldValue, newValue));
        }

        #endregion

        #region Single-Selected Change

        /// <summary>
        /// Raise an automation event reflecting the selection of a single item, which will
        /// deselect all other items that were selected.
        /// </summary>
        /// <param name="instance">The automation object for the item being changed.</param>
        public static void RaiseSingleSelectedChange(IRawElementProviderSimple instance)
        {
            if (AutomationInteropProvider.ClientsAreListening)
                AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementSelectedEvent, instance, new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementSelectedEvent));
        }

        #endregion

        #region Remove from Selection Change

        /// <summary>
        /// Raise an automation event reflecting the removal of an item from selection.
        /// </summary>
        /// <param name="instance">The automation object for the item being changed.</param>
        public static void RaiseRemovedFromSelectionChange(IRawElementProviderSimple instance)
        {
            if (AutomationInteropProvider.ClientsAreListening)
                AutomationInteropProvider.RaiseAutomationEvent(SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent, instance, new AutomationEventArgs(SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent));
        }

        #endregion

        #region Toggle State Change

        /// <summary>
        /// Raise an automation event reflecting a control toggle setting changed.
        /// </summary>
        /// <param name="instance">The automation object for the control being changed.</param>
        /// <param name="oldValue">The old control toggle setting.</param>
        /// <param name="newValue">The new control toggle setting.</param>
        public static void RaiseToggleStateChange(IRawElementProviderSimple instance, bool oldValue, bool newValue)
        {
            if (AutomationInteropProvider.ClientsAreListening)
                AutomationInteropProvider.RaiseAutomationPropertyChangedEvent(instance, new AutomationPropertyChangedEventArgs(TogglePatternIdentifiers.ToggleStateProperty, (oldValue ? ToggleState.On : ToggleState.Off), (newValue ? ToggleState.On : ToggleState.Off)));
        }

        #endregion

        #region Scroll Change

        /// <summary>
        /// Raise an automation event reflecting a scrolling area changed.
        /// </summary>
        /// <param name="instance">The automation object for the control being changed.</param>
        /// <param name="oldValue">The old scrolling area setting.</param>
        /// <param name="newValue">The new scrolling area setting.</param>
        /// <param name="horizontal">True if scrolling is horizontal, false if vertical.</param>
        public static void RaiseScrollChange(IRawElementProviderSimple instance, double oldValue, double newValue, bool horizontal)
        {
            if (AutomationInteropProvider.ClientsAreListening)
                AutomationInteropProvider.RaiseAutomationPropertyChangedEvent(instance, new AutomationPropertyChangedEventArgs((horizontal ? ScrollPatternIdentifiers.HorizontalScrollPercentProperty : ScrollPatternIdentifiers.VerticalScrollPercentProperty), oldValue, newValue));
        }

        #endregion

        #region Text Changed

        /// <summary>
        /// Raise an automation event reflecting text that changed.
        /// </summary>
        /// <param name="instance">The automation object for the control being changed.</param>
        public static void RaiseTextChanged(IRawElementProviderSimple instance)
        {
            if (AutomationInteropProvider.ClientsAreListening)
                AutomationInteropProvider.RaiseAutomationEvent(TextPatternIdentifiers.TextChangedEvent, instance, new AutomationEventArgs(TextPatternIdentifiers.TextChangedEvent));
        }

        #endregion

        #region Structure Changed

        /// <summary>
        /// Raise an automation event reflecting a control structure changed.
        /// </summary>
        /// <param name="instance">The automation object for the control being changed.</param>
        public static void RaiseStructureChanged(IRawElementProviderSimple instance)
        {
            if (AutomationInteropProvider.ClientsAreListening)
                AutomationInteropProvider.RaiseAutomationEvent(AutomationElementIdentifiers.StructureChangedEvent, instance, new AutomationEventArgs(AutomationElementIdentifiers.StructureChangedEvent));
        }

        #endregion
    }
}
