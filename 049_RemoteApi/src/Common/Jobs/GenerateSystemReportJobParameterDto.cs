namespace WindowsClientApi.Common.Jobs
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The server's system report, ready for the client to download by its file handle.
    /// </summary>
    [DataContract]
    public class GenerateSystemReportJobParameterDto : JobParameterDto
    {
        [DataMember]
        public Guid SystemReportFileHandle { get; set; }
    }
}
