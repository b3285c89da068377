/*
 * Maps between the settings-side server lists and the XML-serializable Exported types used for
 * server list files, in both directions. Export puts the recent-connections list first and the
 * other lists after it in enumeration order. Import relies on that order: it reads the first list
 * as recent connections and the rest as ordinary lists. On import each server is converted, then
 * checked for duplicates within its list and for a legal address and port. The first failing check
 * aborts the whole import with a ServerListException.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Net;
using Client.Application.LogOn.Private;
using Client.Application.Settings.CertificatePinning;
using Client.Configuration.Application.Settings.Servers;
using Client.Properties;
using ServerData = Client.Configuration.Application.Settings.Servers.ServerData;

namespace Client.Configuration.Application.ServerLists.Private.FileParsing;

internal static class Converter
{
    /// <summary>
    /// Stamped into every exported file; ServerListUpgrader checks and upgrades imported files by
    /// this number.
    /// </summary>
    private const int FormatVersion = 1;

    public static ExportedServerLists ToExportedServerLists(ServerList recentConnectionsServerList,
                                                            IEnumerable<ServerList> settingsServerLists,
                                                            IEnumerable<SerializableCertificatePinData> pinnedCertificates,
                                                            int defaultPort)
    {
        ExportedServerLists exportedServerLists = new()
        {
            Version = FormatVersion,
            Lists =
            {
                ToExportedServerList(recentConnectionsServerList, defaultPort),
            },
        };

        exportedServerLists.Lists.AddRange(settingsServerLists.Select(serverList =>
                                                                          ToExportedServerList(serverList,
                                                                                               defaultPort)));

        exportedServerLists.PinnedCertificates.PinnedCertificates = pinnedCertificates.ToList();

        return exportedServerLists;
    }

    public static ImportedServerLists ToImportedServerLists(ExportedServerLists exportedServerLists)
    {
        // First() throws InvalidOperationException when the file has no lists, which
        // ServerListFileService reports as an invalid format.
        ServerList recentConnections = ToRuntimeObject(exportedServerLists.Lists.First());

        // A recent list with a null or empty name gets the localized default name, such as the
        // placeholder written when a single list is exported.
        if (string.IsNullOrEmpty(recentConnections.Name))
        {
            recentConnections.Name = Resources.LogOnDialog_RecentConnectionsList;
        }

        IList<ServerList> serverLists = exportedServerLists.Lists.Skip(1).Select(list => ToRuntimeObject(list)).ToList();

        return new ImportedServerLists(recentConnections, serverLists, exportedServerLists.PinnedCertificates);
    }

    private static ExportedServerList ToExportedServerList(ServerList settingsServerList, int defaultPort)
    {
        var exportedServerList = new ExportedServerList
        {
            Name = settingsServerList.Name,
        };

        exportedServerList.Servers.AddRange(settingsServerList.Select(server => ToExportedServerData(server,
            defaultPort)));

        return exportedServerList;
    }

    /// <summary>
    /// A null Port means the default port, which is written as the concrete defaultPort with
    /// IsUsingDefaultPort set, e.g. defaultPort 5000 gives Port 5000 and IsUsingDefaultPort true.
    /// IsUsingCurrentUser is written true only when credentials are also saved.
    /// </summary>
    private static ExportedServerData ToExportedServerData(ServerData settingsServerData, int defaultPort)
    {
        return new ExportedServerData
        {
            Name = settingsServerData.Name,
            ServerId = settingsServerData.ServerId,
            Address = settingsServerData.Address,
            Port = settingsServerData.Port ?? defaultPort,
            Domain = settingsServerData.Domain,
            IsUsingCurrentUser = settingsServerData.IsUsingCurrentUser && settingsServerData.IsSavingCredentials,
            IsUsingDefaultPort = !settingsServerData.Port.HasValue,
            IsRemoteAccessServer = settingsServerData.IsRemoteAccessServer,
            InventoryId = settingsServerData.InventoryId,
            IsRemoteAccessV2Server = settingsServerData.IsRemoteAccessV2Server,
        };
    }

    /// <summary>
    /// Duplicates are checked only against servers already added to this list, so the first of two
    /// matching entries is kept and the second aborts the import with DuplicateItems. The same
    /// server in different lists passes.
    /// </summary>
    private static ServerList ToRuntimeObject(ExportedServerList exportedServerList)
    {
        var serverList = new ServerList();
        serverList.Name = exportedServerList.Name;

        foreach (ExportedServerData exportedServerData in exportedServerList.Servers)
        {
            ServerData serverData = ToRuntimeObject(exportedServerData);

            // Runs before the hostname check, so an entry that is both a duplicate and illegal is
            // reported as a duplicate.
            ThrowIfServerAlreadyExistsInList(serverList, serverData);
            ThrowIfInvalidHostname(serverData);

            serverList.Add(serverData);
        }

        return serverList;
    }

    /// <summary>
    /// Both credential flags are taken from IsUsingCurrentUser, matching the export, which only
    /// writes it true when both were set.
    /// </summary>
    private static ServerData ToRuntimeObject(ExportedServerData exportedServerData)
    {
        var serverData = new ServerData
        {
            Name = exportedServerData.Name,
            ServerId = exportedServerData.ServerId,
            Address = exportedServerData.Address,
            Domain = exportedServerData.Domain,
            IsUsingCurrentUser = exportedServerData.IsUsingCurrentUser,
            IsSavingCredentials = exportedServerData.IsUsingCurrentUser,
            IsRemoteAccessServer = exportedServerData.IsRemoteAccessServer,
            InventoryId = exportedServerData.InventoryId,
            IsRemoteAccessV2Server = exportedServerData.IsRemoteAccessV2Server,
        };

        // When the file says the default port is used, the stored Port number is ignored and the
        // runtime Port is not assigned.
        if (!exportedServerData.IsUsingDefaultPort)
        {
            serverData.Port = exportedServerData.Port;
        }

        return serverData;
    }

    private static void ThrowIfInvalidHostname(ServerData server)
    {
        // A false result aborts the whole import with HostNameOrPortNotLegal.
        var value = HostNameHelper.IsValidHostName(server.AddressAndPort, true);

        if (!value)
        {
            throw new ServerListException("Hostname or port value not legal",
                                          null,
                                          ServerListExceptionType.HostNameOrPortNotLegal);
        }
    }

    private static void ThrowIfServerAlreadyExistsInList(ServerList serverList, ServerData server)
    {
        if (serverList.Any(data => data.IsSameAs(server)))
        {
            throw new ServerListException("Duplicate items in list",
                                          null,
                                          ServerListExceptionType.DuplicateItems);
        }
    }
}
