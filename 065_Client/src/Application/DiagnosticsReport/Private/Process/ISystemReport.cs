namespace Client.Application.DiagnosticsReport.Private.Process
{
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;
  using Telvonex.ClientCommunication.Servers;
  using Telvonex.UI.Mvvm;

  /// <summary>
  /// Entry points for the system report and the configuration sheets.
  /// </summary>
  internal interface ISystemReport
  {
    /// <summary>
    /// Returns once the server job has been requested, and the report file is produced later by the
    /// client task. Failures to create the job are logged, not thrown.
    /// </summary>
    Task GetSystemReportAsync(IViewModelBase owner, ServerId serverId, OutputFile outputFile, bool openFolder, bool includeDB, bool includeScreenshot, CancellationToken registerCt);

    /// <summary>
    /// Gets the client configuration sheet for this client already converted to an HTML file.
    /// </summary>
    /// <param name="owner">The owner window.</param>
    /// <param name="outputFilePath">The output file path.</param>
    /// <returns>true if we completed the downloading.</returns>
    Task<bool> GetClientConfigurationSheetAsync(Window owner, string outputFilePath);

    /// <summary>
    /// Gets the server configuration sheet for a server already converted to an HTML file.
    /// </summary>
    /// <param name="owner">The owner window.</param>
    /// <param name="serverId">The server unique identifier.</param>
    /// <param name="outputFilePath">The output file path.</param>
    /// <returns>true if we completed the downloading.</returns>
    Task<bool> GetServerConfigurationSheetAsync(Window owner, ServerId serverId, string outputFilePath);
  }
}
