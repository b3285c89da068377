/*
 * Turns an SSDP device description XML document into an XmlDeviceDescription. It takes the first
 * device element below the root, reads its well-known child elements as strings or absolute URIs,
 * and passes the service list and all child elements through unchanged. When there is no device
 * element, the result is the empty description.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Telvonex.Net.Ssdp;

namespace Telvonex.Net.Discovery.Private.Protocol.Ssdp
{
    internal static class DeviceXmlFileParser
    {
        public static XmlDeviceDescription ParseDeviceDescription(XDocument xmlDocument)
        {
            // Taking descendants of descendants skips the root element itself. FirstOrDefault then
            // picks the first device element in document order, which is the outermost one when
            // devices are nested. The match is on the full XName, namespace included.
            var deviceNode =
                xmlDocument.Descendants().Descendants()
                    .Where(node => node.Name == XmlNodeNames.Device)
                    .FirstOrDefault();

            if (deviceNode == null)
            {
                return XmlDeviceDescription.EmptyDescription();
            }

            // The children of serviceList, or null when the element is missing.
            // XmlDeviceDescription turns null into an empty list.
            var serviceNode = deviceNode.Element(XmlNodeNames.ServiceList)?.Elements();

            var xmlDeviceDescription = new XmlDeviceDescription(
                TryGetStringValue(deviceNode.Element(XmlNodeNames.DeviceType)),
                TryGetStringValue(deviceNode.Element(XmlNodeNames.FriendlyName)),
                TryGetStringValue(deviceNode.Element(XmlNodeNames.Manufacturer)),
                TryGetUriValue(deviceNode.Element(XmlNodeNames.ManufacturerLink)),
                TryGetStringValue(deviceNode.Element(XmlNodeNames.ModelDescription)),
                TryGetStringValue(deviceNode.Element(XmlNodeNames.ModelName)),
                TryGetStringValue(deviceNode.Element(XmlNodeNames.ModelNumber)),
                TryGetUriValue(deviceNode.Element(XmlNodeNames.ModelLink)),
                TryGetStringValue(deviceNode.Element(XmlNodeNames.SerialNumber)),
                serviceNode,
                TryGetUriValue(deviceNode.Element(XmlNodeNames.PresentationUrl)),
                TryGetStringValue(deviceNode.Element(XmlNodeNames.UniqueDeviceName)),
                deviceNode.Elements());

            return xmlDeviceDescription;
        }

        /// <summary>
        /// A missing element and an empty element both become string.Empty, so callers never get
        /// null. Value concatenates all text inside the element.
        /// </summary>
        private static string TryGetStringValue(XElement element)
        {
            if (element == null || string.IsNullOrEmpty(element.Value))
            {
                return string.Empty;
            }

            return element.Value;
        }

        /// <summary>
        /// Accepts only absolute URIs. A missing value, an empty value or a relative value such as
        /// "/index.html" gives null.
        /// </summary>
        private static Uri TryGetUriValue(XElement element)
        {
            if (element == null || string.IsNullOrEmpty(element.Value))
            {
                return null;
            }

            Uri uri;
            if (Uri.TryCreate(element.Value, UriKind.Absolute, out uri) == false)
            {
                return null;
            }

            return uri;
        }
    }
}
