/*
 * Opens a Stream from a path with explicit FileMode, FileAccess, FileShare and buffer size.
 */
using System.IO;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IFileStreamCreator
    {
        Stream CreateFileStream(string filePath, FileMode fileMode, FileAccess fileAccess,
            FileShare fileShare,
            int bufferSize);
    }
}
