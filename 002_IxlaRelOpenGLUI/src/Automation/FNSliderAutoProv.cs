/*
 * Exposes a slider as a Slider element with the RangeValue pattern. Minimum, Maximum and Value are
 * read straight from the slider's positions. SetValue instead treats its argument as a 0–100
 * percentage and maps it onto that range on the canvas thread. It then fires the slider's position
 * change so that listeners see the automated move.
 */
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{

	class FNSliderAutoProv : FNControlAutoProv, IRangeValueProvider
	{
		FNSlider slider;

		public FNSliderAutoProv(FNSlider control) : base(control, ControlType.Slider, true, false)
		{
			slider = control;
		}
		public override object GetPropertyValue(int propertyId)
		{
			// Reports the range-value pattern as available.
			if (propertyId == AutomationElementIdentifiers.IsRangeValuePatternAvailableProperty.Id) return true;
			return base.GetPropertyValue(propertyId);
		}
		public override object GetPatternProvider(int patternId)
		{
			if (patternId == RangeValuePatternIdentifiers.Pattern.Id)
                return this;

            return base.GetPatternProvider(patternId);
		}

		public bool IsReadOnly
		{
			get => false;
		}

		public double LargeChange
		{
			get => 1;
		}

		public double Maximum
		{
			get => slider.MaxPosition;
		}

		public double Minimum
		{
			get => slider.MinPosition;
		}

		public double SmallChange
		{
			get => 1;
		}

		/// <summary>
		/// The slider's current position.
		/// </summary>
		public double Value
		{
			get => slider.Position;
		}

		/// <summary>
		/// Standardized the incoming value from 
		/// a range of 0 to 100 to a range of Minimum to Maximum.
		/// </summary>
		public void SetValue(double value)
		{
			RunOnCanvas(() =>
			{
				double calculatedValue;
				// Values outside 0–100 are clamped first, so -5 acts as 0 and 250 acts as 100.
				double percent = Math.Min(Math.Max(0.0, value), 100.0);
				double min = slider.MinPosition;
				double max = slider.MaxPosition;
				if (min < max)
				{
					// With min 10, max 30 and value 25: 10 + 20 × 0.25 = 15.
					calculatedValue = min + ((max - min) * (percent * 0.01f));
				}
				else //Upside Down
				{
					// When min ≥ max, 0% maps to max and 100% maps to min. With min 30, max 10 and
					// value 25: 10 − (−20 × 0.25) = 15.
					calculatedValue = max - ((max - min) * (percent * 0.01f));
				}
				slider.Position = (float)calculatedValue;
				slider.FirePositionChanged();
			});
		}
	}
}
