/*
 * Code-behind for a log-on dialog. It sizes the dialog to its content, preselects the
 * remote-server option and forwards the server kind chosen with two radio buttons into its view
 * model.
 */
namespace Client.Application.LogOn
{
    using System.Windows;
    using System.Windows.Input;
    using Client.Common.RenderWindow;

    /// <summary>
    /// Interaction logic for NewConnectionDialog.xaml
    /// </summary>
    public partial class NewConnectionDialog : ChromeWindow
    {
        public NewConnectionDialog()
        {
            this.InitializeComponent();
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            this.SizeToContent = SizeToContent.Height;
            // Checking this option raises its Checked handler, so a bound view model starts with
            // RemoteServer as its log-on type.
            this.RadioButtonRemoteServer.IsChecked = true;
            FocusManager.SetFocusedElement(this, this.ComboBoxServers);
        }

        /// <summary>
        /// The two options set the view model's log-on type (its checked flags are read-only).
        /// </summary>
        private void RadioButtonLocalServer_Checked(object sender, RoutedEventArgs e)
        {
            // When the DataContext is not this view model, for example before it is assigned, the
            // selection is not forwarded.
            if (this.DataContext is Private.NewConnection.NewConnectionDialogViewModel viewModel)
                viewModel.LogOnType = Private.UI.LogOnType.LocalServer;
        }

        private void RadioButtonRemoteServer_Checked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is Private.NewConnection.NewConnectionDialogViewModel viewModel)
                viewModel.LogOnType = Private.UI.LogOnType.RemoteServer;
        }
    }
}
