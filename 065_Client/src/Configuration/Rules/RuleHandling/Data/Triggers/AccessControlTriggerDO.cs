/*
 * Rule trigger for door access events of type Accessed, DoorForcedOpen, DoorOpenTooLong or
 * AccessDenied. Description picks a localized format string by trigger type. It fills in the door
 * name for the three door events and the access point's display name for denials. Clone copies id,
 * version, server and trigger type, and deep-copies door and access point only when they are set.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using System;
    using System.Globalization;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;

    using Client.Properties;

    using WindowsClientApi.Services.RuleHandling.Triggers;

    public class AccessControlTriggerDO : TriggerDO
    {
        public AccessControlTriggerDO(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.AccessControl)
        {
        }

        public AccessControlDoor Door { get; set; }

        public AccessControlPoint AccessPoint { get; set; }

        public AccessControlTriggerType AccessControlTriggerType { get; set; }

        public override string Description
        {
            get
            {
                string description;

                switch (this.AccessControlTriggerType)
                {
                    // The three door cases read Door.Name, so Door must be non-null for them, and
                    // AccessPoint is not used.
                    case AccessControlTriggerType.Accessed:
                        description = Resources.RuleHandling_AccessControl_Accessed;
                        return string.Format(CultureInfo.CurrentCulture, description, this.Door.Name);
                    case AccessControlTriggerType.DoorForcedOpen:
                        description = Resources.RuleHandling_AccessControl_DoorForcedOpen;
                        return string.Format(CultureInfo.CurrentCulture, description, this.Door.Name);
                    case AccessControlTriggerType.DoorOpenTooLong:
                        description = Resources.RuleHandling_AccessControl_DoorOpenTooLong;
                        return string.Format(CultureInfo.CurrentCulture, description, this.Door.Name);
                    // Denials name the access point instead, so AccessPoint must be set here,
                    // while Door may be null.
                    case AccessControlTriggerType.AccessDenied:
                        description = Resources.RuleHandling_AccessControl_AccessDenied;
                        return string.Format(CultureInfo.CurrentCulture, description, this.AccessPoint.DisplayName);
                    default:
                        // Trigger types not listed above throw instead of returning text.
                        throw Asserter.FailException("Unknown trigger type: {0}", this.AccessControlTriggerType);
                }
            }
        }

        public override object Clone()
        {
            return new AccessControlTriggerDO(this.Id, this.Version, this.ServerId)
                       {
                           AccessControlTriggerType = this.AccessControlTriggerType,
                           Door = this.Door != null ? this.Door.Clone() as AccessControlDoor : null,
                           AccessPoint = this.AccessPoint != null ? this.AccessPoint.Clone() : null
                       };
        }

    }
}
