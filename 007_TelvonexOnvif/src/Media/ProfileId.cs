using System;
using System.Linq;
using System.Globalization;

namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// Typed token for a media profile, with a factory for new short tokens.
    /// </summary>
    public class ProfileId : OnvifEntityId
    {
        private const int MaxMediaProfileTokenLength = 12;

        public ProfileId(string token) : base(token)
        {
        }

        public static explicit operator ProfileId(string token)
        {
            return new ProfileId(token);
        }

        /// <summary>
        /// Makes a new token from the first 6 bytes of a new GUID as 12 upper case hex digits, for
        /// example "3FA2C0119B7E".
        /// </summary>
        public static ProfileId Create()
        {
            byte[] fullGuid = Guid.NewGuid().ToByteArray();

            // A media profile token is a string of at most 64 chars and
            // shorter tokens will be less codes in URIs.
            byte[] bytesClipped = new byte[6];
            Array.Copy(fullGuid, bytesClipped, bytesClipped.Length);

            // Each byte gives exactly two hex digits, so the length always matches
            // MaxMediaProfileTokenLength.
            return new ProfileId(string.Concat(bytesClipped.Select(b => b.ToString("X2", CultureInfo.InvariantCulture))));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "ONVIF profile: {0}", Token);
        }
    }
}
