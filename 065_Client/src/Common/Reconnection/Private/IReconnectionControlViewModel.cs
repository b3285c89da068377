/*
 * View model for the reconnection control. It exposes reconnecting and failed flags and raises
 * change notifications for binding.
 */
namespace Client.Common.Reconnection.Private
{
    using System.ComponentModel;
    using Telvonex.UI.Mvvm;

    public interface IReconnectionControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        bool IsReconnectionFailed { get; }
        bool IsReconnectingOrFailed { get; }
        bool IsReconnecting { get; }
    }
}
