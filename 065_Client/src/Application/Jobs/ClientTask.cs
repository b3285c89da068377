using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common.Jobs;

namespace Client.Application.Jobs
{
    /// <summary>
    /// Client task class used to perform a client task with a single server.
    /// NOTE: Action are still performed in sequentially on the background - The task is merely a container and its purpose is mainly to update the UI.
    /// </summary>
    /// <typeparam name="TParameter">The task input parameters</typeparam>
    public class ClientTask<TParameter, TReturn> : ClientTaskBase<TParameter, TReturn>
                                                   where TParameter : JobParameterDto
                                                   where TReturn : ClientTaskResultDto
    {
        /// <summary>
        /// Supplied by the caller; it gets one server's data and token, and its returned task
        /// becomes this task's result.
        /// </summary>
        private readonly Func<ClientTaskData<TParameter>, CancellationToken, Task<TReturn>> taskProvider;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="serverId">The unique identifier of the server in the federated architecture</param>
        /// <param name="taskProvider">Task provider.</param>
        public ClientTask(ServerId serverId, Func<ClientTaskData<TParameter>, CancellationToken, Task<TReturn>> taskProvider) : base(Guid.NewGuid(), serverId)
        {
            this.taskProvider = taskProvider;
        }

        /// <inheritdoc />
        protected override Task<TReturn> PerformTaskAsync(IDictionary<ServerId, TParameter> results, IDictionary<ServerId, CancellationToken> tokens)
        {
            // Single-server form: takes the first server and the first parameter entry, so if
            // infos is empty, First throws InvalidOperationException. Messages and progress from
            // the provider go back through this task's own reporting methods.
            var data = new ClientTaskData<TParameter>(ServerIds.First(), results.Values.First(), (m) => ReportMessage(m), (p) => ReportProgress(p));
            // Only the first token is passed, so the provider can only honour that one server's
            // cancellation.
            return taskProvider(data, tokens.Values.First());
        }
    }
}
