using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.RemoteAsync
{
    /// <summary>
    /// This is base class which describes a partial result which the client is to return to the server .
    /// </summary>
    /// <typeparam name="T">The type of the parameter 'partialResult' paramter to 'IPartialResultCallback&lt;T&gt;.DeliverPartialResult'.</typeparam>
    [DataContract]
    public class PartialResultDto<T>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="partialResultId">Identifier of the partial result.</param>
        public PartialResultDto(Guid partialResultId)
        {
            // Guid.Empty is rejected so every partial result has a usable id.
            if (partialResultId == Guid.Empty)
                throw new ArgumentException("Invalid id", "partialResultId");

            // Set only here; deserialization restores it without running this check.
            PartialResultId = partialResultId;
        }

        [DataMember]
        public Guid PartialResultId { get; private set; }
    }
}
