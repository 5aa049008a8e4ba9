using System;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
    /// <summary>
    /// Settings item that contains a switch control.
    /// </summary>
    public class FNSwitchItem : FNItem
    {
        protected FNSwitch swich;

        /// <summary>
        /// Initializes a new instance of the FNSwitchItem class.
        /// </summary>
        /// <param name="canvas">Canvas to add item to.</param>
        /// <param name="name">Name of item.</param>
        /// <param name="title">Title of item.</param>
        /// <param name="onText">Prefix text for the On text of the switch.</param>
        /// <param name="offText">Prefix text for the Off text of the switch.</param>
        /// <param name="fixedWidth">Fixed width for the On and Off text in the switch.</param>
        public FNSwitchItem(FNCanvas canvas, string name, string title, string onText, string offText, int fixedWidth = 0) : base(canvas, name, title)
        {
            swich = new FNSwitch(canvas, Name + "Swich", onText, offText, fixedWidth);
            swich.ValueChanged += HandleValueChanged;
            RightControl = swich;
        }
        public FNSwitchItem(FNCanvas canvas, string name, string title, string onText, string offText) : this(canvas, name, title, onText, offText, 0) { }

        /// <summary>
        /// Initializes a new instance of the FNSwitchItem class.
        /// </summary>
        /// <param name="canvas">Canvas to add item to.</param>
        /// <param name="name">Name of item.</param>
        /// <param name="title">Title of item.</param>
        /// <param name="fixedWidth">Fixed width for the On and Off text in the switch.</param>
        public FNSwitchItem(FNCanvas canvas, string name, string title, int fixedWidth = 0) : base(canvas, name, title)
        {
            swich = new FNSwitch(canvas, Name + "swich", fixedWidth);
            swich.ValueChanged += HandleValueChanged;
            RightControl = swich;
        }
        public FNSwitchItem(FNCanvas canvas, string name, string title) : this(canvas, name, title, 0) { }

        #region Get/Set

        /// <summary>
        /// Switch value.
        /// </summary>
        public virtual bool Value
        {
            get { return swich.On; }
            set
            {
                if (value != swich.On)
                {
                    swich.On = value;
                    FireValueChanged();
                }
            }
        }

        /// <summary>
        /// Switch value.
        /// </summary>
        public virtual bool On
        {
            get { return Value; }
            set { Value = value; }
        }

        #endregion Get/Set

        private void HandleValueChanged(object sender, EventArgs e)
        {
            FireValueChanged();
        }
    }
}
