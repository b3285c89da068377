/*
 * Raised when a device refuses a new media profile because it has reached its profile limit; both
 * constructors use the same fixed message.
 */
using System;
using System.ServiceModel;

namespace Telvonex.Onvif.Media
{
    public class MaxNumberOfProfilesReachedException : OnvifResponseException
    {
        private const string ErrorMessage = "The maximum number of profiles has been reached on the device.";

        public MaxNumberOfProfilesReachedException() : base(ErrorMessage)
        {
        }

        public MaxNumberOfProfilesReachedException(Exception inner) : base(inner, ErrorMessage)
        {
        }
    }
}
