using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	/// <summary>
	/// Provides UI Automation support to FNButton and any of is subclasses.
	/// </summary>
	public class FNButtonAutoProv : FNControlAutoProv, IToggleProvider, IValueProvider
    {
        #region Private Member Variables

		private FNButton                        button;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Create a new button automation object.
        /// </summary>
        /// <param name="control">Button control.</param>
		/// <param name="type">Control type.</param>
		public FNButtonAutoProv(FNButton control, ControlType type)
			: base(control, type, true, false)
        {
            button = control;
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
            return (patternId == TogglePatternIdentifiers.Pattern.Id ||
                    patternId == ValuePatternIdentifiers.Pattern.Id) ? this : base.GetPatternProvider(patternId);
        }
        #endregion

        #region IValueProvider methods

        /// <summary>
        /// True if the control is read-only, false if it can be edited.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region IToggleProvider methods

        /// <summary>
        /// Get one of the states of the button control.
        /// </summary>
        public virtual ToggleState ToggleState
        {
            get { return button.Selected ? ToggleState.On : ToggleState.Off; }
        }

		/// <summary>
		/// Toggle the button.
		/// </summary>
		public void Toggle()
		{
			Invoke();
		}

		#endregion

		#region IValueProvider methods

		/// <summary>
		/// Get the value of the "value" property.
		/// </summary>
		public string Value
		{
			get { return button.Title; }
		}

		/// <summary>
		/// Not supported, the button title is read-only.
		/// </summary>
		/// <param name="value">New title.</param>
		/// <exception cref="InvalidOperationException">This method is not supported.</exception>
		public void SetValue(string value)
		{
			throw new InvalidOperationException();
		}
		#endregion
	}
}
