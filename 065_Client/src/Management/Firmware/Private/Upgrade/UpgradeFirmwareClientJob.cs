/*
 * Drives a firmware upgrade whose work is split between the server and this client.
 * StartUpgradeOnServerAsync creates the upgrade job through the facade, gets a client job for its
 * root handle, registers the download and import sub-job handles and starts the root job.
 * UpgradeOnServerAsync then waits for each sub-job, forwards progress of a caller-supplied
 * download task, uploads local firmware files and reports results. The handles and clientJob are
 * set only by the start call, and isStarted tells UpgradeOnServerAsync they can be used.
 */
namespace Client.Management.Firmware.Private.Upgrade
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.ServiceModel;
	using System.Threading;
	using System.Threading.Tasks;
	using Application.Tasks;
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.Core.Logging;
	using Telvonex.Core.Threading;
	using WindowsClientApi.DeviceHandling.UpgradeFirmware;

	public class UpgradeFirmwareClientJob : IUpgradeFirmwareClientJob, IDisposable
	{
		private readonly Func<ServerId, Guid, IClientJob> clientJobProvider;
		private readonly WindowsClientApi.Common.LongRunning.ILongRunningFacade longRunningFacade;
		private readonly IFirmwareHelper firmwareHelper;
		private readonly ServerId serverId;
		private readonly Telvonex.Core.Threading.IProgress<int> downloadProgress;
		private readonly IEnumerable<UpgradeDto> upgrades;
		/// <summary>
		/// Supplied by the caller and only awaited here; its failure or cancellation does not stop
		/// the upgrade.
		/// </summary>
		private readonly Task downloadTask;
		private readonly IUpgradeFirmwareFacade upgradeFirmwareFacade;
		/// <summary>
		/// Null until StartUpgradeOnServerAsync gets past CreateUpgradeJobAsync, which is why
		/// Dispose checks it.
		/// </summary>
		private IClientJob clientJob;

		private Guid rootJobHandle;
		private Guid clientImportJobHandle;
		private Guid clientDownloadJobHandle;
		private bool isDisposed;
		private bool isStarted;

		public UpgradeFirmwareClientJob(
			WindowsClientApi.Common.LongRunning.ILongRunningFacade longRunningFacade,
			IFirmwareHelper firmwareHelper,
			Func<ServerId, Guid, IClientJob> clientJobProvider,
			IUpgradeFirmwareFacade upgradeFirmwareFacade,
			UpgradeFirmwareClientJobParameters upgradeFirmwareClientJobParameters)
		{
			this.longRunningFacade = longRunningFacade;
			this.firmwareHelper = firmwareHelper;

			this.serverId = upgradeFirmwareClientJobParameters.ServerId;
			this.downloadProgress = upgradeFirmwareClientJobParameters.DownloadProgress;
			this.downloadTask = upgradeFirmwareClientJobParameters.DownloadTask;
			this.clientJobProvider = clientJobProvider;
			this.upgradeFirmwareFacade = upgradeFirmwareFacade;
			this.upgrades = upgradeFirmwareClientJobParameters.Upgrades;
		}

		public async Task StartUpgradeOnServerAsync(CancellationToken ct)
		{
			try
			{
				Log.Info("Starting firmware upgrade on server {0}.", serverId);
				var res = await this.upgradeFirmwareFacade.CreateUpgradeJobAsync(this.upgrades, ct).ConfigureAwait(false);
				this.rootJobHandle = res.RootJobHandle;
				this.clientDownloadJobHandle = res.ClientDownloadJobHandle;
				this.clientImportJobHandle = res.ClientImportJobHandle;

				this.clientJob = this.clientJobProvider(this.serverId, res.RootJobHandle);
				this.clientJob.Register(this.clientImportJobHandle);
				this.clientJob.Register(this.clientDownloadJobHandle);

				// Passes CancellationToken.None, so once the server job exists the caller's token
				// no longer cancels its start.
				await this.longRunningFacade.StartRootJobAsync((WindowsClientApi.Common.ServerManagement.ServerIdDto)this.serverId, this.rootJobHandle, CancellationToken.None).ConfigureAwait(false);

				this.isStarted = true;
			}
			catch (CommunicationException)
			{
				// Swallowed rather than rethrown; UpgradeOnServerAsync sees isStarted false and
				// skips all client work.
				Log.Warn("Failed to start an upgrade firmware job on server {0}.", this.serverId);
				this.isStarted = false;
				return;
			}
			catch (OperationCanceledException)
			{
				Log.Info("Upgrade job was cancelled before it could start on server {0}.", this.serverId);
				this.isStarted = false;
				return;
			}
		}

		public async Task UpgradeOnServerAsync()
		{
			Log.Debug("Start Upgrade task on server {0}", this.serverId);

			/*
				Even if the job was started then it is not certain that the job is finished.
				There is always a race between starting the job and aborting the client job.
			*/

			if(this.isStarted == false)
			{
				// Also covers a start that failed after the handles and clientJob were set, since
				// isStarted is set only after StartRootJobAsync.
				Log.Warn("Ignoring client work of an upgrade job which hasn't been started on server {0}.", this.serverId);
				return;
			}

			// Order matters: the download sub-job must be started on the server, the local
			// download awaited, 100% reported and the import sub-job started before files are uploaded.
			await this.clientJob.WaitForStartAsync(clientDownloadJobHandle).ConfigureAwait(false);
			await this.TryCompleteDownloadTaskAsync().ConfigureAwait(false);
			await this.ReportClientProgressAsync(clientDownloadJobHandle, 100).ConfigureAwait(false);
			await this.clientJob.WaitForStartAsync(clientImportJobHandle).ConfigureAwait(false);

			var importResult = await this.ImportFirmwaresToServerAsync().ConfigureAwait(false);
			// The upgrades not uploaded, returned by ImportFirmwaresToServerAsync, are reported as
			// the result of the download sub-job; that result is never null, so this reports
			// finished, not an error.
			await this.ReportClientResultAsync(clientDownloadJobHandle, importResult);

			Log.Debug("Upgrade task finished on server {0}", this.serverId);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if(this.isDisposed == false)
			{
				if(disposing && clientJob != null)
				{
					this.clientJob.Dispose();
				}
				this.isDisposed = true;
			}
		}

		private async Task<WindowsClientApi.Common.LongRunning.ClientPlaceholderResultDto> ImportFirmwaresToServerAsync()
		{
			IList<ImportFirmwareResultDto> result = new List<ImportFirmwareResultDto>();

			// Avoid importing files if server job was aborted
			if(this.clientJob.IsAborted == false)
			{
				// Each path is uploaded once even if several upgrades share it, and paths with no
				// file on disk are dropped without error.
				var filesToUpload = this.upgrades.Select(upgrade => upgrade.Path).Distinct().Where(File.Exists).ToList();

				// The abort check lets the helper stop mid-upload, and each progress value is
				// reported against the import sub-job without being awaited.
				result = await this.firmwareHelper.UploadToServerAsync(
					this.serverId,
					filesToUpload,
					() => this.clientJob.IsAborted,
					p => this.ReportClientProgressAsync(this.clientImportJobHandle, p).FailOnFaulted(),
					CancellationToken.None)
				.ConfigureAwait(false);
			}
			await this.ReportClientResultAsync(this.clientImportJobHandle, new WindowsClientApi.Common.LongRunning.ClientPlaceholderResultDto() { Results = result.Cast<object>().ToList() }).ConfigureAwait(false);

			// Lists Local-source upgrades whose Path is absent from the upload results, one per
			// DownloadPath, as download requests; with Local upgrades at p1 and p2 and only p1
			// uploaded, one request for p2's version and download path is returned. If the job was
			// aborted, result is empty and every Local upgrade is listed.
			return new WindowsClientApi.Common.LongRunning.ClientPlaceholderResultDto()
			{
				Results = this.upgrades
				.Where(u => u.Source == FirmwareSource.Local && result.All(r => r.FilePath != u.Path))
				.Distinct((u1, u2) => u1.DownloadPath == u2.DownloadPath)
				.Select(u => new DownloadFirmwareRequestDto(u.FirmwareVersion, u.DownloadPath))
				.Cast<object>().ToList(),
			};
		}

		private async Task TryCompleteDownloadTaskAsync()
		{
			// Subscribed only while the download task is awaited, so its progress reaches the
			// download sub-job during that window; the finally block unsubscribes on every exit
			// path.
			this.downloadProgress.NewProgress += this.OnNewDownloadProgress;

			try
			{
				// Cancellation and non-fatal failures are logged and swallowed, so the upgrade
				// still reports 100% and imports whatever files exist.
				await this.downloadTask.ConfigureAwait(false);
			}
			catch(OperationCanceledException)
			{
				Log.Debug("Upgrade firmware download task canceled");
			}
			catch(Exception e) when (e.IsNotFatal())
			{
				Log.Warn("Upgrade firmware download task failed: {0}", e.Message);
			}
			finally
			{
				this.downloadProgress.NewProgress -= this.OnNewDownloadProgress;
			}
		}

		private async Task ReportClientResultAsync(Guid handle, WindowsClientApi.Common.LongRunning.ClientPlaceholderResultDto result)
		{
			// A null result is reported as a client error, anything else as finished.
			if (result != null)
				await this.clientJob.ReportClientFinishedAsync(
				handle,
				result,
				CancellationToken.None).ConfigureAwait(false);
			else
				await this.clientJob.ReportClientErrorAsync(
						handle,
						CancellationToken.None).ConfigureAwait(false);
		}

		private async Task ReportClientProgressAsync(Guid clientJobHandle, int progress)
		{
			try
			{
				// Non-fatal failures are only logged, so a lost progress report never interrupts
				// the download or upload that sent it.
				await this.clientJob.ReportClientProgressAsync(clientJobHandle, progress, CancellationToken.None).ConfigureAwait(false);
			}
			catch(Exception e) when (e.IsNotFatal())
			{
				Log.Warn("Failed to report client progress {0}", e.Message);
			}
		}

		private void OnNewDownloadProgress(object sender, EventArgs<int> args)
		{
			// An event handler cannot await, so the report task is handed to FailOnFaulted
			// instead.
			this.ReportClientProgressAsync(this.clientDownloadJobHandle, args.Data).FailOnFaulted();
		}
	}

	/// <summary>
	/// Bundles the inputs the constructor copies into fields; the setters are private, so values
	/// are fixed once built.
	/// </summary>
	public class UpgradeFirmwareClientJobParameters
	{
		public UpgradeFirmwareClientJobParameters(
			ServerId serverId,
			Telvonex.Core.Threading.IProgress<int> downloadProgress,
			IEnumerable<UpgradeDto> upgrades,
			Task downloadTask)
		{
			this.ServerId = serverId;
			this.DownloadProgress = downloadProgress;
			this.Upgrades = upgrades;
			this.DownloadTask = downloadTask;
		}

		public ServerId ServerId { get; private set; }

		public Telvonex.Core.Threading.IProgress<int> DownloadProgress { get; private set; }

		public IEnumerable<UpgradeDto> Upgrades { get; private set; }

		public Task DownloadTask { get; private set; }
	}
}
