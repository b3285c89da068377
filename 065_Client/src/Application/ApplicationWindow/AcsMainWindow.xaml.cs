/*
 * Main application window. OnLoaded clears Topmost, so after it runs the window no longer stays
 * above other windows.
 */
namespace Client.Application.ApplicationWindow
{
    using Client.Common.RenderWindow;
    using System.Windows;

    public partial class AcsMainWindow : MediaChromeWindow
    {
        public AcsMainWindow()
        {
            this.InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Topmost = false;
        }
    }
}
