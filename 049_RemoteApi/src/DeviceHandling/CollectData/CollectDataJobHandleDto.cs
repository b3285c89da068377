/*
 * A job handle that adds a client job handle to the root handle, which goes to the base
 * constructor; both are fixed once the object is built.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common.LongRunning;

namespace WindowsClientApi.DeviceHandling.CollectData
{
    [DataContract]
    public class CollectDataJobHandleDto : JobHandleDto
    {
        public CollectDataJobHandleDto(Guid rootJobHandle, Guid clientJobHandle) : base(rootJobHandle)
        {
            ClientJobHandle = clientJobHandle;
        }

        [DataMember]
        public Guid ClientJobHandle { get; private set; }
    }
}
