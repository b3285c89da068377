/*
 * Request to download firmware, giving its version and source Uri. Both are fixed at construction,
 * and the server id is left to Dto's parameterless constructor.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.UpgradeFirmware;

[DataContract]
public class DownloadFirmwareRequestDto : Dto
{
    public DownloadFirmwareRequestDto(string firmwareVersion, Uri url)
    {
        Url = url;
        FirmwareVersion = firmwareVersion;
    }

    [DataMember] public Uri Url { get; private set; }
    [DataMember] public string FirmwareVersion { get; private set; }
}
