/*
 * Deletes a single BufferFile or a whole directory by path.
 */
namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IBufferFileRemover
    {
        void RemoveFile(BufferFile bufferFile);
        void RemoveDirectory(string directoryPath);
    }
}
