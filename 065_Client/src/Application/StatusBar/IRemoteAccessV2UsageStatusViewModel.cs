using Telvonex.UI.Mvvm;
using System.ComponentModel;
using System.Windows.Input;

namespace Client.Application.StatusBar
{
    /// <summary>
    /// Status-bar item that shows how remote access is being used.
    /// </summary>
    public interface IRemoteAccessV2UsageStatusViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Shows details of remote access usage.
        /// </summary>
        ICommand ShowStatusCommand { get; }
    }
}
