using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Application.DiagnosticsReport.Private.Process;

/// <summary>
/// Interface of SystemReport component.
/// </summary>
public interface ISystemReport
{
    /// <summary>
    /// Request System report.
    /// </summary>
    /// <param name="owner">The view model owner.</param>
    /// <param name="serverId">The server id.</param>
    /// <param name="outputFile">The outputFile.</param>
    /// <param name="openFolder">Open output folder.</param>
    /// <param name="includeDB">Files are internal database files that would be large.</param>
    /// <param name="includeScreenshot">Files of the screenshot of client running.</param>
    /// <param name="ct">The <see cref="CancellationToken"/>.</param>
    Task GetSystemReportAsync(IViewModelBase owner, ServerId serverId, OutputFile outputFile, bool openFolder, bool includeDB, bool includeScreenshot, CancellationToken ct);

    /// <summary>
    /// Gets a client configuration sheet if successful. Otherwise display a message box with error.
    /// </summary>
    /// <param name="owner">The owner <see cref="Window"/>.</param>
    /// <param name="outputFilePath">The output file path of the client configuration sheet.</param>
    /// <returns>True when successful, otherwise false.</returns>
    Task<bool> GetClientConfigurationSheetAsync(Window owner, string outputFilePath);

    /// <summary>
    /// Gets a server configuration sheet if successful. Otherwise display a message box with error.
    /// </summary>
    /// <param name="owner">The owner <see cref="Window"></see>.</param>
    /// <param name="serverId">The <see cref="ServerId"></see> of the server.</param>
    /// <param name="outputFilePath">The output file path of the server configuration sheet.</param>
    /// <returns>True when successful, otherwise false.</returns>
    Task<bool> GetServerConfigurationSheetAsync(Window owner, ServerId serverId, string outputFilePath);
}
