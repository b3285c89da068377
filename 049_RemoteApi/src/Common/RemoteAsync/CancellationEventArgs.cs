using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteAsync
{
    /// <summary>
    /// Is the basis for all events which cancels asynchronous tasks.
    /// </summary>
    [DataContract]
    public class CancellationEventArgs : ClientEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cancelId">This is the identifier for the call of RemoteAsyncFacade cancel.</param>
        /// <param name="serverId">The id of the server calling this method.</param>
        public CancellationEventArgs(Guid cancelId, Guid serverId) : base(serverId)
        {
            // Identifies this cancel call and is separate from the id of the task being cancelled.
            Id = cancelId;
        }

        /// <summary>
        /// Has a public setter, so unlike TaskDto the id can change after construction.
        /// </summary>
        [DataMember]
        public Guid Id { get; set; }
    }
}
