using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.Jobs
{
    /// <summary>
    /// Client task data stored per server.
    /// </summary>
    public class ClientTaskData<TParameter>
    {
        /// <summary>
        /// Both callbacks are invoked with no null check, so a null callback throws
        /// NullReferenceException only when a report is made.
        /// </summary>
        private readonly Action<string> messageCallback;
        private readonly Action<double> progressCallback;

        /// <summary>
        /// Creates a new instance of a client task data.
        /// </summary>
        /// <param name="serverId">Server unique identifier</param>
        /// <param name="parameter">Task parameter</param>
        /// <param name="messageCallback">Message callback</param>
        /// <param name="progressCallback">Progress callback (0.0 - 1.0)</param>
        public ClientTaskData(ServerId serverId, TParameter parameter, Action<string> messageCallback, Action<double> progressCallback)
        {
            this.messageCallback = messageCallback;
            this.progressCallback = progressCallback;
            ServerId = serverId;
            Parameter = parameter;
        }

        /// <summary>
        /// The unique identifier of the server.
        /// </summary>
        public ServerId ServerId { get; }

        /// <summary>
        /// The task parameter.
        /// </summary>
        public TParameter Parameter { get; }

        /// <summary>
        /// Reports progress on the underlying Task.
        /// </summary>
        /// <param name="p">Progress in 0.0 - 1.0 range.</param>
        public void ReportProgress(double p)
        {
            // Passed through unchanged; nothing here clamps it to 0.0 - 1.0.
            progressCallback(p);
        }

        /// <summary>
        /// Reports progress on the underlying task.
        /// </summary>
        /// <param name="p">Progress in 0 - 100 range.</param>
        public void ReportProgress(int p)
        {
            // Example: 25 becomes 0.25. Dividing by 100d keeps the result fractional; 25 / 100
            // would give 0.
            progressCallback(p / 100d);
        }

        /// <summary>
        /// Reports the message on the underlying task.
        /// </summary>
        /// <param name="m">Message</param>
        public void ReportMessage(string m)
        {
            // Passed through unchanged, including null.
            messageCallback(m);
        }
    }

    /// <summary>
    /// Client task event arguments.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ClientTaskEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="serverId">Task server unique identifier.</param>
        /// <param name="data">Task event data.</param>
        public ClientTaskEventArgs(ServerId serverId, T data)
        {
            ServerId = serverId;
            Data = data;
        }

        /// <summary>
        /// The server for which the event info is provided.
        /// </summary>
        public ServerId ServerId { get; }

        /// <summary>
        /// The event data.
        /// </summary>
        public T Data { get; }
    }
}
