using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteAsync
{
    /// <summary>
    /// <para>
    /// Describes a asynchronous task to the server where the execution of the task can be cancelled at the request
    /// of the client.
    /// </para>
    /// </summary>
    /// <typeparam name="T">The type of the result of the task on the server.</typeparam>
    [DataContract]
    public class CancellableTaskDto<T> : TaskDto<T>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="taskId">Task identifier provided by the server calling interface for this task.</param>
        public CancellableTaskDto(Guid taskId) : base(taskId)
        {
        }
    }
}
