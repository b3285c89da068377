/*
 * Reads a server description XML document into an XmlServerDescription. ParseServerDescription
 * finds the first specification-version node and the first device node, builds the spec version
 * from their Major and Minor children, and hands each device field to a small TryGet helper that
 * maps a missing or empty element to a default value. The server roles depend on that spec
 * version, so the version is parsed first and passed on to the role reader.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Telvonex.Net.Ssdp;
using WindowsClientApi.Common.ServerManagement.Dtos;

namespace Client.Application.ServerDiscovery.Private
{
    /// <summary>
    /// Parses a server xml description file, as specified in the Network Video over IP standard,
    /// version 1.0 draft 07.
    /// </summary>
    /// <remarks>
    /// This class is stateless and thread safe. The state of the XML file used is meant to be
    /// passed in on invocation of the methods.
    /// </remarks>
    internal static class ServerXmlFileParser
    {
        /// <summary>
        /// Splits the ServerRoles text into one token per role.
        /// </summary>
        private const char RoleSeparator = ',';
        /// <summary>
        /// Spec version 1.0; documents with this version get a fixed role set. Version equality
        /// also compares Build and Revision, which are unset both here and in a Version built from
        /// two ints, so a parsed 1.0 matches.
        /// </summary>
        private static readonly Version LegacyVersion = new Version(1, 0);

        internal static XmlServerDescription ParseServerDescription(XDocument xmlDocument)
        {
            // Searching descendants of descendants skips the root element itself, and only the
            // first match of each name is used.
            var specVersionNode = xmlDocument.Descendants().Descendants().FirstOrDefault(node => node.Name == XmlNodeNames.SpecificationVersion);
            var deviceNode = xmlDocument.Descendants().Descendants().FirstOrDefault(node => node.Name == XmlNodeNames.Device);

            // Without both nodes there is nothing to read, so an empty description is returned
            // rather than a partial one.
            if (deviceNode == null || specVersionNode == null)
            {
                return XmlServerDescription.EmptyServerDescription();
            }

            var version = new Version(TryGetIntValue(specVersionNode.Element(XmlNodeNames.Major)), TryGetIntValue(specVersionNode.Element(XmlNodeNames.Minor)));

            return new XmlServerDescription(version, TryGetStringValue(deviceNode.Element(XmlNodeNames.UniqueDeviceName)),
                TryGetStringValue(deviceNode.Element(XmlNodeNames.ServerName)), TryGetVersionValue(deviceNode.Element(XmlNodeNames.ProtocolVersion)),
                TryGetStringValue(deviceNode.Element(XmlNodeNames.ProductVersion)), TryGetGuidValue(deviceNode.Element(XmlNodeNames.ServerId)),
                TryGetIntValue(deviceNode.Element(XmlNodeNames.HttpPort)), TryGetStringValue(deviceNode.Element(XmlNodeNames.SystemName)),
                TryGetRolesValue(deviceNode.Element(XmlNodeNames.ServerRoles), version));
        }

        private static string TryGetStringValue(XElement element)
        {
            // A missing element and an empty one both give string.Empty, never null.
            return string.IsNullOrEmpty(element?.Value) ? string.Empty : element.Value;
        }

        private static Version TryGetVersionValue(XElement element)
        {
            return string.IsNullOrEmpty(element?.Value) ? null : new Version(element.Value);
        }

        private static Guid TryGetGuidValue(XElement element)
        {
            return string.IsNullOrEmpty(element?.Value) ? Guid.Empty : Guid.Parse(element.Value);
        }

        private static int TryGetIntValue(XElement element)
        {
            // int.MinValue marks an absent or empty value, for example a device with no HttpPort
            // element.
            return string.IsNullOrEmpty(element?.Value) ? int.MinValue : int.Parse(element.Value, CultureInfo.InvariantCulture);
        }

        private static IReadOnlyList<ServerRoleDto> TryGetRolesValue(XElement element, Version xmlVersion)
        {
            var values = new List<ServerRoleDto>();

            if (xmlVersion == LegacyVersion)
            {
                // Legacy servers carry all three roles whatever the ServerRoles element says.
                values.Add(ServerRoleDto.ClientServer);
                values.Add(ServerRoleDto.RecordingServer);
                values.Add(ServerRoleDto.EventServer);

                return values;
            }

            // Outside the legacy case, an absent or empty ServerRoles element gives an empty list.
            if (string.IsNullOrEmpty(element?.Value))
            {
                return values;
            }

            foreach (var value in element.Value.Split(RoleSeparator))
            {
                // Only the first run of digits in each token counts, so " 3" and "Role3" both give
                // 3, which is cast straight to ServerRoleDto. A token with no digits yields an
                // empty string, which int.Parse rejects with a FormatException.
                var digitString = Regex.Match(value, @"\d+").Value;
                values.Add((ServerRoleDto)int.Parse(digitString, CultureInfo.InvariantCulture));
            }

            return values;
        }
    }
}
