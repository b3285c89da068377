/*
 * Event data that pairs an end-of-media notification from the streaming engine with the timeline
 * recording it belongs to; both are set once and read-only.
 */
using System;
using Telvonex.MediaEngine.Streaming.Events;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Navigation.Playback
{
    public class AggregatedMediaEndedEventArgs : EventArgs
    {
        public AggregatedMediaEndedEventArgs(MediaEndedEventArgs orginalEvent, RecordingModel recording)
        {
            OrginalEvent = orginalEvent;
            Recording = recording;
        }

        public MediaEndedEventArgs OrginalEvent { get; }

        public RecordingModel Recording { get; }
    }
}
