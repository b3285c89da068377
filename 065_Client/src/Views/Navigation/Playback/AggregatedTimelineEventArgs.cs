/*
 * Timeline event data extended with the originating tab and a reconnection flag; the base receives
 * camera, recordings, events and trigger position copied from an existing event.
 */
using System;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Navigation.Playback
{
    public class AggregatedTimelineEventArgs : TimelineEventArgs
    {
        /// <summary>
        /// e must not be null, because its members are read in the base-constructor call.
        /// </summary>
        public AggregatedTimelineEventArgs(Guid tabId, TimelineEventArgs e, bool forceReconnection = false) : base(e.Camera, e.Recordings, e.Events, e.TriggerPosition)
        {
            TabId = tabId;
            ForceReconnection = forceReconnection;
        }
        public Guid TabId { get; }
        public bool ForceReconnection { get; }
    }
}
