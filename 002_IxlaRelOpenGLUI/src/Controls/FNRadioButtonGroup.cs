/*
 * Keeps one of a set of buttons selected and exposes the choice as the selected button's Tag. Taps
 * and selected-state changes both run through one handler. A shared changing flag stops the
 * selection updates made by that handler and by the setters from re-entering it.
 */
namespace IxlaRel.OpenGL.UI.Controls
{
    using System;

    /// <summary>
    /// This class is a helper class for making a group of FNButtons act as a set of enumerated items,
    /// where the Value is determined by the tag property of the selected button.
    /// </summary>
    public class FNRadioButtonGroup
    {
        /// <summary>
        /// Initialize the radio button group with a set of buttons.
        /// </summary>
        /// <param name="buttons">The buttons in the group.</param>
        public FNRadioButtonGroup(FNButton[] buttons)
        {
            // The array is kept as given, not copied. It must hold at least one button, because
            // the first one is selected here as the initial choice.
            Buttons = buttons;
            foreach (FNButton button in Buttons)
            {
                button.Tapped += new EventHandler(HandledButtonTapped);
                button.SelectedStateChanged += new EventHandler(HandledButtonTapped);
            }
            Buttons[0].Selected = true;
        }

        /// <summary>
        /// Handle a button being tapped.
        /// </summary>
        private void HandledButtonTapped(object sender, EventArgs e)
        {
            // Selecting the tapped button and clearing the previous one raise SelectedStateChanged
            // again; the flag makes those nested calls return at once.
            if (!changing)
            {
                FNButton selectedButton = sender as FNButton;
                FNButton currSelectedButton = SelectedButton;
                // Tapping the already selected button changes nothing and fires no event.
                if (selectedButton != currSelectedButton)
                {
                    changing = true;
                    if (currSelectedButton != null)
                        currSelectedButton.Selected = false;
                    selectedButton.Selected = true;
                    // SelectionChanged is raised only from here; the Value and SelectedButton
                    // setters change the selection without firing it.
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
                    changing = false;
                }
            }
        }

        /// <summary>
        /// The buttons in the radio button group.
        /// </summary>
        public FNButton[] Buttons { get; private set; }

        /// <summary>
        /// Gets or sets the selected button.
        /// </summary>
        public int Value
        {
            // Returns -1 when no button is selected.
            get { FNButton btn = SelectedButton; return btn == null ? -1 : btn.Tag; }
            set
            {
                if (value != Value)
                {
                    changing = true;
                    foreach (FNButton button in Buttons)
                    {
                        // Every button whose Tag equals value becomes selected, so duplicate tags
                        // select several buttons at once. A value that matches no tag deselects
                        // all buttons, after which Value reads -1.
                        button.Selected = (button.Tag == value);
                    }
                    changing = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets the currently selected button.
        /// </summary>
        public FNButton SelectedButton
        {
            get
            {
                // Returns the first selected button in array order.
                foreach (FNButton button in Buttons)
                {
                    if (button.Selected)
                        return button;
                }
                return null;
            }
            set
            {
                FNButton currSelectedButton = SelectedButton;
                if (value != currSelectedButton)
                {
                    changing = true;
                    if (currSelectedButton != null)
                        currSelectedButton.Selected = false;
                    value.Selected = true;
                    changing = false;
                }
            }
        }

        /// <summary>
        /// Flag indicating that property setters are invoked on this class.
        /// </summary>
        private bool changing;

        /// <summary>
        /// Event fired when the selection changes.
        /// </summary>
        public event EventHandler SelectionChanged;
    }
}
