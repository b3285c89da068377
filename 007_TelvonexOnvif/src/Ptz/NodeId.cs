namespace Telvonex.Onvif.Ptz
{
    using System.Globalization;

    /// <summary>
    /// Uniquely identifies a <see cref="Node"/> on an ONVIF device.
    /// The id is a reference token defined by the ONVIF standard.
    /// </summary>
    public class NodeId : OnvifEntityId
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NodeId(string token)
            : base(token)
        {
        }

        /// <summary>
        /// Convenience conversion method.
        /// </summary>
        public static explicit operator NodeId(string token)
        {
            // A null string throws in the base constructor rather than giving a null id.
            return new NodeId(token);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Example: token "n1" prints as PTZ node: "n1".
            return string.Format(CultureInfo.InvariantCulture, "PTZ node: \"{0}\"", Token);
        }
    }
}
