namespace Client.Application.Tasks.Private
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
    using Telvonex.Core.Threading;
    using CA.Core.Collections;
    using CA.Core.Text;
    using Client.Management.Common.AggregatedCache;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.LongRunning;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

    /// <summary>
    /// A client cache of all server jobs (ClientWrapper.ServerJobs) 
    /// </summary>
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class ServerJobCache : IServerJobCache, IAggregatedCache
    {
        private readonly IEventMessenger eventMessenger;
        private readonly IServerInformationService serverInformationService;
        private readonly ILongRunningFacade longRunningFacade;
        private readonly IDictionary<Guid, ServerJobDto> jobs = new Dictionary<Guid, ServerJobDto>();
        private readonly ConcurrentSet<ServerId> connectedServers = new ConcurrentSet<ServerId>();

        /// <summary>
        /// Initializes a new instance of the ServerJobCache class.
        /// </summary>
        /// <param name="eventMessenger">Required to track job events.</param>
        /// <param name="serverInformationService">Required to find Sid.</param>
        /// <param name="longRunningFacade">Used to list and cancel jobs on the servers.</param>
        public ServerJobCache(IEventMessenger eventMessenger, IServerInformationService serverInformationService, ILongRunningFacade longRunningFacade)
        {
            this.eventMessenger = eventMessenger;
            this.serverInformationService = serverInformationService;
            this.longRunningFacade = longRunningFacade;
        }

        /// <summary>
        /// Raised when something happens in the job cache.
        /// </summary>
        public event EventHandler<JobsChangedEventArgs> JobsChanged;

        /// <summary>
        /// Initialize the job cache.
        /// </summary>
        public void Initialize()
        {
            this.eventMessenger.Subscribe<JobProgressEventArgs>(this.HandleJobProgress);
        }

        /// <summary>
        /// Notify the cache that a new manager has been added.
        /// Used to update the cache and start listening to updates infomration.
        /// </summary>
        /// <param name="serverId">The manager that has been added to this client.</param>
        public async Task AddServerAsync(ServerId serverId)
        {
            Log.Info("Added {0}", serverId);

            // Marked connected before listing so progress events arriving during the await are not
            // dropped by CreateOrUpdateJob.
            this.connectedServers.TryAdd(serverId);

            IList<ServerJobDto> serverJobs;
            try
            {
                serverJobs = await this.longRunningFacade.ListRootJobsAsync((ServerIdDto)serverId, KnownJobType.None, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                Log.Warn(e);
                return;
            }

            // The server may have been removed or marked reconnecting while the list call was in
            // flight; without this check its stale jobs would be re-added after removal.
            if (!this.connectedServers.Contains(serverId))
            {
                // server is disconnected
                return;
            }

            List<ServerJobDto> connectionAbortedJobs;
            lock (this.jobs)
            {
                // A job still pending locally but absent from the server's fresh list was lost
                // during the outage; it is selected here so it can be closed out.
                connectionAbortedJobs = this.jobs.Values
                    .Where(job => job.ServerId == (Guid)serverId && !IsEndStatus(job.Status))
                    .Where(job => !serverJobs.Contains(newJob => newJob.Id == job.Id))
                    .ToList();

                // Make sure they are clearly aborted, otherwise they will always be pending
                UpdateStatus(connectionAbortedJobs, JobStatusDto.FinishedWithError);
            }

            // Raised outside the lock so handlers cannot deadlock against the cache; an empty list
            // still raises the event.
            this.OnJobChanged(new JobsChangedEventArgs(connectionAbortedJobs, DatabaseModification.Update));

            // Each job goes through the same root-node and connected-server filter as live
            // progress events, so non-root jobs in the list are ignored.
            foreach (var job in serverJobs)
            {
                this.CreateOrUpdateJob(job);
            }
        }

        /// <summary>
        /// Notify the cache that a manager has been removed.
        /// Used to update the cache and stop listening to updates information.
        /// </summary>
        /// <param name="serverId">The manager that has been removed from this client.</param>
        public Task RemoveServerAsync(ServerId serverId)
        {
            Log.Info("Removed {0}", serverId);

            // Removed first so progress events racing with this call are rejected instead of
            // re-creating jobs that are about to be cleared.
            this.connectedServers.TryRemove(serverId);

            // On disconnect of a server, remove all jobs from the cache. 
            lock (this.jobs)
            {
                var serverJobs = this.jobs.Values
                    .Where(job => job.ServerId == (Guid)serverId)
                    .Select(job => job.Id)
                    .ToList();

                // ClearJobs takes the same lock again; this works because Monitor locks are
                // re-entrant on the same thread, and it raises its Delete event while the lock is
                // still held here.
                this.ClearJobs(serverJobs);
            }

            return TaskBuilder.FromIsCompleted();
        }

        /// <summary>
        /// Notify the cache that the server is reconnecting.
        /// </summary>
        /// <param name="serverId">The manager that is reconnecting.</param>
        public Task NotifyServerReconnectingAsync(ServerId serverId)
        {
            Log.Info("Reconnecting to {0}", serverId);

            // Progress for this server is ignored until AddServerAsync runs again and
            // re-synchronises the job list.
            this.connectedServers.TryRemove(serverId);

            // Move jobs to status reconnecting to avoid cancel
            IEnumerable<ServerJobDto> changedJobs;
            lock (this.jobs)
            {
                // A job with no stopped time is treated as still running; jobs already in an end
                // status are left untouched by UpdateStatus anyway.
                changedJobs = this.jobs.Values
                    .Where(job => job.ServerId == (Guid)serverId && job.StoppedTime == DateTime.MinValue)
                    .ToList();
                UpdateStatus(changedJobs, JobStatusDto.Reconnecting);
            }

            // The event lists every selected job even if UpdateStatus skipped some because they
            // were already finished.
            this.OnJobChanged(new JobsChangedEventArgs(changedJobs, DatabaseModification.Update)); 

            return TaskBuilder.FromIsCompleted();
        }

        /// <summary>
        /// Checks whether the user has any permissions.
        /// </summary>
        /// <param name="totalPermissions">The total permissions the user has.</param>
        /// <returns>True if the client user has any permissions.</returns>
        public bool HasPermission(TotalUserPermissionsDto totalPermissions)
        {
            return true;
        }

        /// <summary>
        /// Tries to get a job from the cache.
        /// </summary>
        /// <param name="jobId">The ID of the job to get.</param>
        /// <returns>The job or null.</returns>
        public ServerJobDto TryGetJob(Guid jobId)
        {
            Parameter.Requires(jobId != Guid.Empty);

            lock (this.jobs)
            {
                ServerJobDto job;
                if (!this.jobs.TryGetValue(jobId, out job))
                {
                    Log.Debug("Job not found: {0}", jobId);
                    return null;
                }

                return job;
            }
        }

        /// <summary>
        /// Checks if the job with given ID is owned by clients current user.
        /// </summary>
        /// <param name="jobId">Id of job to check.</param>
        /// <returns>True if the job is owned by the clients current user.</returns>
        public bool IsOwnedByCurrentClient(Guid jobId)
        {
            lock (this.jobs)
            {
                // TryGetJob locks the same object again, which is allowed because the lock is
                // re-entrant; it throws for an empty ID.
                ServerJobDto job = this.TryGetJob(jobId);
                if (job == null)
                {
                    // The job is not in cache so it does not belong to current user.
                    return false;
                }

                return this.IsOwnedByCurrentClient(job);
            }
        }

        /// <summary>
        /// Gets all jobs from the job cache.
        /// </summary>
        /// <returns>A collection of all jobs.</returns>
        public IEnumerable<ServerJobDto> GetAllJobs()
        {
            lock (this.jobs)
            {
                return this.jobs.Values.ToList();
            }
        }

        /// <summary>
        /// Gets job IDs of jobs that are owned by current user and pending.
        /// </summary>
        /// <param name="serverIds">The server IDs to filter for.</param>
        /// <returns>A collection of job IDs owned by current user.</returns>
        public IEnumerable<Guid> GetAllPendingClientJobs(IList<ServerId> serverIds)
        {
            lock (this.jobs)
            {
                // Aborting jobs and jobs whose client part is finished (including reconnecting
                // ones) are excluded, so only jobs the client still waits on are returned.
                return this.jobs.Values
                    .Where(job => !job.IsClientJobsFinished &&
                                  job.Status != JobStatusDto.Aborting &&
                                  serverIds.Contains((ServerId)job.ServerId) &&
                                  this.IsOwnedByCurrentClient(job))
                    .Select(job => job.Id)
                    .ToList();
            }
        }

        /// <summary>
        /// Clears jobs from the cache.
        /// </summary>
        /// <param name="jobIds">The IDs of the jobs to clear.</param>
        public void ClearJobs(IEnumerable<Guid> jobIds)
        {
            Parameter.RequiresNotNull(jobIds);

            IEnumerable<ServerJobDto> removedJobs;
            lock (this.jobs)
            {
                // Unknown IDs are skipped; the list is materialised before removal so the
                // dictionary is not modified while being enumerated.
                removedJobs = jobIds.Select(jobId => this.TryGetJob(jobId))
                                    .Where(job => job != null)
                                    .ToList();
                foreach (var job in removedJobs)
                {
                    Log.Debug(JobToString(job));
                    this.jobs.Remove(job.Id);
                }
            }

            this.OnJobChanged(new JobsChangedEventArgs(removedJobs, DatabaseModification.Delete));
        }

        /// <summary>
        /// Cancel jobs in the job cache.
        /// </summary>
        /// <param name="jobIds">The IDs of the jobs to cancel.</param>
        public async Task CancelJobsAsync(IEnumerable<Guid> jobIds)
        {
            // Jobs not in the cache are dropped, and each remaining one is addressed by its server
            // ID and job ID.
            var jobs = jobIds.Select(jobId => this.TryGetJob(jobId))
                .Where(job => job != null)
                .Select(job => new GuidDto(job.ServerId, job.Id))
                .ToList();

            // Don't call server if there are no jobs.
            if (!jobs.Any())
            {
                return;
            }

            try
            {
                await this.longRunningFacade.CancelJobsAsync(jobs, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                // As we don't know what to do with the failed jobs, just print a warning.
                Log.Warn(e);
            }
        }

        /// <summary>
        /// Raises the JobsChanged event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnJobChanged(JobsChangedEventArgs e)
        {
            this.RaiseEvent(this.JobsChanged, e);
        }

        private void HandleJobProgress(JobProgressEventArgs e)
        {
            this.CreateOrUpdateJob(e.Job);
        }

        private void CreateOrUpdateJob(ServerJobDto job)
        {
            JobsChangedEventArgs args;
            lock (this.jobs)
            {
                // Only listen to root jobs
                if (!job.IsRootNode || !this.connectedServers.Contains((ServerId)job.ServerId))
                {
                    return;
                }

                if (this.jobs.ContainsKey(job.Id))
                {
                    Log.Debug("Update: {0}", JobToString(job));
                    // The stored object is replaced, not merged, so the incoming job carries the
                    // whole state.
                    this.jobs[job.Id] = job;
                    args = new JobsChangedEventArgs(new[] { job }, DatabaseModification.Update);
                }
                else
                {
                    Log.Debug("Create: {0}", JobToString(job));
                    this.jobs.Add(job.Id, job);
                    args = new JobsChangedEventArgs(new[] { job }, DatabaseModification.Create);
                }
            }

            this.OnJobChanged(args);
        }

        private bool IsOwnedByCurrentClient(ServerJobDto job)
        {
            ServerInformation serverInfo = this.serverInformationService.TryGetServerInformation((ServerId)job.ServerId);
            string currentMachineName = Environment.MachineName;
            // Ownership needs the same user SID on that server and an exact, case-sensitive match
            // of the machine name; an unknown server means not owned.
            return serverInfo != null &&
                serverInfo.UserSid == job.JobOwner.Sid &&
                job.JobOwner.MachineName.Equals(currentMachineName, StringComparison.Ordinal);
        }

        private static void UpdateStatus(
            IEnumerable<ServerJobDto> jobsToUpdate,
            JobStatusDto status)
        {
            foreach (var job in jobsToUpdate)
            {
                Log.Debug("Id={0}, OldStatus={1}, NewStatus={2}.", job.Id, job.Status, status);

                // This is protection to make sure server status won't be overwritten with client
                // specific status otherwise the server might get stuck or send wrong status to SC.
                if (!IsEndStatus(job.Status))
                {
                    job.Status = status;

                    if (status == JobStatusDto.Reconnecting)
                    {
                        // Marking the client part finished keeps reconnecting jobs out of
                        // GetAllPendingClientJobs.
                        job.IsClientJobsFinished = true;
                    }
                }
            }
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs)
            where T : EventArgs
        {
            // The handler is captured as a parameter, so an unsubscribe between check and call
            // cannot cause a null call.
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
        }

        private static string JobToString(ServerJobDto job)
        {
            return Format.Text(
                "Id={0}, Type={1}, Status={2}, Progress={3}, IsRoot={4}, ClientFinished={5}, ServerId={6}",
                job.Id,
                job.JobType,
                job.Status,
                job.Progress,
                job.IsRootNode,
                job.IsClientJobsFinished,
                job.ServerId);
        }

        private static bool IsEndStatus(JobStatusDto jobStatusDto)
        {
            // These four statuses are final; Aborting and Reconnecting are not, so they can still
            // be overwritten.
            return jobStatusDto == JobStatusDto.Successful ||
                   jobStatusDto == JobStatusDto.FinishedWithWarning ||
                   jobStatusDto == JobStatusDto.FinishedWithError ||
                   jobStatusDto == JobStatusDto.Aborted;
        }
    }
}
