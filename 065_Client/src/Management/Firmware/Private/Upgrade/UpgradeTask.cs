/*
 * Runs a firmware upgrade as a server root job with two client parts, one for download and one for
 * import. After starting the job and waiting for the download part to start, the task blocks on
 * the caller's wait event while forwarding the caller's download progress, then reports 100
 * percent. Next it uploads each distinct local firmware file that exists and reports the import
 * results. For the download part it reports requests for uploaded-source firmwares that no import
 * result covers. A fault for an invalid job handle is logged, and the task still completes without
 * error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Modules.Progress;
using Client.Application.Tasks;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.DeviceHandling.UpgradeFirmware;

namespace Client.Management.Firmware.Private.Upgrade
{
	internal class UpgradeTask : AsyncClientTask
	{
		/// <summary>
		/// Supplied by the caller and set outside this task when downloading ends. When null, the
		/// task does not wait.
		/// </summary>
		private readonly ManualResetEvent waitEvent;
		private readonly IList<UpgradeDto> upgrades;
		private readonly Telvonex.Core.Threading.IProgress<int> downloadProgress;
		private Guid clientImportJobHandle;
		private Guid clientDownloadJobHandle;

		public UpgradeTask(IRemoteServerLocator remoteServerLocator, IEventMessenger eventMessenger, IServerInformationService serverInformationService, UpgradeTaskParameters parameters)
			: base(remoteServerLocator.TryGetRemoteServer(parameters.ServerId), eventMessenger, serverInformationService)
		{
			upgrades = parameters.Upgrades;
			waitEvent = parameters.WaitEvent;
			downloadProgress = parameters.DownloadProgress;
		}

		protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
		{
			Log.Info("Starting upgrade.");

			try
			{
				StartUpgrade();
				// Only the download part is awaited. The import part's Started event just sets its
				// own event, which no one waits on.
				WaitForStart(clientDownloadJobHandle);
				ClientDownloadingFirmwares();
				ImportFirmwares();
			}
			catch (FaultException<InvalidJobHandleFaultDto> ex)
			{
				Log.Info("Server reported invalid job handle: {0}.", ex.Detail.JobHandle);
			}

			Log.Info("Completed upgrade.");
			return new AsyncTaskCompletedEventArgs(null, false, this);
		}

		private void StartUpgrade()
		{
			Log.Info("Starting upgrade firmwares.");

			using (IServiceHelper<IUpgradeFirmwareFacade> helper = RemoteServer.GetFacade<IUpgradeFirmwareFacade>())
			{
				UpgradeJobHandleDto jobHandle = helper.Service.CreateUpgradeJob(upgrades);
				RootJobHandle = jobHandle.RootJobHandle;
				clientImportJobHandle = jobHandle.ClientImportJobHandle;
				clientDownloadJobHandle = jobHandle.ClientDownloadJobHandle;
				RegisterClientWork(clientImportJobHandle);
				RegisterClientWork(clientDownloadJobHandle);

				using (IServiceHelper<ILongRunningFacade> longRunningHelper = RemoteServer.GetFacade<ILongRunningFacade>())
				{
					longRunningHelper.Service.StartRootJob(RootJobHandle);
				}
			}
		}

		private void ClientDownloadingFirmwares()
		{
			// The subscription lasts only for the wait, so progress raised after it is not
			// forwarded.
			downloadProgress.NewProgress += FirwmareDownloadProgress;

			// Skipped if the task is already aborted. An abort raised during this wait does not
			// release it, because only the client work events are signalled.
			if (waitEvent != null && !IsAborted)
			{
				waitEvent.WaitOne();
			}

			downloadProgress.NewProgress -= FirwmareDownloadProgress;
			// Sent after the wait ends or is skipped. ReportClientProgress itself does nothing but
			// log when the task is aborted.
			ReportClientProgress(RemoteServer, clientDownloadJobHandle, 100);
		}

		private void FirwmareDownloadProgress(object sender, Telvonex.Core.Threading.EventArgs<int> args)
		{
			ReportClientProgress(RemoteServer, clientDownloadJobHandle, args.Data);
		}

		private void ImportFirmwares()
		{
			IList<ImportFirmwareResultDto> result = new List<ImportFirmwareResultDto>();

			if (!IsAborted)
			{
				// Duplicates are removed before the existence check, so paths A, A and a missing B
				// give the single path A.
				IList<string> paths = upgrades.Select(upgrade => upgrade.Path)
											  .Distinct()
											  .Where(File.Exists)
											  .ToList();

				result = FirmwareHelper.UploadToServer(RemoteServer,
															paths,
															() => IsAborted,
															progress => ReportClientProgress(RemoteServer, clientImportJobHandle, progress));
			}

			// Non-null even when aborted, in which case the list is empty. It is therefore
			// reported as finished, but sending is skipped while IsAborted is true.
			ReportClientResult(clientImportJobHandle, new ClientPlaceholderResultDto { Results = result.Cast<object>().ToList() });

			// Keeps upgrades whose source is Uploaded and whose path matches no import result's
			// FilePath, removes those with equal Url, and turns each into a download request. Two
			// such upgrades sharing a Url yield one request.
			var result1 = new ClientPlaceholderResultDto { Results = upgrades.Where(u => u.Source == FirmwareSource.Uploaded && result.All(r => r.FilePath != u.Path))
																			.Distinct((u1, u2) => u1.Url == u2.Url)
																			.Select(u => new DownloadFirmwareRequestDto(u.FirmwareVersion, u.Url))
																			.Cast<object>().ToList() };
			ReportClientResult(clientDownloadJobHandle, result1);
		}
	}
}
