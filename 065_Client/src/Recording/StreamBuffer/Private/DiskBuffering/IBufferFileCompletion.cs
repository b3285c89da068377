/*
 * Checks or marks BufferFile completion; one IsFileCompleted overload takes an optional minimum
 * data-rate limit.
 */
namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IBufferFileCompletion
    {
        bool IsFileCompleted(BufferFile bufferFile);
        bool IsFileCompleted(BufferFile bufferFile, uint? minDataRateLimit);
        void CompleteFile(BufferFile bufferFile);
    }
}
