/*
 * Finds the BufferFile for a requested, next or previous frame from a current file and time, or
 * just the following file, under an optional minimum data-rate limit; WaitForHeaderFrames returns
 * a bool.
 */
using System;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IBufferFileSearcher
    {
        BufferFile FindFileForRequestedFrame(BufferFile currentFile, DateTime requestedPosition, uint? minDataRateLimit);
        BufferFile FindFileForNextFrame(BufferFile currentFile, DateTime currentPosition, uint? minDataRateLimit);
        BufferFile FindFileForPreviousFrame(BufferFile currentFile, DateTime currentPosition, uint? minDataRateLimit);
        BufferFile GetNextFile(BufferFile currentFile, uint? minDataRateLimit);
        bool WaitForHeaderFrames(BufferFile currentFile);
    }
}
