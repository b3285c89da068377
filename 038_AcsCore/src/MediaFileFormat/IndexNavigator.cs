/*
 * Turns an index of frame headers into a sequence of frame index values, one per call, going
 * forward or backward. LoadFirstSection or LoadSection must come first: it picks the section and
 * the start time. Before that, or when no section matched, GetNextFrame and GetPreviousFrame
 * return null. A private state machine then yields the section's first header, any stream-info and
 * Media headers, and the sync-point media frame nearest the start time. After that come the
 * following frames, filtered by the video and audio request flags and by the optional video
 * limiters. IndexSearcher, built on the same reader, does all section and frame lookups.
 */
using System;
using Telvonex.Core.Diagnostics;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using CA.Core.Extensions.System;
using Telvonex.Core.Logging;

namespace AcsCore.MediaFileFormat
{
    public class IndexNavigator
    {
        /// <summary>
        /// The kind of header GetNextFrame reads next. SetCurrentSectionHeader resets it to
        /// MediaType, or to Idle when there is no section, and GetNextFrame moves it forward until
        /// it stays in SubsequentMedia.
        /// </summary>
        private enum NextFrameState
        {
            Idle = 0,
            MediaType,
            Configuration,
            StreamInfo,
            FirstMedia,
            SubsequentMedia
        }
        private readonly IIndexFormatReader indexFormatReader;
        private readonly IndexSearcher indexSearcher;
        private readonly MediaFrameDataRateLimiter videoDataRateLimiter;
        private readonly MediaFrameRateLimiter videoFrameRateLimiter;
        private readonly ILog log = Log.Create();
        /// <summary>
        /// The time used to locate the first media frame. It is MaxValue until a section is loaded,
        /// and MinValue after LoadFirstSection finds no section.
        /// </summary>
        private DateTime startTime;
        private bool isVideoRequested;
        private bool isAudioRequested;
        private IndexSectionHeader currentSectionHeader;
        private NextFrameState nextFrameState;
        /// <summary>
        /// The last header read. The next step reads from its NextFrameOffset, or steps back from
        /// it, so it is cleared whenever the section changes.
        /// </summary>
        private IndexFrameHeader latestFrameHeader;
        /// <summary>
        /// When true, the first media frame is the sync point at or before startTime; when false,
        /// it is the first sync point strictly after it.
        /// </summary>
        private bool isStartTimeIncluded;

        /// <summary>
        /// Both limiters are optional. A null limiter, or a format version below 1, means that
        /// limit is never consulted. Video and audio both start requested.
        /// </summary>
        public IndexNavigator(IIndexFormatReader indexFormatReader, MediaFrameDataRateLimiter videoDataRateLimiter = null, MediaFrameRateLimiter videoFrameRateLimiter = null)
        {
            Parameter.RequiresNotNull(indexFormatReader, "indexFormatReader");
            log.Debug("Constructing");
            this.indexFormatReader = indexFormatReader;
            this.videoDataRateLimiter = videoDataRateLimiter;
            this.videoFrameRateLimiter = videoFrameRateLimiter;
            indexSearcher = new IndexSearcher(indexFormatReader);
            isVideoRequested = true;
            isAudioRequested = true;
            startTime = DateTime.MaxValue;
            nextFrameState = NextFrameState.Idle;
        }

        public bool IsVideoRequested
        {
            get
            {
                return isVideoRequested;
            }

            // At least one kind of media must stay requested. Clearing this while audio is already
            // off throws and leaves the flag unchanged.
            set
            {
                if (!value && !isAudioRequested)
                {
                    throw new InvalidOperationException("Video or audio must be requested.");
                }

                isVideoRequested = value;
            }
        }

        public bool IsAudioRequested
        {
            get
            {
                return isAudioRequested;
            }

            set
            {
                if (!value && !isVideoRequested)
                {
                    throw new InvalidOperationException("Video or audio must be requested.");
                }

                isAudioRequested = value;
            }
        }

        private bool IsVideoDataRateLimitActive
        {
            // We don't know if format version 0 exists in the field,
            // but video data rate limiting was never implemented for format version 0,
            // hence it is safest to not activate limit for format version 0.
            get { return videoDataRateLimiter != null && indexFormatReader.FormatVersion >= 1; }
        }

        private bool IsVideoFrameRateLimitActive
        {
            // We don't know if format version 0 exists in the field,
            // but video frame rate limiting was never implemented for format version 0,
            // hence it is safest to not activate limit for format version 0.
            get { return videoFrameRateLimiter != null && indexFormatReader.FormatVersion >= 1; }
        }

