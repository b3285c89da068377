/*
 * Wraps another frame write filter and forwards every call to it unchanged, reporting the start
 * time of image frames through the callback first.
 */
using System;
using Telvonex.MediaStreaming;

namespace Client.Recording.WorkspaceRecordings.Export.Private
{
    public class ProgressReportingFilter : IMediaFrameWriteFilter
    {
        private readonly IMediaFrameWriteFilter wrappedFilter;
        private readonly Action<DateTime> progressAction;

        public ProgressReportingFilter(IMediaFrameWriteFilter wrappedFilter, Action<DateTime> progressAction)
        {
            this.wrappedFilter = wrappedFilter;
            this.progressAction = progressAction;
        }

        public void Start() => wrappedFilter.Start();

        public void Stop() => wrappedFilter.Stop();

        public void Write(MediaFrame mediaFrame)
        {
            // Only image frames drive progress; other formats pass straight through. The callback
            // runs synchronously on the writing thread before the frame is written.
            if (mediaFrame.MajorFormat == MajorFormat.Image)
            {
                // Report progress
                progressAction(mediaFrame.StartTime);
            }

            wrappedFilter.Write(mediaFrame);
        }
    }
}
