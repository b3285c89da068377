namespace Server.Video.Recording
{
    using System;

    /// <summary>A prepared playback stream: its status and, when Ok, where and for how long it can be fetched.</summary>
    public class PreparedPlaybackStreamResult
    {
        public PreparedPlaybackStreamResult(PreparedPlaybackStreamStatus status, Uri uri, TimeSpan timeout, bool invalidAfterConnect, bool invalidAfterReboot)
        {
            Status = status;
            Uri = uri;
            Timeout = timeout;
            InvalidAfterConnect = invalidAfterConnect;
            InvalidAfterReboot = invalidAfterReboot;
        }

        public PreparedPlaybackStreamStatus Status { get; }

        public Uri Uri { get; }

        public TimeSpan Timeout { get; }

        public bool InvalidAfterConnect { get; }

        public bool InvalidAfterReboot { get; }
    }
}
