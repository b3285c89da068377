/*
 * Tracks the client-side jobs started under one root long-running job on one server, giving each
 * registered handle a TaskCompletionSource that callers await until the job starts. Register must
 * run first for a handle, because WaitForStartAsync and the Report methods all require the handle
 * to be present. Job progress events for this server complete a handle's task when that job
 * reports Running. A root job that is Completing, Failed or Blocked, or a lost connection, sets
 * IsAborted and cancels or faults every pending wait. The Report methods forward to the
 * long-running facade only while the job is not aborted, and Dispose detaches both event sources
 * and cancels what is still pending.
 */
namespace Client.Application.Tasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    using WindowsClientApi.Common;
    using WindowsClientApi.Common.LongRunning;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// <see cref="IClientJob" /> implementation.
    /// </summary>
    public class ClientJob : IClientJob
    {
        /// <summary>
        /// Guards clientWorkEvents, which is touched both by callers and by the event messenger and
        /// connection-state handlers.
        /// </summary>
        private readonly object clientWorkEventsLock = new object();
        private readonly IEventMessenger eventMessenger;
        private readonly ILongRunningFacade longRunningFacade;
        /// <summary>
        /// Maps each registered job handle to the source whose task WaitForStartAsync returns;
        /// entries are removed only by Dispose.
        /// </summary>
        private readonly Dictionary<Guid, TaskCompletionSource<InitializedClientJob>> clientWorkEvents;
        private readonly Guid rootJobHandle;
        private readonly IServerInformationService serverInformationService;
        private readonly ServerId serverId;
        private bool isDisposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientJob"/> class.
        /// </summary>
        /// <param name="eventMessenger">The event messenger to subscribe to progress events.</param>
        /// <param name="serverInformationService">The server information service instance.</param>
        /// <param name="longRunningFacade">The long running facade instance.</param>
        /// <param name="serverId">The server id.</param>
        /// <param name="rootJobHandle">The handle of root long running job.</param>
        public ClientJob(
            IEventMessenger eventMessenger,
            IServerInformationService serverInformationService,
            ILongRunningFacade longRunningFacade,
            ServerId serverId,
            Guid rootJobHandle)
        {
            this.eventMessenger = eventMessenger;
            this.serverInformationService = serverInformationService;
            this.longRunningFacade = longRunningFacade;
            this.serverId = serverId;
            this.rootJobHandle = rootJobHandle;
            this.clientWorkEvents = new Dictionary<Guid, TaskCompletionSource<InitializedClientJob>>();
            // The predicate passes on only the progress events whose server id equals this
            // instance's server, so jobs on other servers never complete these handles.
            this.eventMessenger.Subscribe<JobProgressEventArgs>(
                this.LongRunningJobs_ProgressEvent, e => (ServerId)e.ServerId == this.serverId);
            serverInformationService.ServerConnectionStateChanged += this.SessionStateChanged;
        }

        /// <inheritdoc />
        public bool IsAborted { get; private set; }

        /// <inheritdoc />
        public void Register(Guid handle)
        {
            lock (this.clientWorkEventsLock)
            {
                // A handle may be registered only once; a second Register with the same Guid fails
                // this requirement instead of replacing the pending source.
                Parameter.Requires(!this.clientWorkEvents.ContainsKey(handle));
                this.clientWorkEvents.Add(handle, new TaskCompletionSource<InitializedClientJob>());
            }
        }

        /// <inheritdoc />
        public Task<InitializedClientJob> WaitForStartAsync(Guid handle)
        {
            lock (this.clientWorkEventsLock)
            {
                Parameter.Requires(this.clientWorkEvents.ContainsKey(handle));

                Log.Info(
                    "Waiting for client job start signals. RootJobHandle={0}, ClientJobHandles={1}.",
                    this.rootJobHandle,
                    handle);
                // The same task is returned on every call for a handle, so several callers can
                // await one start signal.
                return this.clientWorkEvents[handle].Task;
            }
        }

        /// <inheritdoc />
        public async Task ReportClientProgressAsync(Guid handle, int percent, CancellationToken ct)
        {
            lock (this.clientWorkEventsLock)
            {
                Parameter.Requires(this.clientWorkEvents.ContainsKey(handle));
            }

            // Once an abort is seen, reports are only logged, so nothing is sent for a root job
            // that has already ended or a server that dropped.
            if (!this.IsAborted)
            {
                Log.Info("Reporting client job progress. Handle={0}, Progress={1}.", handle, percent);
                await this.longRunningFacade.ReportClientProgressAsync((ServerIdDto)this.serverId, handle, percent, ct);
            }
            else
            {
                Log.Info(
                    "Skipped reporting client progress since job is aborted. Handle={0}, Progress={1}.",
                    handle,
                    percent);
            }
        }

        /// <inheritdoc />
        public async Task ReportClientFinishedAsync(Guid handle, ClientPlaceholderResultDto result, CancellationToken ct)
        {
            lock (this.clientWorkEventsLock)
            {
                Parameter.Requires(this.clientWorkEvents.ContainsKey(handle));
            }

            if (!this.IsAborted)
            {
                Log.Info(
                    "Reporting client job finished. Handle={0}. Result={1}",
                    handle,
                    result);
                await this.longRunningFacade.ReportClientFinishedAsync((ServerIdDto)this.serverId, handle, result, ct);
            }
            else
            {
                Log.Info(
                    "Skipped reporting client job finished since job is aborted. Handle={0}, Result={1}.",
                    handle,
                    result);
            }
        }

        /// <inheritdoc />
        public async Task ReportClientErrorAsync(Guid handle, CancellationToken ct)
        {
            lock (this.clientWorkEventsLock)
            {
                Parameter.Requires(this.clientWorkEvents.ContainsKey(handle));
            }

            if (!this.IsAborted)
            {
                Log.Info("Reporting client job error. Handle={0}.", handle);
                await this.longRunningFacade.ReportClientErrorAsync((ServerIdDto)this.serverId, handle, ct);
            }
            else
            {
                Log.Info("Skipped reporting client job error since job is aborted. Handle={0}.", handle);
            }
        }

        /// <inheritdoc />
        public async Task ReportClientResultAsync(Guid handle, ClientPlaceholderResultDto result, CancellationToken ct)
        {
            // A null result is treated as a failure of the client job and is reported as an error
            // rather than as a finish.
            if (result != null)
            {
                await this.ReportClientFinishedAsync(handle, result, ct);
            }
            else
            {
                await this.ReportClientErrorAsync(handle, ct);
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(true);
            // Follows the standard dispose pattern and tells the runtime not to run a finalizer
            // for this instance.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">If true, actually dispose.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose does nothing, so handlers are not detached twice and sources are
            // not cancelled twice.
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.eventMessenger.Unsubscribe<JobProgressEventArgs>(this.LongRunningJobs_ProgressEvent);
                    this.serverInformationService.ServerConnectionStateChanged -= this.SessionStateChanged;

                    // The sources are copied and the map is cleared under the lock, so after
                    // disposal every Report call fails its handle requirement.
                    List<TaskCompletionSource<InitializedClientJob>> events;
                    lock (this.clientWorkEventsLock)
                    {
                        events = this.clientWorkEvents.Values.ToList();
                        this.clientWorkEvents.Clear();
                    }

                    foreach (TaskCompletionSource<InitializedClientJob> taskCompletionSource in events)
                    {
                        // Cancelling happens outside the lock, so awaiting code that may continue
                        // inline does not run while the lock is held; sources that already have a
                        // result are left as they are.
                        taskCompletionSource.TrySetCanceled();
                    }
                }

                this.isDisposed = true;
            }
        }

        private void LongRunningJobs_ProgressEvent(JobProgressEventArgs e)
        {
            List<TaskCompletionSource<InitializedClientJob>> taskEvents = null;
            lock (this.clientWorkEventsLock)
            {
                ServerJobDto job = e.Job;

                // A non-root job only matters when its handle is registered and its status is
                // Running; any other status leaves its pending task untouched.
                if (this.clientWorkEvents.ContainsKey(job.Id) && job.Status == JobStatusDto.Running)
                {
                    // if a job was started, signal it so ui can enable actions button enabled state
                    Log.Info(
                        "Start event received. Handle={0}, PipeInput={1}.",
                        job.Id,
                        job.PipeInput);
                    // TrySetResult ignores a second Running event for a handle that has already
                    // started.
                    this.clientWorkEvents[job.Id].TrySetResult(new InitializedClientJob(job.Id, job.PipeInput));
                }

                // if the root job ended by completing, failing or being blocked we'll then cancel all waiting jobs
                if (job.Id == this.rootJobHandle
                    && (job.Status == JobStatusDto.Completing
                        || job.Status == JobStatusDto.Failed
                        || job.Status == JobStatusDto.Blocked))
                {
                    Log.Info(
                        "{0} event received. RootJobHandle={1}. Aborting client job.", job.Status, this.rootJobHandle);

                    this.IsAborted = true;
                    taskEvents = this.clientWorkEvents.Values.ToList();
                }
            }

            if (taskEvents != null)
            {
                foreach (TaskCompletionSource<InitializedClientJob> taskCompletionSource in taskEvents)
                {
                    taskCompletionSource.TrySetCanceled();
                }
            }
        }

        /// <summary>
        /// Fires for connection changes of every server, so the id check limits the abort to this
        /// job's server.
        /// </summary>
        private void SessionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.ServerId == this.serverId && e.NewConnectionState != ServerConnectionState.Connected)
            {
                Log.Info("Server connection disconnected. Aborting client job.");

                this.IsAborted = true;
                List<TaskCompletionSource<InitializedClientJob>> events;
                lock (this.clientWorkEventsLock)
                {
                    events = this.clientWorkEvents.Values.ToList();
                }

                foreach (TaskCompletionSource<InitializedClientJob> taskCompletionSource in events)
                {
                    // Pending waits are faulted with a CommunicationException instead of being
                    // cancelled, so awaiters can tell a lost connection from a root job that
                    // ended. Entries stay in the map, so later Report calls still pass their
                    // checks and are skipped as aborted.
                    taskCompletionSource.TrySetException(new CommunicationException());
                }
            }
        }
    }
}
