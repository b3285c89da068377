/*
 * Copies the system description file named in the general client settings into the report folder
 * under its own file name.
 */
namespace Client.Application.DiagnosticsReport.Private.Process.Plugins
{
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;
  using Telvonex.SystemReport;
  using Telvonex.SystemReport.Utilities;
  using CA.Core.SystemReport.Attributes;
  using Client.Application.Settings;

  [ClientInformation]
  internal class SystemDescriptionPlugin : ISystemReportPlugin
  {
    private readonly IGeneralClientSettings generalClientSettings;
    private readonly IFileSystemOperations fileSystemOperations;

    public SystemDescriptionPlugin(IGeneralClientSettings generalClientSettings, IFileSystemOperations fileSystemOperations)
    {
      this.generalClientSettings = generalClientSettings;
      this.fileSystemOperations = fileSystemOperations;
    }

    public Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
    {
      var sourceFilePath = this.generalClientSettings.SystemDescriptionPath;
      // A missing file is not an error: the plugin adds nothing and returns an already completed
      // task.
      if (!this.fileSystemOperations.FileExists(sourceFilePath))
      {
        return Task.CompletedTask;
      }

      var fileName = Path.GetFileName(sourceFilePath);

      Telvonex.Core.Contracts.Asserter.Requires(fileName != null);

      // With overwrite set to false, a file of the same name already in the report folder is not
      // replaced; what happens then is left to CopyFileAsync.
      return this.fileSystemOperations.CopyFileAsync(sourceFilePath, Path.Combine(reportParameters.DestinationFolder, fileName), overwrite: false, ct: ct);
    }
  }
}
