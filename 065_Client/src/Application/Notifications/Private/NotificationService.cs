using System;
using Telvonex.Core.DependencyInjection;

namespace Client.Application.Notifications.Private
{
    /// <summary>
    /// Shows each notification in its own notification window, on the UI thread.
    /// </summary>
    [SingleInstance]
    public class NotificationService : INotificationService
    {
        private readonly INotificationWindowStackService stackService;

        public NotificationService(INotificationWindowStackService stackService)
        {
            this.stackService = stackService;
        }

        public void ShowNotification(Notification notification)
        {
            ShowNotification(notification, null);
        }

        public void ShowNotification(Notification notification, Action afterActivate)
        {
            System.Windows.Application.Current?.Dispatcher.BeginInvoke(new Action(() =>
                new NotificationWindow(notification, afterActivate, stackService).Show()));
        }
    }
}
