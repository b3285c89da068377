/*
 * Handle for an export recordings job; the root handle is passed to the JobHandleDto base while
 * the client download handle is stored here and stays settable.
 */
namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common.LongRunning;

    [DataContract]
    public class ExportRecordingsJobHandleDto : JobHandleDto
    {
        public ExportRecordingsJobHandleDto(Guid rootJobHandle, Guid clientDownloadJobHandle)
            : base(rootJobHandle)
        {
            this.ClientDownloadJobHandle = clientDownloadJobHandle;
        }

        [DataMember]
        public Guid ClientDownloadJobHandle { get; set; }
    }
}
