/*
 * Initialized with an owner, it yields current and next messages and announces changes by event.
 */
using Telvonex.UI.Mvvm;
using System;

namespace Client.Common.NotificationArea
{
    public interface INotificationAreaService
    {
        event EventHandler<MessageAddedEventArgs> MessageChanged;

        void Initialize(IViewModelBase owner);

        MessageAddedEventArgs NextMessage();

        MessageAddedEventArgs CurrentMessage();
    }
}
