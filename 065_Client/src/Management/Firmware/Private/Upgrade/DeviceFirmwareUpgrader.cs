/*
 * Runs a firmware upgrade across servers in stages. It first starts export jobs on each server
 * that holds needed firmware. It then copies those firmwares to the client while, at the same
 * time, it downloads firmware from the internet. Next it builds one client job per server, passes
 * each job the combined transfer task and starts the job on its server. UpgradeAsync returns once
 * every job has started. The rest of the upgrade runs unawaited, and Cleanup deletes downloaded
 * local files and disposes the jobs whether starting fails or the upgrade ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.Firmware;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.DeviceHandling.UpgradeFirmware;
using CA.Core.IO;

namespace Client.Management.Firmware.Private.Upgrade
{
  internal class DeviceFirmwareUpgrader : IDeviceFirmwareUpgrader
  {
    public DeviceFirmwareUpgrader(
      IServerInformationService serverInformationService,
      ITelvonexFirmwareService telvonexFirmwareService,
      IServerFirmwareService serverFirmwareService,
      IUpgradeInfoFilterService filterService,
      Func<UpgradeFirmwareClientJobParameters, IUpgradeFirmwareClientJob> clientJobProvider)
    {
      this.serverInformationService = serverInformationService;
      this.telvonexFirmwareService = telvonexFirmwareService;
      this.serverFirmwareService = serverFirmwareService;
      this.filterService = filterService;
      this.clientJobProvider = clientJobProvider;
    }

    public async Task UpgradeAsync(
      IEnumerable<UpgradeInfo> upgrades,
      MyTelvonexAccountDto account,
      CancellationToken ct)
    {
      // Awaited so the started and not-started exports can be counted below. If starting fails,
      // the client jobs that were already created are disposed inside that method.
      var exportParameters = await InitiateTransferFirmwareFromServerToClientAsync(upgrades, ct);

      var exportRequiredParameters = exportParameters.ToArray();

      // Only started exports are transferred; the others are dropped with a warning, e.g. 3
      // required and 2 started logs "2/3".
      var exportParametersStarted = exportParameters
        .Where(p => p.IsStarted)
        .ToArray();

      if (exportRequiredParameters.Length > 0 &&
        exportParametersStarted.Length != exportRequiredParameters.Length)
      {
        Log.Warn("Only {0}/{1} firmware export jobs were successfully started.",
          exportParametersStarted.Count(),
          exportRequiredParameters.Count());
      }

      // Neither the transfer nor the download is awaited here. Both run while the jobs are being
      // started, and their combination is handed to every job as its download task.
      var transferFirmwaresTask = TransferFirmwareFromServerToClientAsync(exportParametersStarted);

      // One progress object is shared by the internet download and every client job.
      var downloadProgress = new Telvonex.Core.Threading.Progress<int>(null);
      var downloadTask = DownloadFirmwareFromTelvonexToClientAsync(upgrades, account, downloadProgress);

      var whenAllTask = TaskEx.WhenAll(transferFirmwaresTask, downloadTask);

      var upgradeJobs = CreateUpgradeFirmwareJobs(upgrades, downloadProgress, whenAllTask, ct);

      try
      {
        // If starting any job fails, local files are deleted and all created jobs are disposed
        // before the exception is rethrown.
        await upgradeJobs.Parallel(job => job.StartUpgradeOnServerAsync(ct));
      }
      catch (Exception exception) when (exception.IsNotFatal())
      {
        Cleanup(upgrades, upgradeJobs);

        throw;
      }

      // Not awaited, so the caller resumes once all jobs have started; cleanup for this path
      // happens in UpgradeFirmwaresAsync.
      UpgradeFirmwaresAsync(upgrades, upgradeJobs).FailOnFaulted();
    }

    private IList<IUpgradeFirmwareClientJob> CreateUpgradeFirmwareJobs(
      IEnumerable<UpgradeInfo> upgrades,
      Telvonex.Core.Threading.Progress<int> downloadProgress,
      Task downloadTask,
      CancellationToken ct)
    {
      Log.Info("Starting firmware upgrades.");

      // The filter decides which servers get a job, and each job receives only that server's
      // subset of upgrades. A cancellation between servers throws before any list is returned.
      var serverIds = filterService.GetServersToCreateJobsOn(upgrades);

      var clientJobs = new List<IUpgradeFirmwareClientJob>();
      foreach (var serverId in serverIds)
      {
        ct.ThrowIfCancellationRequested();

        var serverUpgrades = filterService.GetServerUpgrades(serverId, upgrades);

        var parameters = new UpgradeFirmwareClientJobParameters(
          serverId, downloadProgress, serverUpgrades, downloadTask);

        var upgradeFirmwareClientJob = clientJobProvider(parameters);
        clientJobs.Add(upgradeFirmwareClientJob);
      }

      return clientJobs;
    }

    private static async Task UpgradeFirmwaresAsync(IEnumerable<UpgradeInfo> upgrades,
      IEnumerable<IUpgradeFirmwareClientJob> upgradeJobs)
    {
      try
      {
        // Invalid job handles, communication failures and cancellation are logged and swallowed,
        // and other exceptions propagate. Cleanup runs in every case.
        await upgradeJobs
          .Parallel(job => job.UpgradeOnServerAsync());
      }
      catch (InvalidJobHandleException exception)
      {
        Log.Warn("System reported invalid job handle: {0}.", exception);
      }
      catch (CommunicationException exception)
      {
        Log.Warn("Upgrade firmware failed: {0}", exception);
      }
      catch (OperationCanceledException)
      {
        Log.Debug("Upgrade firmware task canceled");
      }
      finally
      {
        Cleanup(upgrades, upgradeJobs);
      }
    }

    private static void Cleanup(
      IEnumerable<UpgradeInfo> upgrades, IEnumerable<IUpgradeFirmwareClientJob> jobs)
    {
      foreach (UpgradeInfo upgrade in upgrades)
      {
        // Firmware importable from the client keeps its file, so only files fetched for the
        // upgrade are deleted; a null path is skipped.
        if (upgrade.Firmware.FirmwareLocation != FirmwareLocation.ImportableFromClient &&
          upgrade.Firmware.LocalPath != null)
        {
          upgrade.Firmware.LocalPath.TryDelete();
        }
      }

      foreach (IUpgradeFirmwareClientJob job in jobs)
      {
        job.Dispose();
      }
    }

    private async Task DownloadFirmwareFromTelvonexToClientAsync(IEnumerable<UpgradeInfo> upgrades, MyTelvonexAccountDto account,
      Telvonex.Core.Threading.IProgress<int> downloadProgress)
    {
      // An account is required only when at least one internet download exists. The download is
      // passed CancellationToken.None, so the caller's token does not stop it.
      var firmwareToDownload = filterService.GetFirmwaresDownloadableFromInternet(upgrades).ToList();

      if (firmwareToDownload.Any())
      {
        Asserter.Requires(account != null, "Unable download firmware without vendor.example user");

        Log.Info("Downloads {0} firmwares: {1}",
          firmwareToDownload.Count,
          string.Join(", ", firmwareToDownload.Select(f => f.Version + "(" + f.Model + ")")));
        
        await telvonexFirmwareService.RetrieveFirmwaresFromInternetAsync(
              firmwareToDownload, account, downloadProgress, CancellationToken.None);
        
        Log.Info("Successfully downloaded {0} firmwares", firmwareToDownload.Count);
      }
    }

    private async Task<ExportFirmwareParameters[]> InitiateTransferFirmwareFromServerToClientAsync(
      IEnumerable<UpgradeInfo> upgrades, CancellationToken ct)
    {
      var tasks = new List<Task<ExportFirmwareParameters>>();

      // A server with nothing to fetch gets no task, so the returned array can be shorter than the
      // server count or empty.
      foreach (var serverId in serverInformationService.GetAllServerIds())
      {
        ct.ThrowIfCancellationRequested();

        IList<FirmwareInfo> firmwareToDownload = filterService.GetFirmwaresToDownloadFromServer(serverId, upgrades);

        if (firmwareToDownload.Any())
        {
          Log.Info("Import {0} firmwares from server {1}: {2}",
            firmwareToDownload.Count, serverId,
            string.Join(", ", firmwareToDownload.Select(f => f.Version + "(" + f.Model + ")")));

          var task = serverFirmwareService.TryStartRetrieveFirmwaresFromServerAsync(firmwareToDownload, serverId, ct);

          tasks.Add(task);
        }
      }

      try
      {
        // All start tasks are awaited together. On a non-fatal failure, the client jobs of tasks
        // that finished successfully are disposed so that none is left open, and the exception is
        // rethrown.
        return await Task.WhenAll(tasks);
      }
      catch (Exception e) when (e.IsNotFatal())
      {
        foreach (var task in tasks.Where(task => task.Status == TaskStatus.RanToCompletion))
        {
          (await task).ClientJob.Dispose();
        }

        throw;
      }
    }

    private async Task TransferFirmwareFromServerToClientAsync(ExportFirmwareParameters[] parameters)
    {
      var tasks = new List<Task>();
      foreach (var serverId in serverInformationService.GetAllServerIds())
      {
        // The first parameters matching the server are used, and servers without started exports
        // are skipped.
        var exportParameters = parameters.FirstOrDefault(p => p.ServerId == serverId);
        if (exportParameters != null)
        {
          var task = serverFirmwareService.RetrieveFirmwaresFromServerAsync(exportParameters);
          tasks.Add(task);
        }
      }

      await Task.WhenAll(tasks);

      Log.Info("Succesfully imported all firmwares from servers");
    }

    private readonly IServerInformationService serverInformationService;
    private readonly ITelvonexFirmwareService telvonexFirmwareService;
    private readonly IServerFirmwareService serverFirmwareService;
    private readonly IUpgradeInfoFilterService filterService;
    private readonly Func<UpgradeFirmwareClientJobParameters, IUpgradeFirmwareClientJob> clientJobProvider;
  }
}
