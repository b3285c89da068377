using System.Runtime.Serialization;

namespace WindowsClientApi.Services.EventCategories
{
    /// <summary>
    /// Whether the user may put the category on events and take it off them.
    /// </summary>
    [DataContract]
    public class EventCategoryUserPrivilegesDto
    {
        public EventCategoryUserPrivilegesDto(bool hasAssign, bool hasUnassign)
        {
            HasAssign = hasAssign;
            HasUnassign = hasUnassign;
        }

        [DataMember]
        public bool HasAssign { get; private set; }

        [DataMember]
        public bool HasUnassign { get; private set; }
    }
}
