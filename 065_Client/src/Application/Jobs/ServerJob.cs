/*
 * Represents one job running on a server, with fixed identity data set at construction and
 * observable progress, status, message and start time. The mutable properties go through the
 * Notifier's Get and Set, so changes reach bound views. Three Update overloads copy state from a
 * job snapshot, a progress event and an end event. Only the end event supplies the JobResult,
 * which the retry logic depends on. The job can also be forced into a failed state when it
 * finished while the client was disconnected.
 */
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;
using Client.Properties;
using WindowsClientApi.Common.Jobs;
using System;
using System.Collections.Generic;
using WindowsClientApi.Common.LongRunning;

namespace Client.Application.Jobs
{
    using JobProgressEventArgs = WindowsClientApi.Common.Jobs.JobProgressEventArgs;
    public class ServerJob : Notifier, IFilterable
    {
        public ServerJob(
            Guid jobId,
            string name,
            string toolTip,
            DateTime addedTime,
            JobOwnerDto ownerDto,
            IReadOnlyList<Guid> taskIds,
            string serverName,
            ServerId serverId)
        {
            JobId = jobId;
            Name = name;
            ToolTip = toolTip;
            AddedTime = addedTime;
            OwnerDto = ownerDto;
            TaskIds = taskIds;
            ServerName = serverName;
            ServerId = serverId;
        }

        public JobResultDto JobResult { get; private set; }
        public Guid JobId { get; }
        public string Name { get; }
        public DateTime AddedTime { get; }
        public DateTime? StartTime
        {
            get => Get<DateTime?>();
            set => Set(value);
        }
        public IReadOnlyList<Guid> TaskIds { get; }
        /// <summary>
        /// Derived from the owner record on every read, so it is never stored separately.
        /// </summary>
        public string Owner => OwnerDto.UserAndDomain;
        public JobOwnerDto OwnerDto { get; }

        public string Message
        {
            get => Get<string>();
            set => Set(value);
        }

        public string ToolTip { get; }

        public JobStatus Status
        {
            get => Get<JobStatus>();
            set => Set(value);
        }

        public bool FinishedDuringDisconnect
        {
            get => Get<bool>();
            // Only SetFinishedDuringDisconnect can set this flag.
            private set => Set(value);
        }

        public string ServerName { get; }
        public ServerId ServerId { get; }

        public double Progress
        {
            get => Get<double>();
            set => Set(value);
        }

        public void SetFinishedDuringDisconnect()
        {
            FinishedDuringDisconnect = true;
            // The job is reported as failed with progress at 1, meaning complete, and the message
            // is replaced with the disconnect text.
            Status = JobStatus.Failed;
            Progress = 1d;
            Message = Resources.ClientJobScheduler_FinishedDuringDisconnect;
        }

        public void Update(JobDto e)
        {
            Progress = e.Progress;
            Message = e.Message;
            Status = e.Status;
            StartTime = e.StartTime;
        }

        public void Update(JobProgressEventArgs e)
        {
            Progress = e.Progress;
            Message = e.Message;
            Status = e.Status;
            StartTime = e.StartTime;
        }

        public void Update(JobEndedEventArgs e)
        {
            Status = e.Status;
            Message = e.Message;
            Progress = e.Progress;
            // JobResult is assigned only here, so it stays null until the job's end event arrives.
            JobResult = e.JobResult;
        }

        public object[] GetFilterableObjects()
        {
            // Supplies the values that a text filter matches against. Times are converted to local
            // time, and the start time is null for a job that has not started.
            return new object[]
            {
                Name,
                Message,
                AddedTime.ToLocalTime(),
                StartTime?.ToLocalTime(),
                Owner,
                ToolTip
            };
        }
    }
}
