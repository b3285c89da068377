namespace WindowsClientApi.Common.Jobs
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.DeviceHandling.CollectData;

    /// <summary>
    /// The data a collect-data job gathered from the devices of one server, one entry per device.
    /// </summary>
    [DataContract]
    public class CollectDeviceDataJobParameterDto : JobParameterDto
    {
        [DataMember]
        public IList<CollectDataResultDto> ResultData { get; set; }
    }
}
