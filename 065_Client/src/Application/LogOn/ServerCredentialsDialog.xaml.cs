namespace Client.Application.LogOn
{
    using System;
    using System.Windows;
    using Client.Common.RenderWindow;

    /// <summary>
    /// Interaction logic for ServerCredentialsDialog.xaml
    /// </summary>
    public partial class ServerCredentialsDialog : ChromeWindow
    {
        public ServerCredentialsDialog()
        {
            this.InitializeComponent();
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // Sizing is queued on the dispatcher, so it runs after the Loaded handler returns
            // instead of inside it.
            this.Dispatcher.BeginInvoke(new Action(() => this.SizeToContent = SizeToContent.Height));
        }

        /// <summary>
        /// Hands the typed password to the view model, which writes it into the server's data on OK.
        /// </summary>
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is Private.NewConnection.ServerCredentialsDialogViewModel viewModel)
                viewModel.Password = this.passwordBox.Password;
        }
    }
}
