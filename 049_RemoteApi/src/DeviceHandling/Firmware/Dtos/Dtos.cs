/*
 * Serializable data for firmware handling: downloadable files, export requests and results,
 * per-run flags, stored firmware records, settings and the latest-firmware list. Values are set
 * through constructors and exposed through private setters, except where a public setter is shown.
 * FirmwareDto and LatestFirmwaresDto each have one constructor that takes a server id and a
 * shorter overload that passes ServerGuid in its place. They also have a private parameterless
 * constructor, so outside code can only use the public ones.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Common.MyTelvonex.Dtos;

namespace WindowsClientApi.DeviceHandling.Firmware.Dtos;

/// <summary>
/// Names a fetchable firmware by compatible model, version and path. All three are fixed at
/// construction.
/// </summary>
[DataContract]
public class DownloadableFirmwareDto(string compatibleModel, string version, string path) : Dto
{
    [DataMember] public string CompatibleModel { get; private set; } = compatibleModel;
    [DataMember] public string Version { get; private set; }  = version;
    [DataMember] public string Path { get; private set; }  = path;
}

/// <summary>
/// Unlike the other types here, this one has no Dto base. HardwareIds has a public setter and no
/// constructor argument, so it stays null unless a caller assigns it after construction.
/// </summary>
[DataContract]
public class ExportFirmwareDto(string compatibleModel, string firmwareVersion, Guid fileHandle)
{
    [DataMember] public string CompatibleModel { get; private set; } = compatibleModel;
    [DataMember] public string FirmwareVersion { get; private set; } = firmwareVersion;
    [DataMember] public Guid FileHandle { get; private set; } = fileHandle;
    /// <summary>The hardware ids of the devices the firmware is for.</summary>
    [DataMember] public System.Collections.Generic.IList<string> HardwareIds { get; set; }
}

/// <summary>
/// A firmware export result can be identified in two ways: by compatible model through the primary
/// constructor, or by hardware ids through the secondary constructor.
/// </summary>
[DataContract]
public class ExportFirmwareResultDto(string compatibleModel, string firmwareVersion, bool success) : Dto
{
    /// <summary>The result of a firmware named by the hardware ids it is for.</summary>
    public ExportFirmwareResultDto(System.Collections.Generic.IList<string> hardwareIds, string firmwareVersion, bool success)
        : this((string)null, firmwareVersion, success)
    {
        // HardwareIds is assigned after the primary constructor has run. A result built from the
        // primary constructor keeps HardwareIds null.
        HardwareIds = hardwareIds;
    }

    [DataMember] public System.Collections.Generic.IList<string> HardwareIds { get; private set; }
    [DataMember] public bool Success { get; private set; } = success;
    [DataMember] public string CompatibleModel { get; private set; } = compatibleModel;
    [DataMember] public string FirmwareVersion { get; private set; } = firmwareVersion;
}

/// <summary>
/// Two flags for a firmware run, ExecuteInParallel and CancelOnError, both fixed at construction.
/// </summary>
[DataContract]
public class DeviceFirmwareSettingsDto(bool executeInParallel, bool cancelOnError) : Dto
{
    [DataMember] public bool ExecuteInParallel { get; private set;} = executeInParallel;
    [DataMember] public bool CancelOnError { get; private set; } = cancelOnError;
}

[DataContract]
public class FirmwareDto: DBDto
{
    /// <summary>
    /// Passes the server id, id and version to DBDto, then stores the firmware fields. The id,
    /// version and size may each be null.
    /// </summary>
    public FirmwareDto(Guid serverId, int? id, int? version, string compatibleModel, string firmwareVersion, int? size, Uri url, FirmwareStatusDto statusDto) :
        base(serverId, id, version)
    {
        CompatibleModel = compatibleModel;
        FirmwareVersion = firmwareVersion;
        Size = size;
        Url = url;
        StatusDto = statusDto;
    }

    /// <summary>
    /// The same as the full constructor, but uses ServerGuid as the server id.
    /// </summary>
    public FirmwareDto(
        int? id,
        int? version,
        string compatibleModel,
        string firmwareVersion,
        int? size,
        Uri url,
        FirmwareStatusDto statusDto) : this(ServerGuid, id, version, compatibleModel, firmwareVersion, size, url, statusDto)
    {
    }

    /// <summary>
    /// Leaves every property at its initializer value: null for the reference types and the enum's
    /// default for StatusDto.
    /// </summary>
    private FirmwareDto()
    {
    }

    /// <summary>
    /// The null! initializer only silences nullable warnings. The value stays null until a
    /// constructor or the serializer sets it.
    /// </summary>
    [DataMember] public string FirmwareVersion { get; private set; } = null!;
    [DataMember] public string CompatibleModel { get; private set; } = null!;
    [DataMember] public int? Size { get; private set; }
    [DataMember] public Uri Url { get; private set; } = null!;
    [DataMember] public FirmwareStatusDto StatusDto { get; private set; }
}

[DataContract]
public class FirmwareSettingsDto : Dto
{
    /// <summary>
    /// In this constructor the account is the second argument, whereas in the four-argument
    /// overload it is last. The bool arguments map in order to ExecuteInParallel, CancelOnError and
    /// IsOnlineMode.
    /// </summary>
    public FirmwareSettingsDto(CheckForUpdatesIntervalDto checkForUpdatesInterval, MyTelvonexAccountDto account,
        bool executeInParallel, bool cancelOnError, bool isOnline)
    {
        CheckForUpdatesInterval = checkForUpdatesInterval;
        Account = account;
        ExecuteInParallel = executeInParallel;
        CancelOnError = cancelOnError;
        IsOnlineMode = isOnline;
    }

    /// <summary>
    /// The newer firmware settings page's form (no online mode: IsOnlineMode stays false).
    /// </summary>
    public FirmwareSettingsDto(CheckForUpdatesIntervalDto checkForUpdatesInterval, bool executeInParallel, bool cancelOnError, MyTelvonexAccountDto account)
        : this(checkForUpdatesInterval, account, executeInParallel, cancelOnError, false)
    {
    }

    /// <summary>
    /// Account and CheckForUpdatesInterval have public setters and can be changed after
    /// construction. The three flags can only be set by the constructor or the serializer.
    /// </summary>
    [DataMember] public MyTelvonexAccountDto Account { get; set; } = null!;
    [DataMember] public CheckForUpdatesIntervalDto CheckForUpdatesInterval { get; set; }
    [DataMember] public bool ExecuteInParallel { get; private set; }
    [DataMember] public bool IsOnlineMode { get; private set; }
    [DataMember] public bool CancelOnError { get; private set; }

    /// <summary>
    /// The newest firmware version the server supports; null when it names none.
    /// </summary>
    [DataMember] public Version SupportedFirmwareVersionUpperBound { get; set; }
}

[DataContract]
public class LatestFirmwaresDto : Dto
{
    /// <summary>
    /// Passes the server id to Dto and stores the list, the optional timestamp and a dictionary
    /// that maps each string key to a list of strings.
    /// </summary>
    public LatestFirmwaresDto(Guid serverId, IList<FirmwareDto> firmwares, DateTime? latestUpdate, IDictionary<string, IList<string>> hardwareIdToModelDictionary) : base(serverId)
    {
        Firmwares = firmwares;
        LatestUpdate = latestUpdate;
        HardwareIdToModelDictionary = hardwareIdToModelDictionary;
    }

    /// <summary>
    /// Forwards to the full constructor with ServerGuid as the server id.
    /// </summary>
    public LatestFirmwaresDto(
        IList<FirmwareDto> firmwares,
        DateTime? latestUpdate,
        IDictionary<string, IList<string>> hardwareIdToModelDictionary) : this(ServerGuid, firmwares, latestUpdate, hardwareIdToModelDictionary)
    {
    }

    /// <summary>
    /// Leaves all three properties null.
    /// </summary>
    private LatestFirmwaresDto()
    {}

    [DataMember] public IList<FirmwareDto> Firmwares { get; private set; }
    [DataMember] public DateTime? LatestUpdate { get; private set; }
    [DataMember] public IDictionary<string, IList<string>> HardwareIdToModelDictionary { get; private set; }
}
