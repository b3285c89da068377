using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteAsync
{
    /// <summary>
    /// Event containing information to the server about cancelling asynchronous tasks.
    /// </summary>
    [DataContract]
    public class TaskCancellationEventArgs : ClientEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="taskId">The identifier of the task which should be cancelled.</param>
        /// <param name="serverId">The identifier of the server calling this method.</param>
        public TaskCancellationEventArgs(Guid taskId, Guid serverId) : base(serverId)
        {
            // Any Guid is accepted here, including Guid.Empty.
            TaskIdToCancel = taskId;
        }

        /// <summary>
        /// The id of the task to stop, not the id of this request.
        /// </summary>
        [DataMember]
        public Guid TaskIdToCancel { get; set; }
    }
}
