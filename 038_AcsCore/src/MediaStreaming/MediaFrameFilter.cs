/*
 * Checks a media frame stream and passes the frames it accepts on to one downstream filter. The
 * first frame written must be a MediaType frame. Every MediaType frame is checked through the
 * media type service to make sure it describes each accepted major format. Frames whose major
 * format is not in the accepted list are dropped, including MediaType frames themselves unless
 * MediaType is listed. Output must be set once before Start, and Start and Stop are passed
 * straight on to it.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;


namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// A media frame filter.
    /// Checks that the first media frame is a MediaType, checks that the MediaType is supported
    /// and discards media frames with MajorFormats other than the ones given to the constructor.
    /// </summary>
    public class MediaFrameFilter : IWriteFilter<MediaFrame>
    {
        private readonly ILog log = Log.Create();
        private readonly IList<MajorFormat> acceptedFormats;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private IWriteFilter<MediaFrame> output;
        /// <summary>
        /// Once set, FirstFrameIsMediaType passes every later frame, whatever its major format.
        /// </summary>
        private bool receivedFirstFrame;

        public MediaFrameFilter(IList<MajorFormat> acceptedFormats, ITelvonexMediaTypeService telvonexMediaTypeService)
        {
            this.acceptedFormats = acceptedFormats;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
        }

        public IWriteFilter<MediaFrame> Output
        {
            get => output;
            set
            {
                // After a non-null output is assigned, any further assignment throws.
                if (output != null)
                {
                    throw new System.InvalidOperationException("Output filter already set.");
                }
                output = value;
            }
        }

        /// <inheritdoc />
        public void Start()
        {
            if (output == null)
            {
                throw new System.InvalidOperationException("Missing output filter.");
            }

            log.Debug("Start");
            output.Start();
        }

        /// <inheritdoc />
        public void Stop()
        {
            log.Debug("Stop");
            output.Stop();
        }

        /// <inheritdoc />
        public void Write(MediaFrame mediaItem)
        {
            log.Trace("Write: {0}", mediaItem);

            if (!FirstFrameIsMediaType(mediaItem))
            {
                throw new GeneralMediaException(
                    $"MajorFormat of first frame must be {nameof(MajorFormat.MediaType)}. Found {mediaItem.MajorFormat}");
            }

            if (mediaItem.MajorFormat == MajorFormat.MediaType)
            {
                var mediaTypes = telvonexMediaTypeService.GetMediaTypes(mediaItem);
                // Every accepted format must appear among the described media types. For example,
                // with accepted [Audio, Video] and a MediaType frame describing only Audio, this
                // throws.
                if (!acceptedFormats.All(x => mediaTypes.Any(m => m.MajorFormat == x)))
                {
                    throw new GeneralMediaException("This stream should have " + string.Join(", ", acceptedFormats) +
                        ".");
                }
            }

            // This is reached only after the checks above pass, so a rejected first frame leaves
            // the flag false and the next frame must again be MediaType.
            receivedFirstFrame = true;
            if (!acceptedFormats.Contains(mediaItem.MajorFormat))
            {
                log.Trace($"Discarding frame of type: {mediaItem.MajorFormat}");
                return;
            }

            output.Write(mediaItem);
        }

        public FilterInfo GetFilterInfo()
        {
            var description = new Dictionary<string, string>
            {
                { "acceptedFormats", string.Join(", ", acceptedFormats) },
            };

            // Chains the downstream filter's info, so this needs Output to be set.
            return new FilterInfo(nameof(MediaFrameFilter), this.GetHashCode(), description, this.Output.GetFilterInfo());
        }

        private bool FirstFrameIsMediaType(MediaFrame mediaFrame)
            => receivedFirstFrame || mediaFrame.MajorFormat == MajorFormat.MediaType;
    }
}
