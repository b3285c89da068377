/*
 * Code-behind for the add-server dialog window; once the window has loaded, it sets the window to
 * size its height to its content.
 */
namespace Client.Configuration.Servers.Private.AddServer.UI
{
    using System.Windows;

    internal partial class AddServerDialog
    {
        public AddServerDialog()
        {
            this.InitializeComponent();
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            this.SizeToContent = SizeToContent.Height;
        }
    }
}
