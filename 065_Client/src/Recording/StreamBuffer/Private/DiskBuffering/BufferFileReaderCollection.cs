/*
 * Keeps one started buffer file reader for each DataPosition. Readers are created through the
 * factory on first request and are stopped and disposed when removed. A single lock on the
 * dictionary guards every map change, while Start, Stop and Dispose run outside it so slow reader
 * calls do not hold up other callers. Each instance takes a process-wide increasing number, used
 * only to tag its debug log lines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    internal class BufferFileReaderCollection : IBufferFileReaderCollection
    {
        /// <summary>
        /// Starts at -1 so that the first instance, after Interlocked.Increment, gets identifier 0.
        /// </summary>
        private static int nextIdentifier = -1;

        private readonly IBufferFileReaderFactory bufferFileReaderFactory;
        /// <summary>
        /// DataPosition does not override Equals, so two positions map to the same reader only when
        /// they are the same object.
        /// </summary>
        private readonly Dictionary<DataPosition, IBufferFileReader> openReaders;
        private readonly int identifier;

        public BufferFileReaderCollection(IBufferFileReaderFactory bufferFileReaderFactory)
        {
            Parameter.RequiresNotNull(bufferFileReaderFactory, nameof(bufferFileReaderFactory));

            identifier = Interlocked.Increment(ref nextIdentifier);
            this.bufferFileReaderFactory = bufferFileReaderFactory;
            openReaders = new Dictionary<DataPosition, IBufferFileReader>();
        }

        public int Count 
        { 
            get 
            { 
                lock (openReaders)
                {
                    return openReaders.Count;
                }
            }
        }

        /// <summary>
        /// Returns the reader already kept for this position, or builds one from the position's
        /// current file and video limiters. Start is called only by the caller that added the
        /// reader.
        /// </summary>
        public IBufferFileReader GetOrCreateReader(DataPosition dataPosition)
        {
            Parameter.RequiresNotNull(dataPosition, nameof(dataPosition));
            Parameter.Requires(dataPosition.CurrentFile != null, "dataPosition must have a CurrentFile");

            var isNew = false;
            IBufferFileReader bufferFileReader;
            lock (openReaders)
            {
                if (!openReaders.TryGetValue(dataPosition, out bufferFileReader))
                {
                    bufferFileReader = bufferFileReaderFactory.Create(dataPosition.CurrentFile, dataPosition.VideoDataRateLimiter, dataPosition.VideoFrameRateLimiter);
                    openReaders.Add(dataPosition, bufferFileReader);

                    isNew = true;
                }
            }

            // Start runs after the lock is released, so a second caller may receive the same
            // reader before Start has finished.
            if (isNew)
            {
                bufferFileReader.Start();
            }

            return bufferFileReader;
        }

        /// <summary>
        /// A position with no reader is logged at debug level and ignored; otherwise the entry is
        /// removed under the lock, and the reader is stopped and disposed after it.
        /// </summary>
        public void StopAndRemoveReader(DataPosition dataPosition)
        {
            Parameter.RequiresNotNull(dataPosition, nameof(dataPosition));

            IBufferFileReader reader;

            lock (openReaders)
            {
                if (!openReaders.TryGetValue(dataPosition, out reader))
                {
                    Log.Debug("<{0}> Could not find a file reader to stop.", identifier);
                    return;
                }

                openReaders.Remove(dataPosition);
            }

            reader.Stop();
            reader.Dispose();
        }

        /// <summary>
        /// Finds every reader whose BufferFile equals the given file with ==. The keys are copied
        /// to a list first because removing entries while enumerating the dictionary would throw.
        /// </summary>
        public void StopAndRemoveReadersForFile(BufferFile bufferFile)
        {
            Parameter.RequiresNotNull(bufferFile, nameof(bufferFile));

            IList<IBufferFileReader> readersToStop = new List<IBufferFileReader>();

            lock (openReaders)
            {
                var positionsToRemove = openReaders
                    .Where(keyValuePair => keyValuePair.Value.BufferFile == bufferFile)
                    .Select(keyValuePair => keyValuePair.Key)
                    .ToList();

                foreach (var position in positionsToRemove)
                {
                    readersToStop.Add(openReaders[position]);
                    openReaders.Remove(position);
                }
            }

            if (readersToStop.Any())
            {
                Log.Debug("<{0}> Stopping readers for file: {1}.", identifier, bufferFile.MediaFilePath);
                foreach (var reader in readersToStop)
                {
                    reader.Stop();
                    reader.Dispose();
                }
            }
        }

        /// <summary>
        /// Takes a snapshot of the readers and clears the map under the lock, so new requests start
        /// fresh while the old readers are stopped and disposed outside it.
        /// </summary>
        public void StopAndRemoveAllReaders()
        {
            IList<IBufferFileReader> readers;

            lock (openReaders)
            {
                readers = openReaders.Values.ToList();
                openReaders.Clear();
            }

            if (readers.Any())
            {
                Log.Debug("<{0}> Stopping {1} readers.", identifier, readers.Count);

                foreach (var reader in readers)
                {
                    reader.Stop();
                    reader.Dispose();
                }
            }
        }
    }
}
