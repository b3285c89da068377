/*
 * Carries one notification message, its type-and-priority value and the command offered for it.
 * NotificationAreaControlViewModel reads Message and ActionCommand from it and treats a null
 * instance as "no message".
 */
using System;
using System.Windows.Input;

namespace Client.Common.NotificationArea;

public class MessageAddedEventArgs : EventArgs
{
    public MessageAddedEventArgs(string message, MessageTypeAndPriority messageType, ICommand actionCommand)
    {
        ActionCommand = actionCommand;
        MessageType = messageType;
        Message = message;
    }

    public string Message { get; set; }
    public ICommand ActionCommand { get; private set; }
    public MessageTypeAndPriority MessageType { get; private set; }
}
