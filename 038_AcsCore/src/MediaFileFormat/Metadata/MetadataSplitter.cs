/*
 * Routes each frame to one of two downstream filters by major format. Metadata frames go to the
 * metadata sink, and audio, video and image frames go to the media sink. Frames of any other
 * format go to both. Flush, Start and Stop are passed to both sinks, media sink first, and the
 * filter info lists both sinks.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.MediaFileFormat.Metadata
{
    public class MetadataSplitter : IFlushableMediaFrameWriteFilter
    {
        private readonly IFlushableMediaFrameWriteFilter mediaSink;
        private readonly IFlushableMediaFrameWriteFilter metadataSink;

        public MetadataSplitter(IFlushableMediaFrameWriteFilter mediaSink, IFlushableMediaFrameWriteFilter metadataSink)
        {
            this.mediaSink = mediaSink;
            this.metadataSink = metadataSink;
        }

        public void Write(MediaFrame mediaItem)
        {
            switch (mediaItem.MajorFormat)
            {
                case MajorFormat.MetaData:
                    {
                        metadataSink.Write(mediaItem);
                        break;
                    }

                case MajorFormat.Audio:
                case MajorFormat.Video:
                case MajorFormat.Image:
                    {
                        mediaSink.Write(mediaItem);
                        break;
                    }

                // Formats not listed above, such as MediaType, reach both sinks, so each output
                // also gets frames that are neither metadata nor media.
                default:
                    {
                        mediaSink.Write(mediaItem);
                        metadataSink.Write(mediaItem);
                        break;
                    }
            }
        }

        public void Flush()
        {
            // If the media sink throws, the metadata sink is not flushed.
            mediaSink.Flush();
            metadataSink.Flush();
        }

        public void Start()
        {
            Log.Debug(FormattableString.Invariant($"Start"));
            mediaSink.Start();
            metadataSink.Start();
        }

        public void Stop()
        {
            Log.Debug(FormattableString.Invariant($"Stop"));
            mediaSink.Stop();
            metadataSink.Stop();
        }

        public FilterInfo GetFilterInfo()
        {
            // Metadata sink info comes before media sink info, the reverse of the flush order.
            return new FilterInfo("MetadataSplitter", GetHashCode(), metadataSink.GetFilterInfo(), mediaSink.GetFilterInfo());
        }
    }
}
