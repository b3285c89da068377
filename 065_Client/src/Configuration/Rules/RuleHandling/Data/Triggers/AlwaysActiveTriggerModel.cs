using Telvonex.ClientCommunication.Servers;
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers;

using Properties;
using WindowsClientApi.Services.RuleHandling.Triggers;
using static System.Globalization.CultureInfo;

/// <summary>
/// The model class for the always active trigger. The 'always active' trigger is an internal trigger which is used
/// for rules which should always be triggered, by the schedule.
/// </summary>
public class AlwaysActiveTriggerModel : TriggerModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AlwaysActiveTriggerModel"/> class.
    /// </summary>
    /// <param name="id"> The trigger's/database model's ID. </param>
    /// <param name="version"> The trigger's/database model's version. </param>
    /// <param name="serverId"> The ID of server to which the trigger belong. </param>
    public AlwaysActiveTriggerModel(int? id, int? version, ServerId serverId)
        : base(id, version, serverId, TriggerType.AlwaysActive)
    {
    }


    /// <inheritdoc />
    public override string Description => string.Format(InvariantCulture, Resources.AlwaysActive_Description);


    /// <inheritdoc />
    public override object Clone()
    {
        // There is no state beyond the base identity, so a clone is a new instance with the same
        // Id, Version and ServerId.
        return new AlwaysActiveTriggerModel(Id, Version, ServerId);
    }

    /// <inheritdoc />
    public override object Copy()
    {
        // Copy drops Id and Version and keeps only ServerId.
        return new AlwaysActiveTriggerModel(null, null, ServerId);
    }
}
