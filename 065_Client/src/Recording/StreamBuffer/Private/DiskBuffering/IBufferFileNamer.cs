/*
 * Builds a base file path for buffer files from a DateTime.
 */
using System;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IBufferFileNamer
    {
        string CreateFileBasePath(DateTime dateTime);
    }
}
