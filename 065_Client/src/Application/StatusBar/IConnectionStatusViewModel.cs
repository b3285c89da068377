using Telvonex.UI.Mvvm;
using System.ComponentModel;
using System.Windows.Input;

namespace Client.Application.StatusBar
{
    /// <summary>
    /// Status-bar item that shows the state of the server connections.
    /// </summary>
    public interface IConnectionStatusViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Shows details of the connection status.
        /// </summary>
        ICommand ShowStatusCommand { get; }

        /// <summary>
        /// Text shown in the status bar.
        /// </summary>
        string ConnectionStatusText { get; }
    }
}
