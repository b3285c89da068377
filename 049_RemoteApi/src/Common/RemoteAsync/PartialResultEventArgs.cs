using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteAsync
{
    /// <summary>
    /// Is a event returned from the client to the server which contains a partial result for an ongoing asynchronous task.
    /// </summary>
    [DataContract]
    public class PartialResultEventArgs : ResultEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="partialResultId">Identifier of the partial result.</param>
        /// <param name="partialResult">The partial result.</param>
        public PartialResultEventArgs(Guid partialResultId, object partialResult)
            : base(partialResult)
        {
            // Unlike PartialResultDto, this constructor accepts Guid.Empty.
            PartialResultId = partialResultId;
        }

        /// <summary>
        /// Ties this partial result to its PartialResultDto id.
        /// </summary>
        [DataMember]
        public Guid PartialResultId { get; set; }
    }
}
