namespace WindowsClientApi.Common.Jobs
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// The result of an export job, with the requests it ran (to retry it).
    /// </summary>
    [DataContract]
    public class ExportJobResultDto : JobResultDto
    {
        [DataMember]
        public ExportResultDto Result { get; set; }

        [DataMember]
        public IList<ExportRequestDto> OriginalRequests { get; set; }
    }
}
