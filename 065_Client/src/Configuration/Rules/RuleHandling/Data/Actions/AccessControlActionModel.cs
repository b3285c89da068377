using Telvonex.ClientCommunication.Servers;
using Client.Properties;
using Telvonex.Core.Contracts;
using Telvonex.Core.Text;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    using System.Globalization;
    using Client.Properties;

    /// <summary>
    /// Represents the data structure for the access control action.
    /// </summary>
    public class AccessControlActionModel : ActionModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessControlActionModel"/> class.
        /// </summary>
        /// <param name="id">The Id of the DO storage.</param>
        /// <param name="version">The version of the DO storage.</param>
        /// <param name="serverId">The Server id.</param>
        public AccessControlActionModel(int? id, int? version, ServerId serverId) 
            : base(id, version, serverId, ActionType.AccessControl)
        {
        }

        /// <summary>
        /// Gets or sets the door trigger to toggle.
        /// </summary>
        public AccessControlDoor Door { get; set; }

        /// <summary>
        /// Gets or sets the door trigger toggle action (lock or unlock).
        /// </summary>
        public AccessControlActionType AccessControlActionType { get; set; }

        /// <inheritdoc />
        public override string Description => ToDescription(this.AccessControlActionType, this.Door.Name);

        /// <inheritdoc />
        public override bool IsValid => true;

        /// <inheritdoc />
        public override object Clone()
        {
            // Door must be set before Clone, Copy or Description, since each reads it without a
            // null check. Clone keeps Id and Version.
            var model = new AccessControlActionModel(this.Id, this.Version, this.ServerId)
            {
                Door = this.Door.Clone() as AccessControlDoor,
                AccessControlActionType = this.AccessControlActionType
            };

            return model;
        }

        /// <inheritdoc />
        public override object Copy()
        {
            // Null Id and Version make the copy a new action when saved. The door is cloned, the
            // same as in Clone.
            var model = new AccessControlActionModel(null, null, this.ServerId)
            {
                Door = this.Door.Clone() as AccessControlDoor,
                AccessControlActionType = this.AccessControlActionType
            };

            return model;
        }

        /// <summary>
        /// Returns a string description for the provided access control action and door.
        /// </summary>
        /// <param name="accessControlActionType">The access control action.</param>
        /// <param name="doorName">The name of the door.</param>
        /// <returns>The string description.</returns>
        private static string ToDescription(AccessControlActionType accessControlActionType, string doorName)
        {
            // Each action type maps to a resource format whose only argument is the door name.
            string result;

            switch (accessControlActionType)
            {
                case AccessControlActionType.Unlock:
                    result = Resources.RuleHandling_AccessControl_Unlock;
                    break;
                case AccessControlActionType.Lock:
                    result = Resources.RuleHandling_AccessControl_Lock;
                    break;
                case AccessControlActionType.GrantAccess:
                    result = Resources.RuleHandling_AccessControl_GrantAccess;
                    break;
                // Any other enum value throws instead of returning an empty description.
                default:
                    throw Asserter.FailException("Unknown trigger type: {0}", accessControlActionType);
            }

            // Formatted with the current culture, unlike the trigger descriptions, which use the
            // invariant culture.
            return string.Format(CultureInfo.CurrentCulture, result, doorName);
        }
    }
}
