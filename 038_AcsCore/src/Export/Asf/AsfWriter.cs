/*
 * Turns a stream of MediaFrame objects into an ASF file through a LanreRen recorder, between Start
 * and Stop. Write first checks that a MediaType frame comes before anything else. It then holds
 * frames in a queue until the first video, audio or text frame fixes the recording's start time,
 * and that frame's arrival also writes the export attributes. On the next Write the queue is
 * drained in order, so the queued MediaType frame begins the file before any sample is written;
 * every later frame is written directly. Sample times are ticks since that start time, and the
 * state, queue and timing fields are shared by these calls without any locking.
 */
namespace AcsCore.Export.Asf
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using AcsCore.Export;
    using AcsCore.MediaStreaming;
    using CalriRix;
    using CA.Core.OS;
    using JetBrains.Annotations;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Text;
    using Telvonex.MediaStreaming;
    using Telvonex.MediaStreaming.MediaExceptions;

    /// <summary>
    /// Writes MediaFrames to a ASF container file
    /// </summary>
    public class AsfWriter : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Date, 'T', time with seven fractional second digits and a trailing Z; the quoted
        /// separators and the invariant culture keep the text the same under every machine culture.
        /// </summary>
        private const string DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffff'Z'";

        /// <summary>
        /// Guards call order only: Start needs Stopped, Write needs Started, and Stop does nothing
        /// unless Started.
        /// </summary>
        private enum State
        {
            Stopped,
            Started
        }

        private readonly ILog log = Log.Create();

        private readonly string filePath;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly TelvonexExportAttributes exportAttributes;
        private readonly AsfDigitalSignatureAttributes digitalSignatureAttributes;
        /// <summary>
        /// Frames received before the start time is known; they are drained in arrival order once
        /// it is.
        /// </summary>
        private readonly Queue<MediaFrame> frameQueue = new Queue<MediaFrame>();

        private State state;
        private LanreRen lanreRen;
        /// <summary>
        /// Start time of the recording, taken from the first content frame; null means frames are
        /// still being queued.
        /// </summary>
        private DateTime? firstFrameTime;
        /// <summary>
        /// First MediaType frame of the run; later MediaType frames must equal it.
        /// </summary>
        private MediaFrame mediaTypeFrame;
        /// <summary>
        /// Set from each MediaType frame and read by TrySetAttributes for the frame size and frame
        /// rate.
        /// </summary>
        private VideoInformation videoInformation;
        /// <summary>
        /// Non-null once a video frame has been handed to the recorder, which lets
        /// ThrowIfInvalidContentFrame demand a sync point only for the first one.
        /// </summary>
        private DateTime? lastVideoTime;
        private DateTime? lastAudioTime;

        public AsfWriter(
            ITelvonexMediaTypeService telvonexMediaTypeService, string filePath, TelvonexExportAttributes exportAttributes = null,
            AsfDigitalSignatureAttributes digitalSignatureAttributes = null)
        {
            log.Debug("Constructing");
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.filePath = filePath;
            this.exportAttributes = exportAttributes;
            this.digitalSignatureAttributes = digitalSignatureAttributes;
            this.state = State.Stopped;
        }

        /// <summary>
        /// True on OS versions below the Vista version held by WindowsVersion; Start then sets the
        /// recorder's buffering option.
        /// </summary>
        private static bool DoNotUseFileBuffering => Environment.OSVersion.Version < WindowsVersion.WindowsVistaVersion;

        /// <summary>
        /// Check that the windows media format runtime is installed.
        /// </summary>
        public static bool CheckRecordingCapability()
        {
            // Creates a throwaway COM instance only to ask the question, and releases it before
            // returning so no reference outlives the check.
            var comWriter = new LanreRenClass();
            bool result = comWriter.CheckRecordingCapability();
            Marshal.FinalReleaseComObject(comWriter);
            return result;
        }

        /// <summary>
        /// Starts the file writer.
        /// </summary>
        public void Start()
        {
            log.Debug("Start");
            // A second Start without Stop throws; after Stop the writer can be started again with
            // a fresh recorder.
            if (this.state != State.Stopped)
            {
                throw new InvalidOperationException("Cannot start when state is " + this.state);
            }

            this.state = State.Started;

            // The COM class can't be activated here (no COM): the managed stand-in of stubs/LanreRen writes the file.
            this.lanreRen = new LanreRenStandIn();
            if (!this.lanreRen.CheckRecordingCapability())
            {
                throw new InvalidOperationException("Windows Media Format Runtime is not available.");
            }

            // Signing is turned on only when signature attributes are given; a null or empty
            // password leaves the recorder's password unset.
            if (this.digitalSignatureAttributes != null)
            {
                this.lanreRen.AddSignature = true;
                if (!string.IsNullOrEmpty(this.digitalSignatureAttributes.Password))
                {
                    this.lanreRen.SignaturePassword = this.digitalSignatureAttributes.Password;
                }
            }

            if (DoNotUseFileBuffering)
            {
                Log.Info("Do not use file buffering since OS is older then Vista");
                this.lanreRen.Options = 0x02; // LanreRenOption::DO_NO_USE_FILE_BUFFERING
            }

            // Per-recording timing is cleared so a restarted writer does not reuse the previous
            // run's start time. Frames still queued from the previous run are dropped. Video
            // information is not cleared here.
            this.frameQueue.Clear();
            this.firstFrameTime = null;
            this.mediaTypeFrame = null;
            this.lastVideoTime = null;
            this.lastAudioTime = null;
        }

        /// <summary>
        /// Stops the file writer.
        /// </summary>
        public void Stop()
        {
            log.Debug("Stop");
            if (this.state != State.Started)
            {
                log.Debug("Ignoring stop because state is {0}", this.state);
                return;
            }

            // Set before the file is finished, so any Write that comes afterwards is ignored
            // rather than sent to a recorder that is being closed.
            this.state = State.Stopped;

            log.Debug("FileWriter end record");
            try
            {
                // A COMException here is only logged, so Stop completes and the writer is Stopped
                // even if the file was not finalized; other exception types propagate.
                this.lanreRen.EndRecording();
            }
            catch (COMException ex)
            {
                log.Warn("Error when finalizing file. {0}", ex);
            }

            // Releases the recorder only when it is a runtime COM object; a managed recorder is
            // left to the garbage collector.
            if (Marshal.IsComObject(this.lanreRen))
            {
                Marshal.FinalReleaseComObject(this.lanreRen);
            }
        }

        /// <summary>
        /// Directs a new item to the next component in the chain.
        /// </summary>
        /// <param name="mediaItem">a new item sent over in the chain</param>
        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem);

            this.log.Trace(mediaItem);

            // Frames that arrive outside Started are dropped after tracing, with no validation.
            if (this.state != State.Started)
            {
                this.log.Debug("Ignoring write because state is {0}", this.state);
                return;
            }

            // Validation and media type capture run for every frame, queued or not, so a bad order
            // is rejected on arrival rather than when the queue drains.
            ThrowIfInvalidMediaType(mediaItem);
            RetrieveMediaTypeInformation(mediaItem);

            // Example: a MediaType frame, then a sync video frame at T, then audio at T+0.5 s. The
            // first two are queued and T becomes the start time. The audio call drains the queue,
            // which begins the file and writes the video at sample time 0, and then writes the
            // audio at 5,000,000 ticks.
            if (this.IsStreamStartTimeSet())
            {
                WriteFrameQueue();
                WriteMediaFrame(mediaItem);
            }
            else
            {
                this.AddToFrameQueue(mediaItem);

                if (IsContentFrame(mediaItem))
                {
                    // The triggering frame is itself queued, so it is written only on the next
                    // Write; text frames also set the start time even though WriteMediaFrame
                    // writes nothing for them.
                    SetStreamStartTime(mediaItem);
                    // Attributes are set here, before the queued MediaType frame has called
                    // BeginRecord.
                    this.TrySetAttributes(this.exportAttributes, this.lanreRen);
                }
            }
        }

        public FilterInfo GetFilterInfo()
        {
            // Reports the writer's type name, its hash code as an identity and the target path,
            // with an empty string when no path was given.
            return new FilterInfo(
                nameof(AsfWriter),
                GetHashCode(),
                new Dictionary<string, string>
                {
                    { nameof(this.filePath), this.filePath ?? "" }
                });
        }

        private void WriteMediaFrame(MediaFrame mediaFrame)
        {
            // Runs before dispatch, so a first video frame that is not a sync point fails whether
            // it comes from the queue or directly.
            ThrowIfInvalidContentFrame(mediaFrame);

            switch (mediaFrame.MajorFormat)
            {
                case MajorFormat.MediaType:
                    WriteMediaType(mediaFrame);
                    break;
                case MajorFormat.Video:
                    WriteVideo(mediaFrame);
                    break;
                case MajorFormat.Audio:
                    WriteAudio(mediaFrame);
                    break;
                // These formats pass validation and queuing but produce no output in the ASF file.
                case MajorFormat.Metadata:
                case MajorFormat.Text:
                case MajorFormat.Event:
                case MajorFormat.LoggingInformation:
                case MajorFormat.OverlayData:
                    break;
                default:
                    throw new AsfWriteMediaException("Unexpected major format in file: " + mediaFrame.MajorFormat.GetDescription());
            }
        }

        private void TrySetAttributes(TelvonexExportAttributes attributes, LanreRen fileWriter)
        {
            // Checks the field; the shown caller passes that same field as attributes, so both
            // refer to the same object.
            if (this.exportAttributes == null)
            {
                // Do not set attributes if no export attributes are provided
                return;
            }
            // Video information comes from the latest MediaType frame, which
            // ThrowIfInvalidMediaType requires to arrive before any content frame.
            var framesize = this.videoInformation.Resolution;

            var attrStore = fileWriter.AttributeStore;
            // The start time is the first content frame's time, so it must be a UTC DateTime to
            // meet FormatUtcDateTime's requirement; a null stop time is written as an empty
            // string.
            attrStore.Set("Telvonex/StartTime", FormatUtcDateTime(this.firstFrameTime));
            attrStore.Set("WM/ToolName", "PribeVo");
            attrStore.Set("Telvonex/CameraId", attributes.CameraId);
            attrStore.Set("Telvonex/CameraName", attributes.CameraName);
            attrStore.Set("Telvonex/StopTime", FormatUtcDateTime(attributes.StopTime));

            // Optional values are written only when present: the trigger name when not blank, the
            // video port when not null, the frame rate when the utility returns one, lens data
            // only for fisheye dewarp attributes, and notes when not blank.
            if (!string.IsNullOrWhiteSpace(attributes.TriggerName))
            {
                attrStore.Set("Telvonex/TriggerName", attributes.TriggerName);
            }

            attrStore.Set("Telvonex/TiltOrientation", attributes.TiltOrientation);
            attrStore.Set("Telvonex/FrameWidth", framesize.Width);
            attrStore.Set("Telvonex/FrameHeight", framesize.Height);
            if (attributes.VideoPort != null)
            {
                attrStore.Set("Telvonex/VideoPort", attributes.VideoPort);
            }

            var frameRateAttribute = AcsCore.AsfExport.AsfFrameRateUtility.GetFrameRateAttribute(this.videoInformation.FrameRate);
            if (frameRateAttribute != null)
            {
                // Only set attribute if we have a valid value.
                attrStore.Set("Telvonex/FrameRate", frameRateAttribute);
            }

            if (attributes.DewarpAttributes is FilePlayerDewarpAttributes dewarpAttributes)
            {
                attrStore.Set("Telvonex/IsFisheye", true);
                attrStore.Set("Telvonex/LensProfile", dewarpAttributes.NormalizedLensParameters);
            }

            // A null table writes nothing; otherwise the table is stored in numbered parts.
            byte[] transformTable = attributes.GetTransformTable();
            if (transformTable != null)
            {
                WritePartitionedTransformTable(attrStore, transformTable);
            }

            if (!string.IsNullOrWhiteSpace(attributes.Notes))
            {
                attrStore.Set("Telvonex/BookmarkNotes0", attributes.Notes);
            }
        }

        private void RetrieveMediaTypeInformation(MediaFrame mediaFrame)
        {
            // Only MediaType frames update media information; each one refreshes videoInformation,
            // while mediaTypeFrame keeps the first.
            if (mediaFrame.MajorFormat == MajorFormat.MediaType)
            {
                if (this.mediaTypeFrame == null)
                {
                    this.mediaTypeFrame = mediaFrame;
                }

                this.RetrieveVideoInformation(mediaFrame);
            }
        }

        private void AddToFrameQueue(MediaFrame mediaFrame)
        {
            this.frameQueue.Enqueue(mediaFrame);
        }

        private void WriteFrameQueue()
        {
            // Drains in arrival order; if a frame fails, it has already been dequeued and the
            // frames behind it stay queued for the next call.
            while (this.frameQueue.Count > 0)
            {
                var mediaFrame = this.frameQueue.Dequeue();
                WriteMediaFrame(mediaFrame);
            }
        }

        private static string FormatUtcDateTime(DateTime? date)
        {
            // Null gives an empty string, so optional times can still be written as attributes.
            if (date is null)
            {
                return string.Empty;
            }

            Parameter.Requires(date.Value.Kind == DateTimeKind.Utc);
            return date.Value.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        private static string FormatDateTime(DateTime date)
        {
            return date.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        private void RetrieveVideoInformation(MediaFrame mediaFrame)
        {
            // Asks the media type service for the frame's media types and takes video information
            // from them; the result replaces any earlier value.
            IReadOnlyList<TelvonexMediaType> mediaTypes = this.telvonexMediaTypeService.GetMediaTypes(mediaFrame);
            this.videoInformation = this.telvonexMediaTypeService.TryGetVideoInformation(mediaTypes);
        }

        private void WriteMediaType(MediaFrame mediaFrame)
        {
            this.log.Debug("FileWriter begin record to {0}", this.filePath);
            try
            {
                // The MediaType frame's data begins the recording, so it must reach the recorder
                // before any sample; the queue order ensures this for the first one.
                this.lanreRen.BeginRecord(this.filePath, mediaFrame.GetData());
            }
            catch (COMException e)
            {
                throw new AsfWriteMediaException("Could not start writing to LanreRen.", e);
            }
        }

        private void WriteVideo(MediaFrame mediaFrame)
        {
            Parameter.Requires(mediaFrame.MajorFormat == MajorFormat.Video);
            // Recorded before the write is attempted, so a failed write still counts as the first
            // video frame for the sync point check.
            this.lastVideoTime = mediaFrame.StartTime;
            try
            {
                ulong sampleTime = this.GetSampleTime(mediaFrame);
                // Video samples go to stream 1 and audio samples to stream 2.
                this.lanreRen.WriteStreamSample(1, sampleTime, 0, mediaFrame.GetData());
            }
            catch (COMException e)
            {
                throw new AsfWriteMediaException("Could not write video frame to LanreRen.", e);
            }
        }

        private void WriteAudio(MediaFrame mediaFrame)
        {
            Parameter.Requires(mediaFrame.MajorFormat == MajorFormat.Audio);
            this.lastAudioTime = mediaFrame.StartTime;
            try
            {
                ulong sampleTime = this.GetSampleTime(mediaFrame);
                this.lanreRen.WriteStreamSample(2, sampleTime, 0, mediaFrame.GetData());
            }
            catch (COMException e)
            {
                throw new AsfWriteMediaException("Could not write audio frame to LanreRen.", e);
            }
        }

        private void ThrowIfInvalidContentFrame(MediaFrame mediaFrame)
        {
            // Only the first video frame of a run needs a sync point; audio frames and later video
            // frames are not checked.
            if (mediaFrame.MajorFormat == MajorFormat.Video && !this.lastVideoTime.HasValue && !mediaFrame.IsSyncPoint)
            {
                throw new AsfWriteMediaException(Txt.I($"First video frame must be sync point: {mediaFrame}"));
            }
        }

        private void ThrowIfInvalidMediaType(MediaFrame mediaFrame)
        {
            // Metadata frames skip every media type check and may arrive before the MediaType
            // frame.
            if (mediaFrame.MajorFormat == MajorFormat.Metadata)
            {
                return;
            }

            // Until a MediaType frame is stored, anything other than MediaType or Metadata is
            // rejected.
            if (!this.IsMediaTypeReceived() && mediaFrame.MajorFormat != MajorFormat.MediaType)
            {
                throw new AsfWriteMediaException("MajorFormat of first frame must be MediaType. Found " + mediaFrame.MajorFormat.GetDescription());
            }

            // A repeated MediaType frame is accepted only if it equals the stored one by Equals.
            if (mediaFrame.MajorFormat == MajorFormat.MediaType &&
                this.IsMediaTypeReceived() &&
                !this.mediaTypeFrame.Equals(mediaFrame))
            {
                throw new AsfWriteMediaException("Different MediaType received.");
            }
        }

        /// <summary>
        /// Gets the time of the frame relative to the first frame.
        /// </summary>
        /// <returns>in units of 100-nanoseconds.</returns>
        private ulong GetSampleTime(MediaFrame mediaFrame)
        {
            // Called only once the start time is set, which Write ensures before any frame leaves
            // the queue.
            Parameter.Requires(this.firstFrameTime.HasValue);

            var firstFrameTime = this.firstFrameTime.Value;
            // Frames older than the start time are rejected because the sample time is unsigned.
            // An example is an audio frame stamped before the first video frame but arriving after
            // it.
            if (mediaFrame.StartTime < firstFrameTime)
            {
                throw new AsfWriteMediaException(
                    "The media frame time " + FormatDateTime(mediaFrame.StartTime) +
                    " is less than the start time of the recording " + FormatDateTime(firstFrameTime) +
                    ". MajorFormat: " + mediaFrame.MajorFormat.GetDescription());
            }

            // One tick is 100 ns, so a frame 1.5 s after the start gives 15,000,000.
            TimeSpan timeDifference = mediaFrame.StartTime - firstFrameTime;
            return Convert.ToUInt64(timeDifference.Ticks);
        }

        private void SetStreamStartTime(MediaFrame mediaFrame)
        {
            this.firstFrameTime = mediaFrame.StartTime;
        }

        private bool IsStreamStartTimeSet()
        {
            return this.firstFrameTime.HasValue;
        }

        /// <summary>
        /// Text counts as content here only to fix the start time.
        /// </summary>
        private static bool IsContentFrame(MediaFrame mediaFrame)
        {
            return mediaFrame.MajorFormat == MajorFormat.Video ||
                   mediaFrame.MajorFormat == MajorFormat.Audio ||
                   mediaFrame.MajorFormat == MajorFormat.Text;
        }

        private bool IsMediaTypeReceived()
        {
            return this.mediaTypeFrame != null;
        }

        /// <summary>
        /// Transform table must be split in blocks of 65535 bytes so no trailing zeros are removed when written to metadata store.
        /// </summary>
        private static void WritePartitionedTransformTable(ITelvonexAttributeStore attributeStore, byte[] transformTable)
        {
            Parameter.RequiresNotNull(transformTable);

            // Example: 140,000 bytes gives ceiling(2.14) = 3 blocks of 65535, 65535 and 8930
            // bytes, keyed TransformTable0 to TransformTable2; an empty table gives no blocks and
            // no attribute.
            int numberOfBlocks = (int)Math.Ceiling(transformTable.Length / 65535.0);
            int bytesLeftToWrite = transformTable.Length;
            for (int index = 0; index < numberOfBlocks; index++)
            {
                int bytesToWrite = Math.Min(bytesLeftToWrite, 65535);
                var partition = new byte[bytesToWrite];
                // The block index times 65535 is the source offset, so the blocks are contiguous
                // and in order.
                Array.Copy(transformTable, 65535 * index, partition, 0, bytesToWrite);
                attributeStore.Set(string.Format(CultureInfo.InvariantCulture, "Telvonex/TransformTable{0}", index), partition);
                bytesLeftToWrite -= bytesToWrite;
            }
        }
    }
}
