/*
 * Exposes a progress bar to UI Automation as a read-only range value. It answers the range-value
 * availability query and the pattern request itself and passes every other id to the base
 * provider. It reports the bar's Progress against a fixed 0-to-1 range.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{
	class FNProgressBarAutoProv : FNControlAutoProv, IRangeValueProvider
	{
		private FNProgressBar progressBar;

		public FNProgressBarAutoProv(FNProgressBar control)
			: base(control, ControlType.ProgressBar, false, false)
		{
			progressBar = control;
		}

		#region Property and pattern support

		public override object GetPropertyValue(int propertyId)
		{
			if (propertyId == AutomationElementIdentifiers.IsRangeValuePatternAvailableProperty.Id)
				return true;
			return base.GetPropertyValue(propertyId);
		}

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == RangeValuePatternIdentifiers.Pattern.Id)
				return this;
			return base.GetPatternProvider(patternId);
		}

		#endregion

		#region IRangeValueProvider

		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		public double Maximum
		{
			get
			{
				return 1.0;
			}
		}

		public double Minimum
		{
			get
			{
				return 0.0;
			}
		}

		public double LargeChange
		{
			get
			{
				return 0.0;
			}
		}

		public double SmallChange
		{
			get
			{
				return 0.0;
			}
		}

		/// <summary>
		/// Read straight from the control rather than through RunOnCanvas, and measured against
		/// Minimum 0 and Maximum 1, so a half-finished bar reports 0.5.
		/// </summary>
		public double Value
		{
			get
			{
				return progressBar.Progress;
			}
		}

		/// <summary>
		/// Clients cannot set progress, which matches IsReadOnly returning true.
		/// </summary>
		public void SetValue(double value)
		{
			throw new InvalidOperationException();
		}

		#endregion
	}
}
