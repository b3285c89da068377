/*
 * Deletes a buffer file's media and index files and marks the file not completed, or deletes a
 * directory together with its contents.
 */
using CA.Core.IO;
using CA.Core.FileSystem;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public class BufferFileRemover : IBufferFileRemover
    {
        public void RemoveFile(BufferFile bufferFile)
        {
            FileUtilities.TryDelete(bufferFile.MediaFilePath);
            FileUtilities.TryDelete(bufferFile.IndexFilePath);

            // Clearing IsCompleted means completion checks and waiters no longer treat the deleted
            // file as ready.
            bufferFile.IsCompleted = false;
        }

		public void RemoveDirectory(string directoryPath) 
		{
			PathUtilities.TryDeleteDirectory(directoryPath, true);
		}
    }
}
