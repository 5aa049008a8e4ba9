using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNTreeNode.
	/// </summary>
	public class FNTreeNodeAutoProv : IRawElementProviderFragment, IRawElementProviderSimple, IExpandCollapseProvider, IInvokeProvider, IDisposable, ISelectionItemProvider
    {
        #region Private Member Variables

        private FNTreeNode              node;               // tree node control
        private FNTree                  parentTree;         // parent tree
        private bool                    initialized;        // true if this object has been initialized
        private int                     id = -1;            // unique virtual runtime id

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Create a new tree node automation object.
        /// </summary>
        /// <param name="node">Tree node control.</param>
        public FNTreeNodeAutoProv(FNTreeNode node)
        {
            this.node = node;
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
		/// Dispose of the object. The base method is provided to allow subclasses to override
		/// this method and provide their own dispose actions as well.
		/// </summary>
		/// <param name="disposing">True if the object is being disposed, false if being finalized.</param>
		public virtual void Dispose(bool disposing)
        {
            parentTree = null;
            node = null;
            FNAutoProvEventCreators.RaiseStructureChanged(this);
        }

        /// <summary>
        /// Initialize the object. This would usually be done in the constructor, but it has to be done later
        /// because the parent tree must be allocated before the node.
        /// </summary>
        /// <param name="parentTree">Parent tree control.</param>
        public void Initialize(FNTree parentTree)
        {
            this.parentTree = parentTree;
            if (parentTree.AutomationProvider != null)
                id = parentTree.AutomationProvider.NextVirtID;
            initialized = true;
        }

        #endregion

        #region IRawElementProviderFragment/Simple Methods

        /// <summary>
        /// Get one of the properties of the node the automation object represents.
        /// </summary>
        /// <param name="propertyId">ID of the property.</param>
        /// <returns>Property value if successful, null otherwise.</returns>
        public object GetPropertyValue(int propertyId)
        {
            object value = null;

            if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
                value = FNAutomationUtil.RunOnCanvas<object>(parentTree, () => { return !String.IsNullOrEmpty(node.Text) ? node.Text : "treeNode " + id; }, null);
            else if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
                value = GetType().Name;
            else if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
                value = ControlType.TreeItem.Id;
            else if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
                value = parentTree.Enabled;
            else if (propertyId == AutomationElementIdentifiers.IsControlElementProperty.Id)
                value = true;
            else if (propertyId == AutomationElementIdentifiers.IsContentElementProperty.Id)
                value = true;
            else if (propertyId == AutomationElementIdentifiers.BoundingRectangleProperty.Id)
            {
                Rect boundingRect = BoundingRectangle;
                value = boundingRect != Rect.Empty && boundingRect != new Rect(0, 0, 0, 0) ? boundingRect : parentTree.BoundingRectangle;
            }
            else if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
                value = false;
            else if (propertyId == AutomationElementIdentifiers.HasKeyboardFocusProperty.Id)
                value = false;
            else if (propertyId == AutomationElementIdentifiers.NativeWindowHandleProperty.Id)
                value = 0;
            else if (propertyId == AutomationElementIdentifiers.IsSelectionItemPatternAvailableProperty.Id)
                value = true;
            else if (propertyId == AutomationElementIdentifiers.IsOffscreenProperty.Id)
                value = !node.Visible;

            return value;
        }

        /// <summary>
        /// Get one of the patterns supported by the node the automation object represents.
        /// </summary>
        /// <param name="patternId">ID of the pattern.</param>
        /// <returns>Pattern object if supported, null otherwise.</returns>
        public object GetPatternProvider(int patternId)
        {
            return (patternId == ExpandCollapsePatternIdentifiers.Pattern.Id ||
                    patternId == InvokePatternIdentifiers.Pattern.Id ||
                    patternId == SelectionItemPatternIdentifiers.Pattern.Id) ? this : null;
        }

        /// <summary>
        /// Retrieve the automation object for a fragment navigation request.
        /// </summary>
        /// <param name="direction">Direction of the navigation.</param>
        /// <returns>Automation object if request processed successfully, null otherwise.</returns>
        public IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            // move up and down in the node hierarchy
            switch (direction)
            {
                case NavigateDirection.FirstChild:
                    return node.Nodes.Count > 0 ? node.Nodes[0].AutomationProvider : null;

                case NavigateDirection.LastChild:
                    return node.Nodes.Count > 0 ? node.Nodes[node.Nodes.Count - 1].AutomationProvider : null;

                case NavigateDirection.NextSibling:
                    if (node.Owner != null)
                    {
                        int index = node.Owner.Nodes.IndexOf(node);
                        return index >= 0 && index < node.Owner.Nodes.Count - 1 ? node.Owner.Nodes[index + 1].AutomationProvider : null;
                    }
                    else
                    {
                        int index = parentTree.Nodes.IndexOf(node);
                        return index >= 0 && index < parentTree.Nodes.Count - 1 ? parentTree.Nodes[index + 1].AutomationProvider : null;
                    }

                case NavigateDirection.Parent:
                    return node != null && node.Owner != null && node.Owner.AutomationProvider.initialized ? node?.Owner?.AutomationProvider : parentTree?.AutomationProvider;

                case NavigateDirection.PreviousSibling:
                    if (node.Owner != null)
                    {
                        int index = node.Owner.Nodes.IndexOf(node);
                        return index > 0 && index < node.Owner.Nodes.Count ? node.Owner.Nodes[index - 1].AutomationProvider : null;
                    }
                    else
                    {
                        int index = parentTree.Nodes.IndexOf(node);
                        return index > 0 && index < parentTree.Nodes.Count ? parentTree.Nodes[index - 1].AutomationProvider : null;
                    }
            }

            return null;
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Return the tree row that contains this node.
        /// </summary>
        /// <returns>The tree row having this node. If no tree row contains this node, null is returned.</returns>
        public FNTreeRow GetTreeRow()
        {
            foreach (FNTreeRow row in parentTree.Rows)
            {
                if (row.Node == node)
                    return row;
            }

            return null;
        }

        /// <summary>
        /// Bounding rectangle of the automation object in screen coordinates.
        /// </summary>
        public Rect BoundingRectangle
        {
            get
            {
                // find the row containing the tree node
                foreach (FNTreeRow row in parentTree.Rows)
                {
                    if (row.Node == node)
                        return row.BoundingRectangle;
                }

                return new Rect(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Root UI Automation object for the fragment the automation object is in.
        /// </summary>
        public IRawElementProviderFragmentRoot FragmentRoot
        {
            get { return parentTree.AutomationProvider.FragmentRoot; }
        }

        /// <summary>
        /// Characteristics of the automation object provider.
        /// </summary>
        public ProviderOptions ProviderOptions
        {
            get { return parentTree == null ? ProviderOptions.ClientSideProvider : parentTree.AutomationProvider.ProviderOptions; }
        }

        /// <summary>
        /// UI Automation object for the host raw element associated with the automation object.
        /// </summary>
        public IRawElementProviderSimple HostRawElementProvider
        {
            get { return parentTree.AutomationProvider.HostRawElementProvider; }
        }

        /// <summary>
        /// Unique ID of the automation object.
        /// </summary>
        /// <returns>An array identifying the automation object.</returns>
        /// <exception cref="System.InvalidOperationException">Object has not been initialized.</exception>
        public int[] GetRuntimeId()
        {
            if (initialized)
                return new int[] { id };
            throw new InvalidOperationException("FNTreeNodeAutoProv must be initialized with a parent FNTree in order to generate its ID");
        }

        /// <summary>
        /// Return the UI Automation providers for any contained UI Automation fragment roots.
        /// </summary>
        /// <returns>Array of UI Automation provider objects for any contained UI Automation fragment roots.</returns>
        public IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
        {
            return parentTree.AutomationProvider.GetEmbeddedFragmentRoots();
        }

        /// <summary>
        /// Set the keyboard focus to the parent tree.
        /// </summary>
        public void SetFocus()
        {
            // find the row containing the tree node
            FNTreeRow row = GetTreeRow();
            if (row != null)
            {
                // simulate a tap at the row, which will set the keyboard focus to the parent tree
                row.AutomationProvider.SetFocus();
            }
            else
                parentTree.AutomationProvider.SetFocus();
        }

        #endregion

        #region IExpandCollapseProvider Members

        /// <summary>
        /// State of the node: can't expand, collapsed, or expanded.
        /// </summary>
        public ExpandCollapseState ExpandCollapseState
        {
            get
            {
                return FNAutomationUtil.RunOnCanvas<ExpandCollapseState>(parentTree, () =>
                {
                    // no nodes means the tree node is a leaf
                    if (node.Nodes.Count == 0)
                        return ExpandCollapseState.LeafNode;

                    // the tree node's own state decides whether it is collapsed or expanded
                    return node.Collapsed ? ExpandCollapseState.Collapsed : ExpandCollapseState.Expanded;
                }, null);
            }
        }

        /// <summary>
        /// Expand the node.
        /// </summary>
        public void Expand()
        {
            FNAutomationUtil.RunOnCanvas(parentTree, () =>
            {
                // expand the node
                if (node.Collapsed)
                {
                    // first build the list of parent tree nodes
                    List<FNTreeNode> parentNodes = new List<FNTreeNode>();
                    for (FNTreeNode parentNode = node; parentNode != null; parentNode = parentNode.Owner)
                        parentNodes.Add(parentNode);

                    // now expand each parent node, from the root to the node
                    for (int i = parentNodes.Count - 1; i >= 0; i--)
                    {
                        // scroll to the parent node so we can find its row
                        if (parentNodes[i].Owner != null)
                            parentTree.ScrollTo(parentNodes[i]);

                        // find the parent node's row and expand it
                        foreach (FNTreeRow row in parentTree.Rows)
                        {
                            if (row.Node == parentNodes[i] && parentNodes[i].Collapsed)
                                parentTree.HandleExpandButtonTapped(row, EventArgs.Empty);
                        }

                        parentNodes[i].Expanded = true;
                        parentTree.Refresh(false);
                    }
                }
            }, (Action)null);
        }

        /// <summary>
        /// Collapse the node.
        /// </summary>
        public void Collapse()
        {
            FNAutomationUtil.RunOnCanvas(parentTree, () =>
            {
                // collapse the node
                if (node.Expanded)
                {
                    // find the node's row and collapse it
                    foreach (FNTreeRow row in parentTree.Rows)
                    {
                        if (row.Node == node)
                        {
                            parentTree.HandleExpandButtonTapped(row, EventArgs.Empty);
                            break;
                        }
                    }

                    node.Collapsed = true;
                    parentTree.Refresh(false);
                }
            }, (Action)null);
        }

        #endregion

        #region IInvokeProvider Members

        /// <summary>
        /// Invoke (tap) the node.
        /// </summary>
        public void Invoke()
        {
            FNAutomationUtil.RunOnCanvas(parentTree, () =>
            {
                // find the node's row and simulate a tap at the row's location
                foreach (FNTreeRow row in parentTree.Rows)
                {
                    if (row.Node == node)
                    {
                        parentTree.Canvas.HandleTouchInput(new FNTouchInput(FNInputAction.Down, parentTree.Canvas.CanvasLocation(row)));
                        parentTree.Canvas.HandleTouchInput(new FNTouchInput(FNInputAction.Up, parentTree.Canvas.CanvasLocation(row)));
                        break;
                    }
                }
            }, (Action)null);
        }

        #endregion

        #region ISelectionItemProvider Members

        /// <summary>
        /// State of the node: selected or not.
        /// </summary>
        public bool IsSelected
        {
            get { return node.Selected; }
        }

        /// <summary>
        /// Provider for the tree node's parent object (FNTree).
        /// </summary>
        public IRawElementProviderSimple SelectionContainer
        {
            get { return parentTree.AutomationProvider; }
        }

        /// <summary>
        /// Select the node. If it is not visible, expand its parents nodes.
        /// </summary>
        public void Select()
        {
            // expand the node if it is not visible
            Expand();

            // invoke (tap) the node
            Invoke();
        }

        /// <summary>
        /// Same as Select.
        /// </summary>
        public void AddToSelection()
        {
            Invoke();
        }

        /// <summary>
        /// Not used.
        /// </summary>
        /// <exception cref="InvalidOperationException">This method is not supported.</exception>
        public void RemoveFromSelection()
        {
            throw new InvalidOperationException();
        }

        #endregion
    }
}
