/*
 * Carries an identity's combined application rights as a flat set of boolean flags.
 * MergePermissions joins two sets with a per-flag OR, so several sets can be folded into one.
 * Equality is by value over every flag, and == and != both route through Equals, which lets
 * HasNoPermissions test an instance against the all-false NoPermissions object. Every flag must
 * appear in both the merge and Equals; a flag left out of either is dropped in merges or ignored
 * in comparisons.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.UserHandling.PrincipalIdentity
{
    [DataContract]
    public class TotalUserPermissionsDto : Dto, IEquatable<TotalUserPermissionsDto>
    {
        [DataMember]
        public bool CanAccessIO { get; set; }

        [DataMember]
        public bool CanAccessLiveVideo { get; set; }

        [DataMember]
        public bool CanAccessLogs { get; set; }

        [DataMember]
        public bool CanAccessRecordedVideo { get; set; }

        [DataMember]
        public bool CanEditBookmarks { get; set; }

        [DataMember]
        public bool CanEditViews { get; set; }

        [DataMember]
        public bool CanLockRecordings { get; set; }

        [DataMember]
        public bool CanManageCameras { get; set; }

        [DataMember]
        public bool CanManageIO { get; set; }

        [DataMember]
        public bool CanManageSystem { get; set; }

        [DataMember]
        public bool CanManageUsers { get; set; }

        [DataMember]
        public bool CanSetIO { get; set; }

        // The export tab's rights (export mode and incident report mode).
        [DataMember]
        public bool CanExportRecordings { get; set; }

        [DataMember]
        public bool CanCreateIncidentReport { get; set; }

        // The right to open the external data (data search) tab.
        [DataMember]
        public bool CanAccessDataSearch { get; set; }

        // The right to take snapshots (the map view's snapshot menu item).
        [DataMember]
        public bool CanTakeSnapshot { get; set; }

        /// <summary>
        /// A single shared instance with every flag false, used as the comparison target for
        /// HasNoPermissions.
        /// </summary>
        private static readonly TotalUserPermissionsDto noPermissions = new TotalUserPermissionsDto();
        public static TotalUserPermissionsDto NoPermissions => noPermissions;

        /// <summary>
        /// Compares by value, not by reference, because == calls Equals; any instance whose flags
        /// are all false gives true.
        /// </summary>
        public bool HasNoPermissions => (this == NoPermissions);

        /// <summary>
        /// Each flag is A ? A : B, which equals A || B: a true flag here stays true, otherwise the
        /// other's value is taken. Example: CanAccessLogs true here and false in permissions gives
        /// true, and false here with true in permissions also gives true. permissions is read only
        /// for flags that are false here. The result is a new object, and neither input changes.
        /// </summary>
        public TotalUserPermissionsDto MergePermissions(TotalUserPermissionsDto permissions)
        {
            return new TotalUserPermissionsDto
            {
                CanAccessIO = CanAccessIO ? CanAccessIO : permissions.CanAccessIO,
                CanAccessLiveVideo = CanAccessLiveVideo ? CanAccessLiveVideo : permissions.CanAccessLiveVideo,
                CanAccessLogs = CanAccessLogs ? CanAccessLogs : permissions.CanAccessLogs,
                CanAccessRecordedVideo = CanAccessRecordedVideo ? CanAccessRecordedVideo : permissions.CanAccessRecordedVideo,
                CanEditBookmarks = CanEditBookmarks ? CanEditBookmarks : permissions.CanEditBookmarks,
                CanEditViews = CanEditViews ? CanEditViews : permissions.CanEditViews,
                CanLockRecordings = CanLockRecordings ? CanLockRecordings : permissions.CanLockRecordings,
                CanManageCameras = CanManageCameras ? CanManageCameras : permissions.CanManageCameras,
                CanManageIO = CanManageIO ? CanManageIO : permissions.CanManageIO,
                CanManageSystem = CanManageSystem ? CanManageSystem : permissions.CanManageSystem,
                CanManageUsers = CanManageUsers ? CanManageUsers : permissions.CanManageUsers,
                CanSetIO = CanSetIO ? CanSetIO : permissions.CanSetIO,
                CanExportRecordings = CanExportRecordings ? CanExportRecordings : permissions.CanExportRecordings,
                CanCreateIncidentReport = CanCreateIncidentReport ? CanCreateIncidentReport : permissions.CanCreateIncidentReport,
                CanAccessDataSearch = CanAccessDataSearch ? CanAccessDataSearch : permissions.CanAccessDataSearch,
                CanTakeSnapshot = CanTakeSnapshot ? CanTakeSnapshot : permissions.CanTakeSnapshot
            };
        }

        /// <summary>
        /// Two nulls are equal, and a null left side is unequal to anything else. A non-null left
        /// side defers to Equals, which handles a null right side.
        /// </summary>
        public static bool operator ==(TotalUserPermissionsDto x, TotalUserPermissionsDto y)
        {
            if (((object)x == null) && ((object)y == null))
            {
                return true;
            }

            if ((object)x == null)
            {
                return false;
            }

            return x.Equals(y);
        }

        public static bool operator !=(TotalUserPermissionsDto x, TotalUserPermissionsDto y)
        {
            return !(x == y);
        }

        public override bool Equals(object obj)
        {
            // An object of another type becomes null through as, and Equals(null) returns false.
            return Equals(obj as TotalUserPermissionsDto);
        }

        public override int GetHashCode()            
        {
            return base.GetHashCode();
        }

        public bool Equals(TotalUserPermissionsDto other)
        {
            // This == goes to the operator with other on the left. For a null other, the both-null
            // case returns true. For a non-null other, it calls other.Equals(null), which returns
            // false, so the recursion ends after one step.
            if (other == (TotalUserPermissionsDto)null)
            {
                return false;
            }

            // All flags must match. They are listed in a different order from the declarations,
            // which has no effect on the result.
            return
                    CanAccessIO == other.CanAccessIO &&
                    CanExportRecordings == other.CanExportRecordings &&
                    CanCreateIncidentReport == other.CanCreateIncidentReport &&
                    CanAccessDataSearch == other.CanAccessDataSearch &&
                    CanTakeSnapshot == other.CanTakeSnapshot &&
                    CanAccessLiveVideo == other.CanAccessLiveVideo &&
                    CanAccessLogs == other.CanAccessLogs &&
                    CanAccessRecordedVideo == other.CanAccessRecordedVideo &&
                    CanEditBookmarks == other.CanEditBookmarks &&
                    CanEditViews == other.CanEditViews &&
                    CanLockRecordings == other.CanLockRecordings &&
                    CanManageCameras == other.CanManageCameras &&
                    CanManageIO == other.CanManageIO &&
                    CanManageSystem == other.CanManageSystem &&
                    CanManageUsers == other.CanManageUsers &&
                    CanSetIO == other.CanSetIO;
        }
    }
}
