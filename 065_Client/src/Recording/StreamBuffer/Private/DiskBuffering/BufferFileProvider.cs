/*
 * Supplies the media and index streams a multiple-file writer records into, one pair of buffer
 * files at a time. The first ProvideMediaStream or ProvideIndexStream call after construction or
 * ResetStreams names a base path, registers a BufferFile with the manager and opens both files;
 * later calls return the same streams. The writer's start and stop events, hooked up by
 * Initialize, stamp the file's time span, and the stop event closes its streams. RequestRenewal
 * clears the flags so a fresh pair and a new writer id follow, then raises RenewalRequested.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Telvonex.Core.Logging;
using Acs = AcsCore.MediaFileFormat;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public class BufferFileProvider : Acs.IRecordingStreamProvider
    {
        /// <summary>
        /// Shared by all providers and starts at -1, so the first id handed out in the process is
        /// 0.
        /// </summary>
        private static int lastFileWriterId = -1;

        private readonly IBufferFileManager bufferFileManager;
        private readonly IBufferFileNamer bufferFileNamer;
        private readonly IFileStreamCreator fileStreamCreator;
        private BufferFile currentFile;
        private Acs.FileWriterId currentFileWriterId;
        private EventHandler<Acs.RenewalRequestEventArgs> cev;
        private Stream mediaStream;
        private Stream indexStream;
        private bool shouldGenerateNewId = true;
        private bool shouldCreateNewStreams = true;

        public BufferFileProvider(IBufferFileManager bufferFileManager, IBufferFileNamer bufferFileNamer, IFileStreamCreator fileStreamCreator)
        {
            this.bufferFileManager = bufferFileManager;
            this.bufferFileNamer = bufferFileNamer;
            this.fileStreamCreator = fileStreamCreator;
        }

        public event EventHandler<Acs.RenewalRequestEventArgs> RenewalRequested
        {
            // Lock-free add: snapshot cev, build the combined delegate, and store it only if cev
            // still holds the snapshot; if another thread changed it meanwhile, retry with the new
            // value.
            add
            {
                EventHandler<Acs.RenewalRequestEventArgs> oev;
                EventHandler<Acs.RenewalRequestEventArgs> nev;
                do
                {
                    oev = cev;
                    nev = (EventHandler<Acs.RenewalRequestEventArgs>)Delegate.Combine(oev, value);
                } while (Interlocked.CompareExchange(ref cev, nev, oev) != oev);
            }
            // Same compare-and-retry loop as add, using Delegate.Remove.
            remove
            {
                EventHandler<Acs.RenewalRequestEventArgs> oev;
                EventHandler<Acs.RenewalRequestEventArgs> nev;
                do
                {
                    oev = cev;
                    nev = (EventHandler<Acs.RenewalRequestEventArgs>)Delegate.Remove(oev, value);
                } while (Interlocked.CompareExchange(ref cev, nev, oev) != oev);
            }
        }

        public Acs.FileWriterId CurrentFileWriterId
        {
            get
            {
                // Drawn lazily once after construction or ResetStreams and then reused; ids from
                // all providers come from one counter, so they go 0, 1, 2 in request order.
                if (shouldGenerateNewId)
                {
                    currentFileWriterId = new Acs.FileWriterId(Interlocked.Increment(ref lastFileWriterId));
                    shouldGenerateNewId = false;
                }
                return currentFileWriterId;    
            }
        }

        public void Initialize(Acs.IMultipleFileWriter multipleFileWriter)
        {
            multipleFileWriter.FileWritingStarted += FileWriterFileWritingStarted;
            multipleFileWriter.FileWritingStopped += FileWriterFileWritingStopped;
        }

        public Stream ProvideMediaStream()
        {
            // Whichever of the two Provide methods runs first creates both streams, so the other
            // returns the matching file pair.
            if (shouldCreateNewStreams)
            {
                CreateStreams();
            }

            return mediaStream;
        }

        public Stream ProvideIndexStream()
        {
            if (shouldCreateNewStreams)
            {
                CreateStreams();
            }

            return indexStream;
        }

        public Stream ProvideMetadataStream()
        {
            throw new NotSupportedException("Buffring of metadata not supported.");
        }

        public void RequestRenewal(DateTime endTime)
        {
            // Flags are reset before the event, so handlers that call back into Provide or
            // CurrentFileWriterId already get a new file and id.
            ResetStreams();
            OnRenewalRequested(endTime);
        }

        public void ResetStreams()
        {
            // Only marks state; the open streams stay open until the writer's stop event disposes
            // them.
            shouldCreateNewStreams = true;
            shouldGenerateNewId = true;
        }

        protected virtual void OnRenewalRequested(DateTime endTime)
        {
            RaiseEvent(cev, new Acs.RenewalRequestEventArgs(endTime));
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            var raiseEvent = handler;
            if (raiseEvent != null)
            {
                raiseEvent(this, e);
            }
        }

        private void CreateStreams()
        {
            // UTC time drives the name, and the manager learns of the file before either stream
            // opens.
            var path = bufferFileNamer.CreateFileBasePath(DateTime.UtcNow);
            currentFile = new BufferFile
            {
                MediaFilePath = path + Acs.MediaFileFormatHandler.DefaultFileNameSuffix,
                IndexFilePath = path + Acs.Index.IndexFileFormatHandler.DefaultFileNameSuffix,
            };
            bufferFileManager.Add(currentFile);
            // Media gets a 5242880-byte (5 MiB) buffer and the index 1048576 bytes (1 MiB);
            // CreateNew makes the open throw if the path already exists.
            mediaStream = CreateFileStream(currentFile.MediaFilePath, 5242880); 
            indexStream = CreateFileStream(currentFile.IndexFilePath, 1048576);
            // Cleared only after both opens succeed; if one throws, the next request starts again
            // from naming.
            shouldCreateNewStreams = false;
        }

        private static void ThrowIfInvalidTimeInterval(DateTime startTime, DateTime stopTime)
        {
            if (stopTime < startTime)
            {
                var message = string.Format(CultureInfo.InvariantCulture, 
                    "Stop time must be greater than the start time of the file. Start time: {0:yyyy-MM-dd hh:mm:ss.fffff}, Stop time: {1:yyyy-MM-dd hh:mm:ss.fffff}.", startTime, stopTime);
                throw new InvalidOperationException(message);
            }
        }

        private void ThrowIfFileIsNull()
        {
            if (currentFile == null)
            {
                throw new InvalidOperationException("Current file may not be null.");
            }
        }

        private Stream CreateFileStream(string filePath, int bufferSize)
        {
            return fileStreamCreator.CreateFileStream(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.None, bufferSize);
        }

        private void FileWriterFileWritingStarted(object sender, Acs.FileWritingStartedEventArgs e)
        {
            Log.Debug("File writing start reported.");
            // Throws if writing starts before any stream was provided, as there is no file to
            // stamp.
            ThrowIfFileIsNull();
            currentFile.StartTime = e.StartTime;
        }

        private void FileWriterFileWritingStopped(object sender, Acs.FileWritingStoppedEventArgs e)
        {
            Log.Debug("File writing stop reported.");
            ThrowIfFileIsNull();
            // A stop with no recorded start, or a stop time earlier than the start, throws before
            // anything is closed; equal times are accepted.
            if (!currentFile.StartTime.HasValue)
            {
                throw new InvalidOperationException("Current file does not have a valid start time.");    
            }

            ThrowIfInvalidTimeInterval(currentFile.StartTime.Value, e.StopTime);
            currentFile.StopTime = e.StopTime;
            mediaStream.Dispose();
            indexStream.Dispose();
            // Clearing the fields does not set shouldCreateNewStreams, so new streams are opened
            // only after ResetStreams or RequestRenewal.
            mediaStream = null;
            indexStream = null;
        }
    }
}
