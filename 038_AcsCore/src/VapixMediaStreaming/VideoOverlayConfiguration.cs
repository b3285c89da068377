namespace AcsCore.VapixMediaStreaming
{
    /// <summary>
    /// An immutable video overlay configuration that can be used with <see cref="VapixRtspUrlBuilder"/>.
    /// </summary>
    public class VideoOverlayConfiguration
    {
        /// <summary>
        /// Each flag is three-state: null leaves the overlay out of the URL, true sends "1" and
        /// false sends "0".
        /// </summary>
        public VideoOverlayConfiguration(bool? showClock = null, bool? showDate = null, bool? showText = null, bool? showImage = null)
        {
            ShowClock = showClock;
            ShowDate = showDate;
            ShowText = showText;
            ShowImage = showImage;
        }

        public bool? ShowClock { get; private set; }
        public bool? ShowDate { get; private set; }
        public bool? ShowText { get; private set; }
        public bool? ShowImage { get; private set; }
    }
}
