/*
 * Writes an incoming frame stream into metadata files obtained from a recording stream provider.
 * While started, a BeginOfStream frame opens a new file, Application frames are appended to it,
 * and an EndOfStream frame flushes and closes it. When the provider raises RenewalRequested, the
 * writer closes the current file and opens a new one, so output continues across files. Write,
 * Flush, Stop and the renewal handler all take syncRoot, so a file is never switched while a frame
 * is being written.
 */
using System;
using Telvonex.MediaStreaming;
using System.IO;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.Core.Logging;
using Telvonex.Core.Contracts;

namespace AcsCore.MediaFileFormat.Metadata
{
    /// <summary>
    /// Writes result frames into a metadata file.
    /// </summary>
    public class MetadataFileWriter : IFlushableMediaFrameWriteFilter
    {
        /// <summary>
        /// Writes, flushes and renewals are acted on only while the state is Started. Otherwise
        /// they are logged and ignored.
        /// </summary>
        private enum State
        {
            Stopped,
            Started
        }

        private readonly ILog log = Log.Create();
        private readonly object syncRoot = new object();
        private readonly IRecordingStreamProvider recordingStreamProvider;

        private State state;
        /// <summary>
        /// Both fields are set and cleared together. A non-null metadataBinaryWriter means a file
        /// is open.
        /// </summary>
        private MetadataFormatWriter metadataFormatWriter;
        private BinaryWriter metadataBinaryWriter;

        private bool isDisposed;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="recordingStreamProvider">the recording stream provider.</param>
        public MetadataFileWriter(IRecordingStreamProvider recordingStreamProvider)
        {
            this.recordingStreamProvider = recordingStreamProvider;
        }

        /// <summary>
        /// Initializes a filter.
        /// </summary>
        public void Start()
        {
            ThrowIfDisposed();
            log.Debug("Start");

            // Subscribing happens before the state check. A renewal that arrives before the state
            // becomes Started is ignored by the handler.
            recordingStreamProvider.RenewalRequested += OnRecordingStreamProviderOnRenewalRequested;

            lock (syncRoot)
            {
                // Start is allowed only from Stopped.
                if (state == State.Started)
                {
                    throw new InvalidOperationException("Cannot start when state is " + state);
                }

                state = State.Started;
            }
        }

        /// <summary>
        /// Releases the filter and its resources.
        /// </summary>
        public void Stop()
        {
            ThrowIfDisposed();

            log.Debug("Stop");

            // The handler is removed first, so no renewal can reopen a file after Stop has closed
            // it.
            recordingStreamProvider.RenewalRequested -= OnRecordingStreamProviderOnRenewalRequested;

            lock (syncRoot)
            {
                // A second Stop does nothing.
                if (state == State.Stopped)
                {
                    log.Debug("Ignoring stop because state is {0}", state);
                    return;
                }

                state = State.Stopped;

                // The open file is closed before the provider resets its streams.
                StopFileWriter();
                recordingStreamProvider.ResetStreams();
            }
        }

        /// <summary>
        /// Writes a media item to a sink or passes it on to the next filter.
        /// </summary>
        /// <param name="mediaItem">the input media item.</param>
        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem, nameof(mediaItem));
            ThrowIfDisposed();

            lock (syncRoot)
            {
                // Frames written while stopped are dropped without error.
                if (state != State.Started)
                {
                    log.Debug("Ignoring write because state is {0}", state);
                    return;
                }

                log.Trace("Write {0}", mediaItem);
                WriteMediaItem(mediaItem);
            }
        }

        /// <summary>
        /// Flush contents to recording files.
        /// </summary>
        public void Flush()
        {
            log.Debug("Flush");
            ThrowIfDisposed();

            lock (syncRoot)
            {
                if (state != State.Started)
                {
                    log.Debug("Ignoring flush because state is {0}", state);
                    return;
                }

                try
                {
                    // Between an EndOfStream frame and the next BeginOfStream frame no file is
                    // open, so there is nothing to flush. Flush errors are logged and not thrown.
                    metadataFormatWriter?.Flush();
                }
                catch (MediaException e)
                {
                    log.Warn("Could not flush data to recording files: {0}", e);
                }
            }
        }

        /// <summary>
        /// Gets the filter info.
        /// </summary>
        /// <returns>The filter info.</returns>
