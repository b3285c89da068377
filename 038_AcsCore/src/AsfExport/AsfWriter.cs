/*
 * Writes a stream of media frames into an ASF file through a LanreRen COM object and stamps
 * Telvonex attributes into it. Start creates and configures the COM object and resets per-file
 * state; each Write validates a frame and either queues or writes it; Stop ends the recording and
 * releases the object, so calls must run Start, then Write, then Stop. Frames are held in a queue
 * until the first video, audio or metadata frame fixes the stream start time, from which all
 * sample times are then measured. Validation rejects streams whose first non-log frame is not a
 * media type, that change media type, that start video on a non-sync frame or whose timestamps go
 * back.
 */
namespace AcsCore.AsfExport
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;

    using CalriRix;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;

    using CA.Core.OS;
    using static CA.Core.Text.Txt;

    /// <summary>
    /// The TELVONEX media file writer.
    /// </summary>
    public class AsfWriter : IWriteFilter<MediaFrame>, IMediaFrameWriteFilter
    {
        /// <summary>
        /// Seven fractional digits and a literal Z; the Z is appended whatever the value's Kind,
        /// which is why FormatUtcDateTime demands UTC.
        /// </summary>
        private const string DateTimeFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffffff'Z'";

        private readonly string filePath;

        private readonly TelvonexExportAttributes exportAttributes;

        private readonly AsfDigitalSignatureAttributes digitalSignatureAttributes;

        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

        private readonly ILog log = Log.Create();

        /// <summary>
        /// Guards the lifecycle: Start needs Stopped, while Stop and Write do nothing unless
        /// Started.
        /// </summary>
        private State state;

        /// <summary>
        /// Created in Start and released in Stop; each Start makes a new instance.
        /// </summary>
        private LanreRen lanreRen;

        /// <summary>
        /// Timestamp of the first video, audio or metadata frame since Start; it is the zero point
        /// for every sample time and the value written as Telvonex/StartTime. While null, incoming
        /// frames are queued instead of written.
        /// </summary>
        private DateTime? firstFrameTime;

        /// <summary>
        /// First MediaType frame since Start; later MediaType frames must equal it.
        /// </summary>
        private MediaFrame mediaTypeFrame;

        /// <summary>
        /// Refreshed from every MediaType frame and read when attributes are set, for resolution
        /// and frame rate.
        /// </summary>
        private VideoInformation videoInformation;

        /// <summary>
        /// Frames that arrive before the start time is known, kept in arrival order.
        /// </summary>
        private readonly Queue<MediaFrame> frameQueue = new Queue<MediaFrame>();

        /// <summary>
        /// Last written video and audio timestamps, used to require strictly increasing times per
        /// stream and a sync point as the first video frame.
        /// </summary>
        private DateTime? lastVideoTime;

        private DateTime? lastAudioTime;

        private enum State
        {
            Stopped,

            Started
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsfWriter"/> class.
        /// </summary>
        /// <param name="telvonexMediaTypeService">The media type service</param>
        /// <param name="filePath">The destination file path.</param>
        /// <param name="exportAttributes">The export attributes</param>
        /// <param name="digitalSignatureAttributes">The digital signature attributes.</param>
        public AsfWriter(
            ITelvonexMediaTypeService telvonexMediaTypeService,
            string filePath, 
            TelvonexExportAttributes exportAttributes = null, 
            AsfDigitalSignatureAttributes digitalSignatureAttributes = null)
        {
            this.log.Debug("Constructing");

            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.filePath = filePath;
            this.exportAttributes = exportAttributes;
            this.digitalSignatureAttributes = digitalSignatureAttributes;
            this.state = State.Stopped;
        }

        /// <summary>
        /// Gets a value indicating whether using file buffering should not be used due to compatibility issues.
        /// </summary>
        private static bool DoNotUseFileBuffering
        {
            get
            {
                // Windows versions before Vista get a different Options value in Start.
                return Environment.OSVersion.Version < WindowsVersion.WindowsVistaVersion;
            }
        }

        /// <summary>
        /// Check if LanreRen component has been registered in the registry. This is possible to run in a non administrator reboot-lock-down Windows configuration.
        /// </summary>
        /// <returns>True if recording capability, false otherwise</returns>
        public static bool CheckRecordingCapability()
        {
            // A throwaway instance is created only to ask the question and is fully released
            // before returning.
            var lanreRenType = Type.GetTypeFromCLSID(new Guid("FFBCF410-CF16-4391-AB6C-B5613061EDA8"));
            var lanreRen = (LanreRen)Activator.CreateInstance(lanreRenType);

            var capability = lanreRen.CheckRecordingCapability();

            Marshal.FinalReleaseComObject(lanreRen);

            return capability;
        }

        /// <summary>
        /// Start writing. Prepares the writer for new writes.
        /// </summary>
        public void Start()
        {
            this.log.Debug("Start");

            // A second Start without an intervening Stop throws.
            if (this.state != State.Stopped)
            {
                throw new InvalidOperationException("Cannot start when state is " + this.state);
            }

            this.state = State.Started;

            var lanreRenType = Type.GetTypeFromCLSID(new Guid("FFBCF410-CF16-4391-AB6C-B5613061EDA8"));
            this.lanreRen = (LanreRen)Activator.CreateInstance(lanreRenType);

            // Start fails early when the capability is missing rather than at the first write.
            if (!this.lanreRen.CheckRecordingCapability())
            {
                throw new InvalidOperationException("Windows Media Format Runtime is not available.");
            }

            if (this.digitalSignatureAttributes != null)
            {
                // Signing is enabled only when signature attributes were supplied, using their
                // password.
                this.lanreRen.AddSignature = true;
                this.lanreRen.SignaturePassword = this.digitalSignatureAttributes.Password;
            }

            if (DoNotUseFileBuffering)
            {
                Log.Info("Do not use file buffering since OS is older then Vista");
                this.lanreRen.Options = 2;
            }

            // Per-file timing state is cleared so a restarted writer does not compare against the
            // previous file. The frame queue is cleared as well.
            this.frameQueue.Clear();
            this.firstFrameTime = null;
            this.mediaTypeFrame = null;
            this.lastVideoTime = null;
            this.lastAudioTime = null;
        }

        /// <summary>
        /// Stops writing and closes the file.
        /// </summary>
        /// <exception cref="AsfWriteException">If unable to release resources.</exception>
        public void Stop()
        {
            this.log.Debug("Stop");

            // Stop outside Started only logs, so a repeated Stop has no further effect.
            if (this.state != State.Started)
            {
                this.log.Debug("Ignoring stop because state is {0}", this.state);
                return;
            }

            this.state = State.Stopped;

            this.log.Debug("FileWriter end record");
            // Errors while ending the recording are logged as warnings and not rethrown, so the
            // COM object is still released below.
            try
            {
                this.lanreRen.EndRecording();
            }
            catch (COMException e)
            {
                this.log.Warn("Error when finalizing file. {0}", e);
            }

            // Drops every reference to the COM object; the next Start creates a fresh one.
            Marshal.FinalReleaseComObject(this.lanreRen);
        }

        /// <summary>
        /// Writes a media frame to the ASF file.
        /// </summary>
        /// <param name="mediaItem">The media item to be written to ASF</param>
        /// <exception cref="AsfWriteException">If unable to write medis item</exception>
        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem);

            this.log.Trace(mediaItem);

            // Frames arriving outside Started are dropped with a debug log, after the null check
            // above.
            if (this.state != State.Started)
            {
                this.log.Debug("Ignoring write because state is {0}", this.state);
                return;
            }

            // Validation runs before the media type is recorded, so the very first MediaType frame
            // passes and becomes the reference.
            this.ThrowIfInvalidMediaType(mediaItem);

            this.RetrieveMediaTypeInformation(mediaItem);

            // Once the start time is known, queued frames are written before the current one, so
            // file order matches arrival order.
            if (this.IsStreamStartTimeSet())
            {
                this.WriteFrameQueue();
                this.WriteMediaFrame(mediaItem);
            }
            else
            {
                this.AddToFrameQueue(mediaItem);

                // The queue is not drained here: the frame that fixed the start time stays queued
                // and is written, with the rest, at the start of the next Write.
                if (IsContentFrame(mediaItem))
                {
                    this.SetStreamStartTime(mediaItem);
                    // Attributes are set once, right after the start time is fixed, because
                    // Telvonex/StartTime uses it.
                    this.TrySetAttributes(this.exportAttributes, this.lanreRen);
                }
            }
        }

        /// <summary>
        /// Gets the information for this filter.
        /// </summary>
        /// <returns>The filter information</returns>
        public FilterInfo GetFilterInfo()
        {
            // Identifies this writer by its hash code and reports its file path, or an empty
            // string when none was given.
            return new FilterInfo("AsfWriter", this.GetHashCode(), new Dictionary<string, string>()
                                                                       {
                                                                           { "filePath", this.filePath ?? string.Empty }
                                                                       });
        }

        /// <summary>
        /// Writes the media frame.
        /// </summary>
        private void WriteMediaFrame(MediaFrame mediaFrame)
        {
            // Checks sync point and timestamp order for video and audio before anything reaches
            // the COM object.
            this.ThrowIfInvalidContentFrame(mediaFrame);

            switch (mediaFrame.MajorFormat)
            {
                case MajorFormat.MediaType:
                {
                    // With audio disabled, the media type handed to BeginRecord is reduced to
                    // video only, so the file declares no audio stream.
                    if (this.exportAttributes != null && !this.exportAttributes.IsAudioEnabled)
                    {
                        mediaFrame = this.RemoveAudioFromMediaFrame(mediaFrame);
                    }

                    this.WriteMediaType(mediaFrame);

                    break;
                }

                case MajorFormat.Video:
                {
                    this.WriteVideo(mediaFrame);
                    break;
                }

                case MajorFormat.Audio:
                {
                    // Audio frames are dropped when audio is disabled, matching the video-only
                    // media type.
                    if (this.exportAttributes != null && !this.exportAttributes.IsAudioEnabled)
                    {
                        break;
                    }

                    this.WriteAudio(mediaFrame);
                    break;
                }

                // These formats carry nothing for the ASF file. Metadata is ignored here, though it
                // can set the start time.
                case MajorFormat.Metadata:
                case MajorFormat.Nothing:
                case MajorFormat.Catalog:
                case MajorFormat.Log:
                {
                    // Ignore
                    break;
                }

                // Any other major format ends the export with an AsfWriteException.
                default:
                {
                    throw new AsfWriteException(I($"Unexpected major format in file: {mediaFrame.MajorFormat.GetDescription()}"));
                }
            }
        }

        /// <summary>
        /// Removes audio from the media frame by replacing it with a mediaframe containing only video.
        /// If there is no video or it can not be identified the input mediaframe will be left unchanged.
        /// </summary>
        /// <param name="mediaFrame">The mediaframe to remove audio from.</param>
        /// <returns>The resulting mediaframe.</returns>
        private MediaFrame RemoveAudioFromMediaFrame(MediaFrame mediaFrame)
        {
            // Any MediaException, including the one thrown below when no video type is found, is
            // logged and the original frame is returned, so the file then keeps the audio-bearing
            // type.
            try
            {
                var mediaTypeData = mediaFrame.GetData();
                var mediaTypes = this.telvonexMediaTypeService.GetMediaTypes(mediaTypeData);
                if (this.telvonexMediaTypeService.TryGetAudioType(mediaTypes) == null)
                {
                    // if there is no audio, there is nothing to do
                    return mediaFrame;
                }

                var videoType = this.telvonexMediaTypeService.TryGetVideoType(mediaTypes);
                if (videoType != null)
                {
                    // Builds a new MediaType frame from the video type alone.
                    mediaFrame = this.telvonexMediaTypeService.CreateMediaTypeFrame(videoType);
                }
                else
                {
                    throw new MediaException("This stream should have video.");
                }
            }
            catch (MediaException ex)
            {
                Log.Warn("Unable to remove Audio from media frame. {0}", ex);
            }

            return mediaFrame;
        }

        private void TrySetAttributes(
            TelvonexExportAttributes attributes,
            LanreRen fileWriter)
        {
            // Export attributes are optional. Without them no Telvonex attributes are written at all.
            if (this.exportAttributes == null)
            {
                return;
            }

            // Relies on videoInformation, which exists because the first non-log frame must be a
            // MediaType frame.
            var resolution = this.videoInformation.Resolution;

            var attributeStore = fileWriter.AttributeStore;

            // The start time comes from the first content frame, not from the export attributes;
            // the stop time comes from the attributes and must be UTC.
            attributeStore.Set("Telvonex/StartTime", FormatUtcDateTime(this.firstFrameTime));
            attributeStore.Set("WM/ToolName", "PribeVo");
            attributeStore.Set("Telvonex/CameraId", attributes.CameraId);
            attributeStore.Set("Telvonex/CameraName", attributes.CameraName);
            attributeStore.Set("Telvonex/StopTime", FormatUtcDateTime(attributes.StopTime));
            // Optional values such as trigger name, video port, frame rate and notes are written
            // only when present, so their keys are otherwise absent.
            if (!string.IsNullOrWhiteSpace(attributes.TriggerName))
            {
                attributeStore.Set("Telvonex/TriggerName", attributes.TriggerName);
            }

            attributeStore.Set("Telvonex/TiltOrientation", attributes.TiltOrientation);
            attributeStore.Set("Telvonex/FrameWidth", resolution.Width);
            attributeStore.Set("Telvonex/FrameHeight", resolution.Height);

            if (attributes.VideoPort != null)
            {
                attributeStore.Set("Telvonex/VideoPort", attributes.VideoPort);
            }

            var frameRateAttribute = AsfFrameRateUtility.GetFrameRateAttribute(this.videoInformation.FrameRate);
            if (frameRateAttribute != null)
            {
                attributeStore.Set("Telvonex/FrameRate", frameRateAttribute);
            }

            // The lens profile is written only for fisheye exports.
            if (attributes.IsFisheye)
            {
                attributeStore.Set("Telvonex/IsFisheye", true);
                attributeStore.Set("Telvonex/LensProfile", attributes.LensProfile);
            }

            var transformTable = attributes.GetTransformTable();
            if (transformTable != null)
            {
                WritePartitionedTransformTable(attributeStore, transformTable);
            }

            if (!string.IsNullOrWhiteSpace(attributes.Notes))
            {
                // Notes go under a single key with suffix 0.
                attributeStore.Set("Telvonex/BookmarkNotes0", attributes.Notes);
            }
        }

        /// <summary>
        /// Only MediaType frames change state here: the first is kept as the reference and every
        /// one refreshes the video information.
        /// </summary>
        private void RetrieveMediaTypeInformation(MediaFrame mediaFrame)
        {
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

        /// <summary>
        /// Drains in arrival order; a frame that fails validation throws and leaves the frames
        /// behind it in the queue.
        /// </summary>
        private void WriteFrameQueue()
        {
            while (this.frameQueue.Any())
            {
                var mediaFrame = this.frameQueue.Dequeue();

                this.WriteMediaFrame(mediaFrame);
            }
        }

        private static string FormatUtcDateTime(DateTime? date)
        {
            // A missing time becomes an empty string; a non-UTC time is rejected by
            // Parameter.Requires.
            if (date == null)
            {
                return string.Empty;
            }

            Parameter.Requires(date.Value.Kind == DateTimeKind.Utc);

            return date.Value.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Used only in error messages, so it applies the same pattern without the UTC check.
        /// </summary>
        private static string FormatDateTime(DateTime date)
        {
            return date.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
        }

        private void RetrieveVideoInformation(MediaFrame mediaFrame)
        {
            var mediaTypes = this.telvonexMediaTypeService.GetMediaTypes(mediaFrame);
            this.videoInformation = this.telvonexMediaTypeService.TryGetVideoInformation(mediaTypes);
        }

        private void WriteMediaType(MediaFrame mediaFrame)
        {
            this.log.Debug("FileWriter begin record to {0}", this.filePath);
            try
            {
                // The COM object starts the file from the media type data, so this must precede
                // any sample; it is reached from the queued MediaType frame when the queue first
                // drains.
                this.lanreRen.BeginRecord(this.filePath, mediaFrame.GetData());
            }
            catch (COMException e)
            {
                throw new AsfWriteException("Could not start writing to LanreRen.", e);
            }
        }

        private void WriteVideo(MediaFrame mediaFrame)
        {
            Parameter.Requires(mediaFrame.MajorFormat == MajorFormat.Video);

            // The timestamp is recorded before the COM call, so a failed write still counts for
            // ordering checks.
            this.lastVideoTime = mediaFrame.StartTime;

            try
            {
                // Video samples go to stream 1 and audio samples to stream 2.
                this.lanreRen.WriteStreamSample(1, this.GetSampleTime(mediaFrame), 0u, mediaFrame.GetData());
            }
            catch (COMException e)
            {
                throw new AsfWriteException("Could not write video frame to LanreRen.", e);
            }
        }

        private void WriteAudio(MediaFrame mediaFrame)
        {
            Parameter.Requires(mediaFrame.MajorFormat == MajorFormat.Audio);

            this.lastAudioTime = mediaFrame.StartTime;

            try
            {
                this.lanreRen.WriteStreamSample(2, this.GetSampleTime(mediaFrame), 0u, mediaFrame.GetData());
            }
            catch (COMException e)
            {
                throw new AsfWriteException("Could not write audio frame to LanreRen.", e);
            }
        }

        private void ThrowIfInvalidContentFrame(MediaFrame mediaFrame)
        {
            if (mediaFrame.MajorFormat == MajorFormat.Video)
            {
                // With no earlier video, the first video frame must be a sync point.
                if (this.lastVideoTime == null && mediaFrame.IsSyncPoint == false)
                {
                    throw new AsfWriteException(I($"First video frame must be sync point: {mediaFrame}"));
                }

                // Timestamps must strictly increase: an equal timestamp is rejected as well as an
                // earlier one.
                if (this.lastVideoTime != null && mediaFrame.StartTime <= this.lastVideoTime)
                {
                    const string Message = "Video timestamp {0} is less than or equal to previous video timestamp: {1}";
                    throw new AsfWriteException(string.Format(CultureInfo.InvariantCulture, Message, FormatDateTime(mediaFrame.StartTime), FormatDateTime(this.lastVideoTime.Value)));
                }
            }

            if (mediaFrame.MajorFormat == MajorFormat.Audio)
            {
                if (this.lastAudioTime != null && mediaFrame.StartTime <= this.lastAudioTime)
                {
                    const string Message = "Audio timestamp {0} is less than or equal to previous audio timestamp: {1}.";
                    throw new AsfWriteException(string.Format(CultureInfo.InvariantCulture, Message, FormatDateTime(mediaFrame.StartTime), FormatDateTime(this.lastAudioTime.Value)));
                }
            }
        }

        private void ThrowIfInvalidMediaType(MediaFrame mediaFrame)
        {
            // Log frames skip the media type checks, so they may arrive before the MediaType
            // frame.
            if (mediaFrame.MajorFormat == MajorFormat.Log)
            {
                return;
            }

            if (!this.IsMediaTypeReceived() && mediaFrame.MajorFormat != MajorFormat.MediaType)
            {
                throw new AsfWriteException("MajorFormat of first frame must be MediaType. Found " + mediaFrame.MajorFormat.GetDescription());
            }

            // A repeated MediaType frame is accepted only when equal to the first one.
            if (mediaFrame.MajorFormat == MajorFormat.MediaType && this.IsMediaTypeReceived() && !this.mediaTypeFrame.Equals(mediaFrame))
            {
                throw new AsfWriteException("Different MediaType received.");
            }
        }

        /// <summary>
        /// Returns the offset from the stream start in 100-nanosecond ticks. Example: a frame 2.5 s
        /// after the first content frame gives 25,000,000. A frame earlier than the start, such as
        /// audio stamped before the video frame that fixed the start, throws instead.
        /// </summary>
        private ulong GetSampleTime(MediaFrame mediaFrame)
        {
            Parameter.Requires(this.firstFrameTime != null);

            var streamStartTime = this.firstFrameTime.Value;

            if (mediaFrame.StartTime < streamStartTime)
            {
                throw new AsfWriteException(
                    "The media frame time {0} is less than the start time of the recording {1}. MajorFormat: {2}", 
                    FormatDateTime(mediaFrame.StartTime),
                    FormatDateTime(streamStartTime),
                    mediaFrame.MajorFormat.GetDescription());
            }

            var joinedTicks = (mediaFrame.StartTime - streamStartTime).Ticks;

            return Convert.ToUInt64(joinedTicks);
        }

        private void SetStreamStartTime(MediaFrame mediaFrame)
        {
            this.firstFrameTime = mediaFrame.StartTime;
        }

        private bool IsStreamStartTimeSet()
        {
            return this.firstFrameTime != null;
        }

        /// <summary>
        /// Metadata counts as content, so a leading metadata frame can fix the start time even
        /// though WriteMediaFrame ignores it.
        /// </summary>
        private static bool IsContentFrame(MediaFrame mediaFrame)
        {
            return mediaFrame.MajorFormat == MajorFormat.Video || mediaFrame.MajorFormat == MajorFormat.Audio || mediaFrame.MajorFormat == MajorFormat.Metadata;
        }

        private bool IsMediaTypeReceived()
        {
            return this.mediaTypeFrame != null;
        }

        private static void WritePartitionedTransformTable(ITelvonexAttributeStore attributeStore, byte[] transformTable)
        {
            Parameter.RequiresNotNull(transformTable);

            // Maximum size of per key byte array is 65535. Split transform table into suitable chunks
            var numberOfChunks = (int)Math.Ceiling(transformTable.Length / 65535.0);
            // Example: a 140,000-byte table gives 3 chunks of 65,535, 65,535 and 8,930 bytes under
            // keys TransformTable0 to TransformTable2; an empty table writes no key.
            var totalLength = transformTable.Length;

            for (var chunkIndex = 0; chunkIndex < numberOfChunks; chunkIndex++)
            {
                // Each chunk is the remaining length capped at 65,535, and totalLength drops by
                // that amount on each pass.
                var chunkLength = Math.Min(totalLength, 65535);
                var chunk = new byte[chunkLength];

                Array.Copy(transformTable, 65535 * chunkIndex, chunk, 0, chunkLength);

                attributeStore.Set(string.Format(CultureInfo.InvariantCulture, "Telvonex/TransformTable{0}", chunkIndex), chunk);

                totalLength -= chunkLength;
            }
        }
    }
}
