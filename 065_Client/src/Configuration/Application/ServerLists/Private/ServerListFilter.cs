using Client.Configuration.Application.ServerLists.Private.FileParsing;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.Private;

/// <summary>
/// Keeps the first entry of each server within a list. Servers are the same by the rule the
/// import uses (ServerComparisonExtensions.IsSameAs): remote access V2 servers by inventory id,
/// others by address and port (a default port counts as no port).
/// </summary>
internal class ServerListFilter : IServerListFilter
{
    public void RemoveDuplicates(SerializableServerLists serverLists)
    {
        foreach (SerializableServerList serverList in serverLists.Lists)
        {
            serverList.Servers = RemoveDuplicates(serverList.Servers,
                                                  (server, other) => IsSameServer(server.IsRemoteAccessV2Server, server.InventoryId, server.Address, server.Port,
                                                                                  other.IsRemoteAccessV2Server, other.InventoryId, other.Address, other.Port));
        }
    }

    public void RemoveDuplicates(ExportedServerLists serverLists)
    {
        foreach (ExportedServerList serverList in serverLists.Lists)
        {
            serverList.Servers = RemoveDuplicates(serverList.Servers,
                                                  (server, other) => IsSameServer(server.IsRemoteAccessV2Server, (Guid)server.InventoryId, server.Address, PortOf(server),
                                                                                  other.IsRemoteAccessV2Server, (Guid)other.InventoryId, other.Address, PortOf(other)));
        }
    }

    private static List<T> RemoveDuplicates<T>(List<T> servers, Func<T, T, bool> isSameServer)
    {
        var kept = new List<T>();
        foreach (T server in servers)
        {
            if (!kept.Any(keptServer => isSameServer(keptServer, server)))
            {
                kept.Add(server);
            }
        }

        return kept;
    }

    private static int? PortOf(ExportedServerData server)
    {
        return server.IsUsingDefaultPort ? null : server.Port;
    }

    private static bool IsSameServer(bool isRemoteAccessV2Server, Guid inventoryId, string address, int? port,
                                     bool otherIsRemoteAccessV2Server, Guid otherInventoryId, string otherAddress, int? otherPort)
    {
        if (isRemoteAccessV2Server)
        {
            return otherIsRemoteAccessV2Server && inventoryId == otherInventoryId;
        }

        return address == otherAddress && port == otherPort;
    }
}
