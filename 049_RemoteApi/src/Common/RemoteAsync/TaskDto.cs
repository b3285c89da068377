using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteAsync
{
    /// <summary>
    /// Common base class for all asynchronous tasks.
    /// </summary>
    [DataContract]
    public class TaskDto
    {
        /// <summary>
        /// Never Guid.Empty when created through the constructor; deserialization does not run that
        /// check.
        /// </summary>
        [DataMember]
        public Guid TaskId { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="taskId">Task identifier provided by the server calling interface for this task.</param>
        public TaskDto(Guid taskId)
        {
            // Guid.Empty is rejected because it cannot identify a task.
            if (taskId == Guid.Empty)
                throw new ArgumentException("Invalid id", "taskId");

            TaskId = taskId;
        }
    }
}
