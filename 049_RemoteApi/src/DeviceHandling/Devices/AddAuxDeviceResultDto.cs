/*
 * Result of adding an auxiliary device. It extends the add-device result with the auxiliary
 * device's entity and its name, and hands every other constructor argument to AddDeviceResultDto
 * unchanged.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.Devices;

[DataContract]
public class AddAuxDeviceResultDto(
    DeviceOperationResult result,
    EntityDto device,
    EntityDto auxDevice,
    ContactInfoDto contactInfoDto,
    string name,
    ApiModeDto apiMode,
    string macAddress,
    string model,
    string manufacturer,
    bool hasDefaultPassword)
    : AddDeviceResultDto(result, device, contactInfoDto, apiMode, macAddress, model, manufacturer, hasDefaultPassword)
{
    /// <summary>
    /// A private setter lets the DataContract serializer set the value on
    /// read.
    /// </summary>
    [DataMember]
    public EntityDto AuxDevice { get; private set; } = auxDevice;
    /// <summary>
    /// Holds the name argument as given; only the constructor or the serializer sets it.
    /// </summary>
    [DataMember]
    public string Name { get; private set; } = name;
}
