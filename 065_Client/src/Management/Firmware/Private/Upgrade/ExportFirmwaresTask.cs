/*
 * Exports chosen firmwares from the server into a local directory through a server root job with
 * one client part. The server creates the job; the task registers the client handle, starts the
 * root job and waits for the client part to start. The pipe input of that start event carries the
 * export list, which InitializeClientWork stores. The files are then downloaded into the directory
 * with progress sent to the client job, and the result is reported. If the job is aborted, an
 * empty placeholder result takes the place of a download result. Cancelling from the UI is not
 * supported.
 */
using Telvonex.ClientCommunication;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using Client.Application.Tasks;
using WindowsClientApi.Common.LongRunning;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Management.Firmware.Private.Upgrade
{
	internal class ExportFirmwaresTask : AsyncClientTask
	{
		private readonly IEnumerable<int> firmwareIds;
		private readonly string directoryPath;
		private Guid clientJobHandle;
		/// <summary>
		/// Set only by InitializeClientWork when the client job starts, and null until then.
		/// </summary>
		private IList<ExportFirmwareDto> exports;

		internal ExportFirmwaresTask(IRemoteServer remoteServer, IEventMessenger eventMessenger, IServerInformationService serverInformationService, IEnumerable<int> firmwareIds, string directoryPath)
			: base(remoteServer, eventMessenger, serverInformationService)
		{
			IsCancelSupported = false;
			this.firmwareIds = firmwareIds;
			this.directoryPath = directoryPath;
		}

		protected override AsyncTaskCompletedEventArgs AsyncTaskWorker()
		{
			Log.Info("Starting export firmwares.");

			try
			{
				StartExportFirmwares();

				// Aborted while waiting for the start. Because IsAborted is already set, this
				// report is only logged and nothing is sent, and the task completes as cancelled.
				if (IsAborted)
				{
					ReportClientResult(clientJobHandle, new ClientPlaceholderResultDto());
					return new AsyncTaskCompletedEventArgs(null, true, this);
				}

				DownloadFirmwares();
			}
			catch (FaultException<InvalidJobHandleFaultDto> ex)
			{
				Log.Info("Server reported invalid job handle: {0}.", ex.Detail.JobHandle);
				// An invalid job handle fault is returned as the task's error, not as a
				// cancellation.
				return new AsyncTaskCompletedEventArgs(ex, false, this);
			}

			Log.Debug("Completed export firmwares.");
			return new AsyncTaskCompletedEventArgs(null, false, this);
		}

		protected override void InitializeClientWork(Guid handle, object argument, object pipeInput)
		{
			base.InitializeClientWork(handle, argument, pipeInput);

			if (handle == clientJobHandle)
			{
				// The pipe input must be an IList<ExportFirmwareDto>. Any other type throws
				// InvalidCastException on the thread that raised the progress event.
				exports = (IList<ExportFirmwareDto> )pipeInput;
			}
		}

		private void StartExportFirmwares()
		{
			ClientJobHandleDto jobHandle;

			using (IServiceHelper<IFirmwareFacade> helper = RemoteServer.GetFacade<IFirmwareFacade>())
			{
				jobHandle = helper.Service.CreateExportFirmwaresJob(firmwareIds);
				RootJobHandle = jobHandle.RootJobHandle;
				clientJobHandle = jobHandle.ClientJobHandle;
				// Registered before StartRootJob so the client job's Started event is not dropped.
				RegisterClientWork(clientJobHandle);

				using (IServiceHelper<ILongRunningFacade> longRunningHelper = RemoteServer.GetFacade<ILongRunningFacade>())
				{
					longRunningHelper.Service.StartRootJob(RootJobHandle);
				}
			}

			WaitForStart(clientJobHandle);
		}

		private void DownloadFirmwares()
		{
			ClientPlaceholderResultDto result;

			// Covers an abort raised after the worker's earlier check.
			if (IsAborted)
			{
				Log.Debug("Job {0} was aborted before getting the firmware from the server", clientJobHandle);
				result = new ClientPlaceholderResultDto();
			}
			else
			{
				// The abort predicate lets the download stop early, and each progress value is
				// forwarded to the server for the client job.
				result = FirmwareHelper.DownloadFromServer(RemoteServer, exports, directoryPath, () => IsAborted, progress => ReportClientProgress(RemoteServer, clientJobHandle, progress));
			}

			ReportClientResult(clientJobHandle, result);
		}
	}
}
