using System.Windows;

namespace Client.Configuration.Server.UserPermission.Private
{
    /// <summary>
    /// Main window provider.
    /// </summary>
    public class MainWindowProvider : IMainWindowProvider
    {
        /// <summary>
        /// Gets main window object.
        /// </summary>
        /// <returns>Main window object.</returns>
        public Window GetMainWindow()
        {
            // Hides the static Application access behind an interface so it can be replaced in
            // tests.
            return System.Windows.Application.Current.MainWindow;
        }
    }
}
