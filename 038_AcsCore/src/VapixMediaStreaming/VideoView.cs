using Telvonex.Core.Contracts;

namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// A view in a video. MPEG-4 and H.264 supports multiple video views.
    /// </summary>
    public class VideoView
    {
        public VideoView(int videoViewIndex = 0)
        {
            // Indexes are zero-based here; URL builders add one before writing camera numbers.
            Parameter.Requires(videoViewIndex >= 0);

            VideoViewIndex = videoViewIndex;
        }

        /// <summary>
        /// The index of the video view to play.
        ///
        /// Cameras only provide a single video stream and therefore 0 (the first video view) is valid for all cameras.
        ///
        /// Multi channel cameras also only provide a single video stream and therefore 0 is the only valid index.
        ///
        /// Some cameras (ie. multi-sensors and fisheye) provide multiple video streams and therefore has multiple valid values.
        ///
        /// Multiple stream capable cameras and used primarily by broadcasters.
        ///
        /// MJPEG only supports a maximum of 1 video stream.
        ///
        /// For more information see the VAPIX specifications.
        /// </summary>
        public int VideoViewIndex { get; private set; }
    }
}
