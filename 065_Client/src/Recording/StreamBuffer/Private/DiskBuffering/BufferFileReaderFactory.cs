/*
 * Builds buffer file readers that share one stream creator and read buffer size. A plain reader is
 * chosen when no limiter is given, and a reader that also receives the playback quality and
 * limiters is chosen otherwise.
 */
using AcsCore.MediaFileFormat;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public class BufferFileReaderFactory : IBufferFileReaderFactory
    {
        private readonly PlaybackQuality playbackQuality;
        private readonly int mediaFileReadBufferSize;
        private readonly IFileStreamCreator fileStreamCreator;

        public BufferFileReaderFactory(PlaybackQuality playbackQuality, int mediaFileReadBufferSize, IFileStreamCreator fileStreamCreator)
        {
            this.playbackQuality = playbackQuality;
            this.fileStreamCreator = fileStreamCreator;
            this.mediaFileReadBufferSize = mediaFileReadBufferSize;
        }

        public IBufferFileReader Create(BufferFile bufferFile, MediaFrameDataRateLimiter mediaFrameDataRateLimiter, MediaFrameRateLimiter mediaFrameRateLimiter)
        {
            // If either limiter is set, the second constructor is used, and the other limiter may
            // be passed as null; playbackQuality is given only in that case.
            if (mediaFrameDataRateLimiter == null && mediaFrameRateLimiter == null)
            {
                return new BufferFileReader(bufferFile, fileStreamCreator, mediaFileReadBufferSize);
            }

            return new BufferFileReader(bufferFile, fileStreamCreator, mediaFileReadBufferSize, playbackQuality, mediaFrameDataRateLimiter, mediaFrameRateLimiter);
        }
    }
}
