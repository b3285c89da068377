/*
 * Plays back one recorded buffer file: Start opens its index and media files and builds a
 * FileFormatReader over them, and Stop or Dispose closes them again. Callers then pull frames:
 * ReadHeaderFrames seeks to the file start and collects the leading header frames, ReadFrame seeks
 * to a time and pre-rolls up to it, and ReadNextFrame and ReadPreviousFrame step through frames.
 * Read failures in ReadDataFrame and ReadPreviousFrame are logged and become a Disconnected
 * end-of-stream frame. With a PlaybackQuality, its rates feed the two video limiters and its speed
 * ratio decides whether audio is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Acs = AcsCore.MediaFileFormat;
using MediaFrame = Telvonex.MediaStreaming.MediaFrame;
using MediaFormat = Telvonex.MediaStreaming.MajorFormat;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public class BufferFileReader : IBufferFileReader, IDisposable
    {
        /// <summary>
        /// Shared counter starting at -1, so the first reader gets identifier 0; the identifier
        /// only tags log lines.
        /// </summary>
        private static int nextIdentifier = -1;
        
        private readonly BufferFile bufferFile;
        private readonly PlaybackQuality playbackQuality;
        private readonly Acs.MediaFrameDataRateLimiter videoDataRateLimiter;
        private readonly Acs.MediaFrameRateLimiter videoFrameRateLimiter;
        private readonly IFileStreamCreator fileStreamCreator;
        private readonly int mediaFileReadBufferSize;
        private readonly int identifier;
        private Acs.FileFormatReader fileFormatReader;
        private Acs.IMediaFormatReader mediaFormatReader;
        private Acs.Index.IIndexFormatReader indexFormatReader;
        private BinaryReader mediaBinaryReader;
        private BinaryReader indexBinaryReader;
        /// <summary>
        /// Stopped until Start and Idle after it; ReadHeaderFrames and ReadFrame move it to
        /// ReceivedHeaders or ReceivedData, and Stop returns it to Stopped.
        /// </summary>
        private State state;
        private bool isDisposed;

        public BufferFileReader(BufferFile bufferFile, IFileStreamCreator fileStreamCreator, int mediaFileReadBufferSize)
        {
            // Taken before the argument checks, so a constructor call that throws still uses up a
            // number.
            identifier = Interlocked.Increment(ref nextIdentifier);
            Parameter.RequiresNotNull(bufferFile, "bufferFile");
            Parameter.RequiresNotNull(fileStreamCreator, "fileStreamCreator");
            Parameter.Requires(mediaFileReadBufferSize >= 0);
            this.bufferFile = bufferFile;
            this.fileStreamCreator = fileStreamCreator;
            this.mediaFileReadBufferSize = mediaFileReadBufferSize;
            state = State.Stopped;
        }

        /// <summary>
        /// The limiters take the quality's current rates here, and again on each MaxRatesChanged
        /// while the reader is started.
        /// </summary>
        public BufferFileReader(BufferFile bufferFile, IFileStreamCreator fileStreamCreator, int mediaFileReadBufferSize, PlaybackQuality playbackQuality, 
            Acs.MediaFrameDataRateLimiter videoDataRateLimiter, Acs.MediaFrameRateLimiter videoFrameRateLimiter)
            : this(bufferFile, fileStreamCreator, mediaFileReadBufferSize)
        {
            Parameter.RequiresNotNull(playbackQuality, "playbackQuality");
            Parameter.RequiresNotNull(videoDataRateLimiter, "videoDataRateLimiter");
            this.playbackQuality = playbackQuality;
            this.videoDataRateLimiter = videoDataRateLimiter;
            this.videoFrameRateLimiter = videoFrameRateLimiter;
            videoDataRateLimiter.Limit = playbackQuality.DataRate;
            videoFrameRateLimiter.Limit = playbackQuality.FrameRate;
        }

        public BufferFile BufferFile
        {
            get { return bufferFile; }
        }

        public void Start()
        {
            ThrowIfDisposed();
            Log.Debug("<{0}> Start", identifier);
            // Only a stopped reader may start, so the files are not opened twice; Stop sets
            // Stopped without checking the current state.
            if (state != State.Stopped)
            {
                throw new InvalidOperationException("Cannot start when state is " + state);    
            }

            LoadFileReaders();
            state = State.Idle;

            if (playbackQuality != null)
            {
                playbackQuality.MaxRatesChanged += PlaybackQualityMaxRatesChanged;
            }
        }

        public void Stop()
        {
            Log.Debug("<{0}> Stop", identifier);
            ThrowIfDisposed();
            if (playbackQuality != null)
            {
                playbackQuality.MaxRatesChanged -= PlaybackQualityMaxRatesChanged;
            }

            // A second Stop finds no open file reader and closes nothing.
            CloseFileReaders();
            state = State.Stopped;
        }

        public MediaFrame ReadNextFrame()
        {
            ThrowIfDisposed();
            // Only ReceivedHeaders is refused; in Stopped the call reaches ReadDataFrame, which
            // returns an end-of-stream frame because no file reader exists.
            if (state == State.ReceivedHeaders)
            {
                throw new InvalidOperationException("Cannot call ReadNextFrame when state is " + state);    
            }

            return ReadDataFrame();
        }

        public MediaFrame ReadPreviousFrame()
        {
            ThrowIfDisposed();
            MediaFrame mediaFrame;
            try
            {
                // Unlike ReadNextFrame, no state check and no header skipping; fileFormatReader
                // has to be open here.
                mediaFrame = fileFormatReader.ReadPreviousFrame();
            }
            catch (EndOfStreamException ex)
            {
                Log.Warn("Could not read media frame. {0}", ex);
                return MediaFrame.CreateEndOfStreamFrame(Telvonex.MediaStreaming.EndOfStreamDescription.Disconnected);
            }
            catch (Telvonex.MediaStreaming.MediaException ex)
            {
                Log.Warn("Could not read media frame. {0}", ex);
                return MediaFrame.CreateEndOfStreamFrame(Telvonex.MediaStreaming.EndOfStreamDescription.Disconnected);
            }
            
            if (mediaFrame == null)
            {
                Log.Warn("Could not read media frame.");
                mediaFrame = MediaFrame.CreateEndOfStreamFrame(Telvonex.MediaStreaming.EndOfStreamDescription.Disconnected);
            }

            return mediaFrame;
        }

        public IList<MediaFrame> ReadFrame(DateTime position)
        {
            ThrowIfDisposed();
            if (state == State.Stopped)
            {
                throw new InvalidOperationException("Cannot call ReadFrame when state is " + state);
            }

            state = State.ReceivedData;
            // Positions before the file start are clamped to it, e.g. asking for 10:00:00 in a
            // file starting at 10:00:05 seeks to 10:00:05; StartTime must be set or Value throws.
            var time = position < bufferFile.StartTime.Value ? bufferFile.StartTime.Value : position;
            fileFormatReader.SetStartTime(time, Acs.StartPosition.AfterStartTime);
            var frameReceiver = new FrameReceiver();
            // The pre-roller is seeded with the target time and forwards what it receives to
            // frameReceiver, whose frames carry a PreRoll flag.
            var framePreRoller = new Telvonex.MediaStreaming.FramePreRoller(time)
            {
                Output = frameReceiver
            };

            framePreRoller.Start();
            // Reads data frames until the receiver holds at least one frame and its newest is not
            // marked PreRoll; the returned list holds every received frame, pre-roll ones
            // included.
            while (frameReceiver.Frames.Count() == 0 || frameReceiver.Frames.Last().PreRoll)
            {
                var frame = ReadDataFrame();
                framePreRoller.Write(frame);
            }

            framePreRoller.Stop();
            return frameReceiver.Frames;
        }

        public IList<MediaFrame> ReadHeaderFrames()
        {
            ThrowIfDisposed();
            if (state == State.Stopped)
            {
                throw new InvalidOperationException("Cannot call ReadHeaderFrames when state is " + state);    
            }

            // Seeks to the file start with the same positioning rule as ReadFrame, so the header
            // frames that lead the file come first.
            state = State.ReceivedHeaders;
            fileFormatReader.SetStartTime(bufferFile.StartTime.Value, Acs.StartPosition.AfterStartTime);
            var frames = new List<MediaFrame>();
            var frame = fileFormatReader.Read();
            // Collects frames while their major format is video, audio or metadata; the first
            // other frame, or null, ends the list and is not kept.
            while (IsHeaderFrame(frame))
            {
                frames.Add(frame);
                try
                {
                    frame = fileFormatReader.Read();
                }
                catch (EndOfStreamException ex)
                {
                    Log.Warn("Could not read header frames. {0}", ex);
                    // A failure after the first frame yields null rather than a partial list; the
                    // first Read sits outside the try, so its exceptions reach the caller.
                    return null;
                }
                catch (Telvonex.MediaStreaming.MediaException ex)
                {
                    Log.Warn("Could not read header frames. {0}", ex);
                    return null;
                }
            }

            // The limiters exist only with the quality-aware constructor; resetting them here
            // starts rate limiting afresh for the data frames that follow.
            if (videoDataRateLimiter != null)
            {
                videoDataRateLimiter.Reset();
                videoFrameRateLimiter.Reset();
            }

            return frames;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The isDisposed flag turns a second call into a no-op, and file readers are closed only
        /// when called from Dispose.
        /// </summary>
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

        /// <summary>
        /// Null counts as not a header, which lets both read loops stop at the end of the data.
        /// </summary>
        private static bool IsHeaderFrame(MediaFrame mediaFrame)
        {
            if (mediaFrame == null)
            {
                return false;
            }

            return mediaFrame.MajorFormat == MediaFormat.Video || 
                mediaFrame.MajorFormat == MediaFormat.Audio ||
                mediaFrame.MajorFormat == MediaFormat.Metadata;
        }

        private void DisposeManagedResources()
        {
            CloseFileReaders();
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private MediaFrame ReadDataFrame()
        {
            // Null here means the reader was never started or has been stopped.
            if (fileFormatReader == null)
            {
                Log.Warn("fileFormatReader <{0}> stopped.", identifier);
                return MediaFrame.CreateEndOfStreamFrame(Telvonex.MediaStreaming.EndOfStreamDescription.Disconnected);
            }

            MediaFrame mediaFrame;
            // Header frames are skipped, so callers receive only data frames or an end-of-stream
            // frame.
            do
            {
                try
                {
                    mediaFrame = fileFormatReader.Read();
                }
                catch (EndOfStreamException ex)
                {
                    Log.Warn("Could not read media frame. {0}", ex);
                    return MediaFrame.CreateEndOfStreamFrame(Telvonex.MediaStreaming.EndOfStreamDescription.Disconnected);
                }
                catch (Telvonex.MediaStreaming.MediaException ex)
                {
                    Log.Warn("Could not read media frame. {0}", ex);
                    return MediaFrame.CreateEndOfStreamFrame(Telvonex.MediaStreaming.EndOfStreamDescription.Disconnected);
                }
            } while (IsHeaderFrame(mediaFrame));

            // A null from Read leaves the loop because IsHeaderFrame is false for it, and becomes
            // the same end-of-stream frame.
            if (mediaFrame == null)
            {
                Log.Warn("Could not read media frame.");
                return MediaFrame.CreateEndOfStreamFrame(Telvonex.MediaStreaming.EndOfStreamDescription.Disconnected);
            }

            return mediaFrame;
        }

        private void LoadFileReaders()
        {
            // The index opens with a 1048576-byte (1 MiB) buffer and the media file with the
            // configured size; both are opened read-only and share read access only.
            var indexStream = fileStreamCreator.CreateFileStream(bufferFile.IndexFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, 1048576);
            indexBinaryReader = new BinaryReader(indexStream);
            indexFormatReader = new Acs.Index.IndexFormatReader(indexBinaryReader);
            var mediaStream = fileStreamCreator.CreateFileStream(bufferFile.MediaFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, mediaFileReadBufferSize);
            mediaBinaryReader = new BinaryReader(mediaStream);
            // The format handler and media type service come from the service locator, so both
            // must be registered before Start.
            var mediaFileFormatHandler = Telvonex.ClientCommunication.Prism.ServiceLocator.Get<Acs.IMediaFileFormatHandler>();
            mediaFormatReader = new Acs.MediaFormatReader(mediaFileFormatHandler, mediaBinaryReader);
            fileFormatReader = new Acs.FileFormatReader(mediaFormatReader, indexFormatReader, Telvonex.ClientCommunication.Prism.ServiceLocator.Get<Telvonex.MediaStreaming.ITelvonexMediaTypeService>(), mediaFileFormatHandler, videoDataRateLimiter, videoFrameRateLimiter);
            fileFormatReader.IsVideoRequested = true;
            // Audio is read only with a PlaybackQuality at normal or slower speed; a speed ratio
            // of 2.0, or no quality object at all, gives video only.
            fileFormatReader.IsAudioRequested = (playbackQuality != null && playbackQuality.SpeedRatio <= 1.0);
            fileFormatReader.Start();
        }

        private void CloseFileReaders()
        {
            // fileFormatReader serves as the open flag; the underlying streams are flushed and
            // then released by disposing the BinaryReaders, which close them.
            if (fileFormatReader != null)
            {
                fileFormatReader = null;
                mediaFormatReader = null;
                mediaBinaryReader.BaseStream.Flush();
                mediaBinaryReader.Dispose();
                mediaBinaryReader = null;
                indexFormatReader = null;
                indexBinaryReader.BaseStream.Flush();
                indexBinaryReader.Dispose();
                indexBinaryReader = null;
            }
        }

        private void PlaybackQualityMaxRatesChanged(object sender, EventArgs e)
        {
            // Audio can be switched only while files are open, but the limiters always take the
            // new rates; the handler is attached only when playbackQuality was given.
            if (fileFormatReader != null)
            {
                fileFormatReader.IsAudioRequested = (playbackQuality.SpeedRatio <= 1.0);    
            }

            videoDataRateLimiter.Limit = playbackQuality.DataRate;
            videoFrameRateLimiter.Limit = playbackQuality.FrameRate;
        }

        private enum State
        {
            Stopped,
            Idle,
            ReceivedHeaders,
            ReceivedData
        }
    }
}
