/*
 * Builds a recording view model for one camera and point in time without asking a server. The
 * RecordingDto is assembled locally with MJPEG video, no audio, an empty rule and name, and a span
 * from the given time to two seconds later.
 */
namespace Client.Recording.Bookmarks.Private
{
    #region Using Directives

    using System;

    using Telvonex.ClientCommunication.Servers;

    using Client.Configuration.Cameras.ScheduledExport.Data;

    using WindowsClientApi.Services.RuleHandling;
    using WindowsClientApi.Streaming.MediaStreaming.Obsolete;
    using WindowsClientApi.Video.Cameras;
    using WindowsClientApi.Video.Recording;

    #endregion

    public class RecordingViewModelProvider : IRecordingViewModelProvider
    {
        public RecordingViewModel Provide(int cameraId, DateTime time, int recordingId, ServerId serverId)
        {
            var recordingDto = new RecordingDto(
                recordingId,
                new MinimalCameraDto(cameraId, string.Empty),
                VideoFormatDto.MJpegVideo,
                AudioFormatDto.None,
                15d,
                new RuleInfoDto(null, null, default(RuleType), string.Empty),
                string.Empty,
                time,
                time.AddSeconds(2),
                time,
                false,
                false,
                false);
            // The server id is applied after construction, since the constructor takes none.
            recordingDto.ChangeServerId(serverId);

            return new RecordingViewModel(recordingDto);
        }
    }
}
