/*
 * Priority levels for notification-area messages. Alert is value zero and is therefore the
 * default.
 */
namespace Client.Common.NotificationArea
{
    public enum MessagePriority
    {
        Alert,
        Setup,
        Message
    }
}