#pragma warning disable CA1024 // Use properties where appropriate
        public FilterInfo GetFilterInfo()
#pragma warning restore CA1024 // Use properties where appropriate
        {
            return new FilterInfo(nameof(MetadataFileWriter), GetHashCode());
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    DisposeManagedResources();
                }

                isDisposed = true;
            }
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void DisposeManagedResources()
        {
            // Unsubscribing means the provider no longer calls back into the disposed instance.
            recordingStreamProvider.RenewalRequested -= OnRecordingStreamProviderOnRenewalRequested;

            if (metadataBinaryWriter != null)
            {
                metadataBinaryWriter.Dispose();
                metadataBinaryWriter = null;
            }
        }

        /// <summary>
        /// Major formats other than these three are ignored. Application frames rely on an earlier
        /// BeginOfStream frame having opened the format writer.
        /// </summary>
        private void WriteMediaItem(MediaFrame mediaItem)
        {
            if (mediaItem.MajorFormat == MajorFormat.BeginOfStream)
            {
                StartFileWriter();
            }
            else if (mediaItem.MajorFormat == MajorFormat.EndOfStream)
            {
                StopFileWriter();
            }
            else if (mediaItem.MajorFormat == MajorFormat.Application)
            {
                WriteApplicationData(mediaItem);
            }
        }

        private void StartFileWriter()
        {
            log.Debug("Starting file writer");
            // Two BeginOfStream frames without an EndOfStream frame between them throw here.
            if (metadataBinaryWriter != null)
            {
                throw new CodeErrorMediaException("File writers are not correctly stopped.");
            }

            try
            {
                try
                {
                    // MetadataFormatWriter requires the stream position to be 0. If it is not, it
                    // throws ArgumentException, which is not a MediaException, so the cleanup
                    // below does not run.
                    metadataBinaryWriter = new BinaryWriter(recordingStreamProvider.ProvideMetadataStream());

                    metadataFormatWriter = new MetadataFormatWriter(metadataBinaryWriter);
                }
                catch (IOException e)
                {
                    throw new WriteMediaException("Could not start file writers.", e);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new UnauthorizedAccessMediaException("Could not start file writers.", e);
                }

                log.Debug("file writer is assigned");
            }
            catch (MediaException)
            {
                // On a MediaException, a partly opened writer is closed and the provider streams
                // are reset before the exception is rethrown. This leaves no file open, so a later
                // BeginOfStream frame can try again.
                if (metadataBinaryWriter != null)
                {
                    CloseMetadataBinaryWriter();
                }

                recordingStreamProvider.ResetStreams();

                throw;
            }
        }

        private void StopFileWriter()
        {
            log.Debug("Stopping file writer");
            if (metadataBinaryWriter != null)
            {
                try
                {
                    // A flush failure is only logged, so the file is still closed.
                    metadataFormatWriter.Flush();
                }
                catch (MediaException e)
                {
                    log.Warn("Failed to flush metadata format writer: {0}", e);
                }

                metadataFormatWriter = null;

                CloseMetadataBinaryWriter();
            }
        }

        private void WriteApplicationData(MediaFrame mediaItem)
        {
            metadataFormatWriter.AddMetadataFrame(mediaItem);
        }

        /// <summary>
        /// Runs on the provider's thread and takes syncRoot.
        /// </summary>
        private void OnRecordingStreamProviderOnRenewalRequested(object sender, RenewalRequestEventArgs e)
        {
            // Taking the lock serializes the renewal with Write, Flush and Stop.
            lock (syncRoot)
            {
                if (state != State.Started)
                {
                    log.Debug("Ignoring renewal because state is {0}", state);
                    return;
                }

                BreakFiles();
            }
        }

        /// <summary>
        /// Closes the current file and opens a fresh one from the provider. If opening fails, the
        /// MediaException reaches whoever raised the event, and no file is left open.
        /// </summary>
        private void BreakFiles()
        {
            StopFileWriter();
            StartFileWriter();
        }

        private void CloseMetadataBinaryWriter()
        {
            try
            {
                metadataBinaryWriter.Close();
            }
            catch (IOException e)
            {
                log.Warn("Could not close metadata file: {0}", e);
            }

            // The field is cleared even if Close threw, so the guard in StartFileWriter does not
            // block the next file.
            metadataBinaryWriter = null;
        }
    }
}
