/*
 * Fault detail that carries the job handle which caused the fault; only the constructor or the
 * serializer sets it.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LongRunning
{
    [DataContract]
    public class InvalidJobHandleFaultDto
    {
        public InvalidJobHandleFaultDto(Guid jobHandle)
        {
            JobHandle = jobHandle;
        }

        [DataMember]
        public Guid JobHandle { get; private set; }
    }
}
