/*
 * Holds a multicast stream setting made of a group address, port, TTL and auto-start flag, plus
 * optional extra XML elements and attributes. The constructor stores each value as given and does
 * not check the range of port or TTL.
 */
using CA.Core.Text;
using System.Collections.Generic;
using System.Xml;

namespace Telvonex.Onvif.Media
{
    public class MulticastConfiguration
    {
        public MulticastConfiguration(OnvifIPAddress address, int port, int ttl, bool autoStart, IReadOnlyList<XmlElement> any = null, IReadOnlyList<XmlAttribute> anyAttribute = null)
        {
            Address = address;
            Port = port;
            Ttl = ttl;
            AutoStart = autoStart;
            Any = any;
            AnyAttribute = anyAttribute;
        }
        public OnvifIPAddress Address { get; }
        public int Port { get; }
        public int Ttl { get; }

        public bool AutoStart { get; }
        public IReadOnlyList<XmlElement> Any { get; }
        public IReadOnlyList<XmlAttribute> AnyAttribute { get; }

        /// <summary>
        /// Address must not be null here, because its own detail text is nested into the result;
        /// the extra XML lists are left out of the dump.
        /// </summary>
        public string GetDetailedText()
        {
            return Format.NamedValues(new Dictionary<string, object>{
                {nameof(Address), Address.GetDetailedText()},
                {nameof(Port), Port},
                {nameof(Ttl), Ttl},
                {nameof(AutoStart), AutoStart}});
        }
    }
}
