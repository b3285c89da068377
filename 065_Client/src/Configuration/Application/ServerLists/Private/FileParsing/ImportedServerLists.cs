/*
 * Immutable result of an import that keeps the recent-connections list apart from the ordinary
 * lists and carries the file's pinned certificates unchanged.
 */
using Client.Configuration.Application.Settings.Servers;
using Client.Application.Settings.CertificatePinning;

namespace Client.Configuration.Application.ServerLists.Private.FileParsing;

internal class ImportedServerLists
{
    public ImportedServerLists(ServerList recentConnections,
                               IList<ServerList> serverLists,
                               SerializablePinnedCertificates pinnedCertificates)
    {
        RecentConnectionsList = recentConnections;
        ServerLists = serverLists;
        PinnedCertificatesLists = pinnedCertificates;
    }

    public ServerList RecentConnectionsList { get; }
    /// <summary>
    /// Holds the file's lists after the first, in file order.
    /// </summary>
    public IList<ServerList> ServerLists { get; }
    public SerializablePinnedCertificates PinnedCertificatesLists { get; }
}
