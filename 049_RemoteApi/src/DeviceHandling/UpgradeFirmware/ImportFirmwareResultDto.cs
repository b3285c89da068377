using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.UpgradeFirmware;

/// <summary>
/// Result of importing a firmware file, returning a handle to it.
/// </summary>
[DataContract]
public class ImportFirmwareResultDto(string filePath, Guid fileHandle) : Dto
{
    [DataMember] public Guid FileHandle { get; private set; } = fileHandle;
    [DataMember] public string FilePath { get; private set; } = filePath;

    /// <summary>
    /// The result of a file imported to the given server.
    /// </summary>
    public ImportFirmwareResultDto(Guid serverId, string filePath, Guid fileHandle) : this(filePath, fileHandle)
    {
        ChangeServerId(serverId);
    }
}
