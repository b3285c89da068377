/*
 * Carries only an auxiliary device's name, fixed at construction.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.IO;

[DataContract]
public class IOAuxDeviceInfoDto(string name)
{
    [DataMember] public string Name { get; private set; } = name;
}
