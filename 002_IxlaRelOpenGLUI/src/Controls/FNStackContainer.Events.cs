namespace IxlaRel.OpenGL.UI.Controls
{
    #region FNBackButtonTappedEventArgs

    /// <summary>
    /// Back button tapped event argument structure.
    /// </summary>
    public class FNBackButtonTappedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Cancel the back button tapped event to prevent the control from getting popped.
        /// </summary>
        public bool Cancel;
    }

    #endregion

    #region FNStackEventArgs

    /// <summary>
    /// Push and pop event argument structure.
    /// </summary>
    public class FNStackEventArgs : System.EventArgs
    {
        /// <summary>
        /// Control being popped or pushed from.
        /// </summary>
        public FNControl FromControl;

        /// <summary>
        /// Control being popped or pushed to.
        /// </summary>
        public FNControl ToControl;

        /// <summary>
        /// Creates push and pop event arguments.
        /// </summary>
        /// <param name="fromControl">Control being popped or pushed from.</param>
        /// <param name="toControl">Control being popped or pushed to.</param>
        public FNStackEventArgs(FNControl fromControl, FNControl toControl)
        {
            FromControl = fromControl;
            ToControl = toControl;
        }
    }

    #endregion

    #region FNStackCancelEventArgs

    /// <summary>
    /// Push and pop cancelable event argument structure.
    /// </summary>
    public class FNStackCancelEventArgs : FNStackEventArgs
    {
        /// <summary>
        /// Cancel the push or pop.
        /// </summary>
        public bool Cancel;

        /// <summary>
        /// Creates push and pop event arguments.
        /// </summary>
        /// <param name="fromControl">Control being popped or pushed from.</param>
        /// <param name="toControl">Control being popped or pushed to.</param>
        public FNStackCancelEventArgs(FNControl fromControl, FNControl toControl)
            : base(fromControl, toControl)
        {
        }
    }

    #endregion
}
