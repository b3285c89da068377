/*
 * Runs the client side of a server firmware export in two calls. The first creates the export job
 * on the server, registers a client job for it and starts the root job. The second waits for the
 * server to give the client job its export list, downloads the files and reports the result back
 * through that job. ExportFirmwareParameters carries the server, client job, handles and directory
 * from the first call to the second.
 */
using Client.Application.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Firmware;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Management.Firmware.Private.Upgrade
{
	class ServerFirmwareService : IServerFirmwareService
	{
		private readonly IFirmwareHelper firmwareHelper;
		private readonly ILongRunningFacade longRunningFacade;
		private readonly IFirmwareFacade firmwareFacade;
		private readonly Func<ServerId, Guid, IClientJob> clientJobProvider;

		public ServerFirmwareService(IFirmwareHelper firmwareHelper, ILongRunningFacade longRunningFacade, IFirmwareFacade firmwareFacade,
			Func<ServerId, Guid, IClientJob> clientJobProvider)
		{
			this.firmwareHelper = firmwareHelper;
			this.longRunningFacade = longRunningFacade;
			this.firmwareFacade = firmwareFacade;
			this.clientJobProvider = clientJobProvider;
		}

		public async Task<ExportFirmwareParameters> TryStartRetrieveFirmwaresFromServerAsync(IList<FirmwareInfoModel> exportFirmwares, ServerId serverId, CancellationToken ct)
		{
			Parameter.RequiresNotNull(exportFirmwares, () => exportFirmwares);
			// An empty list is rejected here before any server call is made.
			Parameter.Requires(exportFirmwares.Any());

			// Each firmware must have an id on this server, because .Value is read from the lookup
			// result.
			IList<IdDto> exportFirmwareIdDtos = exportFirmwares.Select(firmware => new IdDto(serverId, firmware.TryGetFirmwareId(serverId).Value)).ToList();

			try
			{
				// Exported files are written to the system temp directory.
				return await StartExportFirmwaresAsync(serverId, exportFirmwareIdDtos, System.IO.Path.GetTempPath(), ct);
			}
			catch (CommunicationException)
			{
				Log.Warn("Firmware export failed to start.");
				return new ExportFirmwareParameters(serverId, false);
			}
			catch (OperationCanceledException)
			{
				Log.Warn("Firmware export job was cancelled before it could start.");
				return new ExportFirmwareParameters(serverId, false);
			}
		}

		/// <summary>
		/// Expects parameters from a started export, because ClientJob and JobHandles are null
		/// otherwise. The client job is disposed in the finally block whether the method succeeds
		/// or fails.
		/// </summary>
		public async Task RetrieveFirmwaresFromServerAsync(ExportFirmwareParameters parameters)
		{
			Log.Info("Exporting firmwares.");
			var job = parameters.ClientJob;
			var handles = parameters.JobHandles;

			try
			{
				// An aborted job still gets an empty result reported, and nothing is downloaded.
				if (job.IsAborted)
				{
					await job.ReportClientResultAsync(handles.ClientJobHandle, new ClientPlaceholderResultDto(), CancellationToken.None);
					return;
				}

				InitializedClientJob initializedClientJob = await job.WaitForStartAsync(handles.ClientJobHandle);
				IList<ExportFirmwareDto> exports = null;
				// If the started handle differs, exports stays null, and DownloadFromServerAsync
				// rejects null unless the job is aborted by then.
				if (initializedClientJob.Handle == handles.ClientJobHandle)
				{
					exports = (IList<ExportFirmwareDto>)initializedClientJob.PipeInput;
				}

				await DownloadFirmwaresAsync(exports, parameters);

				Log.Debug("Completed export firmwares.");
			}
			finally
			{
				job.Dispose();
			}
		}

		private async Task<ExportFirmwareParameters> StartExportFirmwaresAsync(ServerId serverId, IEnumerable<IdDto> exportFirmwareIdDtos, string directoryPath, CancellationToken ct)
		{
			Log.Info("Starting export firmwares.");

			var handles = await firmwareFacade.CreateExportFirmwaresJobAsync(exportFirmwareIdDtos, ct);
			// The client job is created and registered before the root job starts; if starting
			// fails, it is disposed and the exception is rethrown.
			IClientJob clientJob = clientJobProvider(serverId, handles.RootJobHandle);
			clientJob.Register(handles.ClientJobHandle);

			try
			{
				// The start itself is not cancelled by ct, only the job creation above.
				await longRunningFacade.StartRootJobAsync(serverId, handles.RootJobHandle, CancellationToken.None);
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				clientJob.Dispose();
				throw;
			}

			return new ExportFirmwareParameters(serverId, true, clientJob, directoryPath, handles);
		}

		private async Task DownloadFirmwaresAsync(IList<ExportFirmwareDto> exports, ExportFirmwareParameters parameters)
		{
			var job = parameters.ClientJob;
			var jobId = parameters.JobHandles.ClientJobHandle;
			var commandResult = new ClientPlaceholderResultDto();

			if (job.IsAborted)
			{
				Log.Debug("Job {0} was aborted before getting the firmware from the server", jobId);
			}
			else
			{
				// The abort delegate reads job.IsAborted live on each check, and progress reports
				// are started without being awaited.
				commandResult = await firmwareHelper.DownloadFromServerAsync(parameters.ServerId, exports, parameters.DirectoryPath, () => job.IsAborted,
					progress => ReportClientProgressAsync(job, jobId, progress).FailOnFaulted(), CancellationToken.None);
			}

			// A result is reported in every case; if the helper aborted, it returned null, and
			// that null is what is sent.
			await job.ReportClientResultAsync(jobId, commandResult, CancellationToken.None);
		}

		/// <summary>
		/// Communication errors are only logged, so a failed progress report does not fault the
		/// download.
		/// </summary>
		private static async Task ReportClientProgressAsync(IClientJob clientJob, Guid clientJobHandle, int progress)
		{
			try
			{
				await clientJob.ReportClientProgressAsync(clientJobHandle, progress, CancellationToken.None);
			}
			catch (CommunicationException ex)
			{
				Log.Warn("Failed to report client progress {0}", ex);
			}
		}
	}
}
