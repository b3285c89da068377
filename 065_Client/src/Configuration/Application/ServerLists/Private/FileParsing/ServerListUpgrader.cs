/*
 * Validates server list files and brings old ones up to the current layout before conversion; only
 * version 0 is changed, and other versions pass through untouched.
 */
using CA.Core.ApplicationSettings;

namespace Client.Configuration.Application.ServerLists.Private.FileParsing;

internal class ServerListUpgrader : IServerListUpgrader
{
    private readonly IServerListFilter serverListFilter;
    private readonly int defaultPort;

    public ServerListUpgrader(IServerListFilter serverListFilter,
                              IServerDefaultValues serverDefaultValues)
    {
        this.serverListFilter = serverListFilter;
        this.defaultPort = serverDefaultValues.DefaultRemotingBasePort;
    }

    public void UpgradeIfNeeded(ExportedServerLists serverLists)
    {
        // Version 0 files lack IsUsingDefaultPort, so it is derived from the stored port; then
        // duplicates are removed and the version is raised to 1.
        if (serverLists.Version == 0)
        {
            SetIsUsingDefaultPort(serverLists);
            this.serverListFilter.RemoveDuplicates(serverLists);

            serverLists.Version = 1;
        }
    }

    public void ThrowIfUnsupportedVersion(int version)
    {
        // Versions up to 2 are accepted, including negative values; e.g. version 3 throws
        // UnsupportedVersion.
        if (version > 2)
        {
            throw new ServerListException(
                                          CA.Core.Text.Format.Text("The version of the imported server list is not supported. File version: {0}",
                                                                   version),
                                          null,
                                          ServerListExceptionType.UnsupportedVersion);
        }
    }

    private void SetIsUsingDefaultPort(ExportedServerLists serverLists)
    {
        foreach (ExportedServerData serverData in serverLists.Lists
                                                             .SelectMany(serverList => serverList.Servers))
        {
            // E.g. with default port 5000, a server stored with port 5000 is marked as using the
            // default, and one with 6000 is not.
            serverData.IsUsingDefaultPort = serverData.Port == this.defaultPort;
        }
    }
}
