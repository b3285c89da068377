using AcsCore.MediaFileFormat.Index;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using CA.Core.Extensions.System;
using System;
using System.Linq;

namespace AcsCore.MediaFileFormat
{
    /// <summary>
    /// A class used for reading data from a media file. The class manages interleaving the media frames in the resulting <see cref="MediaFrame"/>.
    /// </summary>
    public class FileFormatReader : IMediaFrameReadFilter
    {
        private readonly ILog log = Log.Create();

        private readonly IMediaFormatReader mediaFormatReader;
        private readonly IndexNavigator indexNavigator;

        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IMediaFileFormatHandler mediaFileFormatHandler;
        private readonly object syncRoot = new object();
        private State state;
        private VideoEncoding videoEncoding;
        private AudioEncoding audioEncoding;
        private MediaFrame mediaTypeFrame;
        private bool returnMediaTypeFrame;

        private enum State
        {
            Idle,
            Reading
        }

        /// <summary>
        /// Constructs an instance of the <see cref="FileFormatReader"/> class.
        /// </summary>
        /// <param name="mediaFormatReader">The media format reader used for accessing the data in the media file.</param>
        /// <param name="indexFormatReader">The index format reader used for finding the correct put of the media file.</param>
        /// <param name="telvonexMediaTypeService">The service used to provide information regarding the media stream.</param>
        /// <param name="mediaFileFormatHandler">Handler containing information about the
        /// structure of the media file format.</param>
        /// <param name="videoDataRateLimiter">A reader filter limiting the data rate of the video frames.</param>
        /// <param name="videoFrameRateLimiter">A reader filter limiting the frame rate of the video frames.</param>
        public FileFormatReader(
            IMediaFormatReader mediaFormatReader,
            IIndexFormatReader indexFormatReader,
            ITelvonexMediaTypeService telvonexMediaTypeService,
            IMediaFileFormatHandler mediaFileFormatHandler,
            MediaFrameDataRateLimiter videoDataRateLimiter = null,
            MediaFrameRateLimiter videoFrameRateLimiter = null)
        {
            log.Debug("Constructing");

            if (mediaFormatReader == null)
            {
                throw new ArgumentNullException(nameof(mediaFormatReader));
            }

            if (indexFormatReader == null)
            {
                throw new ArgumentNullException(nameof(indexFormatReader));
            }

            this.mediaFormatReader = mediaFormatReader;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.mediaFileFormatHandler = mediaFileFormatHandler;
            indexNavigator = new IndexNavigator(indexFormatReader);
            state = State.Idle;
        }

        /// <summary>
        /// Gets or sets a value specifying if video should be read.
        /// </summary>
        public bool IsVideoRequested
        {
            get
            {
                lock (syncRoot)
                {
                    return indexNavigator.IsVideoRequested;
                }
            }
            set { lock (syncRoot) { indexNavigator.IsVideoRequested = value; } }
        }

        /// <summary>
        /// Gets or sets a value specifying if audio should be read.
        /// </summary>
        public bool IsAudioRequested
        {
            get
            {
                lock (syncRoot)
                {
                    return indexNavigator.IsAudioRequested;
                }
            }
            set { lock (syncRoot) { indexNavigator.IsAudioRequested = value; } }
        }

        /// <summary>
        /// Sets the time to which the media should be sought to.
        /// </summary>
        /// <param name="time">The target seek time.</param>
        /// <param name="startPosition"> The position from which should be used for selecting the start frame.
        /// <value> If Set to <see cref="StartPosition.BeforeOrAtStartTime" /> the frame before or at the <paramref name="time"/> is selected as the first frame.</value>
        /// <value> If Set to <see cref="StartPosition.AtOrAfterStartTime" /> the frame at or after the <paramref name="time"/> is selected as the first frame.</value>
        /// </param>
        public void SetStartTime(DateTime time, StartPosition startPosition = StartPosition.BeforeOrAtStartTime)
        {
            log.Debug("Set start time {0}", time.ToDetailedString());

            lock (syncRoot)
            {
                if (!indexNavigator.Seek(time, startPosition))
                {
                    Log.Debug($"Failed to seek to {time}");
                    state = State.Idle;
                    return;
                }

                // After a successful seek, the cached media type frame is returned again before
                // the frames at the new position. A failed seek leaves the reader idle until Start
                // is called.
                returnMediaTypeFrame = true;
            }
        }

