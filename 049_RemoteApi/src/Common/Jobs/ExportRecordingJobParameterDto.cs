namespace WindowsClientApi.Common.Jobs
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Video.Recording;

    /// <summary>
    /// What an export job asks the client to export: the recordings and snapshots of one server.
    /// </summary>
    [DataContract]
    public class ExportRecordingJobParameterDto : JobParameterDto
    {
        [DataMember]
        public IList<ExportRequestDto> Requests { get; set; }
    }
}
