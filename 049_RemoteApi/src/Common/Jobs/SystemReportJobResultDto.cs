namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The result of a system report job: where the report was saved.
    /// </summary>
    [DataContract]
    public class SystemReportJobResultDto : JobResultDto
    {
        [DataMember]
        public string ReportPath { get; set; }
    }
}