        /// <summary>
        /// Loads the first section and uses that section's own start time, so the first media frame
        /// is the sync point at or before the section start. When the index has no section, it
        /// returns false and the navigator goes Idle.
        /// </summary>
        public bool LoadFirstSection()
        {
            isStartTimeIncluded = true;
            SetCurrentSectionHeader(indexSearcher.GetFirstSectionHeader());

            bool sectionHeaderFound;
            if (currentSectionHeader == null)
            {
                log.Debug("No section header found");
                startTime = DateTime.MinValue;
                sectionHeaderFound = false;
            }
            else
            {
                startTime = currentSectionHeader.StartTime;
                sectionHeaderFound = true;
            }

            log.Debug("Start time {0}", startTime.ToDetailedString());
            return sectionHeaderFound;
        }

        /// <summary>
        /// Loads the section containing time, or a dirty section that starts at or before it, and
        /// restarts the frame sequence. startTime is set even when no section matches; in that case
        /// the result is false and GetNextFrame returns null.
        /// </summary>
        public bool LoadSection(DateTime time, StartPosition startPosition)
        {
            // Doesn't support locating first frame before start time, hence the ony two valid StartPosition values.
            Parameter.Requires(startPosition == StartPosition.AtStartTime || startPosition == StartPosition.AfterStartTime);

            log.Debug("Load section using start time {0}, start position: {1}", time.ToDetailedString(), StartPositionConverter.ToText(startPosition));

            startTime = time;
            // This is true only for AtStartTime.
            isStartTimeIncluded = startPosition == StartPosition.AtStartTime;

            var sectionHeader = indexSearcher.GetSectionHeader(time);
            SetCurrentSectionHeader(sectionHeader);

            log.Debug("Start time {0}", startTime.ToDetailedString());

            return sectionHeader != null;
        }

        public long? GetNextFrame()
        {
            // Example for a section whose headers run: first header, StreamInfo, Media, then media
            // frames. Successive calls return the first header, the StreamInfo header (state
            // becomes Configuration), the Media header (state becomes FirstMedia), the sync point
            // found by ReadFirstMediaFrame, and then the filtered subsequent frames.
            switch (nextFrameState)
            {
                case NextFrameState.Idle:
                    return null;

                case NextFrameState.MediaType:
                {
                    // The section's first header is returned without checking its major format.
                    latestFrameHeader = indexFormatReader.GetFrameHeader(currentSectionHeader.FrameHeadersOffset);
                    long index = latestFrameHeader.Index;
                    nextFrameState = NextFrameState.StreamInfo;

                    return index;
                }

                case NextFrameState.StreamInfo:
                    return GetNextFrameWhenStateIsStreamInfo();

                case NextFrameState.Configuration:
                    return GetNextFrameWhenStateIsConfiguration();

                case NextFrameState.FirstMedia:
                    // ReadFirstMediaFrame can return null when no sync point follows an excluded
                    // start time. The state advances anyway.
                    long? headerIndex = ReadFirstMediaFrame();
                    nextFrameState = NextFrameState.SubsequentMedia;
                    return headerIndex;

                case NextFrameState.SubsequentMedia:
                    return ReadSubsequentMediaFrame();

                default:
                    throw new CodeErrorMediaException("Invalid next frame state: " + nextFrameState);
            }
        }

        /// <summary>
        /// Before any media frame has been returned, this jumps to the last frame of the last
        /// section in the index, not of the current one. From then on it steps back one header per
        /// call, whatever its major format and whatever the request flags are.
        /// </summary>
        public long? GetPreviousFrame()
        {
            switch (nextFrameState)
            {
                case NextFrameState.Idle:
                    return null;

                case NextFrameState.MediaType:
                case NextFrameState.Configuration:
                case NextFrameState.StreamInfo:
                case NextFrameState.FirstMedia:
                    SetCurrentSectionHeader(indexSearcher.GetLastSectionHeader());
                    latestFrameHeader = indexSearcher.GetLastFrame(currentSectionHeader);
                    nextFrameState = NextFrameState.SubsequentMedia;
                    return latestFrameHeader.Index;

                case NextFrameState.SubsequentMedia:
                    latestFrameHeader = indexSearcher.GetPreviousFrame(currentSectionHeader, latestFrameHeader);
                    // Reaching the section's start time returns null and sets FirstMedia. The next
                    // GetNextFrame therefore searches for the first sync point again instead of
                    // continuing backwards.
                    if (latestFrameHeader == null)
                    {
                        nextFrameState = NextFrameState.FirstMedia;
                        return null;
                    }
                    else
                    {
                        return latestFrameHeader.Index;
                    }

                default:
                    throw new CodeErrorMediaException("Invalid next frame state: " + nextFrameState);
            }
        }

