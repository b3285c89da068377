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
    }
}
