/*
 * Wraps one server-side data collection job. The constructor gets a client job for the root handle
 * and registers the client sub-job handle. StartJobAsync starts the root job on the server, and
 * WaitForResultAsync waits for the client sub-job and takes its pipe input as the collected
 * results. One of the Try-report methods then sends the outcome. Two flags carry state between
 * these calls: serverJobStarted gates the wait and isServerJobSuccessful gates the finished
 * report; only a failed start is rethrown.
 */
namespace Client.Management.CollectData.Private
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ServiceModel;
	using System.Threading;
	using System.Threading.Tasks;
	using Application.Tasks;
	using Telvonex.ClientCommunication.Servers;
	using Telvonex.Core.Logging;
	using WindowsClientApi.Common.LongRunning;
	using WindowsClientApi.DeviceHandling.CollectData;

	internal class CollectDataJob : IDisposable
	{
		private readonly ILongRunningFacade longRunningFacade;
		private readonly IClientJob clientJob;
		private readonly Guid serverRootJoobHandle;
		private readonly Guid clientJobHandle;
		private readonly Guid serverId;

		/// <summary>
		/// Set only after StartRootJobAsync returns; while false, WaitForResultAsync returns an
		/// empty list instead of waiting for a job the server never ran.
		/// </summary>
		private bool serverJobStarted;
		/// <summary>
		/// Set only when the awaited pipe item carried input; TryReportClientFinishedAsync sends
		/// nothing while it is false.
		/// </summary>
		private bool isServerJobSuccessful;
		private readonly ILog log = Log.Create("CollectData");

		public CollectDataJob(
			ILongRunningFacade longRunningFacade,
			Func<ServerId, Guid, IClientJob> clientJobEventProvider,
			CollectDataJobHandleDto jobHandles)
		{
			this.longRunningFacade = longRunningFacade;
			this.serverRootJoobHandle = jobHandles.RootJobHandle;
			this.clientJobHandle = jobHandles.ClientJobHandle;
			this.serverId = jobHandles.ServerId;

			// The sub-job handle is registered here, before StartJobAsync can start the server
			// root job.
			this.clientJob = CreateClientJob(clientJobEventProvider, jobHandles);
		}

		public async Task StartJobAsync(CancellationToken ct)
		{
			try
			{
				await this.longRunningFacade.StartRootJobAsync(this.serverId, this.serverRootJoobHandle, ct).ConfigureAwait(false);
				this.serverJobStarted = true;
			}
			catch(CommunicationException ex)
			{
				this.log.Warn($"Failed to start a collect data job on server {this.serverId} : {ex.Message}.");
				// Rethrown so the caller sees the failed start; serverJobStarted stays false.
				throw;
			}
		}

		public async Task<IReadOnlyList<CollectDataResultDto>> WaitForResultAsync()
		{
			// Starts empty so the early return and both caught failures yield an empty list, never
			// null.
			IEnumerable<CollectDataResultDto> result = Enumerable.Empty<CollectDataResultDto>();

			// Race condition avoidance between server job starting and client job canceling
			if(this.clientJob.IsAborted || this.serverJobStarted == false)
			{
				this.log.Warn("Ignoring client work of an upgrade job which hasn't been started on server");
				return result.ToList();
			}

			try
			{
				var jobPipeItem = await this.clientJob.WaitForStartAsync(this.clientJobHandle).ConfigureAwait(false);
				if(jobPipeItem.PipeInput == null)
				{
					this.log.Warn("Job finished without result");
				}
				else
				{
					// An InvalidCastException from this cast is not caught here and reaches the
					// caller.
					result = (IEnumerable<CollectDataResultDto>)jobPipeItem.PipeInput;
					this.isServerJobSuccessful = true;
				}
			}
			catch(CommunicationException serverException)
			{
				this.log.Warn($"Data collection failed server {this.serverId}: {serverException}");
			}
			catch(OperationCanceledException clientException)
			{
				this.log.Debug($"Data collection was canceled on server {this.serverId}: {clientException}");
			}

			return result.ToList();
		}

		public async Task TryReportClientFinishedAsync()
		{
			if(this.isServerJobSuccessful == false)
			{
				this.log.Warn("Failed to report - server job not successful");
				return;
			}
			try
			{
				// Sends a fresh empty placeholder result, and CancellationToken.None means no
				// caller token can cancel the report.
				await this.clientJob.ReportClientFinishedAsync(this.clientJobHandle, new ClientPlaceholderResultDto(), CancellationToken.None).ConfigureAwait(false);
			}
			catch(CommunicationException ex)
			{
				this.log.Debug($"Failed to report finished to server {this.serverId}: {ex.Message}");
			}
			catch(OperationCanceledException ex)
			{
				this.log.Debug($"Failed to report finished to server {this.serverId}: {ex.Message}");
			}
		}

		public async Task TryReportClientErrorAsync()
		{
			try
			{
				// Unlike the finished report, this is sent whatever the success flag says.
				await this.clientJob.ReportClientErrorAsync(this.clientJobHandle, CancellationToken.None).ConfigureAwait(false);
			}
			catch(CommunicationException ex)
			{
				this.log.Debug($"Failed to report error on server {this.serverId}: {ex.Message}");
			}
			catch(OperationCanceledException ex)
			{
				this.log.Debug($"Failed to report error on server {this.serverId}: {ex.Message}");
			}
		}

		public void Dispose()
		{
			this.clientJob.Dispose();
		}

		private static IClientJob CreateClientJob(Func<ServerId, Guid, IClientJob> clientJobEventProvider, CollectDataJobHandleDto jobHandles)
		{
			var clientJob = clientJobEventProvider(jobHandles.ServerId, jobHandles.RootJobHandle);
			clientJob.Register(jobHandles.ClientJobHandle);

			return clientJob;
		}
	}
}
