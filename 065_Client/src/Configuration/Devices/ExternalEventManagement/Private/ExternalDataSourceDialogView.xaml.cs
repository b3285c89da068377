/*
 * Code-behind for the external data source dialog window. Besides loading its XAML, it only moves
 * keyboard focus to the name box once the window has loaded.
 */
using System.Windows;
using System.Windows.Input;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls.ErrorNotification;

namespace Client.Configuration.Devices.ExternalEventManagement.Private
{
    /// <summary>
    /// Interaction logic for ExternalDataSourceDialogView.xaml
    /// </summary>
    public partial class ExternalDataSourceDialogView : ChromeWindow
    {
        public ExternalDataSourceDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting the window's focused element to the name box puts the caret in the name field,
        /// ready for typing.
        /// </summary>
        public void WindowLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            FocusManager.SetFocusedElement(this, NameTextBox);
        }
    }
}
