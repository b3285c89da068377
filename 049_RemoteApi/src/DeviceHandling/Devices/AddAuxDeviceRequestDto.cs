using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Devices;

/// <summary>
/// Contains info about device being added.
/// </summary>
[DataContract]
public class AddAuxDeviceRequestDto(
    Guid serverId,
    ContactInfoDto contactInfoDto,
    string name,
    ApiModeDto apiMode,
    string macAddress,
    RequiredSecurityMode requiredSecurityMode) : AddDeviceRequestDto(serverId, contactInfoDto, apiMode, macAddress, requiredSecurityMode)
{
    /// <summary>
    /// Name of the device being added.
    /// </summary>
    [DataMember]
    public string Name { get; private set; } = name;
}
