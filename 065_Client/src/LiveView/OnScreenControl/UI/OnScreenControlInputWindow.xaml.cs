/*
 * Code-behind for the input window; its only logic moves the window by the drag offsets it
 * receives.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Client.LiveView.OnScreenControl.UI
{
    /// <summary>
    /// Interaction logic for OnScreenControlInputWindow.xaml
    /// </summary>
    public partial class OnScreenControlInputWindow : Window
    {
        #region Constructor
        public OnScreenControlInputWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region Event handlers
        private void OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            // The offsets are added to the position, so a drag of (10, -5) moves the window 10
            // right and 5 up.
            Left += e.HorizontalChange;
            Top += e.VerticalChange;
        }
        #endregion
    }
}
