/*
 * Carries the source and read filter pair that FileLoopingFilter starts and reads together.
 */
using Telvonex.MediaStreaming;

namespace AcsCore.MediaStreaming
{
    public class FileLoopingFilters
    {
        public IMediaFrameReadFilter ReadFilter { get; set; }

        public ISourceFilter SourceFilter { get; set; }
    }
}
