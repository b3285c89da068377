/*
 * Relays page-updated notifications: SendPageUpdatedEvent raises PageUpdated with the given sender
 * and empty arguments, and does nothing when no handler is attached. One class implements both
 * this interface and TimeLine.ITimelinePageEventService.
 */
using System;
using System.Windows;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.UI.Controls.TimeLine.Private.Page
{
    internal interface ITimelinePageEventService
    {
        event EventHandler PageUpdated;

        void SendPageUpdatedEvent(object sender);
    }

    [SingleInstance]
    internal class TimelinePageEventService : ITimelinePageEventService, TimeLine.ITimelinePageEventService
    {
        public event EventHandler PageUpdated;

        public void SendPageUpdatedEvent(object sender)
        {
            PageUpdated?.Invoke(sender, EventArgs.Empty);
        }
    }
}
