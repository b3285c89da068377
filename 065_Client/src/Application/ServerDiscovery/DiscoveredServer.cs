/*
 * Immutable description of a server found by discovery, with value equality and a
 * copy-with-changes helper. Equality compares name, protocol version, product version, server id,
 * address and HTTP port, and ignores inventory id, notification type, local flag and cached time,
 * so two sightings of one server at different times compare equal. The hash uses ServerId alone,
 * which stays consistent with Equals because equal instances always share a ServerId.
 */
namespace Client.Application.ServerDiscovery;

using Telvonex.Core;
using Telvonex.Core.Extensions;
using Telvonex.ClientCommunication.Servers;

public class DiscoveredServer : IEquatable<DiscoveredServer>
{
    public DiscoveredServer(string serverName,
        System.Version protocolVersion,
        string productVersion,
        ServerId serverId,
        InventoryId inventoryId,
        string address,
        int? httpPort, NotificationType notificationType,
        bool isLocalServer,
        DateTime cachedTime)
    {
        CachedTime = cachedTime;
        NotificationType = notificationType;
        ServerName = serverName;
        ProtocolVersion = protocolVersion;
        ProductVersion = productVersion;
        ServerId = serverId;
        InventoryId = inventoryId;
        Address = address;
        HttpPort = httpPort;
        IsLocalServer = isLocalServer;
    }

    public bool IsLocalServer { get; }

    public string ServerName { get; }

    public System.Version ProtocolVersion { get; }

    public string ProductVersion { get; }

    public ServerId ServerId { get; }

    public InventoryId InventoryId { get; }

    public string Address { get; }

    public int? HttpPort { get; }

    public NotificationType NotificationType { get; }

    public DateTime CachedTime { get; }

    /// <summary>
    /// Delegates to the static object.Equals, which returns true when both operands are null and
    /// false when only one is; otherwise it calls the Equals(object) override.
    /// </summary>
    public static bool operator ==(DiscoveredServer server1, DiscoveredServer server2) => Equals(server1, server2);

    public static bool operator !=(DiscoveredServer server1, DiscoveredServer server2) => !(server1 == server2);

    public bool Equals(DiscoveredServer other)
    {
        if (other is null)
        {
            return false;
        }

        // Versions are compared with CompareTo, so two separate Version instances holding the same
        // numbers match. The field list here must stay in step with Equals(object) below.
        return ServerName == other.ServerName &&
               ProtocolVersion.CompareTo(other.ProtocolVersion) == 0 &&
               ProductVersion == other.ProductVersion &&
               ServerId == other.ServerId &&
               Address == other.Address &&
               HttpPort == other.HttpPort;
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (!(obj is DiscoveredServer other))
        {
            return false;
        }

        return ServerName == other.ServerName &&
               ProtocolVersion.CompareTo(other.ProtocolVersion) == 0 &&
               ProductVersion == other.ProductVersion &&
               ServerId == other.ServerId &&
               Address == other.Address &&
               HttpPort == other.HttpPort;
    }

    /// <summary>
    /// Any change to the equality fields must keep ServerId among them, or equal instances could
    /// hash differently.
    /// </summary>
    public override int GetHashCode()
    {
        return ServerId.GetHashCode();
    }

    /// <summary>
    /// Each field is taken from its argument's Or, with this instance's value as the fallback. For
    /// example, With(cachedTime: now) copies everything except CachedTime. Protocol version,
    /// product version, inventory id, HTTP port and the local flag cannot be changed through this
    /// method.
    /// </summary>
    public DiscoveredServer With(
        With<NotificationType> notificationType = default,
        With<DateTime> cachedTime = default,
        With<string> address = default,
        With<string> serverName = default,
        With<ServerId> serverId = default)
    {
        return new DiscoveredServer
        (
            serverName: serverName.Or(ServerName),
            protocolVersion: ProtocolVersion,
            productVersion: ProductVersion,
            serverId: serverId.Or(ServerId),
            inventoryId: InventoryId,
            address: address.Or(Address),
            httpPort: HttpPort,
            notificationType: notificationType.Or(NotificationType),
            isLocalServer: IsLocalServer,
            cachedTime: cachedTime.Or(CachedTime)
        );
    }
}
