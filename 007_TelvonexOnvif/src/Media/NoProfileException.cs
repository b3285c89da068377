/*
 * Raised when a requested media profile does not exist on the device; the first two constructors
 * use a fixed message, and the third names the profile.
 */
using System;
using System.ServiceModel;
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    public class NoProfileException : OnvifResponseException
    {
        private const string ErrorMessage = "The specified profile is missing.";

        public NoProfileException() : base(ErrorMessage)
        {
        }

        public NoProfileException(Exception inner) : base(inner, ErrorMessage)
        {
        }

        /// <summary>
        /// The id is formatted through ProfileId.ToString, so the token "A1" yields the message
        /// Profile "ONVIF profile: A1" is missing.
        /// </summary>
        public NoProfileException(Exception inner, ProfileId profileId) : base(inner, string.Format(CultureInfo.InvariantCulture, "Profile \"{0}\" is missing.", profileId))
        {
        }
    }
}
