/*
 * Finds which buffer file holds the frame a reader wants, first blocking until the candidate file
 * is completed, is removed or a timeout passes. Each search waits on the current file and returns
 * null if IBufferFileCompletion does not report it completed at the given minimum data rate. It
 * then compares the position with the file's StartTime and StopTime to stay on that file or to
 * move to a neighbour from IBufferFileManager. The neighbour is waited on and checked the same
 * way. A null result means no usable file is available yet.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Telvonex.Core.Logging;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public class BufferFileSearcher : IBufferFileSearcher
    {
        private readonly IBufferFileManager bufferFileManager;
        private readonly IBufferFileCompletion bufferFileCompletion;

        public BufferFileSearcher(
            IBufferFileManager bufferFileManager,
            IBufferFileCompletion bufferFileCompletion)
        {
            this.bufferFileManager = bufferFileManager;
            this.bufferFileCompletion = bufferFileCompletion;
        }

        /// <summary>
        /// Example: for a file spanning 10:00 to 10:05, a request for 10:07 goes to the next file,
        /// 09:58 goes to the previous file, and 10:03 stays on this file.
        /// </summary>
        public BufferFile FindFileForRequestedFrame(BufferFile currentFile, DateTime requestedPosition, uint? minDataRateLimit)
        {
            WaitForBufferFile(currentFile);

            if (!bufferFileCompletion.IsFileCompleted(currentFile, minDataRateLimit))
            {
                return null;
			}

			if (currentFile.StopTime < requestedPosition)
			{
				return GetNextFile(currentFile, minDataRateLimit);
			}

			if (requestedPosition < currentFile.StartTime)
			{
				return SearchInPreviousFile(currentFile, requestedPosition, minDataRateLimit);
			}

			return currentFile;
		}

		/// <summary>
		/// Rejects a position earlier than the file's StartTime; a file with a null StartTime skips
		/// that check.
		/// </summary>
		public BufferFile FindFileForNextFrame(BufferFile currentFile, DateTime currentPosition, uint? minDataRateLimit)
		{
			if(currentFile.StartTime != null && currentPosition < (DateTime)currentFile.StartTime)
			{
                var message = string.Format(CultureInfo.InvariantCulture,
                    "The position must be >= currentFile.StartTime ({0:yyyy-MM-dd HH:mm:ss.fffffff})", currentFile.StartTime);
                throw new ArgumentOutOfRangeException("currentPosition", currentPosition, message);
			}

			WaitForBufferFile(currentFile);

			// An empty file has no next frame, so the search moves on to the next file.
			if (!bufferFileCompletion.IsFileCompleted(currentFile, minDataRateLimit))
			{
				return null;
			}

			// The <= means a reader already at StopTime, for example position 10:05 in a file
			// ending at 10:05, moves to the next file.
			if (currentFile.IsEmpty || currentFile.StopTime <= currentPosition)
			{
				return GetNextFile(currentFile, minDataRateLimit);
			}

			return currentFile;
		}

		/// <summary>
		/// A position at or before StartTime steps back one file; unlike SearchInPreviousFile, a
		/// missing or uncompleted previous file yields null here rather than an exception.
		/// </summary>
		public BufferFile FindFileForPreviousFrame(BufferFile currentFile, DateTime currentPosition, uint? minDataRateLimit)
		{
			WaitForBufferFile(currentFile);

			if (!bufferFileCompletion.IsFileCompleted(currentFile, minDataRateLimit))
			{
				return null;
			}

			if (currentPosition <= currentFile.StartTime)
			{
				var previousFile = bufferFileManager.GetPreviousFile(currentFile, minDataRateLimit);
				if (previousFile != null)
				{
					WaitForBufferFile(previousFile);

					if (bufferFileCompletion.IsFileCompleted(previousFile, minDataRateLimit))
					{
						return previousFile;
					}
				}

				return null;
			}

			return currentFile;
		}

        public BufferFile GetNextFile(BufferFile currentFile, uint? minDataRateLimit)
        {
            var nextFile = bufferFileManager.GetNextFile(currentFile, minDataRateLimit);

            if (nextFile != null)
            {
                WaitForBufferFile(nextFile);

                if (bufferFileCompletion.IsFileCompleted(nextFile, minDataRateLimit))
                {
                    return nextFile;
                }
            }

            return null;
        }

        /// <summary>
        /// Throws IOException for a null file, and checks completion without any data rate limit.
        /// </summary>
        public bool WaitForHeaderFrames(BufferFile currentFile)
        {
            if (currentFile == null)
            {
                throw new IOException("WaitForHeaderFrames - currentFile is null.");
            }

            WaitForBufferFile(currentFile);

            return bufferFileCompletion.IsFileCompleted(currentFile);
        }

        /// <summary>
        /// Subscribes to both events before testing IsCompleted, so a completion that lands between
        /// the test and the wait still signals the handle. The wait ends on completion, on removal
        /// of this file, or after PlaybackDiskBufferTimeout. Callers must recheck completion
        /// themselves, because the method returns in every case.
        /// </summary>
        private void WaitForBufferFile(BufferFile bufferFile)
        {
            using (var waitForFileEvent = new AutoResetEvent(false))
            {
                EventHandler<EventArgs> onIsCompletedChanged = (sender, e) =>
                {
                    if (bufferFile.IsCompleted)
                    {
                        TrySetEvent(waitForFileEvent);
                    }
                };

                // Set only by the removal handler and read after the wait, solely to choose the
                // log message.
                var isRemoved = false;

                EventHandler<RemovingBufferFileEventArgs> onRemovingBufferFile = (sender, e) =>
                {
                    if (e.BufferFile == bufferFile)
                    {
                        isRemoved = true;
                        TrySetEvent(waitForFileEvent);
                    }
                };

                bufferFile.IsCompletedChanged += onIsCompletedChanged;
                bufferFileManager.RemovingBufferFile += onRemovingBufferFile;

                if (!bufferFile.IsCompleted)
                {
                    Log.Debug("Wait for file to complete.");
                    waitForFileEvent.WaitOne(Properties.Settings.Default.PlaybackDiskBufferTimeout);

                    LogWaitResult(bufferFile, isRemoved);
                }

                bufferFile.IsCompletedChanged -= onIsCompletedChanged;
                bufferFileManager.RemovingBufferFile -= onRemovingBufferFile;
            }
        }

        /// <summary>
        /// A handler can fire after the using block has disposed the handle, so the resulting
        /// ObjectDisposedException is logged and ignored.
        /// </summary>
        private static void TrySetEvent(AutoResetEvent autoResetEvent)
        {
            try
            {
                autoResetEvent.Set();
            }
            catch (ObjectDisposedException exception)
            {
                Log.Debug("Ignoring event since waiting is complete. {0}", exception);
            }
        }

        private static void LogWaitResult(BufferFile bufferFile, bool isRemoved)
        {
            if (bufferFile.IsCompleted)
            {
                Log.Debug("Finished waiting, buffer file is completed.");
                return;
            }

            if (isRemoved)
            {
                Log.Debug("Buffer file was removed while waiting for it to complete.");
                return;
            }

            Log.Warn("The file was not completely buffered within the timeout.");
        }

		/// <summary>
		/// Throws when there is no previous file. If the previous file completes, it is returned
		/// when its StopTime reaches the position; otherwise the current file is returned, since
		/// the position lies in the gap between the two files. Example: previous file ends at
		/// 09:59, current file starts at 10:00, and a request for 09:59:30 returns the current
		/// file. An uncompleted previous file yields null.
		/// </summary>
		private BufferFile SearchInPreviousFile(BufferFile currentFile, DateTime position, uint? minDataRateLimit)
		{
			var prevFile = bufferFileManager.GetPreviousFile(currentFile, minDataRateLimit);

			if (prevFile == null)
			{
				throw new ArgumentOutOfRangeException("position", position, "There is no matching file for this position.");
			}

			WaitForBufferFile(prevFile);

			BufferFile fileToReturn = null;
			if (bufferFileCompletion.IsFileCompleted(prevFile, minDataRateLimit))
			{
				if (prevFile.StopTime >= position)
				{
					fileToReturn = prevFile;
				}
				else
				{
					fileToReturn = currentFile;
				}
			}

			return fileToReturn;
		}
	}
}
