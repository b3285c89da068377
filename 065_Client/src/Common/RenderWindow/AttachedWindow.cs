namespace Client.Common.RenderWindow {
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Interop;
    using Telvonex.DependencyInjection;
    using Client.Common.RenderWindow.Private;
    using UI;

    /// <summary>
    ///     Montors the given element and window. When this window is visible, so is the
    ///     provided element. The display is calculated as to appear above the given
    ///     element and beneath the given window.
    /// </summary>
    /// <remarks>
    ///     The attached window is never modal and does not grab the focus.
    ///     To move the attached window between monitors, it must temporarily
    ///     be set to normal window state. As this often is the default state for
    ///     a FloatingCameraWindow, this restriction usually has little effect.
    /// </remarks>
    public class AttachedWindow : Window {
        /// <summary>
        /// GWL_EXSTYLE index for GetWindowLongPtr and SetWindowLongPtr; the extended style bits
        /// below are OR-ed into that value.
        /// </summary>
        private const int ExtendedStyleIndex = -20;

        /// <summary>
        /// WS_EX_TOOLWINDOW keeps the window out of the taskbar and the Alt+Tab list.
        /// </summary>
        private const long ToolWindowStyle = 0x80L;

        /// <summary>
        /// WS_EX_NOACTIVATE stops a click on this window from activating it, so focus stays with
        /// the window beneath.
        /// </summary>
        private const long NoActivateStyle = 0x08000000L;

        private readonly IZOrderService zOrderService;

        private System.Windows.Controls.Panel elementToFollow;

        /// <summary>
        /// Flag that is set when the window is closing.
        /// This is to know if the element-follow should stop or not.
        /// Otherwise this will end in a stack overflow as the onclosing
        /// method can be triggered inside the same method by the SetVisibility() function...
        /// </summary>
        private bool isClosing;

        private Window frontWindow;

        /// <summary>
        /// Topmost is left false here because the z-order service keeps this window between the
        /// front window and the one underneath.
        /// </summary>
        public AttachedWindow() {
            zOrderService = ServiceResolver.Resolve<IZOrderService>();

            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
            ShowActivated = false;
            ResizeMode = ResizeMode.NoResize;

            WindowStartupLocation = WindowStartupLocation.Manual;

            Focusable = false;

            // we will use the zorder-service to update the topmost-value
            Topmost = false;
        }

        public System.Windows.Controls.Panel ElementToFollow {
            get {
                return this.elementToFollow;
            }
            set {
                // Reassigning the same panel would detach and then re-attach its handlers for no
                // effect.
                if (ReferenceEquals(this.elementToFollow, value)) {
                    return;
                }
                // Handlers must come off the old panel before the field changes, or they stay
                // attached to a panel this window no longer follows.
                UnregisterFollow();
                UnregisterLoaded();
                this.elementToFollow = value;
                RegisterLoaded();
            }
        }

        public Window FrontWindow {
            get {
                return this.frontWindow;
            }
            set {
                this.frontWindow = value;
                // Sharing the front window's owner keeps both windows in the same owner group for
                // z-order and minimising. This throws if the value is null.
                this.Owner = this.frontWindow.Owner;
            }
        }

        protected override void OnClosing(CancelEventArgs e) {
            // Assurance stops before the handlers are removed, so the z-order service has nothing
            // to reorder while this window closes.
            this.zOrderService.StopAssuringZOrder();
            // Set before unhooking, because hiding here can raise IsVisibleChanged again while
            // OnClosing is still running.
            this.isClosing = true;
            UnregisterFollow();
            UnregisterLoaded();
            base.OnClosing(e);
        }

        protected override void OnSourceInitialized(EventArgs e) {
            base.OnSourceInitialized(e);
            SetWindowStyle();
            // Runs after the handle exists, since both the style change and the z-order service
            // need a native window.
            this.zOrderService.StartAssuringZOrder(this, this.FrontWindow, ZOrder.Middle);
        }

        protected override void OnActivated(EventArgs e) {
            base.OnActivated(e);
            this.zOrderService.ForceZOrder();
        }

        protected override void OnDeactivated(EventArgs e) {
            base.OnDeactivated(e);
            this.zOrderService.ForceZOrder();
        }

        private void RegisterLoaded() {
            if (ElementToFollow != null) {
                ElementToFollow.Unloaded += ElementToFollowOnUnloaded;
                // Loaded has already fired for a panel that is in the tree, so the handler is
                // called by hand to start following at once.
                if (ElementToFollow.IsLoaded) {
                    ElementToFollowOnLoaded(this, new RoutedEventArgs());
                }
                ElementToFollow.Loaded += ElementToFollowOnLoaded;
            }
        }

        private void UnregisterLoaded() {
            if (ElementToFollow != null) {
                ElementToFollow.Loaded -= ElementToFollowOnLoaded;
                ElementToFollow.Unloaded -= ElementToFollowOnUnloaded;
            }
        }

        private void RegisterFollow() {
            if (this.FrontWindow != null) {
                this.FrontWindow.LocationChanged += FrontWindowOnLocationChanged;
                this.FrontWindow.StateChanged += FrontWindowOnStateChanged;
            }
            if (ElementToFollow != null) {
                ElementToFollow.SizeChanged += ElementToFollowOnSizeChanged;
                ElementToFollow.IsVisibleChanged += ElementToFollowOnIsVisibleChanged;
            }
        }

        private void UnregisterFollow() {
            if (this.FrontWindow != null) {
                this.FrontWindow.LocationChanged -= FrontWindowOnLocationChanged;
                this.FrontWindow.StateChanged -= FrontWindowOnStateChanged;
            }
            if (ElementToFollow != null) {
                ElementToFollow.SizeChanged -= ElementToFollowOnSizeChanged;
                ElementToFollow.IsVisibleChanged -= ElementToFollowOnIsVisibleChanged;
            }
        }

        /// <summary>
        /// Show and Hide are only called when the state really changes, which avoids extra
        /// activations and z-order churn.
        /// </summary>
        private void UpdateVisibility(bool isVisible) {
            if (isVisible == IsVisible) {
                return;
            }
            if (isVisible) {
                Show();
            } else {
                Hide();
            }
        }

        private void ElementToFollowOnLoaded(object sender, RoutedEventArgs routedEventArgs) {
            RegisterFollow();
            // Width and height are copied first, and the position is set from the panel's current
            // screen point.
            Height = ElementToFollow.ActualHeight;
            Width = ElementToFollow.ActualWidth;
            FrontWindowOnLocationChanged(this, EventArgs.Empty);
            UpdateVisibility(ElementToFollow.IsVisible);
            // Show can change the stacking, so the z-order is reapplied afterwards.
            this.zOrderService.ForceZOrder();
        }

        private void ElementToFollowOnUnloaded(object sender, RoutedEventArgs routedEventArgs) {
            UnregisterFollow();
            UpdateVisibility(false);
        }

        private void SetWindowStyle() {
            var helper = new WindowInteropHelper(this);
            helper.EnsureHandle();
            var handle = helper.Handle;
            // The int-to-uint cast zero-extends the 32-bit style so that setting bit 27 cannot
            // flip the sign.
            var exstyle = (long)(uint)(int)NativeMethods.GetWindowLongPtr(handle, ExtendedStyleIndex);
            exstyle |= ToolWindowStyle;
            exstyle |= NoActivateStyle;
            NativeMethods.SetWindowLongPtr(handle, ExtendedStyleIndex, new IntPtr(exstyle));
        }

        private void ElementToFollowOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args) {
            // While closing, hiding can trigger this handler again and recurse. The flag ends that
            // loop.
            if (isClosing) {
                return;
            }
            UpdateVisibility((bool)args.NewValue);
        }

        private void FrontWindowOnStateChanged(object sender, EventArgs eventArgs) {
            // On maximise or restore the panel's size is not final yet, so it is applied now and
            // again below.
            Height = ElementToFollow.ActualHeight;
            Width = ElementToFollow.ActualWidth;
            FrontWindowOnLocationChanged(this, EventArgs.Empty);
            // This is my workaround do doing the update one more time after the
            // changes has been updated in the UI.
            Dispatcher.BeginInvoke((Action)(() => {
                Height = ElementToFollow.ActualHeight;
                Width = ElementToFollow.ActualWidth;
                FrontWindowOnLocationChanged(this, EventArgs.Empty);
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        private void ElementToFollowOnSizeChanged(object sender, SizeChangedEventArgs args) {
            if (args.HeightChanged) {
                Height = args.NewSize.Height;
            }
            if (args.WidthChanged) {
                Width = args.NewSize.Width;
            }
            // Resizing can move the panel's top-left corner, so the position is recomputed as
            // well.
            FrontWindowOnLocationChanged(this, EventArgs.Empty);
        }

        private void FrontWindowOnLocationChanged(object sender, EventArgs args) {
            // PointToScreen throws for a panel with no presentation source, for example one not
            // yet in a shown window.
            if (PresentationSource.FromVisual(ElementToFollow) == null) {
                return;
            }

            var position = ElementToFollow.PointToScreen(new Point());
            // Converts device pixels to device-independent units for Left and Top. At 150%
            // scaling, pixel 300 gives 200.
            var pixelPosition = ElementToFollow.PixelToPoint(position);

            Left = pixelPosition.X;
            Top = pixelPosition.Y;
        }
    }
}
