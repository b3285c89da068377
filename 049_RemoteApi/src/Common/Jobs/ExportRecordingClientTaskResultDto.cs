namespace WindowsClientApi.Common.Jobs
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// What the client's export task gives back: the export outcomes, one entry per server.
    /// </summary>
    [DataContract]
    public class ExportRecordingClientTaskResultDto : ClientTaskResultDto
    {
        [DataMember]
        public IList<ExportResultDto> ExportResults { get; set; }
    }
}
