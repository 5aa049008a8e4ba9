/*
 * Exposes a date control as a Calendar element with the Value pattern, reading and writing the
 * date as MM/dd/yyyy text. SetValue runs on the canvas thread and ignores text that lacks the
 * two-two-four digit shape. It writes to the control and raises its automated change only when the
 * calendar day differs.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Automation
{

	class FNDateAutoProv : FNControlAutoProv, IValueProvider
	{
		// Class data

		FNDate date;
		
		DateTime currDate = DateTime.Now;

		// Constructors

		public FNDateAutoProv(FNDate control) : base(control, ControlType.Calendar, true, true)
		{
			date = control;
		}

		// Overrides

		public override object GetPatternProvider(int patternId)
		{
			if (patternId == ValuePatternIdentifiers.Pattern.Id) return this;
			return base.GetPatternProvider(patternId);
		}

		// IValueProvider implementations


		public bool IsReadOnly
		{
			get => false;
		}

		public string Value
		{
			// The escaped slash gives a literal '/' whatever the current culture's date separator
			// is.
			get => date.Date.ToString(@"MM\/dd\/yyyy");
		}

		public void SetValue(string value)
		{
			RunOnCanvas(() =>
			{
				Regex monthDayYear = new Regex(@"\d{2}/\d{2}/\d{4}");
				// IsMatch is not anchored, so the shape may appear anywhere in the text, while the
				// fallback substrings read fixed positions from the start.
				if (monthDayYear.IsMatch(value))
				{
					DateTime dateTime;
					try
					{
						dateTime = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
					}
					catch (FormatException)
					{
						// Used when the invariant parse fails. The month is clamped to 1–12 and
						// the day to that month's length, so "02/30/2023" becomes 2023/2/28.
						int year = int.Parse(value.Substring(6));
						int month = int.Parse(value.Substring(0, 2));
						int day = int.Parse(value.Substring(3, 2));
						month = Math.Max(month, 1);
						month = Math.Min(month, 12);
						int DaysInMonth = DateTime.DaysInMonth(year, month);
						day = Math.Max(day, 1);
						day = Math.Min(day, DaysInMonth);
						dateTime = Convert.ToDateTime(year.ToString() + "/" + month.ToString() + "/" + day.ToString());
					}
					// Comparing .Date ignores the time of day, so setting the same day again fires
					// nothing.
					if (date.Date.Date != dateTime.Date)
					{
						date.Date = dateTime;
						date.AutomatedDateChange();
						currDate = dateTime;
					}
				}
			});

		}
	}
}
