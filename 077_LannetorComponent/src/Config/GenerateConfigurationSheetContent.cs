/*
 * Builds an HTML configuration sheet describing the component's connection to its server and
 * writes it to a file. GenerateHtmlAsync reads the stored connection settings and emits one of
 * three layouts. A never-connected component gets a short note. A server that cannot be reached or
 * runs too old a version gets a lost-connection table. Otherwise the sheet holds full tables of
 * connection info, targets and volume controllers. Each section is built as a string, DivWrapper
 * wraps it in a div inside the shared static buffer Sb, and CreateAndSaveFile writes the whole
 * buffer out. Cell text is HTML-encoded; headings, paragraphs and header cells are inserted as
 * given.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Net;
using System.Text;
using Lannetor.Component.Core.ServerInfo.Dto;
using Lannetor.Component.Core.ServerInfo.Services;
using Lannetor.Component.Core.Settings.Services;
using Lannetor.Component.Core.Target.Client;
using Lannetor.Component.Core.VolumeControllers.Client;
using Lannetor.Component.Shared;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Lannetor.Component.Config;

public static class GenerateConfigurationSheetContent
{
    /// <summary>
    /// Services are resolved from a new async scope that lives until the method returns, so scoped
    /// clients are disposed only after the file has been written. Every path that completes returns
    /// 0.
    /// </summary>
    public static async Task<int> GenerateHtmlAsync(IHost host, CancellationToken ct)
    {
        var filePath = ComponentConfiguration.ConfigurationSheetFilePathEnvironmentVariable;
        await using var scope = host.Services.CreateAsyncScope();

        var provider = scope.ServiceProvider;
        var settingsService = provider.GetRequiredService<ISettingsService>();
        var serverSheetParameters = settingsService.GetNonSensitiveSettings();


        // A component counts as never connected when no connection time is stored or the stored
        // URL is empty; in that case only the not-connected note is written.
        if (!serverSheetParameters.ConnectedSince.HasValue
            || serverSheetParameters.ConnectedUrl == string.Empty)
        {
            DivWrapper(CreateSystemInfoDisconnectedAsync());
            await CreateAndSaveFile(filePath);
            return 0;
        }

        var serverInfoService = provider.GetRequiredService<IServerInfoService>();
        var serverInfo = await serverInfoService.TryGetAamServerInfoAsync(CancellationToken.None);
        // Server versions below 5.0.22 get the lost-connection layout. Version compares component
        // by component, so 5.0.21 is below the minimum and 5.1 is above it. A ServerVersion string
        // that Version cannot parse throws here.
        var minRequirementSettingsPage = new Version("5.0.22");
        var serverAamVersion = serverInfo is not null ? new Version(serverInfo.ServerVersion) : null;

        if (serverInfo == null || serverAamVersion < minRequirementSettingsPage)
        {
            DivWrapper(CreateSystemInfoLostConnectionTableAsync(serverSheetParameters,
                minRequirementSettingsPage, serverAamVersion));
            await CreateAndSaveFile(filePath);
            return 0;
        }

        var targetClient = provider.GetRequiredService<ITargetClient>();
        var targets = await targetClient.GetAllTargetsAsync(CancellationToken.None);

        // Targets are split by their Type string; a target whose type matches none of the four
        // names appears in no table.
        var zones = ImmutableList.ToImmutableList(targets.Where(t => t.Type.Equals("physicalZone")));
        var devices = ImmutableList.ToImmutableList(targets.Where(t => t.Type.Equals("device")));
        var sites = ImmutableList.ToImmutableList(targets.Where(t => t.Type.Equals("site")));
        var destinations = ImmutableList.ToImmutableList(targets.Where(t => t.Type.Equals("destination")));

        var volumeControllerClient = provider.GetRequiredService<IVolumeControllerClient>();
        var volumeControllers = await volumeControllerClient.GetVolumeControllersAsync(CancellationToken.None);


        DivWrapper(CreateSystemInfoTableAsync(serverInfo, serverSheetParameters));
        // The zones list doubles as its own parent lookup, so a zone inside another zone shows
        // that zone as its parent. Destinations and Sites pass no lookup, so their tables have no
        // parent column.
        DivWrapper(CreateTargetsTableAsync("Zones", zones, zones));
        DivWrapper(CreateTargetsTableAsync("Devices", devices, zones));
        DivWrapper(CreateTargetsTableAsync("Destinations", destinations));
        DivWrapper(CreateTargetsTableAsync("Sites", sites));

        DivWrapper(CreateVolumeControllersTableAsync("Volume controllers",
            ImmutableList.ToImmutableList(volumeControllers)));

        await CreateAndSaveFile(filePath);
        return 0;
    }

    /// <summary>
    /// File.CreateText creates or overwrites the file, so each run replaces the previous sheet with
    /// the buffer's current content.
    /// </summary>
    private static async Task CreateAndSaveFile(string filePath)
    {
        await using var sw = File.CreateText(filePath);
        await sw.WriteAsync(Sb.ToString());
    }

    #region Create Html targets tables

    /// <summary>
    /// The connected-since text uses the current culture's short date and long time formats joined
    /// by " | ", or "N/A" when no time is stored. A null serverInfo leaves the name and version
    /// cells empty.
    /// </summary>
    private static string CreateSystemInfoTableAsync(ServerInfoDto? serverInfo,
        Lannetor.Component.Core.Settings.Dto.NonSensitiveAamSettingsDto serverSheetParameters)
    {
        var sb = new StringBuilder();

        var connectedUrl = serverSheetParameters.ConnectedUrl;
        var connectedSinceDateTime = serverSheetParameters.ConnectedSince;
        var connectedSinceText = connectedSinceDateTime is null
            ? "N/A"
            : $"{connectedSinceDateTime?.ToShortDateString()} | {connectedSinceDateTime?.ToLongTimeString()}";

        sb.AppendLine(H2DataWrapper("Connection info"));
        sb.AppendLine("<table>"+"<tbody>");

        // Header
        string[] tHead = [THeadWrapper("Server name"), THeadWrapper("Version"), THeadWrapper("Url"), THeadWrapper("Connected since (UTC)")];
        sb.AppendLine(TRowWrapper(tHead));

        // Data 
        string[] data = [TDataWrapper(serverInfo?.ServerName), TDataWrapper(serverInfo?.ServerVersion), TDataWrapper(connectedUrl), TDataWrapper(connectedSinceText)];
        sb.AppendLine(TRowWrapper(data));

        // Close table
        // ReSharper disable once StringLiteralTypo
        sb.AppendLine("</tbody>"+"</table>");

        return sb.ToString();
    }

    private static string CreateSystemInfoDisconnectedAsync()
    {
        var sb = new StringBuilder();

        sb.AppendLine(H2DataWrapper("Connection info"));
        sb.AppendLine(PDataWrapper("Component not yet connected to an TELVONEX Audio Manager Pro server."));

        return sb.ToString();
    }

    private static string CreateSystemInfoLostConnectionTableAsync(Lannetor.Component.Core.Settings.Dto.NonSensitiveAamSettingsDto serverSheetParameters, Version minimumAamVersion, Version? serverAamVersion)
    {
        var sb = new StringBuilder();

        var connectedUrl = serverSheetParameters.ConnectedUrl;
        var connectedSinceDateTime = serverSheetParameters.ConnectedSince;
        var connectedSinceText = connectedSinceDateTime is null
            ? "N/A"
            : $"{connectedSinceDateTime?.ToShortDateString()} | {connectedSinceDateTime?.ToLongTimeString()}";

        sb.AppendLine(H2DataWrapper("Connection info"));

        // The incompatible-version message appears only when a version was received and is below
        // the minimum. A null version, which means no server info came back, gets the generic
        // lost-connection message.
        if (serverAamVersion != null && serverAamVersion < minimumAamVersion)
        {
            sb.AppendLine(PDataWrapper("Component has lost connection, due to incompatible AAM version on the TELVONEX Audio Manager Pro server."));
        }
        else
        {
            sb.AppendLine(PDataWrapper("Component has lost connection with the TELVONEX Audio Manager Pro server."));
        }

        sb.AppendLine("<table>"+"<tbody>");

        // Header
        string[] tHead = [THeadWrapper("Last known connected to (Url)"), THeadWrapper("Last known initial connection (UTC)")];
        sb.AppendLine(TRowWrapper(tHead));

        // Data 
        string[] data = [TDataWrapper(connectedUrl), TDataWrapper(connectedSinceText)];
        sb.AppendLine(TRowWrapper(data));

        // Close table
        sb.AppendLine("</tbody>"+"</table>");

        return sb.ToString();
    }

    /// <summary>
    /// Optional columns are produced as empty strings, which add nothing when TRowWrapper joins the
    /// row, so header and data rows stay aligned as long as both use the same conditions. The
    /// Status column depends on the title being exactly "Devices", and the parent column appears
    /// whenever zones is non-null.
    /// </summary>
    private static string CreateTargetsTableAsync(string title, ImmutableList<Lannetor.Component.Core.Target.Dto.TargetDto> targets,
        ImmutableList<Lannetor.Component.Core.Target.Dto.TargetDto>? zones = null)
    {
        var sb = new StringBuilder();
        sb.AppendLine(H2DataWrapper(title));
        sb.AppendLine("<table>"+"<tbody>");

        // Header
        string[] tHead =
        [
            THeadWrapper("Name"),
            THeadWrapper("Id"),
            title.Equals("Devices") ? THeadWrapper("Status") : string.Empty,
            THeadWrapper("Enabled"),
            zones != null ? THeadWrapper("Parent zone") : string.Empty
        ];
        sb.AppendLine(TRowWrapper(tHead));

        foreach (var target in targets)
        {
            // Data 
            string[] data =
            [
                TDataWrapper(target.NiceName),
                TDataWrapper(target.Id),
                title.Equals("Devices") ? TDataWrapper(target.Status) : string.Empty, // Show device status
                TDataWrapper(target.Enabled.ToString()),
                zones != null ? TDataWrapper(zones.Find(zoneTarget =>
                    zoneTarget.Children.Contains(target.Id))?.NiceName) : string.Empty,
            ];
            sb.AppendLine(TRowWrapper(data));
        }

        // Close table with total num
        string[] total = [$"{TDataOpenColSpan}Total {title}: {targets.Count}{TDataClose}"];
        sb.AppendLine(TRowWrapper(total));
        sb.AppendLine("</tbody>"+"</table>");

        return sb.ToString();
    }

    private static string CreateVolumeControllersTableAsync(string title, ImmutableList<Lannetor.Component.Core.VolumeControllers.Dto.VolumeControllerDto> targets)
    {
        var sb = new StringBuilder();
        sb.AppendLine(H2DataWrapper(title));
        sb.AppendLine("<table>"+"<tbody>");

        // Header
        string[] tHead =
        [
            THeadWrapper("Name"),
            THeadWrapper("Id"),
            THeadWrapper("Muted"),
            THeadWrapper("Volume offset")
        ];
        sb.AppendLine(TRowWrapper(tHead));

        foreach (var target in targets)
        {
            // Data 
            string[] data =
            [
                TDataWrapper(target.NiceName),
                TDataWrapper(target.Id),
                TDataWrapper(target.Muted.ToString()),
                TDataWrapper(target.VolumeOffset.ToString(CultureInfo.InvariantCulture))
            ];
            sb.AppendLine(TRowWrapper(data));
        }

        // Close table with total num
        string[] total = [$"{TDataOpenColSpan}Total {title}: {targets.Count}{TDataClose}"];
        sb.AppendLine(TRowWrapper(total));
        sb.AppendLine("</tbody>"+"</table>");

        return sb.ToString();
    }

    /// <summary>
    /// Appends to the static Sb instead of returning a string, so sections appear in the file in
    /// the order these calls are made.
    /// </summary>
    private static void DivWrapper(string toWrap)
    {
        Sb.AppendLine(DivOpen);
        Sb.AppendLine(toWrap);
        Sb.AppendLine(DivClose);
    }

    private static string TRowWrapper(string[] toWrap)
    {
        return TRowOpen + string.Join("", toWrap) + TRowClose;
    }

    private static string THeadWrapper(string toWrap)
    {
        return THeadOpen + toWrap + THeadClose;
    }

    private static string TDataWrapper(string? toWrap)
    {
        // Only cell text goes through HtmlEncode, because it holds names, ids and statuses from
        // the server; a null value gives an empty cell.
        return TDataOpen + WebUtility.HtmlEncode(toWrap) + TDataClose;
    }

    private static string H2DataWrapper(string toWrap)
    {
        return H2Open + toWrap + H2Close;
    }

    private static string PDataWrapper(string toWrap)
    {
        return PDataOpen + toWrap + PDataClose;
    }

    #endregion

    private const string DivOpen = "<div>";
    private const string DivClose = "</div>";
    private const string TableOpen = "<table>";
    private const string TableClose = "</table>";
    private const string TBodyOpen = "<tbody>";
    private const string TBodyClose = "</tbody>";
    private const string TRowOpen = "<tr>";
    private const string TRowClose = "</tr>";
    private const string TDataOpen = "<td>";
    private const string TDataOpenColSpan = "<td colspan=\"2\">";
    private const string TDataClose = "</td>";
    private const string H2Open = "<h2>";
    private const string H2Close = "</h2>";
    private const string THeadOpen = "<th align=\"left\">";
    private const string THeadClose = "</th>";
    private const string PDataOpen = "<p>";
    private const string PDataClose = "</p>";

    /// <summary>
    /// This buffer is shared by every call in the process: DivWrapper appends to it and
    /// CreateAndSaveFile writes its content.
    /// </summary>
    private static readonly StringBuilder Sb = new ();
}
