/*
 * Holds a snapshot of one user's permissions: the user SID, a read-only list of per-camera
 * permissions, and sixteen system-wide capability flags. Every value comes in through the
 * constructor and is exposed through a get-only property. The constructor stores the given camera
 * list reference, and it checks no argument for null or consistency.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Common.UserHandling.Dtos
{
    /// <summary>
    /// Contains information about the user's permissions for a specific user.
    /// </summary>
    public class UserPermissionsDto
    {
        /// <summary>
        /// Sixteen positional bool arguments follow the SID and the list, so a misordered call
        /// compiles silently; named arguments keep each flag aligned with its property.
        /// </summary>
        public UserPermissionsDto(
            string userSid,
            IReadOnlyList<CameraPermissionsDto> cameraPermissions,
            bool canAccessIO,
            bool canAccessLiveVideo,
            bool canAccessLogs,
            bool canAccessRecordedVideo,
            bool canEditBookmarks,
            bool canEditViews,
            bool canLockRecordings,
            bool canManageCameras,
            bool canManageIO,
            bool canManageSystem,
            bool canManageUsers,
            bool canSetIO,
            bool canTakeSnapshots,
            bool canExportRecordings,
            bool canCreateIncidentReport,
            bool canAddExternalData)
        {
            UserSid = userSid;
            // There is no null check, so a null list stays null here, unlike
            // SecurityIdentifierDto, which substitutes empty values for missing input.
            CameraPermissions = cameraPermissions;
            CanAccessIO = canAccessIO;
            CanAccessLiveVideo = canAccessLiveVideo;
            CanAccessLogs = canAccessLogs;
            CanAccessRecordedVideo = canAccessRecordedVideo;
            CanEditBookmarks = canEditBookmarks;
            CanEditViews = canEditViews;
            CanLockRecordings = canLockRecordings;
            CanManageCameras = canManageCameras;
            CanManageIO = canManageIO;
            CanManageSystem = canManageSystem;
            CanManageUsers = canManageUsers;
            CanSetIO = canSetIO;
            CanTakeSnapshots = canTakeSnapshots;
            CanExportRecordings = canExportRecordings;
            CanCreateIncidentReport = canCreateIncidentReport;
            CanAddExternalData = canAddExternalData;
        }

        public string UserSid { get; }
        
        /// <summary>
        /// Camera-level entries sit beside the global flags without being reconciled. For example,
        /// CanAccessLiveVideo false together with a camera whose HasLiveAccess is true is kept as
        /// is.
        /// </summary>
        public IReadOnlyList<CameraPermissionsDto> CameraPermissions { get; }
        
        public bool CanAccessIO { get; }
        
        public bool CanAccessLiveVideo { get; }
        
        public bool CanAccessLogs { get; }
        
        public bool CanAccessRecordedVideo { get; }
        
        public bool CanEditBookmarks { get; }
        
        public bool CanEditViews { get; }
        
        public bool CanLockRecordings { get; }
        
        public bool CanManageCameras { get; }
        
        public bool CanManageIO { get; }
        
        public bool CanManageSystem { get; }
        
        public bool CanManageUsers { get; }
        
        public bool CanSetIO { get; }
        
        public bool CanTakeSnapshots { get; }
        
        public bool CanExportRecordings { get; }
        
        public bool CanCreateIncidentReport { get; }
        
        public bool CanAddExternalData { get; }
    }
}
