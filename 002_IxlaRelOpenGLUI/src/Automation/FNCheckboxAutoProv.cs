using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNCheckbox.
	/// </summary>
	internal class FNCheckboxAutoProv : FNButtonAutoProv, IToggleProvider
    {
        #region Private Member Variables

        private FNCheckbox              checkbox;           // checkbox control

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Create a new checkbox automation object.
        /// </summary>
        /// <param name="control">Checkbox control.</param>
        public FNCheckboxAutoProv(FNCheckbox control)
            : base(control, ControlType.CheckBox)
        {
            checkbox = control;
        }

        #endregion

        #region IRawElementProvider methods

        /// <summary>
        /// Get one of the patterns supported by the control the automation object represents.
        /// </summary>
        /// <param name="patternId">ID of the pattern.</param>
        /// <returns>Pattern object if supported, null otherwise.</returns>
        public override object GetPatternProvider(int patternId)
        {
            return patternId == TogglePatternIdentifiers.Pattern.Id ? this : base.GetPatternProvider(patternId);
        }
        
        #endregion

        #region IToggleProvider methods

        /// <summary>
        /// Get one of the states of the checkbox control.
        /// </summary>
        public override ToggleState ToggleState
        {
            get { return checkbox.Checked ? ToggleState.On : ToggleState.Off; }
        }

        #endregion
    }
}
