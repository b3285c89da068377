using System.Runtime.Serialization;
using RemoteApi.Common;

namespace RemoteApi.DeviceHandling.UpgradeFirmware;

/// <summary>
/// Result of importing a firmware file, returning a handle to it.
/// </summary>
[DataContract]
public class ImportFirmwareResultDto(string filePath, Guid fileHandle) : Dto
{
    [DataMember] public Guid FileHandle { get; private set; } = fileHandle;
    [DataMember] public string FilePath { get; private set; } = filePath;
}
