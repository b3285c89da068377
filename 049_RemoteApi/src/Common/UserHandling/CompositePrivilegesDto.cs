/*
 * Bundles the privilege groups edited for one or more identities into a single transfer object. It
 * holds the affected identities, the offered roles and SelectedRole, and per-area privileges for
 * cameras, I/O ports, playback, snapshots, logs, system, data search, views, decoders, event
 * categories and components. No member is initialized here, so each stays null until the sender
 * sets it. SelectedRole is the only top-level value that is change-aware.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common.UserHandling.Component;

namespace WindowsClientApi.Common.UserHandling
{
    [DataContract]
    public class CompositePrivilegesDto : Dto
    {
        /// <summary>
        /// Some members serialize through private fields and others through auto-properties. Either
        /// way the member's own name is the serialized name, so portPrivileges, not
        /// IOPortPrivileges, appears in the data.
        /// </summary>
        [DataMember]
        private IList<AuthorizationRuleDto> affectedIdentities;
        [DataMember]
        private RolesCollectionDto availableRoles;
        [DataMember]
        private ChangeAwareDto<int> selectedRole;
        [DataMember]
        private bool isAdd;
        [DataMember]
        private CameraPrivilegesCollectionDto cameraPrivileges;
        [DataMember]
        private IOPortPrivilegesCollectionDto portPrivileges;

        /// <summary>
        /// Typed on the base rule class, so the list can mix user and group rules through the
        /// base's KnownType list.
        /// </summary>
        public IList<AuthorizationRuleDto> AffectedIdentities
        {
            get { return this.affectedIdentities; }
            set { this.affectedIdentities = value; }
        }

        public ChangeAwareDto<int> SelectedRole
        {
            get { return this.selectedRole; }
            set { this.selectedRole = value; }
        }

        public RolesCollectionDto AvailableRoles
        {
            get { return this.availableRoles; }
            set { this.availableRoles = value; }
        }

        public bool IsAdd
        {
            get { return this.isAdd; }
            set { this.isAdd = value; }
        }

        public CameraPrivilegesCollectionDto CameraPrivileges
        {
            get { return this.cameraPrivileges; }
            set { this.cameraPrivileges = value; }
        }

        public IOPortPrivilegesCollectionDto IOPortPrivileges
        {
            get { return this.portPrivileges; }
            set { this.portPrivileges = value; }
        }

        [DataMember]
        public PlaybackPrivilegesDto PlaybackPrivileges { get; set; }

        // The other privilege groups the user permission pages edit.
        [DataMember]
        public SnapshotPrivilegesDto SnapshotPrivileges { get; set; }

        [DataMember]
        public LogsPrivilegesDto LogsPrivileges { get; set; }

        [DataMember]
        public SystemPrivilegesDto SystemPrivileges { get; set; }

        [DataMember]
        public DataSearchPrivilegesDto DataSearchPrivileges { get; set; }

        [DataMember]
        public ViewPrivilegesCollectionDto ViewPrivileges { get; set; }

        [DataMember]
        public IList<DecoderPrivilegesDto> DecoderPrivileges { get; set; }

        [DataMember]
        public IList<EventCategoryPrivilegesDto> EventCategoryPrivileges { get; set; }

        [DataMember]
        public IList<ComponentPrivilegeDto> ComponentPrivileges { get; set; }
    }
}