        /// <summary>
        /// Reads the header after the section's first header. A StreamInfo header leads to the
        /// Configuration step. A Media header defers the sync-point search to the next call. A
        /// Video or Audio header means there are no leading headers, so the sync-point search runs
        /// at once; it searches from the section start, not from this header.
        /// </summary>
        private long? GetNextFrameWhenStateIsStreamInfo()
        {
            latestFrameHeader = indexFormatReader.GetFrameHeader(latestFrameHeader.NextFrameOffset);
            long? headerIndex;
            switch (latestFrameHeader.MajorFormat)
            {
                case MajorFormat.StreamInfo:
                    headerIndex = latestFrameHeader.Index;
                    nextFrameState = NextFrameState.Configuration;
                    break;

                case MajorFormat.Media:
                    headerIndex = latestFrameHeader.Index;
                    nextFrameState = NextFrameState.FirstMedia;
                    break;

                case MajorFormat.Video:
                case MajorFormat.Audio:
                    headerIndex = ReadFirstMediaFrame();
                    nextFrameState = NextFrameState.SubsequentMedia;
                    break;

                default:
                    throw new ParseMediaException(string.Format("Found unexpected major type: {0}",
                                                                latestFrameHeader.MajorFormat));
            }

            return headerIndex;
        }

        /// <summary>
        /// Reads the header after the StreamInfo header. Unlike the previous step, a second
        /// StreamInfo header here throws ParseMediaException.
        /// </summary>
        private long? GetNextFrameWhenStateIsConfiguration()
        {
            latestFrameHeader = indexFormatReader.GetFrameHeader(latestFrameHeader.NextFrameOffset);
            long? headerIndex;
            switch (latestFrameHeader.MajorFormat)
            {
                case MajorFormat.Video:
                case MajorFormat.Audio:
                    headerIndex = ReadFirstMediaFrame();
                    nextFrameState = NextFrameState.SubsequentMedia;
                    break;

                case MajorFormat.Media:
                    headerIndex = latestFrameHeader.Index;
                    nextFrameState = NextFrameState.FirstMedia;
                    break;

                default:
                    throw new ParseMediaException(string.Format("Found unexpected major type: {0}",
                                                                latestFrameHeader.MajorFormat));
            }

            return headerIndex;
        }

        private void SetCurrentSectionHeader(IndexSectionHeader sectionHeader)
        {
            currentSectionHeader = sectionHeader;
            nextFrameState = currentSectionHeader == null ? NextFrameState.Idle : NextFrameState.MediaType;
            latestFrameHeader = null;
        }

        /// <summary>
        /// Searches the current section for the first sync point of video, or of audio when video
        /// is not requested. A video sync point is passed to the active limiters with Include,
        /// without asking ShouldInclude, so the limits never drop the starting frame.
        /// </summary>
        private long? ReadFirstMediaFrame()
        {
            var firstMajorFormat = isVideoRequested ? MajorFormat.Video : MajorFormat.Audio;

            // Example with sync points at 10 and 20 and startTime 15: the included search picks 10
            // and the excluded search picks 20. If startTime lies before the first sync point, the
            // included search throws. If no sync point follows startTime, the excluded search
            // returns null.
            latestFrameHeader = isStartTimeIncluded ? FindPrecedingSyncPointFrame(firstMajorFormat) : FindNextSyncPointFrame(firstMajorFormat);

            if (latestFrameHeader == null)
            {
                return null;
            }

            log.Trace("Read sync point frame: {0}", latestFrameHeader);

            if (latestFrameHeader.MajorFormat == MajorFormat.Video)
            {
                if (IsVideoDataRateLimitActive)
                {
                    videoDataRateLimiter.Include(latestFrameHeader.Time, latestFrameHeader.IsSyncPoint, (int)latestFrameHeader.MediaSize);
                }

                if (IsVideoFrameRateLimitActive)
                {
                    videoFrameRateLimiter.Include(latestFrameHeader.Time, latestFrameHeader.IsSyncPoint);
                }
            }

            return latestFrameHeader.Index;
        }

