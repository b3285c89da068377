/*
 * Turns one WS-Discovery ProbeMatch reply into discovered ONVIF devices, or into an empty list
 * when the reply is rejected. ParseProbeMatch parses the XML and checks that the SOAP header
 * answers the given probe. ParseBody then applies its filters in order: exactly one ProbeMatch
 * with all required children, hardware and name scopes, an endpoint UUID, the
 * NetworkVideoTransmitter type, the optional Telvonex skip, Profile S compliance, and at least one
 * IPv4 http or https address. Each usable address becomes its own device under the same discovery
 * id.
 */
namespace Telvonex.DeviceDiscovery.Private.Protocol.WsDiscovery
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Xml;
    using System.Xml.Linq;
    using Telvonex.Core.Logging;
    using Telvonex.Net;
    using Telvonex.Onvif.ProfileS;

    internal sealed class WsDiscoveryParser
    {
        private const string SoapEnvelope = "http://www.w3.org/2003/05/soap-envelope";
        private const string WsAddressing = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        private const string WsDiscovery = "http://schemas.xmlsoap.org/ws/2005/04/discovery";
        private const string WsDiscoveryProbeMatches = "http://schemas.xmlsoap.org/ws/2005/04/discovery/ProbeMatches";
        private const string OnvifNetwork = "http://www.onvif.org/ver10/network/wsdl";
        private const string HardwareUri = "onvif://www.onvif.org/hardware/";
        private const string NameUri = "onvif://www.onvif.org/name/";
        /// <summary>
        /// Matched as a whole scope token, exactly and case-sensitively, by the Telvonex skip in
        /// ParseBody.
        /// </summary>
        private const string CalmeLixpatible = "onvif://www.onvif.org/name/TELVONEX/Compatible";

        private readonly bool discoverTelvonexOnvifCameras;
        private readonly IProfileSComplianceService profileSComplianceService;

        public WsDiscoveryParser(bool discoverTelvonexOnvifCameras, IProfileSComplianceService profileSComplianceService)
        {
            this.discoverTelvonexOnvifCameras = discoverTelvonexOnvifCameras;
            this.profileSComplianceService = profileSComplianceService;
        }

        /// <summary>
        /// Never returns null, since every rejection yields a new empty list. Only XmlException is
        /// caught here.
        /// </summary>
        public IList<DiscoveredDevice> ParseProbeMatch(string xmlResponse, Guid probeMessageId, string networkInterfaceId)
        {
            try
            {
                // XElement.Parse throws XmlException for malformed input, which the catch below
                // logs at trace level.
                var root = XElement.Parse(xmlResponse, LoadOptions.None);
                if (!ValidateHeader(root.Elements(XName.Get("Header", SoapEnvelope)).FirstOrDefault(), probeMessageId))
                {
                    return new List<DiscoveredDevice>();
                }

                var body           = root.Elements(XName.Get("Body", SoapEnvelope)).FirstOrDefault();
                var parsedMessages = ParseBody(body, networkInterfaceId);
                return parsedMessages;
            }
            catch (XmlException ex)
            {
                Log.Trace("XML parsing error: " + ex.Message);
                return new List<DiscoveredDevice>();
            }
        }

        private static bool ValidateHeader(XElement header, Guid probeMessageId)
        {
            if (header == null)
            {
                Log.Trace("Header element is missing");
                return false;
            }

            // ONVIF Core Specification 2.3.15 Addressing:
            // - Element RelatesTo MUST match the UUID of the Probe message.
            var relatesToList = header.Elements(XName.Get("RelatesTo", WsAddressing)).ToList();
            // The expected value is the probe id in default Guid text with a uuid: prefix,
            // compared ignoring case, e.g. uuid:0f8fad5b-d9cb-469f-a165-70867728950e. Any one
            // matching RelatesTo element is enough.
            if (!relatesToList.Any(relatesTo => string.Equals(relatesTo.Value, $"uuid:{probeMessageId}", StringComparison.OrdinalIgnoreCase)))
            {
                Log.Trace("RelatesTo ID does not match probe MessageId");
                return false;
            }

            // - Element Action MUST match the Action URI for a probe match
            var actionList = header.Elements(XName.Get("Action", WsAddressing)).ToList();
            // Unlike RelatesTo, the action URI must match exactly, including case.
            if (!actionList.Any(action => string.Equals(action.Value, WsDiscoveryProbeMatches, StringComparison.Ordinal)))
            {
                Log.Trace("No discovery probe match action");
                return false;
            }

            return true;
        }

        private IList<DiscoveredDevice> ParseBody(XElement body, string networkInterfaceId)
        {
            if (body == null)
            {
                Log.Trace("Body element is missing");
                return new List<DiscoveredDevice>();
            }

            // ONVIF Core Specification 2.3.8 Service Discovery
            // - Only one ProbeMatch element within the ProbeMatches container is handled.
            var probeMatches = body.Elements(XName.Get("ProbeMatches", WsDiscovery))
                                   .Elements(XName.Get("ProbeMatch", WsDiscovery)).ToList();
            // Zero ProbeMatch elements and several ProbeMatch elements both reject the whole
            // reply.
            if (probeMatches.Count != 1)
            {
                Log.Trace("Unexpected number of ProbeMatch XML elements");
                return new List<DiscoveredDevice>();
            }

            var probeMatch = probeMatches.First();
            // If an element appears more than once, only the first of each kind is used.
            var types      = probeMatch.Elements(XName.Get("Types", WsDiscovery)).FirstOrDefault();
            var scopes     = probeMatch.Elements(XName.Get("Scopes", WsDiscovery)).FirstOrDefault();
            var xAddrs     = probeMatch.Elements(XName.Get("XAddrs", WsDiscovery)).FirstOrDefault();
            var address    = probeMatch.Elements(XName.Get("EndpointReference", WsAddressing))
                                       .Elements(XName.Get("Address", WsAddressing))
                                       .FirstOrDefault();

            if (types == null || scopes == null || xAddrs == null || address == null)
            {
                Log.Trace("Missing element in ProbeMatch");
                return new List<DiscoveredDevice>();
            }

            // - The presence of  onvif://www.onvif.org/hardware/[model-name] and
            //   onvif://www.onvif.org/name/[manufacturer-name] URIs in the Scopes
            //   element indicate an ONVIF device. Ignore messages without such URIs.
            char[] separators = null;
            // A null separator array makes Split break on any whitespace, and empty entries are
            // dropped, so runs of spaces or line breaks between scopes create no empty items.
            var scopesList    = scopes.Value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            var deviceModel    = scopesList.FirstOrDefault(s => s.StartsWith(HardwareUri, StringComparison.Ordinal))?.Substring(HardwareUri.Length);
            var manufacturerId = scopesList.FirstOrDefault(s => s.StartsWith(NameUri, StringComparison.Ordinal))?.Substring(NameUri.Length);
            // The UUID is whatever follows the last colon of the endpoint address, so
            // urn:uuid:1234-ab gives 1234-ab. An address without any colon is taken whole.
            var uuid           = address.Value.Substring(address.Value.LastIndexOf(':') + 1);
            if (deviceModel == null || manufacturerId == null || string.IsNullOrWhiteSpace(uuid) || !HasRequiredTypes(types))
            {
                Log.Trace("Missing a required value");
                return new List<DiscoveredDevice>();
            }

            // Telvonex devices emit ONVIF announcements and is a preferred discovery over
            // ONVIF discovery. Check message content for different ways to identify
            // Telvonex devices and ignore them.
            var manufacturer = ParseManufacturer(manufacturerId);
            if (!this.discoverTelvonexOnvifCameras)
            {
                // The exact "Telvonex" value comes only from ParseManufacturer, so a name scope
                // "TELVONEX%20Cam" or the compatible scope is enough to skip the device.
                if (manufacturer == "Telvonex" || scopesList.Contains(CalmeLixpatible))
                {
                    Log.Trace("Telvonex Communications devices should be ignored");
                    return new List<DiscoveredDevice>();
                }
            }

            // - Devices MUST adhere ONVIF Profile S compliance to be discovered.
            var candidateSchemeUris = new List<Uri>(scopesList.Length);
            // Scope tokens that parse as absolute URIs go to the compliance service. The other
            // tokens are dropped without logging.
            foreach (var item in scopesList)
            {
                if (Uri.TryCreate(item, UriKind.Absolute, out var uri))
                {
                    candidateSchemeUris.Add(uri);
                }
            }
            if (!this.profileSComplianceService.IsProfileSCompliant(candidateSchemeUris))
            {
                Log.Trace("Device must be ONVIF Profile S compliant");
                return new List<DiscoveredDevice>();
            }

            var endpoints = GetValidDeviceEndpoints(xAddrs);
            if (endpoints.Count == 0)
            {
                Log.Trace("No valid endpoint");
                return new List<DiscoveredDevice>();
            }

            var messages = endpoints.Select(uri => new DiscoveredDevice(ApiMode.Onvif,
                                                                                  new DiscoveryId(uuid),
                                                                                  null,
                                                                                  IPAddress.Parse(uri.Host),
                                                                                  uri.Scheme == Uri.UriSchemeHttp ? uri.Port : -1,
                                                                                  uri.Scheme == Uri.UriSchemeHttps ? uri.Port : -1,
                                                                                  networkInterfaceId,
                                                                                  Uri.UnescapeDataString(deviceModel),
                                                                                  "Onvif Network Camera",
                                                                                  manufacturer,
                                                                                  DiscoveredDevicePriority.Low))
                                    .ToList();

            return messages;
        }

        private static bool HasRequiredTypes(XElement typesElement)
        {
            // Types must use whatever prefix the reply bound to the ONVIF network namespace in
            // scope, e.g. dn:NetworkVideoTransmitter when xmlns:dn names it. A missing binding
            // means rejection, and the token match is exact and case-sensitive.
            var prefix = typesElement.GetPrefixOfNamespace(OnvifNetwork);
            if (prefix == null)
            {
                return false;
            }

            char[] separators = null;
            var typeList      = typesElement.Value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            return typeList.Contains(prefix + ":NetworkVideoTransmitter");
        }

        private static IList<Uri> GetValidDeviceEndpoints(XElement xAddrsElement)
        {
            char[] separators = null;
            var uriList       = xAddrsElement.Value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            var validEndpoints = new List<Uri>(uriList.Length);

            foreach (var uriString in uriList)
            {
                // Tokens that are not absolute URIs are skipped silently. IPv6 and DNS hosts, and
                // schemes other than http and https, are logged and skipped.
                if (Uri.TryCreate(uriString, UriKind.Absolute, out var uri))
                {
                    // - Only IPv4 supported
                    if (uri.HostNameType != UriHostNameType.IPv4)
                    {
                        Log.Trace($"Ignoring hostname type {uri.HostNameType}");
                    }
                    // - Only http and https schemes supported
                    else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
                    {
                        validEndpoints.Add(uri);
                    }
                    else
                    {
                        Log.Trace("Ignoring unsupported URI scheme " + uri.Scheme);
                    }
                }
            }

            return validEndpoints;
        }

        /// <summary>
        /// Returns "Telvonex" only when the unescaped name scope starts with "TELVONEX " plus a
        /// space, in any case, and null otherwise. So every non-Telvonex device is reported with a
        /// null Manufacturer.
        /// </summary>
        private static string ParseManufacturer(string modelName)
        {
            // The argument is the still-escaped name scope, and it is unescaped before comparison.
            // So TELVONEX%20Cam becomes TELVONEX Cam and matches, while a plain Telvonex without
            // the trailing space does not.
            if (!Uri.UnescapeDataString(modelName).StartsWith("TELVONEX ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return "Telvonex";
        }
    }
}
