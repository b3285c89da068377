/*
 * Read-only view of a video element's playback statistics. Each property reads the element at the
 * moment it is accessed, so values are always current and nothing is stored except the element
 * reference. StreamController creates one per stream and exposes it as Metrics.
 */
using Telvonex.MediaEngine;

using TelvonexVideoElement = LantaRia.TelvonexVideoElement;

namespace Telvonex.MediaEngine
{
    public class StreamMetricObtainer : IStreamMetricObtainer
    {
        private readonly TelvonexVideoElement videoElement = null;

        public StreamMetricObtainer(TelvonexVideoElement videoElement)
        {
            this.videoElement = videoElement;
        }

        public double RenderFrameRate => videoElement.RenderFrameRate;
        public double ReceivedFrameRate => videoElement.ReceivedFrameRate;
        public double TargetFrameRate => videoElement.TargetFrameRate;
        public int DroppedFrames => videoElement.DroppedFrames;
        public bool IsHardwareDecodingActive => videoElement.IsHWDecodingActive;
        public int MissingFrames => videoElement.MissingFrames;
        public int RenderMargin => videoElement.RenderMargin;
        public int RenderMarginMin => videoElement.RenderMarginMin;
        public string Encoding => videoElement.Encoding;
        public double TimestampAdjustment => videoElement.TimestampAdjustment;
        public double TimestampAdjustmentSpan => videoElement.TimestampAdjustmentSpan;
        public double VideoBitrate => videoElement.VideoBitrate;
        public double CaptureJitter => videoElement.CaptureJitter;
        /// <summary>
        /// Reads the adapter description held by the element, which RenderService sets from the
        /// stream configuration before opening. With no adapter configured, this is the "N/A"
        /// placeholder.
        /// </summary>
        public string DecodingDeviceDescription => videoElement.DecodingAdapter.DeviceDescription;        
    }
}
