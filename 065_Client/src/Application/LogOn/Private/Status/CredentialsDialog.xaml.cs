/*
 * Code-behind for the credentials window; once loaded, the window switches to sizing its height to
 * fit its content.
 */
using System.Windows;

using Client.Common.RenderWindow;

namespace Client.Application.LogOn.Private.Status
{
    public partial class CredentialsDialog : ChromeWindow
    {
        public CredentialsDialog()
        {
            InitializeComponent();
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            SizeToContent = SizeToContent.Height;
        }
    }
}
