/*
 * Server download contract that starts asynchronously for a sequence ID, a time range and a
 * position, exposing FrameReceived and DownloadCompleted events plus the request status and
 * parameters. When optional arguments are left out, the position is included, the speed ratio is
 * 1.0 and there is no data-rate limit.
 */
using System;

namespace Client.Recording.StreamBuffer.Private
{
    public interface IServerConnection
    {
        event EventHandler<MediaFrameEventArgs> FrameReceived;
        event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        StreamErrorCode RequestStatus { get; }
        DateTime StartTime { get; }
        DateTime StopTime { get; }
        TimeSpan Position { get; }
        int SequenceId { get; }

        void StartDownloadAsyncronously(int sequenceId, DateTime startTime, DateTime stopTime, TimeSpan position,
            bool includePosition = true, double speedRatio = 1.0, uint? dataRateLimit = null);

        void CancelDownload();
    }
}
