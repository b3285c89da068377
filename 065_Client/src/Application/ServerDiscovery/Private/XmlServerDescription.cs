/*
 * Holds the fields parsed from a server's SSDP XML description. The constructor stores its
 * arguments without any checks, and SsdpReceiver validates them after parsing. Only ServerRoles
 * has a public setter; every other property is set once in the constructor.
 */
namespace Client.Application.ServerDiscovery.Private
{
  using System;
  using System.Collections.Generic;
  using System.Runtime.CompilerServices;
  using System.Xml.Linq;

  using Telvonex.Core.Logging;
  using WindowsClientApi.Common.ServerManagement.Dtos;

  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "All values are validated on creation so we get a high number of parameters and high coupling in general")]
  internal class XmlServerDescription
  {
    public XmlServerDescription(
      Version xmlDescriptionVersion,
      string uniqueDeviceName,
      string serverName,
      Version protocolVersion,
      string productVersion,
      Guid serverId,
      int httpPort,
      string systemName,
      IReadOnlyList<ServerRoleDto> serverRoles)
    {
      this.XmlDescriptionVersion = xmlDescriptionVersion;
      this.UniqueDeviceName = uniqueDeviceName;
      this.ServerName = serverName;
      this.ProtocolVersion = protocolVersion;
      this.ProductVersion = productVersion;
      this.ServerId = serverId;
      this.HttpPort = httpPort;
      this.SystemName = systemName;
      this.ServerRoles = serverRoles;
    }

    public Version XmlDescriptionVersion { get; private set; }

    public string UniqueDeviceName { get; private set; }

    public string ServerName { get; private set; }

    public Version ProtocolVersion { get; private set; }

    public string ProductVersion { get; private set; }

    public Guid ServerId { get; private set; }

    public int HttpPort { get; private set; }

    public string SystemName { get; private set; }

    public IReadOnlyList<ServerRoleDto> ServerRoles { get; set; }
    public static XmlServerDescription CreateFromDocument(XDocument xmlDocument)
    {
      // Parsing is delegated entirely to ServerXmlFileParser, and its result, or any exception it
      // throws, passes straight to the caller.
      return ServerXmlFileParser.ParseServerDescription(xmlDocument);
    }

    public static XmlServerDescription EmptyServerDescription()
    {
      // A placeholder with null versions, Guid.Empty and an int.MinValue port, so it fails both
      // SsdpReceiver.ValidateHello and ValidateBye. Its strings are empty rather than null, and
      // the roles list is empty but not null.
      return new XmlServerDescription(null, string.Empty, string.Empty, null, string.Empty, Guid.Empty, int.MinValue, string.Empty, new List<ServerRoleDto>());
    }
  }
}
