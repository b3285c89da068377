/*
 * Extends the shared client settings plugin by saving all settings before the base class adds them
 * to the report.
 */
namespace Client.Application.DiagnosticsReport.Private.Process.Plugins
{
  using System.Threading;
  using System.Threading.Tasks;
  using Telvonex.SystemReport;
  using Telvonex.SystemReport.Utilities;
  using CA.Core.ApplicationSettings;
  using CA.Core.SystemReport.Attributes;
  using CA.Core.SystemReport.Private.Plugins;
  using Client.Common.Settings;

  [ClientInformation]
  internal class ClientSettingsPlugin : ClientSettingsPluginBase
  {
    private readonly ISettingsService settingsService;

    public ClientSettingsPlugin(ISettingsService settingsService, ILocations locations, IFileSystemOperations fileSystemOperations)
      : base(locations, fileSystemOperations)
    {
      this.settingsService = settingsService;
    }

    public override Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
    {
      // Saving first flushes in-memory values to disk, so any settings files the base class picks
      // up reflect the current state rather than the last save.
      this.settingsService.Save();
      return base.AddToReportAsync(reportParameters, ct);
    }
  }
}
