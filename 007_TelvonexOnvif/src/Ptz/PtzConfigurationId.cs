namespace Telvonex.Onvif.Ptz
{
    using System.Globalization;

    /// <summary>
    /// Uniquely identifies a <see cref="PtzConfiguration"/> on an ONVIF device.
    /// The id is a reference token defined by the ONVIF standard.
    /// </summary>
    public class PtzConfigurationId : OnvifEntityId
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PtzConfigurationId(string token)
            : base(token)
        {
        }

        /// <summary>
        /// Convenience conversion method.
        /// </summary>
        public static explicit operator PtzConfigurationId(string token)
        {
            // A null token throws in the base constructor; ApiConverter checks for it before
            // casting.
            return new PtzConfigurationId(token);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Example: token "c1" prints as PTZ configuration "c1".
            return string.Format(CultureInfo.InvariantCulture, "PTZ configuration \"{0}\"", Token);
        }
    }
}
