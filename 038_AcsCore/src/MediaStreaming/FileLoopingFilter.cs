/*
 * Plays a file-backed stream endlessly by building a fresh source/read filter pair each time the
 * stream ends. Start asks the provider for a pair and starts both. The first Read must return a
 * media-types frame, which is passed on. Later reads return only audio, video and application-data
 * frames and drop other formats, including the media-types frame of each restarted file.
 * EndStreaming and AbortStreaming cancel a shared token that ends the read loop, and forward the
 * call to the current source filter.
 */
using System;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaStreaming
{
    public class FileLoopingFilter : Telvonex.MediaStreaming.IMediaFrameReadFilter, ISourceFilter
    {
        /// <summary>
        /// Called once at Start and again at every end of stream; the previous pair is simply
        /// replaced, so each call must hand back a new, unstarted pair.
        /// </summary>
        private readonly Func<FileLoopingFilters> readFilterProvider;
        /// <summary>
        /// Cancelled by EndStreaming or AbortStreaming; ReadMediaFrame checks it between read
        /// attempts.
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        private IMediaFrameReadFilter readFilter;
        private ISourceFilter sourceReadFilter;
        /// <summary>
        /// False until the first frame has been checked as media types; then Read switches to the
        /// data path for good.
        /// </summary>
        private bool hasSentMediaType;

        public FileLoopingFilter(Func<FileLoopingFilters> readFilterProvider)
        {
            this.readFilterProvider = readFilterProvider;
        }

        public void Start()
        {
            Log.Debug("Start");
            InternalStart();
        }

        public FilterInfo GetFilterInfo()
        {
            // Inner filter info is included only after Start has assigned readFilter.
            return readFilter != null ? new FilterInfo(nameof(FileLoopingFilter), GetHashCode(), readFilter.GetFilterInfo()) : new FilterInfo(nameof(FileLoopingFilter), GetHashCode());
        }

        public MediaFrame Read()
        {
            return hasSentMediaType ? ReadMediaFrame() : ReadMediaTypeFrame();
        }

        public void EndStreaming()
        {
            cts.Cancel();
            // Null-conditional, so ending before Start only cancels the token.
            sourceReadFilter?.EndStreaming();
        }

        public void AbortStreaming()
        {
            cts.Cancel();
            sourceReadFilter?.AbortStreaming();
        }

        private void InternalStart()
        {
            var filters = readFilterProvider();
            sourceReadFilter = filters.SourceFilter;
            readFilter = filters.ReadFilter;

            // The source filter is started before the read filter that pulls from it.
            sourceReadFilter.Start();
            readFilter.Start();
        }

        private MediaFrame ReadMediaTypeFrame()
        {
            var frame = readFilter.Read();
            if (frame.MajorFormat != MajorFormat.MediaTypes)
            {
                // The stream must open with its type description; anything else is an error, not a
                // skipped frame.
                throw new GeneralMediaException("First frame is not media type");
            }

            // Set only after validation, so a failed check leaves Read on this path.
            hasSentMediaType = true;
            return frame;
        }

        private MediaFrame ReadMediaFrame()
        {
            // Keeps reading until a data frame arrives; cancellation is checked only after an
            // unsuccessful attempt, so a read in progress is not interrupted.
            do
            {
                if (TryGetMediaFrame(out var mediaFrame))
                {
                    return mediaFrame;
                }
            }
            while (!cts.IsCancellationRequested);

            // Cancellation ends the loop with a user-requested end-of-stream frame rather than an
            // exception.
            return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.UserRequested);
        }

        private bool TryGetMediaFrame(out MediaFrame mediaFrame)
        {
            var sample = readFilter.Read();
            if (sample.MajorFormat == MajorFormat.EndOfMediaStream)
            {
                // End of stream restarts the filter pair and returns false, so the loop's next
                // read comes from the new file.
                Log.Trace("Encountered EOS, performing internal restart");
                InternalStart();
            }
            else if (sample.MajorFormat == MajorFormat.AudioData || 
                     sample.MajorFormat == MajorFormat.VideoData ||
                     sample.MajorFormat == MajorFormat.ApplicationData)
            {
                mediaFrame = sample;
                return true;
            }

            // Any other format, such as a media-types frame from a restart, is dropped.
            mediaFrame = null;
            return false;
        }
    }
}
