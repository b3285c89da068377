/*
 * Starts a download for a sequence ID, time range, position, speed ratio and optional data-rate
 * limit, with Completed, Canceled and ErrorOccurred events; StopDownload ends it.
 */
using System;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IServerConnectionReader
    {
        event EventHandler<ServerConnectionReaderCompletedEventArgs> Completed;
        event EventHandler<EventArgs> Canceled;
        event EventHandler<ServerConnectionReaderErrorEventArgs> ErrorOccurred;

        void StartDownload(int sequenceId,
            DateTime startTime, DateTime stopTime,
            TimeSpan position, bool isPositionIncluded,
            double speedRatio, uint? dataRateLimit);

        void StopDownload();
    }
}
