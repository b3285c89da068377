/*
 * Rule action that grants access to, locks or unlocks a door. Description picks a localized format
 * string by action type and fills in the door name. Clone copies id, version and server, keeps the
 * action type and deep-copies the door.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    using System;
    using System.Globalization;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;

    using Client.Properties;

    using WindowsClientApi.Services.RuleHandling.Actions;

    public class AccessControlActionDO : ActionDO
    {
        public AccessControlActionDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, ActionType.AccessControl)
        {
        }

        public AccessControlDoor Door { get; set; }

        public AccessControlActionType AccessControlActionType { get; set; }

        public override string Description
        {
            get
            {
                string description;

                switch (this.AccessControlActionType)
                {
                    case AccessControlActionType.GrantAccess:
                        description = Resources.RuleHandling_AccessControl_GrantAccess;
                        break;
                    case AccessControlActionType.Lock:
                        description = Resources.RuleHandling_AccessControl_Lock;
                        break;
                    case AccessControlActionType.Unlock:
                        description = Resources.RuleHandling_AccessControl_Unlock;
                        break;
                    default:
                        // Any other action type throws instead of producing text, so a new enum
                        // value needs its own case here.
                        throw Asserter.FailException("Unknown trigger type: {0}", this.AccessControlActionType);
                }

                // Door must be set before Description is read, because reading Name from a null
                // Door throws. The door name fills the format string's placeholder.
                return string.Format(CultureInfo.CurrentCulture, description, this.Door.Name);
            }
        }

        public override object Clone()
        {
            return new AccessControlActionDO(this.Id, this.Version, this.ServerId)
                             {
                                 Door = this.Door.Clone() as AccessControlDoor,
                                 AccessControlActionType = this.AccessControlActionType
                             };
        }
    }
}
