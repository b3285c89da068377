/*
 * Lists three notification message kinds and declares a service, initialized with an owner, that
 * raises events when messages are added or removed.
 */
using Telvonex.UI.Mvvm;
using System;

namespace Client.Common.NotificationArea
{
    public enum MessageTypeAndPriority
    {
        NewSoftwareVersionAvailable,

        EnableAutomaticFirmwareUpgradeCheck,

        NewFirmwareVersionAvailable,
    }

    public interface INotificationMessageService
    {
        event EventHandler<MessageAddedEventArgs> MessageAdded;

        event EventHandler<MessageRemovedEventArgs> MessageRemoved;

        void Initialize(IViewModelBase o);
    }
}
