using System;
using System.Runtime.Serialization;

using WindowsClientApi.Common.LongRunning;

namespace WindowsClientApi.DeviceHandling.Acap
{
    /// <summary>
    /// Handle to follow the Acap install job.
    /// </summary>
    [DataContract]
    public class AcapInstallJobHandleDto : JobHandleDto
    {
        /// <summary>
        /// The root handle goes to the base job handle, and the second handle tracks the
        /// client-side upload step on its own.
        /// </summary>
        public AcapInstallJobHandleDto(Guid rootJobHandle, Guid clientUploadJobHandle)
            : base(rootJobHandle)
        {
            ClientUploadJobHandle = clientUploadJobHandle;
        }

        /// <summary>
        /// Job id for client side upload
        /// </summary>
        [DataMember]
        public Guid ClientUploadJobHandle { get; private set; }
    }
}
