using WindowsClientApi.AccessControl;
using System.Runtime.Serialization;

namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Dto class for actions related to access control.
    /// </summary>
    [DataContract]
    public class AccessControlActionDto : ActionDto
    {
        /// <summary>
        /// The door that the access control action applies to.
        /// </summary>
        [DataMember]
        public AccessControlDoorDto Door{ get; private set; }

        /// <summary>
        /// The type of access control action that the dto describes, i.e. grant access or deny access.
        /// </summary>
        [DataMember]
        public AccessControlActionType AccessControlActionType { get; private set; }

        /// <summary> Creates a new instance of <see cref="AccessControlActionDto"/> </summary>
        /// <param name="id">Id of the action. Null if not yet added to the database.</param>
        /// <param name="version">Version of the action. Null if not yet added to the database.</param>
        /// <param name="door">The door that access should be granted for.</param>
        /// <param name="accessControlActionType">The type of access control action.</param>
        public AccessControlActionDto(int? id, int? version, AccessControlDoorDto door, 
            AccessControlActionType accessControlActionType)
            : base(id, version, ActionType.AccessControl)
        {
            // The door is stored as given, and a null door is not rejected. Both setters are
            // private, so after construction the values come only from this constructor or from
            // deserialization.
            Door = door;
            AccessControlActionType = accessControlActionType;
        }
    }
}
