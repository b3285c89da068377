using System.Runtime.Serialization;

namespace WindowsClientApi.Common.LogHandling.Dtos.ClientAuditLogDtos
{
    /// <summary>
    /// An entry of the server's audit log about something the user did in the client; each kind of entry derives
    /// its own.
    /// </summary>
    [DataContract]
    [KnownType(typeof(PlaybackAddAuditLogDto))]
    [KnownType(typeof(AssetListExportAddAuditLogDto))]
    [KnownType(typeof(UserPermissionApplyAddAuditLogDto))]
    [KnownType(typeof(DeviceWebTabAddAuditLogDto))]
    public abstract class AddAuditLogDto
    {
    }
}
