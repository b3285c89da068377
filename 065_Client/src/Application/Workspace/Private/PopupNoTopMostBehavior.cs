/*
 * Keeps a Popup from staying above all other windows. Each time the popup opens, the window handle
 * hosting its child is found through its HwndSource, and the topmost style is removed through
 * native calls. When OwnerWindow is set, the popup window is also given that window as its native
 * owner.
 */
namespace Client.Application.Workspace.Private {
    #region Using directives
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interactivity;
    using System.Windows.Interop;
    #endregion

    internal class PopupNoTopMostBehavior : Behavior<Popup> {
        #region Static fields
        /// <summary>
        /// Window whose native handle becomes the popup's owner; null skips that step.
        /// </summary>
        public static readonly DependencyProperty OwnerWindowProperty =
            DependencyProperty.Register(
                "OwnerWindow",
                typeof (Window),
                typeof (PopupNoTopMostBehavior),
                new PropertyMetadata(null));
        #endregion

        #region Public properties
        public Window OwnerWindow {
            get { return (Window) GetValue(OwnerWindowProperty); }
            set { SetValue(OwnerWindowProperty, value); }
        }
        #endregion

        #region Protected methods
        protected override void OnAttached() {
            base.OnAttached();
            AssociatedObject.Opened += PopupOpened;
        }

        protected override void OnDetaching() {
            base.OnDetaching();
            AssociatedObject.Opened -= PopupOpened;
        }
        #endregion

        #region Private methods
        private void PopupOpened(object sender, EventArgs e) {
            HwndSource popupHwndSource = (HwndSource)PresentationSource.FromVisual(AssociatedObject.Child);
            // Nothing is done while the child has no presentation source.
            if (popupHwndSource == null) {
                return;
            }
            NativeMethods.SetNoTopMost(popupHwndSource.Handle);
            // The owner's handle comes from WindowInteropHelper and is set as the native owner of
            // the popup's handle.
            if (OwnerWindow != null) {
                WindowInteropHelper ownerWindowHelper = new WindowInteropHelper(OwnerWindow);
                NativeMethods.SetOwner(popupHwndSource.Handle, ownerWindowHelper.Handle);
            }
        }
        #endregion
    }
}
