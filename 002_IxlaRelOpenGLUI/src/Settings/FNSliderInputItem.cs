using System;
using System.Drawing;
using System.Linq;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
    /// <summary>
    /// Slider with step buttons input item.
    /// </summary>
    public class FNSliderInputItem : FNItem
    {
        /// <summary>
        /// Default minimum text width.
        /// </summary>
        public static int DefaultMinimumTextWidth = FNCanvas.Scale(50);
        public static int DefaultMinimumHeightWithLabels = FNCanvas.Scale(60);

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

        protected int leftPadding;
        protected int topPadding;
        protected FNLabel minLabel;
        protected FNLabel maxLabel;


        private FNSlider slider;
        private SliderTextInput sliderTextInput;

        /// <summary>
        /// Initializes a new instance of the FNSliderInputItem class.
        /// </summary>
        /// <param name="canvas">Canvas to add item to.</param>
        /// <param name="name">Name of item.</param>
        /// <param name="title">Title of item.</param>
        /// <param name="minimumTextWidth">Default minimum width of the slider input</param>
        /// <param name="showChanges">If true, the value label is updated continuously while the slider is being adjusted, otherwise it is updated only after the change ends.</param>
        /// <param name="minPosition">Minimum possible value of slider position.</param>
        /// <param name="maxPosition">Maximum possible value of slider position.</param>
        /// <param name="position">Starting position of the slider.</param>
        /// <param name="labelText">Label to add next to textbox.</param>
       public FNSliderInputItem(FNCanvas canvas, string name, string title, int minimumTextWidth = 0, bool showChanges = false, float minPosition = 0.0f, float maxPosition = 1.0f, float position = 0.0f, float increment = 1.0f, string labelText = "") : base(canvas, name, title)
        {
            MinimumTextWidth = minimumTextWidth > 0 ? minimumTextWidth : DefaultMinimumTextWidth;

            slider = new FNSlider(canvas, name, true/*horizontal*/, minPosition, maxPosition, position, increment);
            slider.FocusLine.Color = Color.Black;
            slider.PositionChanged += HandlePositionChanged;
            if (showChanges) slider.PositionChanging += HandlePositionChanged;
            MiddleControl = slider;

            sliderTextInput = new SliderTextInput(canvas,"textInput",null, FNCanvas.Scale(40), new EventHandler(HandleTextInputChanged), labelText,MinimumTextWidth);
            RightControl = sliderTextInput;
            InputTypes = FNInputType.Tab;
           
       }

        ///// <summary>
        ///// Does any processing that needs to be done before the contained controls are drawn.
        ///// </summary>
        public override void Refresh(bool force = false)
        {
            if (needsRefresh || force)
            {

                base.Refresh(force);
                if (minLabel != null)
                {
                    Slider.Y -= (minLabel.Font.Height + FNItem.DefaultSpacing) / 2;
                    minLabel.Location = new Point(Slider.X, Slider.Bottom + FNItem.DefaultSpacing);
                    maxLabel.Location = new Point(Slider.Right - maxLabel.Width, Slider.Bottom + FNItem.DefaultSpacing);
                }
            }
        }


        /// <summary>
        /// Sets or retrieves the position of the item's slider.
        /// </summary>
        public float Value
        {
            get { return Slider.Position; }
            set { Slider.Position = value; SetText(); }
        }

        public FNSlider Slider { get { return (FNSlider)MiddleControl; } }
        public FNTextInput TextInput { get { return sliderTextInput.TextInput; } }

        /// <summary>
        /// Sets the item's minimum and maximum value labels.
        /// </summary>
        /// <param name="minText">Minimum value label.</param>
        /// <param name="maxText">Maximum value label.</param>
        public void SetLabels(string minText, string maxText)
        {
            if (minLabel == null)
            {
                minLabel = FNUtils.CreateLabel(canvas, "minLabel", minText, false);
                minLabel.TextColor = DefaultTextColor;
                Add(minLabel);

                maxLabel = FNUtils.CreateLabel(canvas, "maxLabel", maxText, false);
                maxLabel.TextColor = DefaultTextColor;
                Add(maxLabel);

                MinimumHeight = Math.Max(DefaultMinimumHeightWithLabels, DefaultMinimumHeight);
                SetNeedsRefresh();
            }
            else
            {
                minLabel.Text = minText;
                maxLabel.Text = maxText;
            }
        }

        /// <summary>
        /// Sets the text in the text control.
        /// </summary>
        protected virtual void SetText()
        {
            TextInput.Text = PositionText();
            
        }

        private string PositionText()
        {
            return GetPositionString != null ? GetPositionString(Slider.Position) : Slider.Position.ToString("n2");
        }

        private void HandlePositionChanged(object sender, EventArgs e)
        {
            SetText();
            FireValueChanged();
        }

        private void HandleTextInputChanged(object sender, EventArgs e)
        {
            float val = 0;
            bool parsed = TextInput.Text != PositionText() && float.TryParse(TextInput.Text, out val);
            if (parsed)
            {
                if(val < slider.MinPosition)
                {
                    val = slider.MinPosition;
                }
                else if(val > slider.MaxPosition)
                {
                    val = slider.MaxPosition;
                }
                if (Slider.Position != val)
                {
                    Slider.Position = val;
                }
                
                SetText();
            }
            else
            {
                SetText();
            }
        }

        /// <summary>
        /// Sliderinput with a border around the textinput controll
        /// </summary>
        private class SliderTextInput : FNControl
        {
            public static int DefaultBorderWidth = 1;

            protected int leftPadding;
            protected int topPadding;


            private FNBorder border;
            private FNControl borderControl;
            private FNTextInput textInput;
            private FNLabel textLabel;
            private int minimumWidth;

            public SliderTextInput(FNCanvas canvas, string name, string text, int textInputWidth, EventHandler focusChanged, string labelText = "",int minimumWidth = 0) : base(canvas, name)
            {
                this.minimumWidth = minimumWidth;

                // create text input control
                textInput = new FNTextInput(canvas, "borderTextInput", text);
                textInput.VerticalScrollBarVisibility = FNScrollBarVisibility.Never;
                textInput.loseFocusOnEnter = true;
                textInput.Wrap = FNWrapType.None;
                textInput.Width = textInputWidth;
                textInput.TextColor = Color.Black;
                textInput.FocusChanged += focusChanged;
                Add(textInput);

                // create label control with boarder text
                textLabel = FNUtils.CreateLabel(canvas, "textLabel", labelText, FNTextAutoSize.WidthHeight,false,false,false);
                textLabel.TextColor = Color.Black;
                Add(textLabel);

                // add control ahead of text input control to draw border
                borderControl = new FNControl(canvas, "borderControl");
                borderControl.PassThrough = true;
                Add(borderControl);

                // create border
                border = new FNBorder(borderControl, DefaultBorderWidth, Color.FromArgb(147, 150, 153));
                border.SetWidth(2 * DefaultBorderWidth, 2 * DefaultBorderWidth, DefaultBorderWidth, DefaultBorderWidth);
                borderControl.Width = LeftPadding + border.LeftWidth + border.RightWidth + textInput.Width;
                borderControl.Height = TopPadding + border.TopWidth + border.BottomWidth + textInput.Height;

                CanFocus = true;
                Frame = new Rectangle(Point.Empty, new Size(textInput.Width, textInput.Height));

                LeftPadding = border.LeftWidth;
                TopPadding = border.TopWidth;
            }

            #region Get/Set

            public override bool HasFocus
            {
                get
                {
                    if (textInput.HasFocus) return true;
                    return base.HasFocus;
                }
                set
                {
                    if (value)
                    {
                        textInput.HasFocus = true;
                        if (!textInput.HasFocus) base.HasFocus = true;
                    }
                    else
                    {
                        if (textInput.HasFocus)
                            textInput.HasFocus = false;
                        else
                            base.HasFocus = false;
                    }
                }
            }
            #endregion Get/Set
            #region Touch input

            public override void HandleTouchInput(FNTouchInput input)
            {
                textInput.HandleTouchInput(input);
            }

            #endregion Touch input
            #region Refresh

            /// <summary>
            /// Does any processing that needs to be done before the contained controls are drawn.
            /// </summary>
            public override void Refresh(bool force = false)
            {
                if (needsRefresh || force)
                {
                    base.Refresh(force);

                    Width = borderControl.Width;
                    if (!String.IsNullOrEmpty(textLabel.Text))
                    {
                        textLabel.Refresh(force);
                        Width += (FNItem.DefaultPadding / 4 + textLabel.Width);

                    }
                    Width = minimumWidth > Width ? minimumWidth : Width;
                    Height = borderControl.Height;

                    Int32 x = LeftPadding + border.LeftWidth;
                    Int32 y = TopPadding + border.TopWidth;
                    textInput.Location = new Point(x, y);

                    x = borderControl.Right + FNItem.DefaultPadding / 4;
                    textLabel.Location = new Point(x, y + ((textInput.Height - textLabel.Height) / 2));
                }
            }

            #endregion Refresh
            #region Setting text features

            public int LeftPadding
            {
                get { return leftPadding; }
                set { leftPadding = value; SetNeedsRefresh(); }
            }

            public int TopPadding
            {
                get { return topPadding; }
                set { topPadding = value; SetNeedsRefresh(); }
            }

            /// <summary>
            /// Sets the text padding along the left and top edges.
            /// </summary>
            /// <param name="padding">Size of padding.</param>
            public void SetPadding(int padding)
            {
                leftPadding = padding;
                topPadding = padding;
                SetNeedsRefresh();
            }

            /// <summary>
            /// Sets the text padding along the left and top edges.
            /// </summary>
            /// <param name="leftPadding">Horizontal padding.</param>
            /// <param name="topPadding">Vertical padding.</param>
            public void SetPadding(int leftPadding, int topPadding)
            {
                this.leftPadding = leftPadding;
                this.topPadding = topPadding;
                SetNeedsRefresh();
            }

            #endregion Setting text features
            #region Get/Set

            public FNTextInput TextInput { get { return textInput; } }

            public FNLabel TextLabel { get { return textLabel; } }

            #endregion Get/Set
            #region Drawing

            public override void DrawOver(FNDrawState drawState)
            {
                // Draw text input and then border on top of that
                base.DrawOver(drawState);
                border.Draw(canvas.ModelViewMatrix);
            }

            #endregion Drawing
        }

    }
}
