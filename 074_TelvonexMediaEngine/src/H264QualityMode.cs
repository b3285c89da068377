using System.Collections.Generic;

namespace Telvonex.MediaEngine
{
    /// <summary>
    /// List of possible quality modes used in h264 streams.
    /// </summary>
    public enum H264QualityMode
    {
        /// <summary>
        /// Flag for dynamic quality mode.
        /// Is defined as 0x0010
        /// </summary>
        Dynamic = 0x00010,
        /// <summary>
        /// Flag for low quality mode.
        /// Is defined as 0x0000
        /// </summary>
        Low = 0x00000,
        /// <summary>
        /// Flag for high quality mode.
        /// Is defined as 0x0009
        /// </summary>
        High = 0x00009,
        /// <summary>
        /// Flag allowing frames to be dropped.
        /// Is defined as 0x0100
        /// </summary>
        AllowFrameDropping = 0x0000100
    }
}
