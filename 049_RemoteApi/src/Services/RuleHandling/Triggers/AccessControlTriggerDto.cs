using WindowsClientApi.AccessControl;
using WindowsClientApi.Video;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Triggers
{
    /// <summary>
    /// Specifies data for an access control trigger
    /// </summary>
    [DataContract]
    public class AccessControlTriggerDto : TriggerDto
    {

        /// <summary>
        /// Creates a new instance of the <see cref="AccessControlTriggerDto"/> type
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="version">version</param>
        /// <param name="door">The door.</param>
        /// <param name="accessPoint">The access point.</param>
        /// <param name="accessControlTriggerType">The access control trigger type.</param>
        public AccessControlTriggerDto(int? id, int? version, AccessControlDoorDto door, AccessControlPointDto accessPoint, AccessControlTriggerType accessControlTriggerType)
            : base(id, version, TriggerType.AccessControlTrigger)
        {
            // The base call fixes the trigger type to AccessControlTrigger. All three properties
            // have private setters, so they stay fixed once constructed. The serializer still
            // fills them on deserialization, which does not run this constructor.
            Door = door;
            AccessPoint = accessPoint;
            AccessControlTriggerType = accessControlTriggerType;
        }

        /// <summary>
        /// The door.
        /// </summary>
        [DataMember]
        public AccessControlDoorDto Door { get; private set; }

        /// <summary>
        /// The access point.
        /// </summary>
        [DataMember]
        public AccessControlPointDto AccessPoint { get; private set; }

        /// <summary>
        /// The access control trigger type.
        /// </summary>
        [DataMember]
        public AccessControlTriggerType AccessControlTriggerType { get; private set; }
    }
}
