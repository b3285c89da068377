namespace WindowsClientApi.Common.Jobs
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// The result of an ended job; the kind of job decides the derived type.
    /// </summary>
    [DataContract]
    [KnownType(typeof(DeviceJobResultDto))]
    [KnownType(typeof(SimpleJobResultDto))]
    [KnownType(typeof(ExportJobResultDto))]
    [KnownType(typeof(IncidentReportJobResultDto))]
    [KnownType(typeof(SystemReportJobResultDto))]
    [KnownType(typeof(ComponentJobResultDto))]
    public class JobResultDto : Dto
    {
        [DataMember]
        public Guid JobId { get; set; }
    }
}
