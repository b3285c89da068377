/*
 * A small popup window that centres itself on the mouse cursor when loaded, moves when its thumb
 * is dragged, and closes on Escape or when it loses activation. The isClosing flag is shared by
 * both close paths, so a deactivation that happens during a close already in progress does not
 * call Close a second time.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Client.Common.UI;
using Forms = System.Windows.Forms;

namespace Client.Views.Cameras.Private.Modules.Live
{
    public partial class FocusToolWindow
    {
        private bool isClosing;

        public FocusToolWindow()
        {
            InitializeComponent();
        }

        protected override void OnDeactivated(EventArgs e)
        {
            base.OnDeactivated(e);
            if (!isClosing)
            {
                isClosing = true;
                Close();
            }
        }

        private void WindowsLoaded(object sender, RoutedEventArgs e)
        {
            Size dpi = DpiExtension.GetDpi(this);
            // The Windows Forms cursor position is divided by the values GetDpi returns for this
            // window, then offset by half the window's actual size. For example, cursor Y 900 with
            // a height factor of 1.5 and ActualHeight 200 gives Top 500.
            Top = Forms.Cursor.Position.Y / dpi.Height - ActualHeight / 2;
            Left = Forms.Cursor.Position.X / dpi.Width - ActualWidth / 2;
        }

        private void HandleThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            Left += e.HorizontalChange;
            Top += e.VerticalChange;
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // The flag is set before Close, so any Deactivated that arrives while the window
                // closes skips its own Close call.
                isClosing = true;
                Close();
            }
        }
    }
}
