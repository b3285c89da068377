/*
 * Creates an IBufferFileReader for a BufferFile, given a data-rate limiter and a frame-rate
 * limiter.
 */
using AcsCore.MediaFileFormat;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IBufferFileReaderFactory
    {
        IBufferFileReader Create(BufferFile bufferFile,
            MediaFrameDataRateLimiter mediaFrameDataRateLimiter,
            MediaFrameRateLimiter mediaFrameRateLimiter);
    }
}
