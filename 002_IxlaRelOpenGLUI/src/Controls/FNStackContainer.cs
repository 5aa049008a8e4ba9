using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace IxlaRel.OpenGL.UI.Controls
{
    #region FNStackContainer

    /// <summary>
    /// FNStackContainer is a container that manages a stack of controls
    /// and a title bar with a back button.
    /// When a control is pushed it slides in from the right while the old
    /// top control slides off to the left.  When the top control is popped
    /// it slides off to the right while the new top control slides in from
    /// the left.
    /// </summary>
    public class FNStackContainer : FNControl
    {
        /// <summary>
        /// Animation time for push and pop animations.
        /// </summary>
        public static float DefaultAnimationTime = 0.4f;

        /// <summary>
        /// Default title bar image.
        /// </summary>
        public static Res.FNBitmap DefaultTitleBar = FNRes.Image.Bar;

        /// <summary>
        /// Default title bar height, if no image is set in <see cref="DefaultTitleBar"/>.
        /// </summary>
        public static int DefaultTitleBarHeight = FNCanvas.Scale(50);

        /// <summary>
        /// Default title bar left control offset.
        /// </summary>
        public static int DefaultLeftControlOffset = 0;

        /// <summary>
        /// Default title bar left and right control offsets.
        /// </summary>
        public static Point DefaultControlOffsets = Point.Empty;

        /// <summary>
        /// Default title bar title offset.
        /// </summary>
        public static Point DefaultTitleOffsets = Point.Empty;

        /// <summary>
        /// Default background color for title bar.
        /// </summary>
        public static Color DefaultTitleBarColor = Color.Transparent;

        /// <summary>
        /// Default background color for the control.
        /// </summary>
        public static Color DefaultBackgroundColor = Color.Black;

        /// <summary>
        /// Default padding around the back button.
        /// </summary>
        public static int DefaultBackButtonPadding = FNCanvas.Scale(16);

        /// <summary>
        /// Default padding around controls.
        /// </summary>
        public static int DefaultPadding = FNCanvas.Scale(2);

        #region FNControlAnimation

        /// <summary>
        /// Specialized animation event that sets the animation frames based on the container's control frame
        /// if the container is resized while the animation is running.
        /// </summary>
        private class FNStackAnimation : FNControlAnimation
        {
            private FNStackContainer stack;
            private bool attached;

            public FNStackAnimation(float duration, FNStackContainer stack, FNControl oldTop, FNControl control, FNAnimationFlags flags, Rectangle fromFrame, Rectangle toFrame)
                : base(duration, control, flags, fromFrame, toFrame)
            {
                this.stack = stack;
                OldTop = oldTop;
                stack.Resized += HandleParentResized;
                attached = true;
            }

            public FNStackAnimation(float duration, FNStackContainer stack, FNControl oldTop, FNControl control, FNAnimationFlags flags, FNAnimationBeginEnd end, Rectangle fromFrame, Rectangle toFrame)
                : base(duration, control, flags, end, fromFrame, toFrame)
            {
                this.stack = stack;
                OldTop = oldTop;
                stack.Resized += HandleParentResized;
                attached = true;
            }

            public FNControl OldTop { get; private set; }

            private void HandleParentResized(object sender, EventArgs e)
            {
                toFrame = stack.GetControlFrame(control);
            }

            public override void End()
            {
                base.End();
                if (attached)
                {
                    stack.Resized -= HandleParentResized;
                    attached = false;
                }
            }
        }

        #endregion

        #region Variables

        /// <summary>
        /// Controls contained in the container.  The first control in the list is at the bottom
        /// of the stack, and the last control is the top control.
        /// </summary>
        protected FNControlList stack = new FNControlList(null);

        /// <summary>
        /// Title bar control.
        /// </summary>
        protected FNControl titleBar;

        /// <summary>
        /// Title bar title label that's used when not animating.
        /// </summary>
        protected FNLabel titleLabel;

        /// <summary>
        /// Title bar title label #1 that's used for animating.
        /// </summary>
        protected FNLabel titleLabel1;

        /// <summary>
        /// Title bar title label #2 that's used for animating.
        /// </summary>
        protected FNLabel titleLabel2;

        /// <summary>
        /// Back button in title bar.
        /// </summary>
        protected FNButton backButton;

        /// <summary>
        /// List of left controls that are currently in the title bar.
        /// </summary>
        protected FNControlList leftControls = new FNControlList(null);

        /// <summary>
        /// List of right controls that are currently in the title bar.
        /// </summary>
        protected FNControlList rightControls = new FNControlList(null);

        /// <summary>
        /// Offset of left controls.
        /// </summary>
        protected int leftControlOffset = DefaultLeftControlOffset;

        /// <summary>
        /// Title label offset.
        /// </summary>
        protected Point titleOffsets = DefaultTitleOffsets;

        /// <summary>
        /// Offset of left and right controls.
        /// </summary>
        protected Point controlOffsets = DefaultControlOffsets;

        /// <summary>
        /// Title label capitalization flag.
        /// </summary>
        protected bool capitalizeTitle;

        /// <summary>
        /// Control popped by <see cref="Pop"/>.
        /// </summary>
        protected FNControl poppedControl;

        #endregion

        #region Events

        #region BackButtonTapped

        /// <summary>
        /// Fired when the back button is tapped, or null to just call <see cref="Pop"/>.
        /// </summary>
        public event FNBackButtonTappedEventHandler BackButtonTapped;

        #endregion

        #region Pushing

        /// <summary>
        /// Pushing event fired before a control is pushed onto the stack.
        /// </summary>
        public event FNStackEventHandler Pushing;

        #endregion

        #region Pushed

        /// <summary>
        /// Pushed event fired after a control has been pushed onto the stack.
        /// </summary>
        public event FNStackEventHandler Pushed;

        #endregion

        #region Popping

        /// <summary>
        /// Popping event fired before the top control is popped off the stack.
        /// </summary>
        public event FNStackCancelEventHandler Popping;

        #endregion

        #region Popped

        /// <summary>
        /// Popped event fired after a control has been popped off the stack.
        /// </summary>
        public event FNStackEventHandler Popped;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a stack container.
        /// </summary>
        /// <param name="canvas">Canvas that the control is attached to.</param>
        /// <param name="name">Container control name.</param>
        public FNStackContainer(FNCanvas canvas, string name)
            : base(canvas, name, Rectangle.Empty, 0, DefaultBackgroundColor)
        {
            // we want to know about key events and tabs
            InputTypes = FNInputType.Key | FNInputType.Tab;

            // create the title bar
            if (DefaultTitleBar != null)
                titleBar = new FNImage(canvas, "titleBar", DefaultTitleBar, true);
            else
                titleBar = new FNControl(canvas, "titleBar", new Rectangle(0, 0, 100, DefaultTitleBarHeight), DefaultTitleBarColor);
            titleBar.InputTypes = FNInputType.Key | FNInputType.Tab;
            titleBar.TouchEnabled = true;
            Add(titleBar);

            // create the title bar controls as subviews of the title bar
            titleLabel1 = FNUtils.CreateLabel(canvas, "titleLabel1", FNFont.DefaultTitleFontSize, true);
            titleLabel1.Alignment = FNTextAlignment.TopCenter;
            titleBar.Add(titleLabel1);
            titleLabel2 = FNUtils.CreateLabel(canvas, "titleLabel2", FNFont.DefaultTitleFontSize, true);
            titleLabel2.Alignment = FNTextAlignment.TopCenter;
            titleLabel2.Visible = false;
            titleBar.Add(titleLabel2);
            titleLabel = titleLabel1;
            backButton = FNUtils.CreateSmallBackButton(canvas, HandleBackButtonTapped);
            backButton.Visible = false;
            titleBar.Add(backButton);
        }

        /// <summary>
        /// Creates a stack container and pushes a control onto the stack.
        /// </summary>
        /// <param name="canvas">Canvas that the control is attached to.</param>
        /// <param name="name">Container control name.</param>
        /// <param name="control">Control to become the first control in the stack.</param>
        public FNStackContainer(FNCanvas canvas, string name, FNControl control)
            : this(canvas, name)
        {
            Push(control);
        }

        #endregion

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose of the controls in the stack
                if (stack != null)
                {
                    foreach (FNControl control in stack)
                    {
                        Remove(control);
                        control.Dispose();
                    }
                    stack.Clear();
                }

                // dispose of the title bar controls
                if (titleLabel1 != null)
                {
                    titleBar.Remove(titleLabel1);
                    titleLabel1.Dispose();
                }
                if (titleLabel2 != null)
                {
                    titleBar.Remove(titleLabel2);
                    titleLabel2.Dispose();
                }
                if (backButton != null)
                {
                    titleBar.Remove(backButton);
                    backButton.Dispose();
                }

                // dispose of the title bar and its background
                if (titleBar != null)
                {
                    Remove(titleBar);
                    titleBar.Dispose();
                }
            }

            stack = null;
            titleBar = null;
            titleLabel = null;
            titleLabel1 = null;
            titleLabel2 = null;
            backButton = null;

            // do the default disposing
            base.Dispose(disposing);
        }

        #endregion

        #region Refresh

        /// <summary>
        /// Refreshes the control and all of its subviews, if the <seealso cref="needsRefresh"/>
        /// flag is set or if forced.
        /// </summary>
        /// <param name="force">Force refresh even if the <seealso cref="needsRefresh"/> flag isn't set.</param>
        public override void Refresh(bool force = false)
        {
            if ((needsRefresh || force) && titleBar != null)
            {
                // position the title bar
                SetTitleBarFrame();

                // position the controls in the title bar
                Rectangle titleLabelFrame = new Rectangle(DefaultPadding, 0, titleBar.Width - DefaultPadding * 2, titleBar.Height);
                if (stack.Count > 0)
                {
                    // position the top control, but only if it isn't animating
                    FNControl control = Top;
                    if (!control.Animating)
                    {
                        SetControlFrame(control);
                    }

                    // position the title bar label, taking into account any left and right controls
                    titleLabelFrame = GetTitleLabelFrame(Top, backButton.Title, true);
                }

                // position the title bar label, but only if it isn't animating
                if (!titleLabel.Animating)
                {
                    string title = (Top != null) ? (capitalizeTitle ? Top.ContainerInfo.Title.ToUpper() : Top.ContainerInfo.Title) : "";
                    titleLabel.Location = GetTitleLabelLocation(titleLabelFrame, titleLabel, title);
                }

                // do the default refreshing
                base.Refresh(force);
            }
        }

        private Rectangle GetTitleBarFrame(FNControl control)
        {
            bool showTitleBar = (control != null && !control.ContainerInfo.NoTitleBar);
            return new Rectangle(0, showTitleBar ? 0 : -titleBar.Height, Width, titleBar.Height);
        }

        private void SetTitleBarFrame()
        {
            titleBar.Frame = GetTitleBarFrame(Top);
        }

        private Point GetTitleLabelLocation(Rectangle titleLabelFrame, FNLabel titleLabel, string title)
        {
            // get the font that will just fit inside the title label frame
            titleLabel.Font = FNUtils.GetTitleFont(canvas, ref title, FNFont.DefaultTitleFontSize, titleLabelFrame.Size, 0);
            titleLabel.Text = title;
            titleLabel.Refresh();

            // center the title label within the label frame
            float centerX = titleBar.Width / 2f;
            float labelWidthDiv2 = titleLabel.Width / 2f;

            int titleLabelX = (int)(centerX - labelWidthDiv2);
            if (centerX - labelWidthDiv2 - DefaultPadding < titleLabelFrame.X)
                titleLabelX = titleLabelFrame.X + DefaultPadding;
            else if (centerX + labelWidthDiv2 + DefaultPadding >= titleLabelFrame.Right)
                titleLabelX = titleLabelFrame.Right - titleLabel.Width - DefaultPadding;

            return new Point(titleLabelX + titleOffsets.X, titleLabelFrame.Y + (titleLabelFrame.Height - titleLabel.Height) / 2 + titleOffsets.Y);
        }

        private Rectangle GetTitleLabelFrame(FNControl control, string backButtonTitle, bool positionControls = false)
        {
            // get the frame for the title bar
            Rectangle titleBarFrame = GetTitleBarFrame(control);

            // get the frame for the title label
            Rectangle titleLabelFrame = new Rectangle(DefaultPadding, 0, titleBarFrame.Width - DefaultPadding * 2, titleBarFrame.Height);

            // resize and position the left controls
            bool leftControlsVisible = false;
            int offset = DefaultPadding + leftControlOffset;

            // resize and position the back button
            if (!String.IsNullOrEmpty(backButtonTitle))
            {
                // resize and position the back button
                int backButtonWidth = backButton.TitleLabel.Font.StringSize(backButtonTitle).Width + DefaultBackButtonPadding * 2;
                if (positionControls)
                {
                    backButton.Width = backButtonWidth;
                    backButton.Location = new Point(offset + controlOffsets.X, (titleBar.Height - backButton.Height) / 2 + controlOffsets.Y);
                }
                offset += backButtonWidth + DefaultPadding;
                leftControlsVisible = true;
            }

            // resize and position the left controls
            foreach (FNControl leftControl in control.ContainerInfo.LeftControls)
            {
                if (leftControl.Visible)
                {
                    if (positionControls)
                    {
                        leftControl.Location = new Point(offset + controlOffsets.X, (titleBar.Height - leftControl.Height) / 2 + controlOffsets.Y);
                    }
                    offset += leftControl.Width + DefaultPadding;
                    leftControlsVisible = true;
                }
            }
            if (leftControlsVisible)
            {
                titleLabelFrame.Width -= offset - titleLabelFrame.X;
                titleLabelFrame.X = offset;
            }

            // resize and position the right controls
            bool rightControlsVisible = false;
            offset = titleBarFrame.Width - DefaultPadding;
            foreach (FNControl rightControl in control.ContainerInfo.RightControls)
            {
                if (rightControl.Visible)
                {
                    offset -= rightControl.Width;
                    if (positionControls)
                    {
                        rightControl.Location = new Point(offset - controlOffsets.X, (titleBar.Height - rightControl.Height) / 2 + controlOffsets.Y);
                    }
                    offset -= DefaultPadding;
                    rightControlsVisible = true;
                }
            }
            if (rightControlsVisible)
            {
                titleLabelFrame.Width -= titleBarFrame.Width - offset - DefaultPadding;
            }

            return titleLabelFrame;
        }

        /// <summary>
        /// Gets the control frame for a control within the stack container.
        /// </summary>
        /// <param name="control">Control to get the frame for.</param>
        /// <returns>Control frame.</returns>
        public Rectangle GetControlFrame(FNControl control)
        {
            bool showTitleBar = (control != null && !control.ContainerInfo.NoTitleBar);
            int y = showTitleBar ? titleBar.Height : 0;
            return new Rectangle(0, y, Width, Height - y);
        }

        private void SetControlFrame(FNControl control)
        {
            control.Frame = GetControlFrame(control);
        }

        /// <summary>
        /// Passes key input events along to the top control.
        /// </summary>
        /// <param name="input"></param>

        public override void HandleKeyInput(FNKeyInput input)
        {
            if (Top != null)
            {
                Top.HandleKeyInput(input);
            }
            if (!input.Handled)
            {
                base.HandleKeyInput(input);
            }
        }

        /// <summary>
        /// Has the top control (or self if empty) keep track of focus.
        /// </summary>

        public override bool HasFocus
        {
            get
            {
                if (Top == null)
                    return base.HasFocus;
                else
                    return Top.HasFocus;
            }
            set
            {
                if (Top != null)
                {
                    Top.HasFocus = value;
                }
                else
                {
                    base.HasFocus = value;
                }
            }
        }

        #endregion

        #region Push and Pop

        /// <summary>
        /// Pushes a control onto the stack.
        /// </summary>
        /// <param name="control">Control to push onto the stack.</param>
        /// <param name="animate">True to animate, false not to.</param>
        public virtual void Push(FNControl control, bool animate = true)
        {
            if (control == null)
                return;

            // start pushing the control on the stack
            FNControl oldTop = Top;
            Pushing?.Invoke(this, new FNStackEventArgs(oldTop, control));
            control.Visible = false;
            stack.Add(control);
            control.ContainerInfo.Container = this;
            Add(control);
            Controls.BringToFront(titleBar);

            // enable the back button if the top control has one
            backButton.Visible = (stack.Count > 1 && !control.ContainerInfo.NoBackButton);
            backButton.Title = (backButton.Visible ? stack[stack.Count - 2].ContainerInfo.BackButtonTitle : "");

            if (oldTop == null)
            {
                // this is the first control in the stack
                SetTitleBarFrame();
                SetControlFrame(control);
                control.Visible = true;
                control.HasFocus = true;

                // end the push/pop animation
                EndPushPop();
                FirePushed();
            }
            else if (animate)
            {
                // remove all of the controls from the title bar
                RemoveContainerControls();

                // start the push/pop animation
                StartPushPop();

                // start moving the new top control onto the stack
                Rectangle toFrame = GetControlFrame(control);
                Rectangle fromFrame = toFrame;
                fromFrame.X = Width;
                canvas.Animate(new FNStackAnimation(DefaultAnimationTime, this, oldTop, control, FNAnimationFlags.Show, EndPushAnimation, fromFrame, toFrame));

                // start moving the old top control off the stack
                fromFrame = oldTop.Frame;
                toFrame = fromFrame;
                toFrame.X = -Width;
                canvas.Animate(new FNControlAnimation(DefaultAnimationTime, oldTop, FNAnimationFlags.Hide, fromFrame, toFrame));

                // start sliding the title bar on or off the screen if necessary
                if (oldTop.ContainerInfo.NoTitleBar != control.ContainerInfo.NoTitleBar)
                {
                    FNAnimationFlags flags;
                    if (control.ContainerInfo.NoTitleBar)
                    {
                        flags = FNAnimationFlags.Hide;
                        toFrame = titleBar.Frame;
                        fromFrame = toFrame;
                        fromFrame.X -= titleBar.Width;
                    }
                    else
                    {
                        flags = FNAnimationFlags.Show;
                        fromFrame = GetTitleBarFrame(control);
                        toFrame = fromFrame;
                        toFrame.X += toFrame.Width;
                    }
                    canvas.Animate(new FNControlAnimation(DefaultAnimationTime, titleBar, flags, toFrame, fromFrame));
                }

                // start moving the title label
                Rectangle labelTitleFrame = GetTitleLabelFrame(control, stack.Count > 1 && !control.ContainerInfo.NoBackButton ? stack[stack.Count - 2].ContainerInfo.BackButtonTitle : "");
                string title = (capitalizeTitle ? control.ContainerInfo.Title.ToUpper() : control.ContainerInfo.Title);
                FNLabel newTitleLabel = (titleLabel == titleLabel1 ? titleLabel2 : titleLabel1);
                fromFrame.Location = GetTitleLabelLocation(labelTitleFrame, newTitleLabel, title);
                fromFrame.Size = newTitleLabel.Size;
                toFrame = fromFrame;
                toFrame.X = titleBar.Width;
                canvas.Animate(new FNControlAnimation(DefaultAnimationTime, newTitleLabel, FNAnimationFlags.Show, toFrame, fromFrame));

                fromFrame = titleLabel.Frame;
                toFrame = fromFrame;
                toFrame.X = -titleLabel.Width;
                canvas.Animate(new FNControlAnimation(DefaultAnimationTime, titleLabel, FNAnimationFlags.Hide, delegate(FNAnimation a)
                {
                    titleLabel = newTitleLabel;
                    control.HasFocus = true;
                    FirePushed();
                }, titleLabel.Frame, toFrame));
            }
            else
            {
                // remove all of the controls from the title bar
                RemoveContainerControls();

                // start the push/pop animation
                StartPushPop();

                // update the title bar immediately
                titleLabel.Text = (capitalizeTitle ? control.ContainerInfo.Title.ToUpper() : control.ContainerInfo.Title);
                SetTitleBarFrame();

                // update the control immediately
                SetControlFrame(control);
                control.Visible = true;
                control.HasFocus = true;
                oldTop.Visible = false;

                // end the push/pop animation
                EndPushPop(oldTop);
                FirePushed();
            }

            SetNeedsRefresh();
        }

        /// <summary>
        /// Pops the top control off the stack.
        /// </summary>
        /// <param name="animate">True to animate, false not to.</param>
        /// <returns>The control that was popped off the stack, or null.</returns>
        public virtual FNControl Pop(bool animate = true)
        {
            // start popping the top control off the stack
            poppedControl = Top;
            if (poppedControl != null)
            {
                // start popping the top control off the stack
                FNControl newTop = stack.Count == 1 ? null : stack[stack.Count - 2];
                FNStackCancelEventArgs popCancelEventArgs = new FNStackCancelEventArgs(poppedControl, newTop);
                Popping?.Invoke(this, popCancelEventArgs);
                if (popCancelEventArgs.Cancel)
                {
                    poppedControl = null;
                    return null;
                }
                stack.Remove(poppedControl);
                poppedControl.ContainerInfo.Container = null;

                // remove all of the controls from the title bar
                RemoveContainerControls();

                // enable the back button if the new top control has one
                backButton.Visible = (stack.Count > 1 && !Top.ContainerInfo.NoBackButton);
                backButton.Title = (backButton.Visible ? stack[stack.Count - 2].ContainerInfo.BackButtonTitle : "");

                if (stack.Count == 0)
                {
                    // this is the last control in the stack
                    StartPushPop();
                    poppedControl.Visible = false;
                    Remove(poppedControl);
                    EndPushPop();
                    FirePopped();
                }
                else if (animate)
                {
                    StartPushPop();

                    // start moving the new top control onto the stack
                    FNControl top = Top;
                    Rectangle toFrame = GetControlFrame(top);
                    Rectangle fromFrame = toFrame;
                    fromFrame.X = -Width;
                    canvas.Animate(new FNStackAnimation(DefaultAnimationTime, this, poppedControl, top, FNAnimationFlags.Show, EndPopNewAnimation, fromFrame, toFrame));

                    // start moving the popped control off the stack
                    fromFrame = poppedControl.Frame;
                    toFrame = fromFrame;
                    toFrame.X = Width;
                    canvas.Animate(new FNControlAnimation(DefaultAnimationTime, poppedControl, FNAnimationFlags.Hide, EndPopOldAnimation, poppedControl.Frame, toFrame));

                    // start sliding the title bar on or off the screen if necessary
                    if (poppedControl.ContainerInfo.NoTitleBar != top.ContainerInfo.NoTitleBar)
                    {
                        FNAnimationFlags flags;
                        if (top.ContainerInfo.NoTitleBar)
                        {
                            flags = FNAnimationFlags.Hide;
                            toFrame = titleBar.Frame;
                            fromFrame = toFrame;
                            fromFrame.X += titleBar.Width;
                        }
                        else
                        {
                            flags = FNAnimationFlags.Show;
                            fromFrame = GetTitleBarFrame(top);
                            toFrame = fromFrame;
                            toFrame.X -= toFrame.Width;
                        }
                        canvas.Animate(new FNControlAnimation(DefaultAnimationTime, titleBar, flags, toFrame, fromFrame));
                    }

                    // start moving the title label
                    Rectangle labelTitleFrame = GetTitleLabelFrame(top, stack.Count > 1 && !top.ContainerInfo.NoBackButton ? stack[stack.Count - 2].ContainerInfo.BackButtonTitle : "");
                    string title = (capitalizeTitle ? top.ContainerInfo.Title.ToUpper() : top.ContainerInfo.Title);
                    FNLabel newTitleLabel = (titleLabel == titleLabel1 ? titleLabel2 : titleLabel1);
                    fromFrame.Location = GetTitleLabelLocation(labelTitleFrame, newTitleLabel, title);
                    fromFrame.Size = newTitleLabel.Size;
                    toFrame = fromFrame;
                    toFrame.X = -titleLabel.Width;
                    canvas.Animate(new FNControlAnimation(DefaultAnimationTime, newTitleLabel, FNAnimationFlags.Show, null, toFrame, fromFrame));

                    fromFrame = titleLabel.Frame;
                    toFrame = fromFrame;
                    toFrame.X = titleBar.Width;
                    canvas.Animate(new FNControlAnimation(DefaultAnimationTime, titleLabel, FNAnimationFlags.Hide, delegate(FNAnimation a)
                    {
                        titleLabel = newTitleLabel;
                    }, titleLabel.Frame, toFrame));
                }
                else
                {
                    StartPushPop();

                    // remove the control
                    poppedControl.Visible = false;
                    Remove(poppedControl);

                    // update the title bar immediately
                    FNControl top = Top;
                    titleLabel.Text = (capitalizeTitle ? top.ContainerInfo.Title.ToUpper() : top.ContainerInfo.Title);
                    SetTitleBarFrame();

                    // update the control immediately
                    SetControlFrame(top);
                    top.Visible = true;
                    top.HasFocus = true;

                    EndPushPop(poppedControl);
                    FirePopped();
                }
            }

            SetNeedsRefresh();

            return poppedControl;
        }

        /// <summary>
        /// Pops all controls off the stack.
        /// </summary>
        public virtual void PopAll()
        {
            while (stack?.Count > 0)
            {
                if (Pop(false) == null)
                    break;
            }
        }

        public virtual void PopToRoot()
        {
            if (stack != null && stack.Count > 1)
            {
                while (stack.Count > 1)
                {
                    poppedControl = Top;
                    FNStackCancelEventArgs popCancelEventArgs = new FNStackCancelEventArgs(poppedControl, stack[stack.Count - 2]);
                    Popping?.Invoke(this, popCancelEventArgs);
                    if (popCancelEventArgs.Cancel)
                    {
                        poppedControl = null;
                        RemoveContainerControls();
                        break;
                    }
                    stack.Remove(poppedControl);
                    poppedControl.ContainerInfo.Container = null;
                    RemoveContainerControls();
                    poppedControl.Visible = false;
                    Remove(poppedControl);
                    FirePopped();
                }

                FNControl top = Top;
                StartPushPop();
                top.Frame = new Rectangle(0, titleBar.Height, Width, Height - titleBar.Height);
                top.Visible = true;
                top.HasFocus = true;
                titleLabel.Text = (capitalizeTitle ? top.ContainerInfo.Title.ToUpper() : top.ContainerInfo.Title);
                backButton.Visible = (stack.Count > 1 && !top.ContainerInfo.NoBackButton);
                backButton.Title = (backButton.Visible ? stack[stack.Count - 2].ContainerInfo.BackButtonTitle : "");
                EndPushPop();
                SetNeedsRefresh();
            }
        }

        private void StartPushPop()
        {
        }

        private void EndPushPop(FNControl oldTop = null)
        {
            FNControl top = Top;
            if (top != null)
            {
                AddContainerControls(top);
            }
        }

        private void EndPushAnimation(FNAnimation animation)
        {
            EndPushPop(((FNStackAnimation)animation).OldTop);
        }

        private void EndPopOldAnimation(FNAnimation animation)
        {
            poppedControl = animation.control;
            Remove(animation.control);
            if (Top != null)
            {
                Top.HasFocus = true;
            }
            FirePopped();
        }

        private void EndPopNewAnimation(FNAnimation animation)
        {
            EndPushPop(((FNStackAnimation)animation).OldTop);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Gets the control stack for the container.
        /// </summary>
        public FNControlList ControlStack
        {
            get { return stack; }
        }

        /// <summary>
        /// Gets the top control on the stack.  May be null.
        /// </summary>
        public virtual FNControl Top
        {
            get
            {
                return stack.Count == 0 ? null : stack[stack.Count - 1];
            }
        }

        /// <summary>
        /// Gets the title bar control.  May be null.
        /// </summary>
        public FNControl TitleBar
        {
            get { return titleBar; }
        }

        /// <summary>
        /// Gets the title bar height.
        /// </summary>
        public static int TitleBarHeight
        {
            get { return DefaultTitleBar == null ? DefaultTitleBarHeight : DefaultTitleBar.Height; }
        }

        /// <summary>
        /// Gets the number of controls in the stack.
        /// </summary>
        public int Count
        {
            get { return stack.Count; }
        }

        /// <summary>
        /// Gets or sets the left controls offset.  Default is <see cref="DefaultLeftControlOffset"/>.
        /// </summary>
        public int LeftControlOffset
        {
            get
            {
                return leftControlOffset;
            }
            set
            {
                leftControlOffset = value;
                SetNeedsRefresh();
            }
        }

        /// <summary>
        /// Gets or sets the title label offsets.  Default is <see cref="DefaultTitleOffsets"/>.
        /// </summary>
        public Point TitleOffsets
        {
            get
            {
                return titleOffsets;
            }
            set
            {
                titleOffsets = value;
                SetNeedsRefresh();
            }
        }

        /// <summary>
        /// Gets or sets the flag indicating whether the title label should
        /// be capitalized.  Default is false.
        /// </summary>
        public bool CapitalizeTitle
        {
            get
            {
                return capitalizeTitle;
            }
            set
            {
                capitalizeTitle = value;
                SetNeedsRefresh();
            }
        }

        /// <summary>
        /// Gets or sets the left and right control offsets.  Default is <see cref="DefaultControlOffsets"/>.
        /// </summary>
        public Point ControlOffsets
        {
            get
            {
                return controlOffsets;
            }
            set
            {
                controlOffsets = value;
                SetNeedsRefresh();
            }
        }

        /// <summary>
        /// Gets or sets the back button.
        /// </summary>
        public FNButton BackButton
        {
            get
            {
                return backButton;
            }
            set
            {
                // the new button takes the old one's place, state and tap handling in the title bar
                titleBar.Remove(backButton);
                backButton.Tapped -= HandleBackButtonTapped;
                value.Visible = backButton.Visible;
                value.Title = backButton.Title;
                value.Tapped += HandleBackButtonTapped;
                titleBar.Add(value);
                backButton = value;
                SetNeedsRefresh();
            }
        }

        #endregion

        #region FNButton events

        private void HandleBackButtonTapped(object sender, EventArgs e)
        {
            if (BackButtonTapped != null)
            {
                FNBackButtonTappedEventArgs args = new FNBackButtonTappedEventArgs();
                BackButtonTapped(this, args);
                if (!args.Cancel)
                {
                    Pop();
                }
            }
            else
            {
                Pop();
            }
        }

        #endregion

        #region Stack events

        private void FirePushed()
        {
            FNControl oldTop = (stack.Count > 1 ? stack[stack.Count - 2] : null);
            Pushed?.Invoke(this, new FNStackEventArgs(oldTop, Top));
        }

        private void FirePopped()
        {
            Popped?.Invoke(this, new FNStackEventArgs(poppedControl, Top));
            if (poppedControl != null && poppedControl.ContainerInfo != null && poppedControl.ContainerInfo.DisposeOnClose)
            {
                poppedControl.Dispose();
            }
        }

        #endregion

        #region Container controls

        private void AddContainerControls(FNControl control)
        {
            if (control != null)
            {
                leftControls.Clear();
                foreach (FNControl leftControl in control.ContainerInfo.LeftControls)
                {
                    titleBar.Add(leftControl);
                    leftControls.Add(leftControl);
                }

                rightControls.Clear();
                foreach (FNControl rightControl in control.ContainerInfo.RightControls)
                {
                    titleBar.Add(rightControl);
                    rightControls.Add(rightControl);
                }
            }
        }

        private void RemoveContainerControls()
        {
            foreach (FNControl control in leftControls)
            {
                titleBar.Remove(control);
            }
            leftControls.Clear();

            foreach (FNControl control in rightControls)
            {
                titleBar.Remove(control);
            }
            rightControls.Clear();
        }

        /// <summary>
        /// Updates the container controls after changes to the <see cref="FNControlInfo.LeftControls"/>
        /// and <see cref="FNControlInfo.RightControls"/> lists.
        /// </summary>
        public void UpdateContainerControls()
        {
            RemoveContainerControls();
            AddContainerControls(Top);
            SetNeedsRefresh();
        }

        #endregion
    }

    #endregion

}
