/*
 * Internal set of file readers looked up by DataPosition and created on demand, then stopped and
 * removed singly, per file or all together.
 */
namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    internal interface IBufferFileReaderCollection
    {
        int Count { get; }
        IBufferFileReader GetOrCreateReader(DataPosition dataPosition);
        void StopAndRemoveReader(DataPosition dataPosition);
        void StopAndRemoveReadersForFile(BufferFile bufferFile);
        void StopAndRemoveAllReaders();
    }
}
