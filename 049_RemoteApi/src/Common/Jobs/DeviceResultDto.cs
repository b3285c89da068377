namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;

    /// <summary>
    /// How a job went on one device.
    /// </summary>
    [DataContract]
    public class DeviceResultDto : Dto
    {
        [DataMember]
        public JobStatus Result { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string MacAddress { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
