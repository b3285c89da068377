/*
 * Code-behind for a small focus window that opens centred on the mouse pointer, can be dragged by
 * a thumb, and closes on Escape or when keyboard focus leaves it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Client.Common.UI;
using Client.Common.UI.UIHelpers;

namespace Client.Views.Cameras.Modules.Live.Private.Onvif {
    /// <summary>
    /// Interaction logic for OnvifFocusControlWindow.xaml
    /// </summary>
    public partial class OnvifFocusControlWindow : Window {
        private bool isClosing;
        public OnvifFocusControlWindow() {
            InitializeComponent();
        }

        private void WindowsLoaded(object sender, RoutedEventArgs e) {
            var dpi = this.GetDpi();
            // The cursor position is divided by the DPI factors before half the window size is
            // subtracted, so the window's centre lands under the pointer.
            Top = System.Windows.Forms.Cursor.Position.Y / dpi.Height - ActualHeight / 2;
            Left = System.Windows.Forms.Cursor.Position.X / dpi.Width - ActualWidth / 2;
        }

        private void HandleThumbDragDelta(object sender, DragDeltaEventArgs e) {
            Left += e.HorizontalChange;
            Top += e.VerticalChange;
        }

        private void HandleKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) { CloseWindow(); }
        }

        private void OnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            // Focus moving to another element of this window keeps it open.
            if (e.NewFocus is DependencyObject dependencyObject && dependencyObject.FindParent<Window>() == this) {
                return;
            }

            // Special case - for combo box popup, keyboard focus shifts to popup
            if (e.NewFocus is ComboBox || e.NewFocus is ComboBoxItem) {
                return;
            }

            CloseWindow();
        }

        private void CloseWindow() {
            // The flag stops a second Close call, for example when closing makes focus leave the
            // window and raises the lost-focus handler again.
            if (isClosing) { return; }
            isClosing = true;
            Close();
        }
    }
}
