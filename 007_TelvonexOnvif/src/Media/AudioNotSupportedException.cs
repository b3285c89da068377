/*
 * Raised when a device reports that it has no audio support; it can wrap the underlying failure
 * and keeps one fixed message.
 */
using System;
using System.ServiceModel;

namespace Telvonex.Onvif.Media
{
    public class AudioNotSupportedException : OnvifResponseException
    {
        private const string ErrorMessage = "The device does not support audio.";

        public AudioNotSupportedException() : base(ErrorMessage)
        {
        }

        public AudioNotSupportedException(Exception inner) : base(inner, ErrorMessage)
        {
        }
    }
}
