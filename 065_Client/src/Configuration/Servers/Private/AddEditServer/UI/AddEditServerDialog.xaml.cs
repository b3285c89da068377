/*
 * Code-behind for the add or edit server dialog. It sets the dialog's height to fit its content
 * and puts focus on the host name box. It copies the password box text into the view model. While
 * the server drop-down is open, it shows the discovered servers sorted by display name.
 */
namespace Client.Configuration.Servers.Private.AddEditServer.UI
{
    using System;
    using System.Collections;
    using System.Linq;
    using System.Windows;
    using Client.Application.ServerDiscovery;
    using Client.Common.RenderWindow;

    public partial class AddEditServerDialog
    {
        private IEnumerable remoteServers;

        public AddEditServerDialog()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the height follows the content; the width stays as set.
            this.SizeToContent = SizeToContent.Height;
            this.TextBoxHostName.Focus();
        }

        /// <summary>
        /// Hands the typed password to the view model, which keeps it for the server's data.
        /// </summary>
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is AddEditServerDialogViewModel viewModel)
                viewModel.Password = this.passwordBox.Password;
        }

        /// <summary>
        /// Saves the current items source, then shows a list sorted by DisplayName. The list is
        /// taken as a snapshot when the drop-down opens. Every item must be a
        /// RemoteServerViewModel, or Cast throws.
        /// </summary>
        private void ComboBoxServers_OnDropDownOpened(object sender, EventArgs e)
        {
            this.remoteServers = this.ComboBoxServers.ItemsSource;
            var sortedServers = this.remoteServers.Cast<RemoteServerViewModel>().ToList().OrderBy(server => server.DisplayName);
            this.ComboBoxServers.ItemsSource = sortedServers;
        }

        private void ComboBoxServers_OnDropDownClosed(object sender, EventArgs e)
        {
            // Puts back the source saved on opening, so the combo box is bound again to the source
            // it had before.
            this.ComboBoxServers.ItemsSource = this.remoteServers;
        }
    }
}