        /// <summary>
        /// Starts the reading of the data.
        /// </summary>
        public void Start()
        {
            log.Debug("Start");

            lock (syncRoot)
            {
                // The media type frame is read before the encodings are reset. ReadMediaFrame sets
                // them from that frame, and the next two lines then put them back to Unknown.
                mediaTypeFrame = ReadMediaFrame(indexNavigator.GetMediaTypeFrameIndex());
                videoEncoding = VideoEncoding.Unknown;
                audioEncoding = AudioEncoding.Unknown;
                state = State.Reading;
                returnMediaTypeFrame = true;
            }
        }

        /// <summary>
        /// Reads the next next frame from the media file.
        /// </summary>
        public MediaFrame Read()
        {
            MediaFrame result;

            lock (syncRoot)
            {
                switch (state)
                {
                    case State.Idle:
                        // While idle, for example after end of stream or a failed seek, Read
                        // returns the default value instead of a frame.
                        result = default(MediaFrame);
                        break;

                    case State.Reading:
                        if (returnMediaTypeFrame)
                        {
                            result = mediaTypeFrame;
                            returnMediaTypeFrame = false;
                            break;
                        }
                        // The first Read after Start or a seek returns the media type frame, and
                        // later calls return content frames.
                        result = ReadMediaFrame();
                        break;

                    default:
                        throw Asserter.FailException("Invalid state: {0}", state);
                }
            }

            log.Trace("Read frame result: {0}", result);

            return result;
        }

        /// <summary>
        /// Reads the requested frame before the one last read, going back through the index; null when there is
        /// none before it in the current index section. Read goes on forward from the frame returned.
        /// </summary>
        public MediaFrame ReadPreviousFrame()
        {
            MediaFrame result = null;

            lock (syncRoot)
            {
                var previousFrame = indexNavigator.GetPreviousFrameIndex();
                if (previousFrame.HasValue)
                {
                    result = ReadMediaFrame(previousFrame.Value);
                }
            }

            log.Trace("Read previous frame result: {0}", result);

            return result;
        }

        /// <summary>
        /// Gets the filter info for this filter.
        /// </summary>
        /// <returns>
        /// A <see cref="FilterInfo"/> instance that describes this filter and the filter we're connected to.
        /// </returns>
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(FileFormatReader), GetHashCode());
        }

        private MediaFrame ReadMediaFrame()
        {
            long nextFrame;
            try
            {
                nextFrame = indexNavigator.GetNextFrameIndex();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Any non-fatal error while advancing the index is treated as the natural end of
                // the stream, and the reader stops.
                Log.Debug($"Returning EOS frame due to: {e}");
                state = State.Idle;
                return MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.NaturalEnding);
            }

            var frame = ReadMediaFrame(nextFrame);

            // Read a new frame in case the resulting frame is a jump frame.
            if (frame.MajorFormat == MajorFormat.Jump)
            {
                // Jump and media type frames in the file are skipped here. The media type frame is
                // skipped only after it has updated the encodings in the overload below.
                frame = ReadMediaFrame();
            }

            // Read a new frame in case the resulting frame is a media type frame.
            if (frame.MajorFormat == MajorFormat.MediaType)
            {
                frame = ReadMediaFrame();
            }

            return frame;
        }

        private MediaFrame ReadMediaFrame(long framePosition)
        {
            var storedMediaFrame = mediaFormatReader.GetFrame(framePosition);

            log.Trace("Read {0} bytes of media data", storedMediaFrame.Data.Length);

            var result = mediaFileFormatHandler.ToMediaFrame(storedMediaFrame, videoEncoding, audioEncoding);
            if (result.MajorFormat == MajorFormat.MediaType)
            {
                var mediaInformation = telvonexMediaTypeService.GetMediaInformation(result);
                // When a track is missing, its encoding becomes None rather than Unknown. Later
                // frames are decoded using these encodings.
                audioEncoding = mediaInformation.Audio?.AudioEncoding ?? AudioEncoding.None;
                videoEncoding = mediaInformation.Video?.VideoEncoding ?? VideoEncoding.None;
                result = GetMediaTypeFrame(result);
            }
            return result;
        }

        private MediaFrame GetMediaTypeFrame(MediaFrame mediaFrame)
        {
            // This reads the property, which takes syncRoot again; the lock is re-entrant, so this
            // does not deadlock.
            if (IsAudioRequested)
                return mediaFrame;

            // When audio is not requested, the frame is rebuilt with only the video media type.
            // First throws if the file has no video type.
            var mediaType =
                telvonexMediaTypeService.GetMediaTypes(mediaFrame).First(type => type.MajorFormat == MajorFormat.Video);

            return telvonexMediaTypeService.CreateMediaTypeFrame(mediaType);
        }

    }
}
