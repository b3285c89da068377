/*
 * Coordinates the system report and the configuration sheets requested from the client UI. For a
 * system report, a client task is registered with the job scheduler, and its ID is sent to the
 * server along with the request to create the report job. The task's callback later downloads the
 * server's report to the output file, adds the client-side parts and optionally opens it. The
 * client configuration sheet is built locally from XML converted to HTML. The server sheet is
 * generated on the server and downloaded under a progress dialog. Both sheet methods delete the
 * output file when they fail.
 */
namespace Client.Application.DiagnosticsReport.Private.Process
{
  using System;
  using System.IO;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;
  using Telvonex.ClientCommunication.Prism;
  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core;
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using Telvonex.SystemReport;
  using Telvonex.UI.Controls.Progress;
  using Telvonex.UI.Mvvm;
  using Telvonex.UI.Telemetry;
  using CA.Core;
  using CA.Core.FileSystem;
  using CA.Core.Processes;
  using CA.Core.SystemReport.Attributes;
  using Client.Application.Jobs;
  using Client.Common.FileTransferring;
  using Client.Common.Telemetering;
  using Client.Properties;
  using WindowsClientApi.Common.Jobs;
  using WindowsClientApi.Services.ServerReport;

  internal class SystemReport : ISystemReport
  {
    private readonly ISystemReportFacade systemReportFacade;
    private readonly ISystemReportService systemReportService;
    private readonly IConfigurationSheetFacade configurationSheetFacade;
    private readonly IFileTransfer fileTransfer;
    private readonly Func<ClientConfigurationSheet> clientConfigurationSheetProvider;
    private readonly IProgressService progressService;
    private readonly IClientJobScheduler jobScheduler;
    private readonly IProcessService processService;

    public SystemReport(
      ISystemReportFacade systemReportFacade,
      ISystemReportService systemReportService,
      Func<ClientConfigurationSheet> clientConfigurationSheetProvider,
      IConfigurationSheetFacade configurationSheetFacade,
      IFileTransfer fileTransfer,
      IProgressService progressService,
      IClientJobScheduler jobScheduler,
      IProcessService processService)
    {
      this.systemReportFacade = systemReportFacade;
      this.systemReportService = systemReportService;
      this.fileTransfer = fileTransfer;
      this.configurationSheetFacade = configurationSheetFacade;
      this.clientConfigurationSheetProvider = clientConfigurationSheetProvider;
      this.progressService = progressService;
      this.jobScheduler = jobScheduler;
      this.processService = processService;
    }

    public async Task GetSystemReportAsync(
      IViewModelBase owner,
      ServerId serverId,
      OutputFile outputFile,
      bool openFolder,
      bool includeDB,
      bool includeScreenshot,
      CancellationToken registerCt)
    {
      // The callback captures the output path and the screenshot and open-folder flags. Everything
      // else, such as the server's report file handle, arrives in the task data.
      var createSystemReportTask = new ClientTask<GenerateSystemReportJobParameterDto, SystemReportClientTaskResultDto>(serverId, (data, ct) =>
      {
        return this.CreateSystemReportClientTaskAsync(data, outputFile.FullPath, includeScreenshot, openFolder, ct);
      });

      // Registration comes before the server request because that request carries this task's ID.
      this.jobScheduler.RegisterClientTask(createSystemReportTask);
      var task = createSystemReportTask.TaskId;

      try
      {
        // If this request is cancelled or fails with a non-fatal error, the registered task is
        // removed again and the exception is not rethrown, so the caller's await completes
        // normally either way.
        await this.systemReportFacade.CreateSystemReportJobAsync(serverId, task, includeDB, registerCt);
      }
      catch (OperationCanceledException)
      {
        this.jobScheduler.UnRegisterClientTask(createSystemReportTask);
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        Log.Warn("Unable to create system report on {0}: {1}", serverId, ex);
        this.jobScheduler.UnRegisterClientTask(createSystemReportTask);
      }
    }

