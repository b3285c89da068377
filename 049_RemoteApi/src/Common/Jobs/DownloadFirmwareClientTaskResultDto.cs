namespace WindowsClientApi.Common.Jobs
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.DeviceHandling.UpgradeFirmware;

    /// <summary>
    /// The firmware files downloaded by the client and imported on the servers.
    /// </summary>
    [DataContract]
    public class DownloadFirmwareClientTaskResultDto : ClientTaskResultDto
    {
        [DataMember]
        public IReadOnlyList<ImportFirmwareResultDto> FirmwareResults { get; set; }
    }
}
