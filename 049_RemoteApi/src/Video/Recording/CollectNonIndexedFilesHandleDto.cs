/*
 * Job handle for collecting non-indexed files: the root job handle goes to the JobHandleDto base,
 * and a separate client job handle is kept alongside it.
 */
namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common.LongRunning;

    [DataContract]
    public class CollectNonIndexedFilesHandleDto : JobHandleDto
    {
        public CollectNonIndexedFilesHandleDto(Guid rootJobHandle, Guid clientJobHandle)
            : base(rootJobHandle)
        {
            this.ClientJobHandle = clientJobHandle;
        }

        [DataMember]
        public Guid ClientJobHandle { get; }
    }
}
