namespace WindowsClientApi.Common.Jobs
{
    using System.Runtime.Serialization;
    using WindowsClientApi.DeviceHandling.Acap;

    /// <summary>
    /// The uploaded application and licence files the server's install job installs on the devices.
    /// </summary>
    [DataContract]
    public class InstallAcapClientTaskResultDto : ClientTaskResultDto
    {
        [DataMember]
        public InstallJobDataDto InstallJob { get; set; }
    }
}
