/*
 * Status bar bindings with change notification: error and OK icon flags, device and server status
 * strings, and a show-server-status command.
 */
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Application.StatusBar
{
    public interface IStatusBarControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        bool IsErrorIconVisible { get; }

        bool IsOkIconVisible { get; }

        string DeviceStatusString { get; }

        string ServerStatusString { get; }

        ICommand ShowServerStatusCommand { get; }
    }
}
