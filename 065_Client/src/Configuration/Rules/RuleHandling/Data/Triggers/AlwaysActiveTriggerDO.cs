/*
 * Represents a trigger of type AlwaysActive that carries nothing besides its identity values and
 * shows a fixed localized description.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    using System;
    using System.Globalization;

    using Telvonex.ClientCommunication.Servers;

    using Client.Properties;

    using WindowsClientApi.Services.RuleHandling.Triggers;

    /// <summary>
    /// Represents the AlwaysActiveTrigger domain model on the client.
    /// </summary>
    public class AlwaysActiveTriggerDO : TriggerDO
    {
        public AlwaysActiveTriggerDO(int? id, int? version, ServerId serverId) 
            : base(id, version, serverId, TriggerType.AlwaysActive)
        {
        }

        public override string Description
        {
            get
            {
                // Returns the localized text from resources with no values inserted.
                return string.Format(CultureInfo.InvariantCulture, Resources.AlwaysActive_Description);
            }
        }

        /// <summary>
        /// Clone keeps Id, Version and ServerId, since the trigger has no other state to copy.
        /// </summary>
        public override object Clone()
        {
            var result = new AlwaysActiveTriggerDO(this.Id, this.Version, this.ServerId);
            
            return result;
        }
    }
}
