using System;

namespace MediaServer.Rtsp
{
    public static class RtspStringBuilder
    {
        /// <summary>
        /// Maps each scheme value to its lower-case URI text. Any other value throws
        /// InvalidOperationException.
        /// </summary>
        public static string AsString(this RtspUriScheme scheme)
        {
            switch (scheme)
            {
                case RtspUriScheme.Rtspu:
                    return "rtspu";
                case RtspUriScheme.Rtsp:
                    return "rtsp";
            }
            throw new InvalidOperationException();
        }
    }
}
