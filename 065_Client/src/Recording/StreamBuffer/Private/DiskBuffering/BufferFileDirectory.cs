/*
 * Keeps a fixed array of slots, one optional buffered file per index, and tracks the index a
 * reader last requested so that files near it count as critical and are kept when space is
 * reclaimed. GetFile sets that reading position and FinishedReading clears it; while it is unset,
 * no file is critical. Every removal of a single file, whether by replacement, RemoveAt or
 * eviction, goes through RemoveFile, which raises RemovingBufferFile and then asks the remover to
 * delete it. Slot reads and writes take syncRoot, but these single-file events and remover calls
 * run after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public class BufferFileDirectory : IBufferFileDirectory
    {
        /// <summary>
        /// One slot per index; null means nothing is stored there. The length is fixed at maxCount
        /// and is what MaxCount reports.
        /// </summary>
        private readonly BufferFile[] bufferFiles;
        private readonly IBufferFileRemover bufferFileRemover;
        private readonly IBufferFileCompletion bufferFileCompletion;
        private readonly string directoryPath;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Index last passed to GetFile, or null before any read and after FinishedReading. All
        /// criticality checks are measured from it.
        /// </summary>
        private int? lastRequestedIndex;

        public BufferFileDirectory(IBufferFileRemover bufferFileRemover, IBufferFileCompletion bufferFileCompletion, string directoryPath, int maxCount)
        {
            this.bufferFileRemover = bufferFileRemover;
            this.bufferFileCompletion = bufferFileCompletion;
            this.directoryPath = directoryPath;
            bufferFiles = new BufferFile[maxCount];
            MarginForward = 1;
            MarginBackward = 1;
            MarginDataRateLimitForward = 1;
        }

        public event EventHandler<RemovingBufferFileEventArgs> RemovingBufferFile;

        public int BufferedFileCount
        {
            // Counts occupied slots, whether or not their files are completed.
            get { return bufferFiles.Count(file => file != null); }
        }

        public int MaxCount
        {
            get { return bufferFiles.Length; }
        }

        /// <summary>
        /// Slots after the reading index that stay critical. With the reading index at 5 and both
        /// margins at 1, indexes 4, 5 and 6 are critical.
        /// </summary>
        internal int MarginForward { get; set; }

        /// <summary>
        /// Slots before the reading index that stay critical, and where eviction from the beginning
        /// stops.
        /// </summary>
        internal int MarginBackward { get; set; }

        /// <summary>
        /// Slots from the reading index onward that must hold a completed file of a sufficient data
        /// rate limit, or they count as critical.
        /// </summary>
        internal int MarginDataRateLimitForward { get; set; }

        public void Add(int index, BufferFile bufferFile)
        {
            ThrowIfOutOfRange(index);
            if (bufferFile == null)
            {
                throw new ArgumentNullException("bufferFile");
            }
            BufferFile previousBufferFile;
            lock (syncRoot)
            {
                // The swap happens under the lock, but the replaced file is removed outside it, so
                // event handlers do not run while the lock is held.
                previousBufferFile = bufferFiles[index];
                bufferFiles[index] = bufferFile;
            }
            if (previousBufferFile != null)
            {
                Log.Debug("Replacing file with start time {0}", previousBufferFile.StartTime);
                RemoveFile(previousBufferFile);
            }
        }

        public BufferFile GetFile(int index)
        {
            ThrowIfOutOfRange(index);
            lock (syncRoot)
            {
                if (bufferFiles[index] == null)
                {
                    throw new KeyNotFoundException("The buffer file has not been added to this directory. Index: " + index);
                }
                // Records the reading position that IsBufferFileCritical and eviction work from.
                lastRequestedIndex = index;
                return bufferFiles[index];
            }
        }

        public bool IsBufferFileCritical(int index, uint? minDataRateLimit)
        {
            ThrowIfOutOfRange(index);
            lock (syncRoot)
            {
                // Without a reading position, nothing is critical.
                if (!lastRequestedIndex.HasValue)
                {
                    return false;
                }
                // Critical when the index lies inside the margin window around the reading index,
                // or lies in the data-rate window without a suitable completed file.
                return !HasBufferedEnoughForward(index) || !HasBufferedWithCorrectDataLimit(index, minDataRateLimit);
            }
        }

        public void FinishedReading()
        {
            lock (syncRoot)
            {
                lastRequestedIndex = null;
            }
        }

        public int IndexOfFile(BufferFile bufferFile)
        {
            lock (syncRoot)
            {
                // Returns -1 when the file is not in any slot.
                return Array.IndexOf(bufferFiles, bufferFile);
            }
        }

        public IList<BufferFile> RemoveLeastCriticalBufferFiles()
        {
            // The limit of 0 is passed to the completion check when looking for the first stored
            // file.
            int? firstBufferedIndex = FindFileWithState(0, true, 0);
            if (!firstBufferedIndex.HasValue)
            {
                return new List<BufferFile>();
            }

            // Example with the reading index at 5 and margins of 1: a first buffered file at 4 is
            // critical, so only the last file is trimmed; a first file at 2 is not, so files 2 and
            // 3 are removed.
            if (IsBufferFileCritical(firstBufferedIndex.Value, 0))
            {
                return RemoveUncriticalFileAtEnd();
            }
            return RemoveUncriticalFilesAtBeginning(firstBufferedIndex.Value);
        }

        public void Clear()
        {
            lock (syncRoot)
            {
                Log.Debug("Removing all files");
                // Deletes the whole directory at once, so no RemovingBufferFile event is raised
                // for the files cleared below.
                bufferFileRemover.RemoveDirectory(directoryPath);

                for (int i = 0; i < bufferFiles.Length; i++)
                {
                    bufferFiles[i] = null;
                }
            }
        }

        /// <summary>
        /// Merges runs of adjacent completed files that meet the limit into ranges. Example with
        /// four slots where 0, 1 and 3 qualify: two ranges result, slots 0 to 1 flagged
        /// IsAtBeginning and slot 3 flagged IsAtEnd.
        /// </summary>
        public IList<BufferedRange> GetBufferedRanges(uint? minDataRateLimit)
        {
            lock (syncRoot)
            {
                IList<BufferedRange> bufferedRanges = new List<BufferedRange>();
                BufferedRange tempBufferedRange = null;
                for (int currentIndex = 0; currentIndex < bufferFiles.Length; currentIndex++)
                {
                    if (bufferFiles[currentIndex] != null && bufferFiles[currentIndex].IsCompleted && IsHigherOrEqualDataRateLimit(bufferFiles[currentIndex].DataRateLimit, minDataRateLimit))
                    {
                        if (tempBufferedRange == null)
                        {
                            tempBufferedRange = new BufferedRange();
                            bufferedRanges.Add(tempBufferedRange);
                            // Relies on completed files having StartTime and StopTime set, since
                            // .Value throws on a null.
                            tempBufferedRange.StartTime = bufferFiles[currentIndex].StartTime.Value;
                            if (currentIndex == 0)
                            {
                                tempBufferedRange.IsAtBeginning = true;
                            }
                        }
                        // Each further file in the run pushes the range end to its own stop time.
                        tempBufferedRange.StopTime = bufferFiles[currentIndex].StopTime.Value;
                        if (currentIndex == bufferFiles.Length - 1)
                        {
                            tempBufferedRange.IsAtEnd = true;
                        }
                    }
                    else
                    {
                        if (tempBufferedRange != null)
                        {
                            // An empty, incomplete or lower-rate slot ends the run, so the next
                            // qualifying file starts a new range.
                            tempBufferedRange = null;
                        }
                    }
                }
                return bufferedRanges;
            }
        }

        public void RemoveAt(int index)
        {
            BufferFile bufferFile = null;
            lock (syncRoot)
            {
                // An empty slot is a no-op: no event and no remover call.
                if (bufferFiles[index] != null)
                {
                    bufferFile = bufferFiles[index];
                    bufferFiles[index] = null;
                }
            }

            if (bufferFile != null)
            {
                Log.Debug("Removing file with start time {0}", bufferFile.StartTime);
                RemoveFile(bufferFile);
            }
        }

        public BufferIndex FindNextFileToBuffer(int startIndex, uint? minDataRateLimit)
        {
            // Finds the first slot at or after startIndex that the completion check does not
            // report as completed.
            int? foundIndex = FindFileWithState(startIndex, false, minDataRateLimit);
            if (!foundIndex.HasValue)
            {
                return null;
            }

            var fileIndex = foundIndex.Value - 1;
            // Example: if slots 3 and 4 are completed and 5 is not, starting at 3 gives Index 5
            // and Time set to slot 4's StopTime. Time is null at index 0 or when the previous slot
            // is empty.
            BufferFile previousFile = fileIndex == -1 ? null : bufferFiles[fileIndex];
            return new BufferIndex
                   {
                       Index = foundIndex.Value,
                       Time = previousFile == null ? (DateTime?) null : previousFile.StopTime
                   };
        }

        public BufferIndex FindNextBufferedFile(int startIndex, uint? minDataRateLimit)
        {
            int? foundIndex = FindFileWithState(startIndex, true, minDataRateLimit);
            if (!foundIndex.HasValue)
            {
                return null;
            }

            var index = new BufferIndex { Index = foundIndex.Value };
            BufferFile foundFile = bufferFiles[foundIndex.Value];
            DateTime? startTime = foundFile == null ? (DateTime?) null : foundFile.StartTime;
            if (startTime.HasValue)
            {
                // One tick, 100 nanoseconds, before the found file's start time.
                index.Time = startTime.Value - TimeSpan.FromTicks(1);
            }

            return index;
        }

        /// <summary>
        /// Virtual so that a derived class can act on or intercept the event.
        /// </summary>
        protected virtual void OnRemovingBufferFile(RemovingBufferFileEventArgs e)
        {
            RaiseEvent(RemovingBufferFile, e);
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void RemoveFile(BufferFile bufferFile)
        {
            // The event is raised before deletion, so handlers still see the file before the
            // remover deletes it.
            OnRemovingBufferFile(new RemovingBufferFileEventArgs(bufferFile));
            bufferFileRemover.RemoveFile(bufferFile);
        }

        private static bool IsHigherOrEqualDataRateLimit(uint? actualDataRateLimit, uint? requiredDataRateLimit)
        {
            // A file with no limit satisfies any requirement.
            if (!actualDataRateLimit.HasValue)
            {
                return true;
            }
            if (!requiredDataRateLimit.HasValue)
            {
                // A file with a limit fails a null requirement.
                return false;
            }
            return actualDataRateLimit >= requiredDataRateLimit;
        }

        private static bool HasBufferFileCorrectDataLimit(BufferFile file, uint? minDataRateLimit)
        {
            if (file != null && file.IsCompleted)
            {
                // Like IsHigherOrEqualDataRateLimit, except the file must also be completed. With
                // a null minimum, the lifted >= is false, so only files without a limit pass.
                return file.DataRateLimit == null || file.DataRateLimit >= minDataRateLimit;
            }
            return false;
        }

        private bool HasBufferedEnoughForward(int index)
        {
            int localIndex = lastRequestedIndex.Value;
            // True when the index lies outside the window from localIndex - MarginBackward to
            // localIndex + MarginForward, inclusive.
            return (index < localIndex - MarginBackward ||
                    localIndex + MarginForward < index);
        }

        private bool HasBufferedWithCorrectDataLimit(int index, uint? minDataRateLimit)
        {
            int localIndex = lastRequestedIndex.Value;
            // Clamped so that the window never runs past the last slot.
            int lastDataRateIndex = Math.Min(localIndex + MarginDataRateLimitForward, bufferFiles.Length - 1);
            if (localIndex <= index && index <= lastDataRateIndex)
            {
                BufferFile file = bufferFiles[index];
                return HasBufferFileCorrectDataLimit(file, minDataRateLimit);
            }
            // Indexes outside the data-rate window always pass this check.
            return true;
        }

        private int? FindFileWithState(int startIndex, bool isBuffered, uint? minDataRateLimit)
        {
            int currentIndex;
            lock (syncRoot)
            {
                currentIndex = startIndex;
                // The slot, which may be null, is passed to the completion check as is. The scan
                // stops at the first slot whose completion state matches isBuffered.
                while (currentIndex < bufferFiles.Length && bufferFileCompletion.IsFileCompleted(bufferFiles[currentIndex], minDataRateLimit) != isBuffered)
                {
                    ++currentIndex;
                }
                if (currentIndex >= bufferFiles.Length)
                {
                    return null;
                }
            }
            return currentIndex;
        }

        private IList<BufferFile> RemoveUncriticalFilesAtBeginning(int firstBufferedIndex)
        {
            IList<BufferFile> removedList = new List<BufferFile>();

            int lastIndexToRemove;
            lock (syncRoot)
            {
                // With a reading index of 5 and MarginBackward 1, the loop stops before 4 and so
                // removes through index 3. Without a reading index, it runs to the end of the
                // array. If the bound is at or below firstBufferedIndex, nothing is removed.
                lastIndexToRemove = lastRequestedIndex == null
                                        ? bufferFiles.Length
                                        : lastRequestedIndex.Value - MarginBackward;
            }

            for (int i = firstBufferedIndex; i < lastIndexToRemove; i++)
            {
                BufferFile removedFile = null;
                lock (syncRoot)
                {
                    // Incomplete files in the range are left in place. The lock is taken per slot,
                    // so removal happens outside it.
                    if (bufferFileCompletion.IsFileCompleted(bufferFiles[i]))
                    {
                        removedFile = bufferFiles[i];
                        bufferFiles[i] = null;
                    }
                }

                if (removedFile != null)
                {
                    removedList.Add(removedFile);
                    RemoveFile(removedFile);
                }
            }
            Log.Debug("Removed {0} files before critical file", removedList.Count);
            return removedList;
        }

        private IList<BufferFile> RemoveUncriticalFileAtEnd()
        {
            BufferFile removedFile = null;
            lock (syncRoot)
            {
                // IsBufferFileCritical takes syncRoot again; the re-entry is allowed because
                // Monitor locks are reentrant. At most one file, the last completed one, is
                // removed, and only when it is not critical.
                int indexFromEnd = IndexOfLastBufferedFile();
                if (indexFromEnd != -1 && !IsBufferFileCritical(indexFromEnd, 0))
                {
                    removedFile = bufferFiles[indexFromEnd];
                    bufferFiles[indexFromEnd] = null;
                }
            }

            var removedList = new List<BufferFile>(1);

            if (removedFile != null)
            {
                removedList.Add(removedFile);
                RemoveFile(removedFile);
                Log.Debug("Removed one file after critical file");
            }
            return removedList;
        }

        private int IndexOfLastBufferedFile()
        {
            // Scans backward and returns -1 when no slot reports a completed file.
            for (int index = bufferFiles.Length - 1; index >= 0; --index)
            {
                if (bufferFileCompletion.IsFileCompleted(bufferFiles[index]))
                {
                    return index;
                }
            }
            return -1;
        }

        private void ThrowIfOutOfRange(int index)
        {
            // Gives the valid range 0 to MaxCount - 1 for Add, GetFile and IsBufferFileCritical.
            if (index < 0 || bufferFiles.Length <= index)
            {
                throw new ArgumentOutOfRangeException("index", index, "Must be 0 <= index < MaxCount.");
            }
        }
    }
}
