using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNTree.
	/// </summary>
	internal class FNTreeAutoProv : FNScrollAreaAutoProv, ISelectionProvider
    {
		#region Private Member Variables

		private FNTree                      tree;

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Create a new tree automation object.
        /// </summary>
        /// <param name="control">Tree control.</param>
        public FNTreeAutoProv(FNTree control)
			: base(control, ControlType.Tree)
		{
			tree = control;
		}

		#endregion

        #region IRawElementProvider methods

        /// <summary>
        /// Get one of the properties of the control the automation object represents.
        /// </summary>
        /// <param name="propertyId">ID of the property.</param>
        /// <returns>Property value if successful, null otherwise.</returns>
        public override object GetPropertyValue(int propertyId)
        {
            object value = null;

            if (propertyId == AutomationElementIdentifiers.IsSelectionPatternAvailableProperty.Id)
                value = true;
            else
                value = base.GetPropertyValue(propertyId);

            return value;
        }

        /// <summary>
        /// Get one of the patterns supported by the control the automation object represents.
        /// </summary>
        /// <param name="patternId">ID of the pattern.</param>
        /// <returns>Pattern object if supported, null otherwise.</returns>
        public override object GetPatternProvider(int patternId)
        {
            return patternId == SelectionPatternIdentifiers.Pattern.Id ? this : base.GetPatternProvider(patternId);
        }

        /// <summary>
        /// Retrieve the automation object for a fragment navigation request.
        /// </summary>
        /// <param name="direction">Direction of the navigation.</param>
        /// <returns>Automation object if request processed successfully, null otherwise.</returns>
        public override IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            // move into the tree
            switch (direction)
            {
                case NavigateDirection.FirstChild:
                    return tree.Nodes.Count > 0 ? tree.Nodes[0].AutomationProvider : null;

                case NavigateDirection.LastChild:
                    return tree.Nodes.Count > 0 ? tree.Nodes[tree.Nodes.Count - 1].AutomationProvider : null;
            }

            // use the base navigation for other directions
            return base.Navigate(direction);
        }

        /// <summary>
        /// Return the currently selected nodes in the tree.
        /// </summary>
        /// <returns>List of selected nodes.</returns>
        public IRawElementProviderSimple[] GetSelection()
        {
            IRawElementProviderSimple selected = RunOnCanvas<IRawElementProviderSimple>(() =>
            {
                var node = tree.SelectedNode;
                return node != null ? node.AutomationProvider : null;
            }, () =>
            {
                return null;
            });
            return selected != null ? new IRawElementProviderSimple[] { selected } : new IRawElementProviderSimple[0];
        }

        #endregion

        #region ISelectionProvider Members

        /// <summary>
        /// True if the tree allows multiple nodes to be selected at the same time.
        /// </summary>
        public bool CanSelectMultiple
        {
            get { return false; }
        }

        /// <summary>
        /// True if the tree requires a node to be selected at all times.
        /// </summary>
        public bool IsSelectionRequired
        {
            get { return false; }
        }

        #endregion
    }
}