    public async Task<bool> GetClientConfigurationSheetAsync(Window owner, string outputFilePath)
    {
      Parameter.RequiresNotNull(owner);

      Log.Debug("Starting Get client configuration sheet");
      var clientConfigurationSheet = this.clientConfigurationSheetProvider();

      // Only the file write is guarded; an exception from generating or converting the sheet
      // reaches the caller without the error message being shown.
      var xmlString = await clientConfigurationSheet.GenerateXmlAsync();
      var document = clientConfigurationSheet.ConvertToHtml(xmlString);

      try
      {
        File.WriteAllText(outputFilePath, document);
        return true;
      }
      catch (IOException e)
      {
        Log.Error("Could not save the client configuration sheet {0}", e);
      }
      catch (UnauthorizedAccessException e)
      {
        Log.Error("Could not save the client configuration sheet {0}", e);
      }

      // Reached only after an IOException or UnauthorizedAccessException: any partly written file
      // is removed, the user is told, and false is returned.
      FileUtilities.TryDelete(outputFilePath);
      ShowConfigurationSheetErrorMessage(owner);
      return false;
    }

    public async Task<bool> GetServerConfigurationSheetAsync(Window owner, ServerId serverId, string outputFilePath)
    {
      Parameter.RequiresNotNull(owner);

      // The lambda only ever returns true, so a false result comes from the progress service. In
      // that case the download may have stopped part way, and the output file is deleted.
      var result = await this.progressService.ShowProgressWithTelemetryAsync(owner, async (model, ct) =>
        {
          model.Title = Resources.SystemReport_GetConfigurationSheet_Title;
          model.Message = Resources.SystemReport_GetConfigurationSheet;
          model.AddErrorMessage<Exception>(Resources.SystemReport_GetConfigurationSheet_Failed);

          var sheetFileHandle = await this.configurationSheetFacade.GenerateConfigurationSheetAsync(serverId, ct);

          await this.fileTransfer.DownloadFileAsync(serverId, sheetFileHandle, outputFilePath, ct);

          return true;
        },
        UserInteractionTelemetryResources.GeneratingConfigurationSheet);

      if (!result)
      {
        FileUtilities.TryDelete(outputFilePath);
        return false;
      }

      return true;
    }

    private static void ShowConfigurationSheetErrorMessage(Window owner)
    {
      Parameter.RequiresNotNull(owner);

      var view = ServiceLocator.Get<IViewService>();
      view.ShowMessageBoxWithTelemetry(
        owner,
        Resources.SystemReport_GetConfigurationSheet_Failed,
        Resources.SystemReport_GetConfigurationSheet_Title,
        MessageBoxButton.OK,
        MessageBoxImage.Error,
        UserInteractionTelemetryResources.GetConfigurationSheetFailed);
    }

    private async Task<SystemReportClientTaskResultDto> CreateSystemReportClientTaskAsync(ClientTaskData<GenerateSystemReportJobParameterDto> data, string path, bool includeScreenshot, bool openFolder, CancellationToken ct)
    {
      var handle = data.Parameter.SystemReportFileHandle;

      // Download system report from server to client section
      data.ReportMessage(Resources.SystemReport_DownloadingToClient);
      // The server's report is downloaded to the output path first; the client report generation
      // below then works on that same path.
      await this.fileTransfer.DownloadFileAsync(data.ServerId, handle, path, ct);

      // These types choose which report parts run. Parts of the ClientInformationAttribute and
      // GeneralComputerInformation types are always included, and the ScreenshotInformation part
      // only when includeScreenshot is true.
      var reportsToIncludeBaseTypes = includeScreenshot
        ? new[]
        {
          typeof(ClientInformationAttribute),
          typeof(GeneralComputerInformation),
          typeof(ScreenshotInformationAttribute)
        }
        : new[]
        {
          typeof(ClientInformationAttribute),
          typeof(GeneralComputerInformation)
        };

      data.ReportMessage(Resources.SystemReport_CreatingClientReport);
      // Progress values from the report service are forwarded to the job's progress through
      // Results<int>.
      await this.systemReportService.GenerateReportAsync(data.ServerId, path, "Client", reportsToIncludeBaseTypes, new Results<int>(p => data.ReportProgress(p)), ct);

      if (openFolder)
      {
        // new Uri(path) needs an absolute path; a relative one throws UriFormatException before
        // the open is tried.
        this.processService.TryOpen(new Uri(path));
      }

      return new SystemReportClientTaskResultDto { Path = path };
    }
  }
}
