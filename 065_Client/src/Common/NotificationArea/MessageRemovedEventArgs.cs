/*
 * Carries only the type-and-priority value of a notification message that was removed.
 */
using System;

namespace Client.Common.NotificationArea;

public class MessageRemovedEventArgs : EventArgs
{
    public MessageRemovedEventArgs(MessageTypeAndPriority messageType)
    {
        MessageType = messageType;
    }

    public MessageTypeAndPriority MessageType { get; private set; }
}
