using System;

namespace Client.Application.Notifications
{
    /// <summary>
    /// Shows pop-up notifications.
    /// </summary>
    public interface INotificationService
    {
        void ShowNotification(Notification notification);
        /// <summary>
        /// The callback runs once the user activates the notification.
        /// </summary>
        void ShowNotification(Notification notification, Action afterActivate);
    }
}
