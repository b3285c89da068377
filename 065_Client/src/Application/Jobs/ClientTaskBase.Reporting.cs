using System;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.Jobs;

namespace Client.Application.Jobs
{
    /// <summary>
    /// The parameters each server hands in, and what the task reports back per server: progress, messages, the
    /// result or the failure. With no filter a report goes to every server of the task.
    /// </summary>
    public abstract partial class ClientTaskBase<TParameter, TReturn>
    {
        /// <inheritdoc />
        public void AddParameter(ServerId serverId, JobParameterDto parameter)
        {
            lock (syncLock)
            {
                // A server already removed from the task keeps no parameter.
                if (serverIds.Contains(serverId))
                {
                    infos.TryAdd(serverId, new ServerClientTaskInfo((TParameter)parameter));
                }
            }
        }

        /// <summary>
        /// Reports progress from 0 to 1; a server hears of it only once it moved by MinimumProgressChange since the
        /// last report, or reached the end.
        /// </summary>
        protected void ReportProgress(double progress, params ServerId[] filter)
        {
            foreach (var serverId in Targets(filter))
            {
                if (!infos.TryGetValue(serverId, out var info)
                    || (Math.Abs(progress - info.LastSentProgress) < MinimumProgressChange && progress < 1d))
                {
                    continue;
                }

                info.LastSentProgress = progress;
                ProgressChanged?.Invoke(this, new ClientTaskEventArgs<double>(serverId, progress));
            }
        }

        protected void ReportMessage(string message, params ServerId[] filter)
        {
            foreach (var serverId in Targets(filter))
            {
                MessageChanged?.Invoke(this, new ClientTaskEventArgs<string>(serverId, message));
            }
        }

        protected void ReportResult(TReturn result, params ServerId[] filter)
        {
            foreach (var serverId in Targets(filter))
            {
                ResultChanged?.Invoke(this, new ClientTaskEventArgs<ClientTaskResultDto>(serverId, result));
            }
        }

        protected void ReportException(Exception exception, params ServerId[] filter)
        {
            foreach (var serverId in Targets(filter))
            {
                ExceptionChanged?.Invoke(this, new ClientTaskEventArgs<Exception>(serverId, exception));
            }
        }

        private ServerId[] Targets(ServerId[] filter)
        {
            return filter != null && filter.Length > 0 ? filter : ServerIds.ToArray();
        }
    }
}
