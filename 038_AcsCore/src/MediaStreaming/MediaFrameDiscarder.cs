/*
 * Optionally removes audio, application data or both from a stream while always keeping video.
 * Data frames of a discarded format are dropped. Media-types frames are decoded through the type
 * service, reduced to the allowed types and rebuilt, so downstream filters see a type list that
 * matches the frames they will get. Frames of any other format pass unchanged. Both flags are
 * fixed at construction.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;

namespace AcsCore.MediaStreaming
{
    public class MediaFrameDiscarder : IWriteFilter<MediaFrame>
    {
        private readonly ILog log = Log.Create();
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly bool discardAudio;
        private readonly bool discardApplicationData;

        private IWriteFilter<MediaFrame> output;

        public MediaFrameDiscarder(ITelvonexMediaTypeService telvonexMediaTypeService, bool discardAudio, bool discardApplicationData)
        {
            this.discardAudio = discardAudio;
            this.discardApplicationData = discardApplicationData;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            log.Debug<bool>("Discarding audio: {0}", discardAudio);
            log.Debug<bool>("Discarding application data: {0}", discardApplicationData);
        }

        public IWriteFilter<MediaFrame> Output
        {
            get => output;
            set
            {
                // A second assignment throws InvalidOperationException, so the downstream filter
                // cannot be swapped.
                if (output != null)
                {
                    throw new System.InvalidOperationException("Output filter already set.");
                }
                output = value;
            }
        }

        public void Start()
        {
            log.Debug("Start");
            output.Start();
        }

        public void Stop()
        {
            log.Debug("Stop");
            output.Stop();
        }

        public void Write(MediaFrame mediaItem)
        {
            log.Trace<MediaFrame>("Write: {0}", mediaItem);
            // Handled before the discard checks, so the type description itself is never dropped,
            // only trimmed.
            if (mediaItem.MajorFormat == MajorFormat.MediaTypes)
            {
                output.Write(GetFilteredMediaTypeFrame(mediaItem));
                return;
            }

            if (discardAudio && mediaItem.MajorFormat == MajorFormat.AudioData)
            {
                return;
            }

            if (discardApplicationData && mediaItem.MajorFormat == MajorFormat.ApplicationData)
            {
                return;
            }

            // Video, kept formats and any other format reach the output as they are.
            output.Write(mediaItem);
        }

        public FilterInfo GetFilterInfo()
        {
            // The flags are reported as "True" or "False" next to the output's info, so Output
            // must be set first.
            return new FilterInfo(
                nameof(MediaFrameDiscarder),
                GetHashCode(),
                new Dictionary<string, string>
                {
                    { nameof(discardAudio), $"{discardAudio}" },
                    { nameof(discardApplicationData), $"{discardApplicationData}" }
                },
                Output.GetFilterInfo());
        }

        private MediaFrame GetFilteredMediaTypeFrame(MediaFrame originalMediaTypeFrame)
        {
            // Round trip: decode the type list, filter it, then encode a new media-types frame.
            var mediaTypes = telvonexMediaTypeService.GetMediaTypes(originalMediaTypeFrame);
            var allowedMediaTypes = GetAllowedMediaTypes(mediaTypes);
            return telvonexMediaTypeService.CreateMediaTypeFrame(allowedMediaTypes);
        }

        private List<TelvonexMediaType> GetAllowedMediaTypes(
            IReadOnlyList<TelvonexMediaType> mediaTypes)
        {
            // Types are regrouped as video, then audio, then application data, so their original
            // order is lost. For example, [audio, video] with nothing discarded becomes [video,
            // audio]. Types of any other major format are left out.
            var allowedMediaTypes = new List<TelvonexMediaType>();
            allowedMediaTypes.AddRange(mediaTypes.Where(type => type.MajorFormat == MajorFormat.VideoData));
            if (!discardAudio)
            {
                allowedMediaTypes.AddRange(mediaTypes.Where(type => type.MajorFormat == MajorFormat.AudioData));
            }

            if (!discardApplicationData)
            {
                allowedMediaTypes.AddRange(mediaTypes.Where(type => type.MajorFormat == MajorFormat.ApplicationData));
            }

            return allowedMediaTypes;
        }
    }
}
