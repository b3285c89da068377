/*
 * Holds the fields read from an SSDP device description, with null replaced by safe defaults. Link
 * URIs are stored as strings, with empty for a missing link. Missing service and extra element
 * lists become empty lists, so they can be enumerated without checks. CreateFromDocument hands the
 * parsing to DeviceXmlFileParser, and EmptyDescription gives an instance with all strings empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Telvonex.Net.Discovery.Private.Protocol.Ssdp
{
    internal class XmlDeviceDescription
    {
        public XmlDeviceDescription(
            string deviceType,
            string friendlyName,
            string manufacturer,
            Uri manufacturerUrl,
            string modelDescription,
            string modelName,
            string modelNumber,
            Uri modelUrl,
            string serialNumber,
            IEnumerable<XElement> serviceList,
            Uri presentationUrl,
            string uniqueDeviceName,
            IEnumerable<XElement> extraDeviceFields)
        {
            this.DeviceType = deviceType;
            this.FriendlyName = friendlyName;
            this.Manufacturer = manufacturer;
            // A null Uri becomes an empty string, so ManufacturerLink and ModelLink are never
            // null.
            this.ManufacturerLink = manufacturerUrl != null ? manufacturerUrl.ToString() : string.Empty;
            this.ModelDescription = modelDescription;
            this.ModelName = modelName;
            this.ModelNumber = modelNumber;
            this.ModelLink = modelUrl != null ? modelUrl.ToString() : string.Empty;
            this.SerialNumber = serialNumber;
            // An empty list replaces null, so IsValidDevice can loop over the services without a
            // null check.
            this.ServiceList = serviceList ?? new List<XElement>();
            this.PresentationUrl = presentationUrl;
            this.UniqueDeviceName = uniqueDeviceName;
            this.ExtraDeviceElements = extraDeviceFields ?? new List<XElement>();
        }

        public string DeviceType { get; set; }

        public string FriendlyName { get; set; }

        public string Manufacturer { get; set; }

        public string ManufacturerLink { get; set; }

        public string ModelDescription { get; set; }

        public string ModelName { get; set; }

        public string ModelNumber { get; set; }

        public string ModelLink { get; set; }

        public string SerialNumber { get; set; }

        public IEnumerable<XElement> ServiceList { get; set; }

        /// <summary>
        /// Kept as a Uri and may be null. SsdpReceiver uses its port and falls back to port 80 when
        /// it is null.
        /// </summary>
        public Uri PresentationUrl { get; set; }

        public string UniqueDeviceName { get; set; }

        /// <summary>
        /// All child elements of the device node, including the ones already mapped to the
        /// properties above; only the constructor sets it.
        /// </summary>
        public IEnumerable<XElement> ExtraDeviceElements { get; private set; }

        public static XmlDeviceDescription CreateFromDocument(XDocument document)
        {
            return DeviceXmlFileParser.ParseDeviceDescription(document);
        }

        public static XmlDeviceDescription EmptyDescription()
        {
            // The serial number is empty here, so SsdpReceiver rejects any message whose document
            // had no device element.
            return new XmlDeviceDescription(string.Empty, string.Empty, string.Empty, null, string.Empty, string.Empty, string.Empty, null, string.Empty, null, null, string.Empty, null);
        }
    }
}