        /// <summary>
        /// A null result means the section has no sync point of this format at or before startTime;
        /// it becomes a ParseMediaException.
        /// </summary>
        private IndexFrameHeader FindPrecedingSyncPointFrame(MajorFormat firstMajorFormat)
        {
            latestFrameHeader = indexSearcher.GetSyncPointFrame(currentSectionHeader, firstMajorFormat, startTime);

            if (latestFrameHeader == null)
            {
                throw new ParseMediaException("Could not find initial sync point header using major format " + firstMajorFormat + " and start time " + startTime.ToDetailedString());
            }

            return latestFrameHeader;
        }

        private IndexFrameHeader FindNextSyncPointFrame(MajorFormat firstMajorFormat)
        {
            return indexSearcher.GetNextSyncPointFrame(currentSectionHeader, firstMajorFormat, startTime);
        }

        /// <summary>
        /// With video requested, frames of both kinds are walked and filtered. With only audio
        /// requested, a format-filtered search skips video frames. Null marks the section end and
        /// leaves latestFrameHeader null.
        /// </summary>
        private long? ReadSubsequentMediaFrame()
        {
            latestFrameHeader = isVideoRequested ? ReadSubsequentVideoOrAudioFrame(latestFrameHeader)
                                                 : indexSearcher.GetNextFrame(currentSectionHeader, latestFrameHeader, MajorFormat.Audio);

            if (latestFrameHeader == null)
            {
                return null;
            }

            log.Trace("Read: {0}", latestFrameHeader);
            return latestFrameHeader.Index;
        }

        /// <summary>
        /// Walks forward until a video frame passes the limiters, or an audio frame arrives while
        /// audio is requested. Returns null at the section end, and throws GeneralMediaException on
        /// any other major format.
        /// </summary>
        private IndexFrameHeader ReadSubsequentVideoOrAudioFrame(IndexFrameHeader currentIndexFrameHeader)
        {
            bool shouldContinueLoop = true;
            IndexFrameHeader indexFrameHeader = currentIndexFrameHeader;
            while (shouldContinueLoop)
            {
                indexFrameHeader = indexSearcher.GetNextFrame(currentSectionHeader, indexFrameHeader);

                if (indexFrameHeader == null)
                {
                    break;
                }

                switch (indexFrameHeader.MajorFormat)
                {
                    case MajorFormat.Video:
                        shouldContinueLoop = !ShouldUseVideoFrame(indexFrameHeader);
                        break;

                    case MajorFormat.Audio:
                        shouldContinueLoop = !isAudioRequested;
                        break;

                    default:
                        throw new GeneralMediaException(string.Format("Invalid MajorFormat {0}. Expects Video or Audio.", indexFrameHeader.MajorFormat));
                }
            }

            return indexFrameHeader;
        }

        /// <summary>
        /// A video frame is used only when no active limiter rejects it. Every active limiter is
        /// then told the shared outcome through Include or Exclude. Example: the data limiter
        /// rejects and the frame limiter accepts, so shouldUse is false and both limiters get
        /// Exclude.
        /// </summary>
        private bool ShouldUseVideoFrame(IndexFrameHeader indexFrameHeader)
        {
            Parameter.Requires(indexFrameHeader.MajorFormat == MajorFormat.Video);

            bool shouldExcludeDueToDataRateLimit = IsVideoDataRateLimitActive && !videoDataRateLimiter.ShouldInclude(indexFrameHeader.Time, indexFrameHeader.IsSyncPoint, (int)indexFrameHeader.MediaSize);
            bool shouldExcludeDueToFrameRateLimit = IsVideoFrameRateLimitActive && !videoFrameRateLimiter.ShouldInclude(indexFrameHeader.Time, indexFrameHeader.IsSyncPoint);
            bool shouldUse = !shouldExcludeDueToDataRateLimit && !shouldExcludeDueToFrameRateLimit;

            if (shouldUse)
            {
                if (IsVideoDataRateLimitActive)
                {
                    videoDataRateLimiter.Include(indexFrameHeader.Time, indexFrameHeader.IsSyncPoint, (int)indexFrameHeader.MediaSize);
                }

                if (IsVideoFrameRateLimitActive)
                {
                    videoFrameRateLimiter.Include(indexFrameHeader.Time, indexFrameHeader.IsSyncPoint);
                }
            }
            else
            {
                if (IsVideoDataRateLimitActive)
                {
                    videoDataRateLimiter.Exclude(indexFrameHeader.Time, indexFrameHeader.IsSyncPoint, (int)indexFrameHeader.MediaSize);
                }

                if (IsVideoFrameRateLimitActive)
                {
                    videoFrameRateLimiter.Exclude(indexFrameHeader.Time, indexFrameHeader.IsSyncPoint);
                }
            }

            return shouldUse;
        }
    }
}
