namespace WindowsClientApi.Common.UserHandling
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data Transfer Object for privileges associated with a view.
    /// </summary>
    [DataContract]
    public class ViewPrivilegesDto : Dto
    {
        /// <summary>
        /// Gets or sets the id of the view
        /// </summary>
        [DataMember]
        public int ViewId { get; set; }

        /// <summary>
        /// Gets or sets the name of the view
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the operator can watch the view 
        /// </summary>
        [DataMember]
        public ChangeAwareDto<bool?> WatchAccess { get; set; }

        /// <summary>
        /// Gets or sets whether the operator can edit the view 
        /// </summary>
        [DataMember]
        public ChangeAwareDto<bool?> EditAccess { get; set; }

        /// <summary>
        /// Gets whether the view has any changes
        /// </summary>
        public bool AnyChanges => EditAccess.ValueChanged || WatchAccess.ValueChanged;
    }
}
