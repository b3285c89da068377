namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Where the client saved the system report.
    /// </summary>
    [DataContract]
    public class SystemReportClientTaskResultDto : ClientTaskResultDto
    {
        [DataMember]
        public string Path { get; set; }
    }
}
