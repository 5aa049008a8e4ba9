using System;
using System.Linq;
using System.Drawing;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
    /// <summary>
    /// Slider item
    /// </summary>
    public class FNSliderItem : FNItem
    {
        /// <summary>
        /// Default minimum text width.
        /// </summary>
        public static int DefaultMinimumTextWidth = FNCanvas.Scale(50);
        public static int DefaultMinimumHeightWithLabels = FNCanvas.Scale(80);

        /// <summary>
        /// Delegate that takes a position value and returns an appropriate string.
        /// </summary>
        /// <param name="position">Position value to convert to a string.</param>
        /// <returns>String that represents the position value.</returns>
        public delegate string GetPositionStringDelegate(float position);

        /// <summary>
        /// Event to provide a custom string to set the slider's text to.
        /// </summary>
        public GetPositionStringDelegate GetPositionString;

        protected FNLabel minLabel;
        protected FNLabel maxLabel;

        /// <summary>
        /// Initializes a new instance of the FNSliderItem class.
        /// </summary>
        /// <param name="canvas">Canvas to add item to.</param>
        /// <param name="name">Name of item.</param>
        /// <param name="title">Title of item.</param>
        /// <param name="minimumTextWidth"></param>
        /// <param name="showChanges">If true, the value label is updated continuously while the slider is being adjusted, otherwise it is updated only after the change ends.</param>
        /// <param name="minPosition">Minimum possible value of slider position.</param>
        /// <param name="maxPosition">Maximum possible value of slider position.</param>
        public FNSliderItem(FNCanvas canvas, string name, string title, int minimumTextWidth = 0, bool showChanges = false, float minPosition = 0.0f, float maxPosition = 1.0f) : base(canvas, name, title)
        {
            name = String.IsNullOrEmpty(name) ? "slider" : name + "Slider";
            FNSlider slider = new FNSlider(canvas, name, true/*horizontal*/, minPosition, maxPosition, 0, 1);
            slider.PositionChanged += HandlePositionChanged;
            if (showChanges) slider.PositionChanging += HandlePositionChanged;
            MiddleControl = slider;

            MinimumTextWidth = minimumTextWidth > 0 ? minimumTextWidth : DefaultMinimumTextWidth;
            HandlePositionChanged(this, EventArgs.Empty);

            slider.FocusLine.Color = Color.Black;
        }

        public FNSliderItem(FNCanvas canvas, string name, string title, int minimumTextWidth, float minPosition, float maxPosition) : this(canvas, name, title, minimumTextWidth, true, minPosition, maxPosition) { }
        public FNSliderItem(FNCanvas canvas, string name, string title, int minimumTextWidth) : this(canvas, name, title, minimumTextWidth, true, 0.0f, 1.0f) { }

        /// <summary>
        /// Does any processing that needs to be done before the contained controls are drawn.
        /// </summary>
        public override void Refresh(bool force = false)
        {
            if (needsRefresh || force)
            {
                base.Refresh(force);
                if (minLabel != null)
                {
                    Slider.Y -= (minLabel.Font.Height + FNItem.DefaultSpacing) / 2;
                    Int32 y = Slider.Bottom + (FNItem.DefaultSpacing + Math.Max(minLabel.Height, maxLabel.Height)) / 2;
                    minLabel.Center = new Point(Slider.X + minLabel.Width / 2, y);
                    maxLabel.Center = new Point(Slider.Right - maxLabel.Width / 2, y);
                }
            }
        }

        #region Get/Set

        /// <summary>
        /// Sets or retrieves the position of the item's slider.
        /// </summary>
        public float Value
        {
            get { return Slider.Position; }
            set { Slider.Position = value; SetText(); }
        }

        public FNSlider Slider { get { return (FNSlider)MiddleControl; } }

        #endregion Get/Set

        /// <summary>
        /// Sets the item's minimum and maximum value labels.
        /// </summary>
        /// <param name="minText">Minimum value label.</param>
        /// <param name="maxText">Maximum value label.</param>
        public void SetLabels(string minText, string maxText)
        {
            if (minLabel == null)
            {
                // add minimum and maximum value labels
                minLabel = FNUtils.CreateLabel(canvas, "minLabel", minText, false);
                minLabel.TextColor = DefaultTextColor;
                minLabel.Alignment = FNTextAlignment.Center;
                Add(minLabel);

                maxLabel = FNUtils.CreateLabel(canvas, "maxLabel", maxText, false);
                maxLabel.TextColor = DefaultTextColor;
                maxLabel.Alignment = FNTextAlignment.Center;
                Add(maxLabel);

                // set minimum height to accomodate slider and labels
                MinimumHeight = Math.Max(DefaultMinimumHeightWithLabels, DefaultMinimumHeight);
                SetNeedsRefresh();
            }
            else
            {
                // change the minimum and maximum value labels
                minLabel.Text = minText;
                maxLabel.Text = maxText;
            }
        }

        /// <summary>
        /// Sets the text in the text control.
        /// </summary>
        protected virtual void SetText()
        {
            Text = GetPositionString != null ? GetPositionString(Slider.Position) : Slider.Position.ToString("n2");
        }

        private void HandlePositionChanged(object sender, EventArgs e)
        {
            SetText();
            FireValueChanged();
        }
    }
}
