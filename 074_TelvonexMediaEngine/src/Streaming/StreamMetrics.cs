/*
 * Holds an immutable snapshot of stream statistics, which StreamController.Metrics returns from
 * the runtime control. The constructor copies each of its nineteen arguments into the get-only
 * property of the same name, and nothing changes after construction. There is no validation, so
 * the values, including null strings, are stored exactly as given.
 */
namespace Telvonex.MediaEngine.Streaming
{
    public class StreamMetrics
    {
        /// <summary>
        /// All arguments are positional, and ten doubles and five ints are interleaved with one
        /// another. Two neighbours of the same type swapped at a call site would compile without
        /// error, so named arguments make call sites easier to check.
        /// </summary>
        public StreamMetrics(double renderFrameRate,
                             double receivedFrameRate,
                             double targetFrameRate,
                             int numberOfDroppedFrames,
                             bool isHardwareDecodingActive,
                             int jitterBufferDuration,
                             int numberOfMissingFrames,
                             int renderMargin,
                             int renderMarginMin,
                             string videoEncoding,
                             string audioEncoding,
                             double timestampAdjustment,
                             double timestampAdjustmentSpan,
                             double videoBitrate,
                             double captureJitter,
                             double graphTime,
                             double timeToHttpConnection,
                             double timeToFirstNonPreroll,
                             string decodingDeviceDescription){
            RenderFrameRate = renderFrameRate;
            ReceivedFrameRate = receivedFrameRate;
            TargetFrameRate = targetFrameRate;
            NumberOfDroppedFrames = numberOfDroppedFrames;
            IsHardwareDecodingActive = isHardwareDecodingActive;
            NumberOfMissingFrames = numberOfMissingFrames;
            RenderMargin = renderMargin;
            RenderMarginMin = renderMarginMin;
            VideoEncoding = videoEncoding;
            AudioEncoding = audioEncoding;
            TimestampAdjustment = timestampAdjustment;
            TimestampAdjustmentSpan = timestampAdjustmentSpan;
            VideoBitrate = videoBitrate;
            CaptureJitter = captureJitter;
            GraphTime = graphTime;
            TimeToHttpConnection = timeToHttpConnection;
            TimeToFirstNonPreroll = timeToFirstNonPreroll;
            DecodingDeviceDescription = decodingDeviceDescription;
            // This is assigned last even though it is the sixth parameter. The order of assignment
            // has no effect, because no assignment reads another property.
            JitterBufferDuration = jitterBufferDuration;
        }

        public double RenderFrameRate { get; }
        public double ReceivedFrameRate { get; }
        public double TargetFrameRate { get; }
        public int NumberOfDroppedFrames { get; }
        /// <summary>
        /// This reports the decoding state as it was when the snapshot was built, and it does not
        /// update afterwards.
        /// </summary>
        public bool IsHardwareDecodingActive { get; }
        public int JitterBufferDuration { get; }
        public int NumberOfMissingFrames { get; }
        public int RenderMargin { get; }
        public int RenderMarginMin { get; }
        /// <summary>
        /// The encoding and device description strings are stored unchecked, so they may be null or
        /// empty.
        /// </summary>
        public string VideoEncoding { get; }
        public string AudioEncoding { get; }
        public double TimestampAdjustment { get; }
        public double TimestampAdjustmentSpan { get; }
        public double VideoBitrate { get; }
        public double CaptureJitter { get; }
        public double GraphTime { get; }
        public double TimeToHttpConnection { get; }
        public double TimeToFirstNonPreroll { get; }
        public string DecodingDeviceDescription { get; }
    }
}
