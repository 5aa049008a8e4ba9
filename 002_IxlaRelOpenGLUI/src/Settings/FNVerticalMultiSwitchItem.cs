using System;
using System.Linq;
using IxlaRel.OpenGL.UI.Controls;

namespace IxlaRel.OpenGL.UI.Settings
{
    /// <summary>
    /// Settings item that contains a vertical multi switch control.
    /// </summary>
    public class FNVerticalMultiSwitchItem : FNItem
    {
        protected FNVerticalMultiSwitch swich;

        /// <summary>
        /// Initializes a new instance of the FNVerticalMultiSwitchItem class.
        /// </summary>
        /// <param name="canvas">Canvas to add item to.</param>
        /// <param name="name">Name of item.</param>
        /// <param name="title">Title of item.</param>
        /// <param name="titles">Titles for each button in the multi switch.</param>
        /// <param name="maxWidth">Maximum width of the control, or 0 to use the default maximum width.</param>
        public FNVerticalMultiSwitchItem(FNCanvas canvas, string name, string title, string[] titles, int maxWidth = 0) : base(canvas, name, title)
        {
            swich = new FNVerticalMultiSwitch(canvas, name + "Vmulti", titles, maxWidth, 0);
            swich.IndexChanged += HandleIndexChanged;
            RightControl = swich;
        }
        public FNVerticalMultiSwitchItem(FNCanvas canvas, string name, string title, string[] titles) : this(canvas, name, title, titles, 0) { }

        #region Get/Set

        /// <summary>
        /// Index of the currently active button.
        /// </summary>
        public virtual int Value
        {
            get { return swich.Index; }
            set
            {
                if (value != swich.Index)
                {
                    swich.Index = value;
                }
            }
        }

        /// <summary>
        /// Titles for each button in the switch.
        /// </summary>
        public virtual string[] Titles
        {
            get { return swich.Titles; }
            set { swich.Titles = value; SetNeedsRefresh(); }
        }

        /// <summary>
        /// Index of the currently active button.
        /// </summary>
        public virtual int Index
        {
            get { return Value; }
            set { Value = value; }
        }

        #endregion Get/Set

        private void HandleIndexChanged(object sender, EventArgs e)
        {
            FireValueChanged();
        }
    }
}
