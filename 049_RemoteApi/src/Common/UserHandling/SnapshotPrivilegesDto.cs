namespace WindowsClientApi.Common.UserHandling
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for User Snapshot Privileges
    /// </summary>
    [DataContract]
    public class SnapshotPrivilegesDto : Dto
    {
        /// <summary>
        /// Gets or sets whether taking snapshots is prevented
        /// </summary>  
        [DataMember] 
        public ChangeAwareDto<bool?> IsSnapshotPrevented
        {
            // The value starts as null, so HasAnyChanges throws until a ChangeAwareDto has been
            // assigned.
            get;
            set;
        }

        /// <summary>
        /// Check if anything has changed
        /// </summary> 
        public bool HasAnyChanges => IsSnapshotPrevented.ValueChanged;
    }
}
