using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteAsync
{
    /// <summary>
    /// Describes a asynchronous task to the server.
    /// </summary>
    /// <typeparam name="TResult">The type of the result of the task on the server.</typeparam>
    [DataContract]
    public class TaskDto<TResult> : TaskDto
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="taskId">Task identifier provided by the server calling interface for this task.</param>
        public TaskDto(Guid taskId) : base(taskId)
        {
        }
    }
}
