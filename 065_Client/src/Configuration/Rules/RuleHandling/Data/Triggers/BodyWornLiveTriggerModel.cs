/*
 * Models a rule trigger of the body-worn live type, which holds only the base identity and server.
 * Clone keeps Id and Version, while Copy sets both to null for the same server.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public class BodyWornLiveTriggerModel : TriggerModel
    {
        /// <summary>
        /// Chains to the full constructor with null Id and Version.
        /// </summary>
        public BodyWornLiveTriggerModel(ServerId serverId)
            : this(null, null, serverId)
        {
        }

        public BodyWornLiveTriggerModel(int? id, int? version, ServerId serverId)
            : base(id, version, serverId, TriggerType.BodyWornLiveTrigger)
        {
        }

        public override string Description => Properties.Resources.Rulehandling_BodyWornLiveTriggerDescription;

        public override object Clone()
        {
            return new BodyWornLiveTriggerModel(Id, Version, ServerId);
        }

        public override object Copy()
        {
            return new BodyWornLiveTriggerModel(null, null, ServerId);
        }
    }
}
