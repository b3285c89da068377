/*
 * Describes an access-control trigger by its kind, door and access point, and turns the kind into
 * localized text for Description. Clone keeps Id and Version while Copy leaves them null; both
 * duplicate the door and access point through their own Clone, and a null door or point stays
 * null.
 */
using Telvonex.ClientCommunication.Servers;
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers;

using Telvonex.Core.Contracts;
using Properties;
using WindowsClientApi.Services.RuleHandling.Triggers;
using static System.Globalization.CultureInfo;

/// <summary>
/// Access control model
/// </summary>
public class AccessControlTriggerModel : TriggerModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AccessControlTriggerModel"/> class.
    /// </summary>
    public AccessControlTriggerModel(int? id, int? version, ServerId serverId)
        : base(id, version, serverId, TriggerType.AccessControl)
    {
    }

    /// <summary>
    /// Filter to use for trigger
    /// </summary>
    public AccessControlDoor? Door { get; set; }

    /// <summary>
    ///  AccessPoint to user
    /// </summary>
    public AccessControlPoint? AccessPoint { get; set; }

    /// <summary>
    /// Type to trigger
    /// </summary>
    public AccessControlTriggerType AccessControlTriggerType { get; set; }

    /// <inheritdoc />
    public override string Description => ToDescription(AccessControlTriggerType);

    /// <inheritdoc />
    public override object Clone()
    {
        return new AccessControlTriggerModel(Id, Version, ServerId)
        {
            AccessControlTriggerType = AccessControlTriggerType,
            Door = Door != null ? Door.Clone() as AccessControlDoor : null,
            AccessPoint = AccessPoint != null ? AccessPoint.Clone() as AccessControlPoint : null
        };
    }

    /// <inheritdoc />
    public override object Copy()
    {
        // Used when a whole rule is duplicated with Copy; the door and access point are still
        // cloned rather than shared.
        return new AccessControlTriggerModel(null, null, ServerId)
        {
            AccessControlTriggerType = AccessControlTriggerType,
            Door = Door != null ? Door.Clone() as AccessControlDoor : null,
            AccessPoint = AccessPoint != null ? AccessPoint.Clone() as AccessControlPoint : null
        };
    }

    /// <summary>
    /// Picks a resource format by kind and fills it in the current culture; the three door kinds
    /// read Door.Name, so they need Door set, and AccessDenied reads AccessPoint.DisplayName, so it
    /// needs AccessPoint set.
    /// </summary>
    private string ToDescription(AccessControlTriggerType accessControlTriggerType)
    {
        switch (accessControlTriggerType)
        {
            case AccessControlTriggerType.Accessed:
                return string.Format(
                    CurrentCulture,
                    Resources.RuleHandling_AccessControl_Accessed,
                    this.Door.Name);

            case AccessControlTriggerType.DoorForcedOpen:
                return string.Format(
                    CurrentCulture,
                    Resources.RuleHandling_AccessControl_DoorForcedOpen,
                    this.Door.Name);

            case AccessControlTriggerType.DoorOpenTooLong:
                return string.Format(
                    CurrentCulture,
                    Resources.RuleHandling_AccessControl_DoorOpenTooLong,
                    this.Door.Name);

            // Only access denial is described by the access point rather than the door.
            case AccessControlTriggerType.AccessDenied:
                return string.Format(
                    CurrentCulture,
                    Resources.RuleHandling_AccessControl_AccessDenied,
                    this.AccessPoint.DisplayName);
        }

        // Any value outside the four handled kinds, such as an undefined cast integer, throws the
        // exception built by Asserter.FailException with that value in the message.
        throw Asserter.FailException(
            "Unknown trigger type: {0}",
            accessControlTriggerType);
    }
}
