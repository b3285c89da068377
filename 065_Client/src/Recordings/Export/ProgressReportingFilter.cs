/*
 * Wraps another media write filter and reports export progress. Each video frame's StartTime goes
 * to the progress callback before the frame is forwarded, and Start and Stop pass straight
 * through.
 */
using System;
using Telvonex.MediaStreaming;


namespace Client.Recordings.Export
{
    public class ProgressReportingFilter : IWriteFilter<MediaFrame>
    {
        private readonly IWriteFilter<MediaFrame> wrappedFilter;
        private readonly Action<DateTime> progressAction;

        public ProgressReportingFilter(
            IWriteFilter<MediaFrame> wrappedFilter,
            Action<DateTime> progressAction)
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
            // Only video frames advance progress, but frames of every format are still written
            // below.
            if (mediaItem.MajorFormat == MajorFormat.Video)
            {
                progressAction.Invoke(mediaItem.StartTime);
            }

            this.wrappedFilter.Write(mediaItem);
        }
    }
}
