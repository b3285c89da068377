/*
 * Reconnection status view model: flags for reconnecting, failed, or either, plus commands to
 * disconnect all and show details.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Common.Reconnection
{
    public interface IReconnectionControlViewModel : IViewModelBase
    {
        bool IsReconnectionFailed { get; }

        bool IsReconnectingOrFailed { get; }

        bool IsReconnecting { get; }

        ICommand DisconnectAllCommand { get; }

        ICommand DetailsCommand { get; }
    }
}
