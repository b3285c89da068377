/*
 * Holds a video rate limit made of a bitrate cap, an encoding interval and a frame-rate cap, with
 * value equality over all three fields, so two limits with the same numbers compare equal.
 */
using CA.Core.Text;
using System.Collections.Generic;

namespace Telvonex.Onvif.Media
{
    public class VideoRateLimit
    {
        /// <summary>
        /// The defaults give a bitrate of 0, an interval of 1 and a frame rate of 0.0; a call with
        /// no arguments picks the parameterless constructor instead, which sets the same values.
        /// </summary>
        public VideoRateLimit(int bitRateLimit = 0, int encodingInterval = 1, double frameRateLimit = 0.0)
        {
            BitRateLimit = bitRateLimit;
            EncodingInterval = encodingInterval;
            FrameRateLimit = frameRateLimit;
        }

        public VideoRateLimit()
        {
            EncodingInterval = 1;
        }

        /// <summary>
        /// Gets the maximum output bitrate in kbps
        /// </summary>
        public int BitRateLimit { get; private set; }

        /// <summary>
        /// Gets the the interval at which images are encoded and transmitted
        /// </summary>
        public int EncodingInterval { get; private set; }

        /// <summary>
        /// Gets the maximum output framerate in fps
        /// </summary>
        public double FrameRateLimit { get; private set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact same runtime type is required, so an instance of a derived class never
            // equals a base instance; the frame rate is compared with double.Equals, so NaN equals
            // NaN.
            if (obj.GetType() != this.GetType()) return false;
            var other = (VideoRateLimit)obj;
            return FrameRateLimit.Equals(other.FrameRateLimit) && EncodingInterval == other.EncodingInterval && BitRateLimit == other.BitRateLimit;
        }

        public override int GetHashCode()
        {
            // Arithmetic here wraps on overflow instead of throwing. For the default limit the
            // hash traces as 0.0 giving 0, then 0*397 ^ 1 = 1, then 1*397 ^ 0 = 397.
            unchecked
            {
                int hashCode = FrameRateLimit.GetHashCode();
                hashCode = (hashCode * 397) ^ EncodingInterval;
                hashCode = (hashCode * 397) ^ BitRateLimit;
                return hashCode;
            }
        }

        public string GetDetailedText()
        {
            return Format.NamedValues(new Dictionary<string, object>{
                {nameof(BitRateLimit), BitRateLimit},
                {nameof(EncodingInterval), EncodingInterval},
                {nameof(FrameRateLimit), FrameRateLimit}});
        }
    }
}
