namespace WindowsClientApi.Common.UserHandling
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A role's rights on one event category: see its events, and assign or unassign the category.
    /// </summary>
    [DataContract]
    public class EventCategoryPrivilegesDto : Dto
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ChangeAwareDto<bool?> HasAccess { get; set; }

        [DataMember]
        public ChangeAwareDto<bool?> Assign { get; set; }

        [DataMember]
        public ChangeAwareDto<bool?> Unassign { get; set; }

        public bool AnyChanges => HasAccess.ValueChanged || Assign.ValueChanged || Unassign.ValueChanged;
    }
}
