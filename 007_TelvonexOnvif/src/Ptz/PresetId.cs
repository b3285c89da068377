namespace Telvonex.Onvif.Ptz
{
    using System.Globalization;

    /// <summary>
    /// Uniquely identifies a <see cref="Preset"/> on an ONVIF device.
    /// The id is a reference token defined by the ONVIF standard.
    /// </summary>
    public class PresetId : OnvifEntityId
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PresetId(string token)
            : base(token)
        {
        }

        /// <summary>
        /// Convenience conversion method.
        /// </summary>
        public static explicit operator PresetId(string token)
        {
            // A null token throws in the base constructor, so the cast never yields a null id.
            return new PresetId(token);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Example: token "p3" prints as PTZ preset "p3"; unlike NodeId there is no colon.
            return string.Format(CultureInfo.InvariantCulture, "PTZ preset \"{0}\"", Token);
        }
    }
}
