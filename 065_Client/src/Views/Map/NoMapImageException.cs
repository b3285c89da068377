/*
 * Signals that a map image could not be obtained; ViewMapImageCache throws it for a missing map ID
 * or a failed download.
 */
namespace Client.Views.Map
{
    using System;

    public class NoMapImageException : Exception
    {
        public NoMapImageException(string message)
            : base(message)
        {
        }

        public NoMapImageException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
