/*
 * Defines qualified element names for reading and writing UPnP device description XML with LINQ to
 * XML, all placed in one device namespace. Lookups by these names match only elements that carry
 * that namespace, so elements in another namespace, or in none, are not found.
 */
namespace Telvonex.Net.Ssdp
{
    using System.Xml.Linq;

    public static class XmlNodeNames
    {
        /// <summary>
        /// Returns the same instance as the Namespace field.
        /// </summary>
        public static XNamespace SsdpNamespace
        {
            get
            {
                return Namespace;
            }
        }

        /// <summary>
        /// Must stay above the XName fields: static field initializers run in textual order, and
        /// appending a name to a namespace that is still null throws.
        /// </summary>
        public static readonly XNamespace Namespace = "urn:schemas-upnp-org:device-1-0";
        public static readonly XName Root = Namespace + "root";
        public static readonly XName SpecificationVersion = Namespace + "specVersion";
        public static readonly XName Major = Namespace + "major";
        public static readonly XName Minor = Namespace + "minor";
        public static readonly XName Device = Namespace + "device";
        public static readonly XName UniqueDeviceName = Namespace + "UDN";
        public static readonly XName DeviceType = Namespace + "deviceType";
        public static readonly XName FriendlyName = Namespace + "friendlyName";
        public static readonly XName Manufacturer = Namespace + "manufacturer";
        public static readonly XName ManufacturerLink = Namespace + "manufacturerURL";
        public static readonly XName ModelDescription = Namespace + "modelDescription";
        public static readonly XName ModelName = Namespace + "modelName";
        public static readonly XName ModelNumber = Namespace + "modelNumber";
        public static readonly XName ModelLink = Namespace + "modelURL";
        public static readonly XName SerialNumber = Namespace + "serialNumber";
        public static readonly XName ServiceList = Namespace + "serviceList";
        public static readonly XName PresentationUrl = Namespace + "presentationURL";
        public static readonly XName ServerName = Namespace + "serverName";
        public static readonly XName ProtocolVersion = Namespace + "protocolVersion";
        public static readonly XName ProductVersion = Namespace + "productVersion";
        public static readonly XName ServerId = Namespace + "serverId";
        public static readonly XName HttpPort = Namespace + "httpPort";
        public static readonly XName SystemName = Namespace + "systemName";
        public static readonly XName ServerRoles = Namespace + "serverRoles";
        public static readonly XName ServiceType = Namespace + "serviceType";
    }
}
