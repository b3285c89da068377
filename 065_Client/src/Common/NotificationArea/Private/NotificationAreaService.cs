using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace Client.Common.NotificationArea.Private;

/// <summary>
/// Collects the messages of the notification sources (INotificationMessageService) and shows one at a time: the
/// message of the highest priority (lowest MessageTypeAndPriority) first. Hiding it (NextMessage) moves on to the next
/// one; a source adding or removing a message changes the current one when it is of higher priority or is it.
/// </summary>
[SingleInstance]
internal class NotificationAreaService : INotificationAreaService
{
    private readonly IEnumerable<INotificationMessageService> messageServices;
    private readonly object sync = new();
    private readonly SortedDictionary<MessageTypeAndPriority, MessageAddedEventArgs> messages = new();
    private MessageAddedEventArgs current;

    public NotificationAreaService(IEnumerable<INotificationMessageService> messageServices)
    {
        this.messageServices = messageServices;
    }

    public event EventHandler<MessageAddedEventArgs> MessageChanged;

    public void Initialize(IViewModelBase owner)
    {
        foreach (var messageService in messageServices)
        {
            messageService.MessageAdded += OnMessageAdded;
            messageService.MessageRemoved += OnMessageRemoved;
            messageService.Initialize(owner);
        }
    }

    public MessageAddedEventArgs CurrentMessage()
    {
        lock (sync)
        {
            return current;
        }
    }

    public MessageAddedEventArgs NextMessage()
    {
        lock (sync)
        {
            if (current != null)
            {
                messages.Remove(current.MessageType);
            }

            current = messages.Values.FirstOrDefault();
            return current;
        }
    }

    private void OnMessageAdded(object sender, MessageAddedEventArgs e)
    {
        MessageAddedEventArgs changed;
        lock (sync)
        {
            messages[e.MessageType] = e;
            if (current != null && current.MessageType != e.MessageType && current.MessageType < e.MessageType)
            {
                return;
            }

            current = e;
            changed = current;
        }

        MessageChanged?.Invoke(this, changed);
    }

    private void OnMessageRemoved(object sender, MessageRemovedEventArgs e)
    {
        MessageAddedEventArgs changed;
        lock (sync)
        {
            messages.Remove(e.MessageType);
            if (current == null || current.MessageType != e.MessageType)
            {
                return;
            }

            current = messages.Values.FirstOrDefault();
            changed = current;
        }

        MessageChanged?.Invoke(this, changed);
    }
}
