/*
 * Reads and writes server list files with XmlSerializer. Import deserializes the file, rejects
 * unsupported versions, upgrades old formats in place and hands the result to Converter. Export
 * gathers the stored lists and pinned certificates, drops pins for local addresses, converts
 * everything and writes the file. Access, I/O and, on import, format errors are logged and
 * rethrown as ServerListException with a matching Type. A ServerListException raised by the checks
 * passes through unchanged.
 */
using Client.Configuration.Application.Settings.Servers;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using Client.Application.Settings.CertificatePinning;
using File = System.IO.File;

namespace Client.Configuration.Application.ServerLists.Private.FileParsing;

internal class ServerListFileService : IServerListFileService
{
    private const string Localhost = "localhost";
    private readonly IServerListService serverListService;
    private readonly IServerListUpgrader serverListUpgrader;
    private readonly ICertificatePinningStartupService certificatePinningStartupService;
    private readonly int defaultPort;

    public ServerListFileService(IServerListService serverListService,
                                 IServerListUpgrader serverListUpgrader,
                                 IServerDefaultValues serverDefaultValues,
                                 ICertificatePinningStartupService certificatePinningStartupService)
    {
        this.serverListService = serverListService;
        this.serverListUpgrader = serverListUpgrader;
        this.certificatePinningStartupService = certificatePinningStartupService;
        // Read once at construction; export uses it to write concrete port numbers for servers on
        // the default port.
        this.defaultPort = serverDefaultValues.DefaultRemotingBasePort;
    }

    public ImportedServerLists ImportServerListsFromFile(string filePath)
    {
        Parameter.RequiresNotNullOrWhiteSpace(filePath, nameof(filePath));

        try
        {
            using var stream = File.OpenRead(filePath);
            XmlSerializer serializer = new(typeof(ExportedServerLists));
            // XmlSerializer reports malformed or mismatched XML as InvalidOperationException,
            // which is caught below as InvalidFormat; a file with no lists surfaces the same way
            // from Converter.
            ExportedServerLists exportedServerLists = (ExportedServerLists)serializer.Deserialize(stream);

            // The version check must come before the upgrade, so a file newer than supported is
            // rejected before it is modified.
            this.serverListUpgrader.ThrowIfUnsupportedVersion(exportedServerLists.Version);
            this.serverListUpgrader.UpgradeIfNeeded(exportedServerLists);

            return Converter.ToImportedServerLists(exportedServerLists);
        }
        catch (UnauthorizedAccessException exception)
        {
            Log.Warn("Could not import server list: {0}", exception);

            throw new ServerListException(exception.Message, exception, ServerListExceptionType.UnauthorizedAccess);
        }
        catch (IOException exception)
        {
            Log.Warn("Could not import server list: {0}", exception);

            throw new ServerListException(exception.Message, exception, ServerListExceptionType.IOError);
        }
        catch (InvalidOperationException exception)
        {
            Log.Warn("Could not import server list: {0}", exception);

            throw new ServerListException(exception.Message, exception, ServerListExceptionType.InvalidFormat);
        }
    }

    public void ExportServerListsToFile(string filePath, ServerList selectedServerList = null)
    {
        Parameter.RequiresNotNullOrWhiteSpace(filePath, nameof(filePath));

        try
        {
            // Pins are read from the certificate pinning service at each export, so the file
            // reflects the pins current at that moment.
            IEnumerable<SerializableCertificatePinData>
                pinnedCertificates = this.certificatePinningStartupService.GetSerializablePinnedCertificates()
                                                                          .PinnedCertificates;

            IEnumerable<SerializableCertificatePinData> pinnedCertificatesWithoutLocalhost =
                RemovePinnedCertificatesForLocalhostAddresses(pinnedCertificates);

            XmlSerializer serializer = new(typeof(ExportedServerLists));

            // Exporting a single list still writes an empty recent-connections list first, because
            // import always reads the first list as recent connections.
            ServerList recentConnections =
                selectedServerList != null ? new ServerList() : this.serverListService.RecentConnectionsList;

            IList<ServerList> serverLists =
                selectedServerList == null
                    ? this.serverListService.ServerListCollection
                    : new List<ServerList>
                    {
                        selectedServerList,
                    };

            ExportedServerLists exportedServerLists =
                Converter.ToExportedServerLists(recentConnections,
                                                serverLists,
                                                pinnedCertificatesWithoutLocalhost,
                                                this.defaultPort);

            // File.Create overwrites an existing file, and it is created only after all data has
            // been gathered and converted.
            using var fileStream = File.Create(filePath);

            // An InvalidOperationException from serialization is not caught in this method and
            // reaches the caller unwrapped.
            serializer.Serialize(fileStream, exportedServerLists);
        }
        catch (UnauthorizedAccessException exception)
        {
            Log.Warn("Could not export server list: {0}", exception);

            throw new ServerListException(exception.Message, exception, ServerListExceptionType.UnauthorizedAccess);
        }
        catch (IOException exception)
        {
            Log.Warn("Could not export server list: {0}", exception);

            throw new ServerListException(exception.Message, exception, ServerListExceptionType.IOError);
        }
    }

    private IEnumerable<SerializableCertificatePinData>
        RemovePinnedCertificatesForLocalhostAddresses(IEnumerable<SerializableCertificatePinData> pinnedCertificates)
    {
        IList<SerializableCertificatePinData> pinnedCertificatesWithoutLocalhost =
            new List<SerializableCertificatePinData>();

        foreach (SerializableCertificatePinData serializableCertificatePin in pinnedCertificates)
        {
            if (!serializableCertificatePin.AddressAndPort
                                           .Contains(IPAddress.Loopback.ToString(),
                                                     StringComparison.Ordinal)
             && !serializableCertificatePin.AddressAndPort
                                           .Contains(Localhost,
                                                     StringComparison.Ordinal))
            {
                pinnedCertificatesWithoutLocalhost.Add(serializableCertificatePin);
            }
        }

        return pinnedCertificatesWithoutLocalhost;
    }
}
