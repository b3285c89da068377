/*
 * Notification bar view model exposing the message, its visibility, and commands to act on or hide
 * it.
 */
using Telvonex.UI.Mvvm;
using System.Windows.Input;

namespace Client.Common.NotificationArea
{
    public interface INotificationAreaControlViewModel : IViewModelBase
    {
        string Message { get; }

        ICommand MessageExecuteCommand { get; }

        ICommand HideCommand { get; }

        bool ShowNotification { get; }
    }
}
