namespace WindowsClientApi.Common.Jobs
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// The result of an incident report job, with the requests, category and description it ran with (to retry it).
    /// </summary>
    [DataContract]
    public class IncidentReportJobResultDto : JobResultDto
    {
        [DataMember]
        public IList<ExportResultInformationDto> Results { get; set; }

        [DataMember]
        public IList<ExportRequestDto> OriginalRequests { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// The reference id the incident report was requested with.
        /// </summary>
        [DataMember]
        public string ReferenceId { get; set; }
    }
}
