/*
 * Code-behind for a navigation control that marks every right mouse press handled in the
 * tunnelling preview phase.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Views.Tab.Navigation
{
    public partial class BasicNavigationView : UserControl
    {
        public BasicNavigationView()
        {
            InitializeComponent();
        }

        private void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Once handled, ordinary handlers below this control no longer run for the press.
            e.Handled = true;
        }
    }
}
