using System;
using AcsCore.MediaFileFormat.Index;
using Newtonsoft.Json;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// Writes the frames of one recording file pair: each frame to the media file and its header
    /// (time, format, sync point, size, offset) to an index section. The section is opened by the
    /// first frame (which must be the media type) and closed on Stop.
    /// </summary>
    public class FileFormatWriter
    {
        private readonly IMediaFormatWriter mediaFormatWriter;
        private readonly IIndexFormatWriter indexFormatWriter;
        private readonly ILog log = Log.Create();
        private bool isStarted;
        private bool isSectionStarted;

        public FileFormatWriter(FileWriterId fileWriterId, IMediaFormatWriter mediaFormatWriter, IIndexFormatWriter indexFormatWriter)
        {
            Parameter.RequiresNotNull(mediaFormatWriter, nameof(mediaFormatWriter));
            Parameter.RequiresNotNull(indexFormatWriter, nameof(indexFormatWriter));

            FileWriterId = fileWriterId;
            this.mediaFormatWriter = mediaFormatWriter;
            this.indexFormatWriter = indexFormatWriter;
        }

        public event EventHandler<FileWritingEventArgs> FileWritingStarted;

        public event EventHandler<FileWritingEventArgs> FileWritingStopped;

        public event EventHandler<FrameWritingBeginEventArgs> FrameWritingBegin;

        public event EventHandler<EventArgs> FrameWritingEnd;

        public FileWriterId FileWriterId { get; }

        public DateTime? StartTime { get; private set; }

        public DateTime? StopTime { get; private set; }

        public int VideoFrameCounter { get; private set; }

        public VideoInfo VideoInfo { get; private set; }

        public void Start()
        {
            log.Debug($"Start {FileWriterId}");
            isStarted = true;
        }

        public void Write(MediaFrame mediaFrame)
        {
            Parameter.RequiresNotNull(mediaFrame, nameof(mediaFrame));
            if (!isStarted)
            {
                throw new InvalidOperationException("File format writer is not started.");
            }

            FrameWritingBegin?.Invoke(this, new FrameWritingBeginEventArgs(mediaFrame));

            if (!isSectionStarted)
            {
                indexFormatWriter.StartSection();
                isSectionStarted = true;
            }

            var offset = mediaFormatWriter.AddMediaFrame(mediaFrame);
            indexFormatWriter.AddFrame(new IndexFrameHeader
            {
                Time = mediaFrame.StartTime,
                MajorFormat = mediaFrame.MajorFormat,
                IsSyncPoint = mediaFrame.IsSyncPoint,
                MediaSize = mediaFrame.Data.Length,
                Index = offset
            });

            if (mediaFrame.MajorFormat == MajorFormat.VideoInformation)
            {
                try
                {
                    VideoInfo = VideoInfo.FromFrame(mediaFrame);
                }
                catch (JsonException e)
                {
                    log.Warn($"Could not read video information frame: {e.Message}");
                }
            }

            if (mediaFrame.MajorFormat != MajorFormat.MediaType && mediaFrame.MajorFormat != MajorFormat.VideoInformation)
            {
                if (!StartTime.HasValue)
                {
                    StartTime = mediaFrame.StartTime;
                    FileWritingStarted?.Invoke(this, new FileWritingEventArgs(mediaFrame.StartTime));
                }

                StopTime = mediaFrame.StartTime;
            }

            if (mediaFrame.MajorFormat == MajorFormat.Video)
            {
                VideoFrameCounter++;
            }

            FrameWritingEnd?.Invoke(this, EventArgs.Empty);
        }

        public void Flush()
        {
            mediaFormatWriter.Flush();
            indexFormatWriter.Flush();
        }

        /// <summary>
        /// Closes the index section. A renewal time, when given, ends the file at that time.
        /// </summary>
        public void Stop(DateTime? renewalRequestTime = null)
        {
            log.Debug($"Stop {FileWriterId}");
            if (!isStarted)
            {
                throw new InvalidOperationException("File format writer is not started.");
            }

            isStarted = false;
            if (isSectionStarted)
            {
                indexFormatWriter.CloseSection();
                isSectionStarted = false;
            }

            Flush();

            if (StartTime.HasValue)
            {
                if (renewalRequestTime.HasValue && renewalRequestTime.Value > StopTime)
                {
                    StopTime = renewalRequestTime;
                }

                FileWritingStopped?.Invoke(this, new FileWritingEventArgs(StopTime.Value));
            }
        }
    }
}
