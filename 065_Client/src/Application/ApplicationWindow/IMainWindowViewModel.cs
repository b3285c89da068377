using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Application.ApplicationWindow
{
    /// <summary>
    /// Interface styling MainWindowViewModel.
    /// </summary>
    public interface IMainWindowViewModel : IWindowViewModelBase
    {
        /// <summary>
        /// Gets or sets the main window content.
        /// </summary>
        new IViewModelBase MainWindowContent { get; set; }

        /// <summary>
        /// Gets or sets the window state.
        /// </summary>
        WindowState State { get; set; }

        /// <summary>
        /// Gets the window.
        /// </summary>
        new Window Window { get; }

        /// <summary>
        /// Activates the main window for user interaction.
        /// </summary>
        void Activate();

        /// <summary>
        /// Restarts the application and reestablishes connections.
        /// </summary>
        void Restart();
    }
}
