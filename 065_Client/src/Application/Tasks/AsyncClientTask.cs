/*
 * Runs background work that is split between a server-side long-running root job and client-side
 * parts the server hands to this process. A subclass sets RootJobHandle, registers each client job
 * handle, starts the root job and then blocks in WaitForStart until a progress event reports that
 * client job as Started; InitializeClientWork runs with the job's argument and pipe input before
 * the waiter is released. If the root job is reported cancelling, cancelled or faulted, or the
 * server connection leaves the Connected state while the task is busy, IsAborted is set and every
 * waiter is released. Once aborted, reports to the server are skipped. OnTaskCompleted detaches
 * both handlers and closes the wait events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Modules.Progress;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Tasks
{
	public abstract class AsyncClientTask : AsyncTask
	{
		private readonly IEventMessenger eventMessenger;
		private readonly IServerInformationService serverInformationService;
		/// <summary>
		/// One AutoResetEvent per registered client job handle, created unsignalled. The worker
		/// thread waits on it and the progress or connection handlers set it.
		/// </summary>
		private readonly Dictionary<Guid, AutoResetEvent> clientWorkEvents;

		protected Guid RootJobHandle { get; set; }
		protected bool IsAborted { get; set; }

		protected AsyncClientTask(IRemoteServer remoteServer, IEventMessenger eventMessenger, IServerInformationService serverInformationService)
			: base(remoteServer)
		{
			this.eventMessenger = eventMessenger;
			this.serverInformationService = serverInformationService;
			clientWorkEvents = new Dictionary<Guid, AutoResetEvent>();
			// The filter drops progress events from other servers, so job ids are only compared
			// against this task's server.
			this.eventMessenger.Subscribe<JobProgressEventArgs>(LongRunningJobs_ProgressEvent, e => e.ServerId == RemoteServer.ServerId);
			serverInformationService.ServerConnectionStateChanged += SessionStateChanged;
		}

		protected virtual void InitializeClientWork(Guid handle, object argument, object pipeInput)
		{
		}

		/// <summary>
		/// Call this before the root job is started. A Started event for a handle that is not yet
		/// registered is ignored, and a later WaitForStart would then block until an abort.
		/// </summary>
		protected void RegisterClientWork(Guid handle)
		{
			if (clientWorkEvents.ContainsKey(handle))
			{
				throw new ArgumentException("Handle already exists");
			}

			clientWorkEvents.Add(handle, new AutoResetEvent(false));
		}

		protected void WaitForStart(Guid handle)
		{
			if (!clientWorkEvents.ContainsKey(handle))
			{
				throw new ArgumentException("Handle doesn't exist");
			}

			Log.Info("Waiting for client job start signal. RootJobHandle={0}, ClientJobHandle={1}.", RootJobHandle, handle);
			// There is no timeout: this returns on the Started event or when an abort sets all
			// events, so callers must check IsAborted afterwards.
			clientWorkEvents[handle].WaitOne();
		}

		protected void ReportClientProgress(IRemoteServer remoteServer, Guid handle, int percent)
		{
			if (!clientWorkEvents.ContainsKey(handle))
			{
				throw new ArgumentException("Handle doesn't exist");
			}

			// After an abort the report is only logged and nothing is sent.
			if (!IsAborted)
			{
				using (IServiceHelper<ILongRunningFacade> helper = remoteServer.GetFacade<ILongRunningFacade>())
				{
					Log.Info("Reporting client job progress. Handle={0}, Progress={1}.", handle, percent);
					helper.Service.ReportClientProgressAsync(new WindowsClientApi.Common.ServerManagement.ServerIdDto((Guid)RemoteServer.ServerId), handle, percent, CancellationToken.None).GetAwaiter().GetResult();
				}
			}
			else
			{
				Log.Info("Skipped reporting client progress since job is aborted. Handle={0}, Progress={1}.", handle, percent);
			}
		}

		protected void ReportClientFinished(Guid handle, ClientPlaceholderResultDto result)
		{
			if (!clientWorkEvents.ContainsKey(handle))
			{
				throw new ArgumentException("Handle doesn't exist");
			}

			if (!IsAborted)
			{
				using (IServiceHelper<ILongRunningFacade> helper = RemoteServer.GetFacade<ILongRunningFacade>())
				{
					Log.Info("Reporting client job finished. Handle={0}. Result={1}", handle, result);
					helper.Service.ReportClientFinishedAsync(new WindowsClientApi.Common.ServerManagement.ServerIdDto((Guid)RemoteServer.ServerId), handle, result, CancellationToken.None).GetAwaiter().GetResult();
				}
			}
			else
			{
				Log.Info("Skipped reporting client job finished since job is aborted. Handle={0}, Result={1}.", handle, result);
			}
		}

		protected void ReportClientError(Guid handle)
		{
			if (!clientWorkEvents.ContainsKey(handle))
			{
				throw new ArgumentException("Handle doesn't exist");
			}

			if (!IsAborted)
			{
				using (IServiceHelper<ILongRunningFacade> helper = RemoteServer.GetFacade<ILongRunningFacade>())
				{
					Log.Info("Reporting client job error. Handle={0}.", handle);
					helper.Service.ReportClientErrorAsync(new WindowsClientApi.Common.ServerManagement.ServerIdDto((Guid)RemoteServer.ServerId), handle, CancellationToken.None).GetAwaiter().GetResult();
				}
			}
			else
			{
				Log.Info("Skipped reporting client job error since job is aborted. Handle={0}.", handle);
			}
		}

		/// <summary>
		/// A null result is reported as a client error, and any non-null result as finished.
		/// </summary>
		protected void ReportClientResult(Guid handle, ClientPlaceholderResultDto result)
		{
			if (result != null)
			{
				ReportClientFinished(handle, result);
			}
			else
			{
				ReportClientError(handle);
			}
		}

		protected override void OnTaskCompleted(AsyncTaskCompletedEventArgs e)
		{
			eventMessenger.Unsubscribe<JobProgressEventArgs>(LongRunningJobs_ProgressEvent);
			serverInformationService.ServerConnectionStateChanged -= SessionStateChanged;

			// Closing releases the wait handles. Clearing the map makes later calls with these
			// handles throw ArgumentException instead of touching closed events.
			foreach (AutoResetEvent clientWorkEvent in clientWorkEvents.Values)
			{
				clientWorkEvent.Close();
			}

			clientWorkEvents.Clear();

			base.OnTaskCompleted(e);
		}

		private void LongRunningJobs_ProgressEvent(JobProgressEventArgs e)
		{
			ServerJobDto serverJob = e.Job;

			if (clientWorkEvents.ContainsKey(serverJob.Id))
			{
				if (serverJob.Status == JobStatusDto.Started)
				{
					Log.Info("Start event received. Handle={0}, Argument={1}, PipeInput={2}.",
							 serverJob.Id, serverJob.Argument, serverJob.PipeInput);
					// InitializeClientWork runs before Set, so subclass state taken from the pipe
					// input is in place when WaitForStart returns.
					InitializeClientWork(serverJob.Id, serverJob.Argument, serverJob.PipeInput);
					clientWorkEvents[serverJob.Id].Set();
				}
			}

			// This is checked independently of the client-handle branch, so an event can both
			// start client work and abort the task.
			if (serverJob.Id == RootJobHandle)
			{
				switch (serverJob.Status)
				{
					case JobStatusDto.Cancelling:
					case JobStatusDto.Cancelled:
					case JobStatusDto.Faulted:
						Log.Info("{0} event received. RootJobHandle={1}. Aborting async client task.", serverJob.Status, RootJobHandle);
						IsAborted = true;
						SignalStartEvents();
						break;
				}
			}
		}

		private void SessionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
		{
			// IsBusy keeps a disconnect that happens after the task has finished from flagging it
			// as aborted.
			if ((IsBusy) && (e.ServerId == RemoteServer.ServerId) && (e.CurrentState != ServerConnectionState.Connected))
			{
				Log.Info("Server connection disconnected. Aborting async client task.");
				IsAborted = true;
				SignalStartEvents();
			}
		}

		/// <summary>
		/// Sets every event, so any WaitForStart returns. An event nobody is waiting on stays
		/// signalled until the next WaitOne on it.
		/// </summary>
		private void SignalStartEvents()
		{
			foreach (AutoResetEvent clientWorkEvent in clientWorkEvents.Values)
			{
				clientWorkEvent.Set();
			}
		}
	}
}
