/*
 * Wraps another frame write filter and passes every call straight through, but first sends each
 * video frame's start time to a callback.
 */
using System;
using Telvonex.MediaStreaming;

namespace AcsCore.AsfExport
{
    public class ProgressReportingFilter : IWriteFilter<MediaFrame>
    {
        private readonly IWriteFilter<MediaFrame> wrappedFilter;
        private readonly Action<DateTime> progressAction;

        public ProgressReportingFilter(IWriteFilter<MediaFrame> wrappedFilter, Action<DateTime> progressAction)
        {
            this.wrappedFilter = wrappedFilter;
            this.progressAction = progressAction;
        }

        public void Start()
        {
            wrappedFilter.Start();
        }

        public void Stop()
        {
            wrappedFilter.Stop();
        }

        public void Write(MediaFrame mediaItem)
        {
            if (mediaItem.MajorFormat == MajorFormat.Video)
            {
                // This runs before the write, so a callback that throws keeps the frame from
                // reaching the wrapped filter.
                progressAction(mediaItem.StartTime);
            }
            wrappedFilter.Write(mediaItem);
        }

        public FilterInfo GetFilterInfo()
        {
            // Nests the wrapped filter's info under this filter's own entry, which is identified
            // by its hash code.
            return new FilterInfo("ProgressReportingFilter", GetHashCode(), new[] { wrappedFilter.GetFilterInfo() });
        }
    }
}
