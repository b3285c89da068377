using Shell_Private = Client.Application.Notifications.Private.NotificationWindow;

namespace Client.Application.Notifications
{
    /// <summary>
    /// Stacks notification windows per screen so they do not overlap.
    /// </summary>
    public interface INotificationWindowStackService
    {
        /// <summary>
        /// Returns the position given to the window, worked out from the heights already stacked on
        /// that screen.
        /// </summary>
        double Register(Shell_Private window, string screenKey, double height);
        /// <summary>
        /// Call this when a window closes so that its space is freed.
        /// </summary>
        void Unregister(Shell_Private window);
    }
}
