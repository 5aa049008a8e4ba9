/*
 * Shows a month as a calendar grid and lets the user pick a day, step by month or year, or close
 * the picker. The constructor lays out fixed cells: the year-month title with the four navigation
 * buttons over its ends, a weekday header row, then 42 day buttons covering six weeks.
 * DisplayMonth rewrites the day buttons for the month held in currYear and currMonth, which the
 * navigation handlers change. The date field holds the chosen day and decides which button shows
 * as selected. Choosing a day stores it, fires DateSelected and hides the control through the
 * canvas's modal mechanism; Escape also hides it.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
    using IxlaRel.OpenGL.Res;
    using IxlaRel.OpenGL.UI.Automation;
    using System;
    using System.Drawing;
    using System.Globalization;

    /// <summary>
    /// Defines a control used to enter a date.
    /// </summary>
    public class FNDate : FNControl
    {
        /// <summary>
        /// Setup the default date appearance.
        /// </summary>
        public static int DefaultColumnWidth = FNCanvas.Scale(50);
        public static int DefaultRowHeight = FNCanvas.Scale(30);
        public static Color DefaultTitleTextColor = Color.White;
        public static Color DefaultTitleBackgroundColor = Color.FromArgb(80, 139, 233);
        public static Color DefaultTextColor = Color.Black;
        public static Color DefaultDisabledTextColor = Color.LightGray;
        public static Color DefaultBackgroundColor = Color.White;
        public static Color DefaultSelectedDayBackgroundColor = Color.FromArgb(80, 139, 233);

        /// <summary>
        /// Initialize the date control.
        /// </summary>
        /// <param name="canvas">The canvas where the date control is displayed.</param>
        /// <param name="name">The name of the date control.</param>
        public FNDate(FNCanvas canvas, string name) : base(canvas, name, new Rectangle(0, 0, DefaultColumnWidth * 7, DefaultRowHeight * 8))
        {
            // The control is seven columns wide and eight rows tall. The title and navigation
            // share the first row, the weekday names take the second, and six rows of day buttons
            // follow.
            BackgroundColor = DefaultBackgroundColor;
            InputTypes = FNInputType.Key | FNInputType.Tab;

            // add the year and month label at the top
            yearMonthLabel = FNUtils.CreateLabel(canvas, "yearMonthLabel", FNButton.DefaultFontSize, FNTextAutoSize.None, true);
            yearMonthLabel.Alignment = FNTextAlignment.MiddleCenter;
            yearMonthLabel.BackgroundColor = DefaultTitleBackgroundColor;
            yearMonthLabel.TextColor = DefaultTitleTextColor;
            // The title label spans the full width of the first row. The navigation buttons
            // created next are placed on that same row at y = 0, over its ends.
            yearMonthLabel.Size = new Size(Width, DefaultRowHeight);
            Add(yearMonthLabel);

            // add direction buttons in the second row
            prevYearButton = CreateButton("prevYearButton", 0, 0, HandlePreviousYearButtonTapped);
            prevYearButton.SetIcons(FNRes.Icon.LeftLeft, FNRes.Icon.LeftLeftDisabled);
            // If FNCanvas.Scale(50) returns 50, the control is 350 wide and the buttons sit at x =
            // 0, 50, 250 and 300. The outer pair steps by year and the inner pair by month.
            prevMonthButton = CreateButton("prevMonthButton", prevYearButton.Right, 0, HandlePreviousMonthButtonTapped);
            prevMonthButton.SetIcons(FNRes.Icon.Left, FNRes.Icon.LeftDisabled);
            nextMonthButton = CreateButton("nextMonthButton", Width - DefaultColumnWidth - prevYearButton.Width, 0, HandleNextMonthButtonTapped);
            nextMonthButton.SetIcons(FNRes.Icon.Right, FNRes.Icon.RightDisabled);
            nextYearButton = CreateButton("nextYearButton", Width - DefaultColumnWidth, 0, HandleNextYearButtonTapped);
            nextYearButton.SetIcons(FNRes.Icon.RightRight, FNRes.Icon.RightRightDisabled);

            // add row header labels in the third row
            dayOfTheWeekLabels[0] = CreateLabel("sunLabel", FNRes.Str.Sun);
            dayOfTheWeekLabels[1] = CreateLabel("monLabel", FNRes.Str.Mon);
            dayOfTheWeekLabels[2] = CreateLabel("tueLabel", FNRes.Str.Tue);
            dayOfTheWeekLabels[3] = CreateLabel("wedLabel", FNRes.Str.Wed);
            dayOfTheWeekLabels[4] = CreateLabel("thuLabel", FNRes.Str.Thu);
            dayOfTheWeekLabels[5] = CreateLabel("friLabel", FNRes.Str.Fri);
            dayOfTheWeekLabels[6] = CreateLabel("satLabel", FNRes.Str.Sat);
            // The weekday labels fill the second row from left to right starting with Sunday, the
            // order that matches the DayOfWeek numbering used later to place the first of the
            // month.
            int x = 0;
            int y = DefaultRowHeight;
            for (int i = 0; i < 7; i++)
            {
                dayOfTheWeekLabels[i].Frame = new Rectangle(x, y, DefaultColumnWidth, DefaultRowHeight);
                x += DefaultColumnWidth;
            }

            // add day buttons, overlapping row header labels starting in the third row
            y += DefaultRowHeight;
            // A button's index is row * 7 + col, so index 0 is the Sunday of the first week and
            // index 41 the Saturday of the sixth. Six weeks always suffice: the first day falls at
            // most at index 6, and a month of at most 31 days therefore ends by index 36.
            for (int row = 0; row < 6; row++)
            {
                x = 0;
                for (int col = 0; col < 7; col++)
                {
                    dayButtons[row * 7 + col] = CreateButton("dayButton" + (row * 7).ToString() + col.ToString(), x, y, HandleDayTapped);
                    x += DefaultColumnWidth;
                }
                y += DefaultRowHeight;
            }

            #region AutomationProvider

            // When automation is on, whatever automation objects the base control created are
            // replaced with the date-specific provider.
            CleanupAutomationObjects();
            if (Canvas.AutomationEnabled)
            {
                automationProvider = new FNDateAutoProv(this);
            }

            #endregion

            // set the date to today's date
            Date = DateTime.Now;
        }

        /// <summary>
        /// Handle a keyboard input event.
        /// </summary>
        /// <param name="input">The keyboard input.</param>
        public override void HandleKeyInput(FNKeyInput input)
        {
            // Only a bare Escape closes the picker, leaving the date unchanged. Every other key,
            // including Escape with modifiers, goes to the base control.
            if (input.Key == FNKeyCode.Escape && input.Modifiers == FNKeyModifiers.None)
            {
                input.Handled = true;
                canvas.HideModal(this);
            }
            else
            {
                base.HandleKeyInput(input);
            }
        }

        #region Date property

        /// <summary>
        /// Gets or sets the date in the control.
        /// </summary>
        public DateTime Date
        {
            get => date;
            set
            {
                // The comparison includes the time of day. Setting the same moment again skips the
                // redisplay, while the same day at another time redraws the grid.
                if (value == date)
                {
                    return;
                }
                // The field is assigned before DisplayMonth because the selected-day highlight is
                // computed from date; the grid then jumps to the new date's month.
                date = value;
                DisplayMonth(date.Year, date.Month);
            }
        }
        #endregion

        #region Private data members

        /// <summary>
        /// The currently selected date.
        /// </summary>
        protected DateTime date;

        /// <summary>
        /// The year currently displayed.
        /// </summary>
        protected int currYear;

        /// <summary>
        /// The month currently displayed (1-12).
        /// </summary>
        protected int currMonth;

        /// <summary>
        /// The label displayed at the top of the control indicating the month and year currently displayed.
        /// </summary>
        protected FNLabel yearMonthLabel;

        /// <summary>
        /// The label displayed for the days of the week (Sun, Mon, ..).
        /// </summary>
        protected FNLabel[] dayOfTheWeekLabels = new FNLabel[7];

        /// <summary>
        /// The buttons for previous/next year and month.
        /// </summary>
        protected FNButton prevYearButton, nextYearButton, prevMonthButton, nextMonthButton;

        /// <summary>
        /// The buttons for the days of the month.
        /// </summary>
        protected FNButton[] dayButtons = new FNButton[6 * 7];

        #endregion

        #region Create controls on the CPU thread

        /// <summary>
        /// Create an FNLabel for a day of the week or month/year.
        /// </summary>
        /// <param name="name">The name of the control.</param>
        /// <param name="text">The text in the control.</param>
        private FNLabel CreateLabel(string name, string text)
        {
            FNLabel label = FNUtils.CreateLabel(canvas, name, text, FNButton.DefaultFontSize, FNTextAutoSize.None, true);
            label.Size = new Size(DefaultColumnWidth, DefaultRowHeight);
            label.TextColor = DefaultTextColor;
            label.Alignment = FNTextAlignment.MiddleCenter;
            Add(label);
            return label;
        }

        /// <summary>
        /// Create an FNButton for a day of the month or direction.
        /// </summary>
        /// <param name="name">The name of the control.</param>
        /// <param name="x">The X coordinate of the control.</param>
        /// <param name="y">The Y coordinate of the control.</param>
        /// <param name="handleButtonTapped">The event handler for when the button is pressed.</param>
        private FNButton CreateButton(string name, int x, int y, EventHandler handleButtonTapped = null)
        {
            FNButton button = new FNButton(canvas, name, new Rectangle(x, y, DefaultColumnWidth, DefaultRowHeight), Color.Transparent);
            button.TextColor = DefaultTextColor;
            button.DisabledTextColor = DefaultDisabledTextColor;
            button.PressedColor = DefaultSelectedDayBackgroundColor;
            if (handleButtonTapped != null)
            {
                button.Tapped += handleButtonTapped;
            }
            Add(button);
            return button;
        }

        #endregion

        #region Supporting methods

        /// <summary>
        /// Display a particular month.
        /// </summary>
        /// <param name="year">The year to display.</param>
        /// <param name="month">The month to display.</param>
        private void DisplayMonth(int year, int month)
        {
            // setup the navigation buttons
            prevYearButton.Enabled = year > 1;
            // Navigation is disabled at the edges of DateTime's supported years, 1 to 9999. The
            // month buttons are disabled only at January of year 1 or December of 9999, and the
            // year buttons for the whole first or last year.
            prevMonthButton.Enabled = year > 1 || month > 1;
            nextYearButton.Enabled = year < 9999;
            nextMonthButton.Enabled = year < 9999 || month < 12;

            // setup the year/month label
            DateTime firstDay = new DateTime(year, month, 1);
            // The invariant culture keeps the month name and year format the same regardless of
            // the machine's regional settings.
            yearMonthLabel.Text = firstDay.ToString("MMMM, yyyy", CultureInfo.InvariantCulture);

            // setup the day buttons
            int dow = (int)firstDay.DayOfWeek;
            int daysInMonth = DateTime.DaysInMonth(year, month);

            // setup the days in the middle
            int iDay = dow;
            // The month's days start at the button whose index equals the first day's DayOfWeek,
            // with Sunday as 0. Example: a 30-day month starting on Wednesday puts days 1 to 30 on
            // buttons 3 to 32.
            int dayOfMonth = 1;
            for (int i = 0; i < daysInMonth; i++)
            {
                dayButtons[iDay].Title = dayOfMonth.ToString();
                // Only in-month buttons get their day number in Tag, which HandleDayTapped turns
                // back into a date. The greyed buttons keep whatever Tag they had before.
                dayButtons[iDay].Tag = dayOfMonth;
                dayButtons[iDay].Enabled = true;
                // A day is highlighted only when the displayed month is the month of the chosen
                // date, so navigating to another month shows no selection.
                dayButtons[iDay].Selected = year == date.Year && month == date.Month && dayOfMonth == date.Day;
                iDay++;
                dayOfMonth++;
            }

            // prepare for the months before the current month
            int lastDay = month > 1 ? DateTime.DaysInMonth(year, month - 1) : 31;

            // setup the days before the current month
            for (int i = dow - 1; i >= 0; i--)
            {
                // Leading cells count backwards from the previous month's last day, and January
                // uses 31, December's length, without looking at the previous year. Continuing the
                // example with a 31-day previous month, buttons 2, 1 and 0 show 31, 30 and 29 and
                // are disabled.
                dayButtons[i].Title = lastDay.ToString();
                dayButtons[i].Enabled = false;
                dayButtons[i].Selected = false;
                lastDay--;
            }

            // setup the days after the current month
            dayOfMonth = 1;
            // Trailing cells after the last day restart at 1 and continue to the end of the grid;
            // in the example, buttons 33 to 41 show 1 to 9.
            for (int i = dow + daysInMonth; i < dayButtons.Length; i++)
            {
                dayButtons[i].Title = dayOfMonth.ToString();
                dayButtons[i].Enabled = false;
                dayButtons[i].Selected = false;
                dayOfMonth++;
            }

            // The displayed month is recorded last. The navigation handlers step from these values
            // rather than from date, so browsing does not alter the chosen day.
            currYear = year;
            currMonth = month;
        }

        /// <summary>
        /// Event handler for when the previous year button has been tapped.
        /// </summary>
        /// <param name="sender">The previous year button.</param>
        /// <param name="e">Null event arguments.</param>
        private void HandlePreviousYearButtonTapped(object sender, EventArgs e)
        {
            // Only the year changes; the displayed month is kept.
            DisplayMonth(currYear - 1, currMonth);
        }

        /// <summary>
        /// Event handler for when the next year button has been tapped.
        /// </summary>
        /// <param name="sender">The next year button.</param>
        /// <param name="e">Null event arguments.</param>
        private void HandleNextYearButtonTapped(object sender, EventArgs e)
        {
            DisplayMonth(currYear + 1, currMonth);
        }

        /// <summary>
        /// Event handler for when the previous month button has been tapped.
        /// </summary>
        /// <param name="sender">The previous month button.</param>
        /// <param name="e">Null event arguments.</param>
        private void HandlePreviousMonthButtonTapped(object sender, EventArgs e)
        {
            int year = currYear;
            int month = currMonth - 1;
            // Stepping back from January wraps to December of the previous year.
            if (month == 0)
            {
                year--;
                month = 12;
            }
            DisplayMonth(year, month);
        }

        /// <summary>
        /// Event handler for when the next month button has been tapped.
        /// </summary>
        /// <param name="sender">The next month button.</param>
        /// <param name="e">Null event arguments.</param>
        private void HandleNextMonthButtonTapped(object sender, EventArgs e)
        {
            int year = currYear;
            int month = currMonth + 1;
            // Stepping past December wraps to January of the next year.
            if (month == 13)
            {
                year++;
                month = 1;
            }
            DisplayMonth(year, month);
        }

        /// <summary>
        /// Event handler for when a day button has been tapped.
        /// </summary>
        /// <param name="sender">The day-of-the-month button that was pressed.</param>
        /// <param name="e">Empty event arguments</param>
        private void HandleDayTapped(object sender, EventArgs e)
        {
            // The chosen day comes from the tapped button's Tag within the displayed month, giving
            // a date at midnight. The field is set directly, bypassing the Date setter. The grid
            // is redrawn after DateSelected so that the highlight moves to the new day.
            date = new DateTime(currYear, currMonth, ((FNButton)sender).Tag);
            DateSelected?.Invoke(this, EventArgs.Empty);
            DisplayMonth(date.Year, date.Month);
            canvas.HideModal(this);
        }
        #endregion

        #region Automation methods

        /// <summary>
        /// Simulate the user selecting a new date.
        /// </summary>
        internal void AutomatedDateChange()
        {
            // Fires DateSelected for the current date and closes the picker, but only when a
            // handler is attached; with none, the picker stays shown.
            if (DateSelected != null)
            {
                DateSelected.Invoke(this, EventArgs.Empty);
                canvas.HideModal(this);
            }
        }

        #endregion

        #region DateSelected callbacks

        /// <summary>
        /// Event fired when a new date is selected.
        /// </summary>
        public event EventHandler DateSelected;

        #endregion
    }
}
