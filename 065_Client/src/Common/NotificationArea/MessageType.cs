/*
 * Kinds of notification-area message. None is value zero, so an unset value reads as None.
 */
namespace Client.Common.NotificationArea
{
    public enum MessageType
    {
        None,
        NewFirmware,
        EnableAutomatic
    }
}
