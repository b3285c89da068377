/*
 * Borderless-style focus tool window that opens centred on the mouse cursor and can be dragged by
 * a thumb. It closes on Escape, or when keyboard focus moves to anything outside the window; both
 * paths go through CloseWindow, which calls Close only once.
 */
using Client.Common.UI;
using Client.Common.UI.UIHelpers;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Cursor = System.Windows.Input.Cursor;

namespace Client.Views.Cameras.Modules.Live.Private
{
    public partial class FocusToolWindow : Window
    {
        /// <summary>
        /// Becomes true on the first close request, so later Escape presses or focus-loss events do
        /// not call Close again.
        /// </summary>
        private bool isClosing;

        public FocusToolWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The screen cursor position is divided by the values GetDpi returns, then offset by half
        /// the window size. For example, cursor X 1500 with width 1.5 gives 1000; with ActualWidth
        /// 400, Left becomes 800.
        /// </summary>
        private void WindowsLoaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Size dpi = this.GetDpi();
            this.Top = (System.Windows.Forms.Cursor.Position.Y / dpi.Height) - this.ActualHeight / 2;
            this.Left = (System.Windows.Forms.Cursor.Position.X / dpi.Width) - this.ActualWidth / 2;
        }

        /// <summary>
        /// Moves the window by the thumb's drag offsets.
        /// </summary>
        private void HandleThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            this.Left += e.HorizontalChange;
            this.Top += e.VerticalChange;
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                CloseWindow();
            }
        }

        /// <summary>
        /// Focus moving to an element whose parent window is this one keeps the window open; focus
        /// going elsewhere, or to nothing, closes it.
        /// </summary>
        private void OnLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            DependencyObject focusedElement = e.NewFocus as DependencyObject;
            if (focusedElement != null && DataBindingHelper.FindParent<Window>(focusedElement) == this)
            {
                return;
            }

            CloseWindow();
        }

        private void CloseWindow()
        {
            if (isClosing == false)
            {
                isClosing = true;
                Close();
            }
        }
    }
}
