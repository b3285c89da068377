/*
 * Carries a media-ended event from the streaming layer together with its recording, which may be
 * null.
 */
#nullable enable
using System;
using Telvonex.MediaEngine.Streaming.Events;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Tab.Playback;

public class AggregatedMediaEndedEventArgs: EventArgs
{
    public AggregatedMediaEndedEventArgs(MediaEndedEventArgs orginalEvent, RecordingModel? recording)
    {
        OrginalEvent = orginalEvent;
        Recording = recording;
    }

    public MediaEndedEventArgs OrginalEvent { get; }

    public RecordingModel? Recording { get; }
}
