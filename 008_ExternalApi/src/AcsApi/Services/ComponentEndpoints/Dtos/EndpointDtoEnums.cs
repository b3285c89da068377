using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ExternalApi.AcsApi.Services.ComponentEndpoints.Dtos
{
    /// <summary>
    /// A supported HTTP method.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter), typeof(DefaultNamingStrategy), new object[] { }, false)]
    public enum HttpMethodDto
    {
        /// <summary>Delete method.</summary>
        Delete,
        /// <summary>Get method.</summary>
        Get,
        /// <summary>Patch method.</summary>
        Patch,
        /// <summary>Post method.</summary>
        Post,
        /// <summary>Put method.</summary>
        Put
    }

    /// <summary>
    /// Privilege corresponding to user role in ACS
    /// </summary>
    public enum UserPermissionDto
    {
        /// <summary>Privilege to manage cameras.</summary>
        ManageCameras,
        /// <summary>Privilege to manage users.</summary>
        ManageUsers,
        /// <summary>Privilege to manage IO.</summary>
        ManageIO,
        /// <summary>Privilege to access IO.</summary>
        AccessIO,
        /// <summary>Privilege to set IO.</summary>
        SetIO,
        /// <summary>Privilege to manage the system.</summary>
        ManageSystem,
        /// <summary>Privilege to access logs.</summary>
        AccessLogs,
        /// <summary>Privilege to access live video.</summary>
        AccessLiveVideo,
        /// <summary>Privilege to access recorded video.</summary>
        AccessRecordedVideo,
        /// <summary>Privilege to edit bookmarks.</summary>
        EditBookmarks,
        /// <summary>Privilege to edit views.</summary>
        EditViews,
        /// <summary>Privilege to lock recordings.</summary>
        LockRecordings,
        /// <summary>Privilege to take snapshots.</summary>
        TakeSnapshots,
        /// <summary>Privilege to export recordings.</summary>
        ExportRecordings,
        /// <summary>Privilege to create incident reports.</summary>
        CreateIncidentReport,
        /// <summary>Privilege to add external data.</summary>
        AddExternalData,
        /// <summary>Privilege to access data search.</summary>
        AccessDataSearch,

        /// <summary>
        /// DO NOT USE. Use ManageCameras instead. If this is set to true all other permissions are considered true for the user.
        /// </summary>
        BasePermission
    }
}
