/*
 * Decides whether a buffer file counts as finished and marks files as finished. A completed empty
 * file counts as finished without further checks. A non-empty one also needs an acceptable data
 * rate limit and both its index and media files present on disk.
 */
using Telvonex.Core.Logging;
using System;
using System.IO;
using System.Security;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
	public class BufferFileCompletion : IBufferFileCompletion
	{
		public bool IsFileCompleted(BufferFile bufferFile)
		{
			// Passing zero makes the rate check accept any file, since every limit is at least
			// zero.
			return IsFileCompleted(bufferFile, 0u);
		}

		public bool IsFileCompleted(BufferFile bufferFile, uint? minDataRateLimit)
		{
			if (bufferFile != null && bufferFile.IsCompleted)
			{
				if (bufferFile.IsEmpty)
				{
					return true;
				}
				if (IsMatchingDataRate(bufferFile, minDataRateLimit) && File.Exists(bufferFile.IndexFilePath))
				{
					return File.Exists(bufferFile.MediaFilePath);
				}
			}
			return false;
		}

		public void CompleteFile(BufferFile bufferFile)
		{
			if (!bufferFile.IsEmpty)
			{
				if (!bufferFile.StartTime.HasValue)
				{
					throw new InvalidOperationException("Buffer file does not have a valid start time.");
				}
				if (!bufferFile.StopTime.HasValue)
				{
					throw new InvalidOperationException("Buffer file does not have a valid stop time.");
				}
			}
			// Marking the file completed fires IsCompletedChanged before Size is set, so handlers
			// still see the old size.
			bufferFile.IsCompleted = true;
			bufferFile.Size = CalculateBufferFileSize(bufferFile);
		}

		private static long CalculateBufferFileSize(BufferFile bufferFile)
		{
			long indexFileSize = TryGetFileSize(bufferFile.IndexFilePath);
			long mediaFileSize = TryGetFileSize(bufferFile.MediaFilePath);
			return indexFileSize + mediaFileSize;
		}

		/// <summary>
		/// A missing or unreadable file is logged and counted as zero bytes, so one bad file lowers
		/// the total instead of failing completion.
		/// </summary>
		private static long TryGetFileSize(string filePath)
		{
			try
			{
				return new FileInfo(filePath).Length;
			}
			catch (UnauthorizedAccessException ex)
			{
				Log.Warn("Could not get file size of " + filePath, ex);
			}
			catch (IOException ex)
			{
				Log.Warn("Could not get file size of " + filePath, ex);
			}
			catch (SecurityException ex)
			{
				Log.Warn("Could not get file size of " + filePath, ex);
			}
			return 0L;
		}

		/// <summary>
		/// A file without a limit matches any request. A file with a limit matches only a requested
		/// minimum at or below it: limit 500 passes minimum 300 but fails 1000, and it also fails a
		/// null minimum.
		/// </summary>
		private static bool IsMatchingDataRate(BufferFile bufferFile, uint? minDataRateLimit)
		{
			if (!bufferFile.DataRateLimit.HasValue)
			{
				return true;
			}
			if (!minDataRateLimit.HasValue)
			{
				return false;
			}
			uint? dataRateLimit = bufferFile.DataRateLimit;
			uint? num = minDataRateLimit;
			return dataRateLimit.GetValueOrDefault() >= num.GetValueOrDefault() && dataRateLimit.HasValue & num.HasValue;
		}
	}
}
