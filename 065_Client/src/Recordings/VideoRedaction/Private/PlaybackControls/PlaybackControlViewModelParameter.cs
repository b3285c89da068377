/*
 * Holds a GeneralPlaybackModule and an ExportRequestModel together as one object; both are set in
 * the constructor and are read-only afterwards.
 */
using Client.Common.UI.Controls.Streaming.Playback.General;
using Client.Recordings.Data;

namespace Client.Recordings.VideoRedaction.Private.PlaybackControls;

public class PlaybackControlViewModelParameter
{
    public PlaybackControlViewModelParameter(GeneralPlaybackModule generalPlaybackModule, ExportRequestModel exportRequest)
    {
        GeneralPlaybackModule = generalPlaybackModule;
        ExportRequest = exportRequest;
    }

    public GeneralPlaybackModule GeneralPlaybackModule { get; }
    public ExportRequestModel ExportRequest { get; }
}
