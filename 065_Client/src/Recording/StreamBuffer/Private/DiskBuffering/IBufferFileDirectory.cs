/*
 * Index-addressed store of BufferFile objects with a MaxCount and a RemovingBufferFile event.
 * Besides add, get, remove and clear by index, it reports buffered ranges, drops least critical
 * files, and searches from a start index for a file to buffer or an already buffered one, mostly
 * filtered by an optional minimum data-rate limit.
 */
using System;
using System.Collections.Generic;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IBufferFileDirectory
    {
        event EventHandler<RemovingBufferFileEventArgs> RemovingBufferFile;

        int BufferedFileCount { get; }
        int MaxCount { get; }

        void Add(int index, BufferFile bufferFile);
        BufferFile GetFile(int index);
        bool IsBufferFileCritical(int index, uint? minDataRateLimit);
        int IndexOfFile(BufferFile bufferFile);
        IList<BufferFile> RemoveLeastCriticalBufferFiles();
        void Clear();
        IList<BufferedRange> GetBufferedRanges(uint? minDataRateLimit);
        void RemoveAt(int index);
        BufferIndex FindNextFileToBuffer(int startIndex, uint? minDataRateLimit);
        BufferIndex FindNextBufferedFile(int startIndex, uint? minDataRateLimit);
        void FinishedReading();
    }
}
