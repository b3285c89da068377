namespace Client.Recording.Export
{
    using System;
    using Telvonex.MediaStreaming;

    /// <summary>
    /// Reports the progress based on the media frame start time.
    /// This should only be used if the media items start time reflect the progress.
    /// </summary>
    public class ProgressReportingFilter : IMediaFrameWriteFilter
    {
        /// <summary>
        /// Decorator that reports progress and then forwards every frame unchanged to the wrapped
        /// filter.
        /// </summary>
        private readonly IMediaFrameWriteFilter wrappedFilter;
        private readonly Action<DateTime> progressAction;

        public ProgressReportingFilter(IMediaFrameWriteFilter wrappedFilter, Action<DateTime> progressAction)
        {
            this.wrappedFilter = wrappedFilter;
            this.progressAction = progressAction;
        }

        public void Start()
        {
            this.wrappedFilter.Start();
        }

        public void Stop()
        {
            this.wrappedFilter.Stop();
        }

        public void Write(MediaFrame mediaItem)
        {
            // Only image frames report progress, so audio or other frames with different
            // timestamps do not move the progress.
            if (mediaItem.MajorFormat == MajorFormat.Image)
            {
                this.progressAction(mediaItem.StartTime);
            }

            // Every frame is forwarded whether or not it reported progress.
            this.wrappedFilter.Write(mediaItem);
        }
    }
}
