namespace WindowsClientApi.Common.Jobs
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The result of a job over devices: one entry per device.
    /// </summary>
    [DataContract]
    public class DeviceJobResultDto : JobResultDto
    {
        [DataMember]
        public IList<DeviceResultDto> Results { get; set; }
    }
}
