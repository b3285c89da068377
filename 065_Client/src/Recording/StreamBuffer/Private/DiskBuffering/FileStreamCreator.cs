/*
 * Opens buffer files as plain FileStream objects, passing mode, access, share and buffer size
 * straight through after logging the path and mode.
 */
using System.IO;
using Telvonex.Core.Logging;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
	/// <summary>
	/// File stream creator for creating temporary buffer files.
	/// </summary>
	public class FileStreamCreator : IFileStreamCreator
	{
		public Stream CreateFileStream(string filePath, FileMode fileMode, FileAccess fileAccess, FileShare fileShare, int bufferSize)
		{
			Log.Debug("Creating file stream for: {0}. FileMode: {1}.", filePath, fileMode);

			// Errors from the FileStream constructor, such as a missing directory or denied
			// access, reach the caller uncaught.
			return new FileStream(filePath, fileMode, fileAccess, fileShare, bufferSize);
		}
	}
}
